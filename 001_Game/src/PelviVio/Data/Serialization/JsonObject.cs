using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelviVio.Data.Serialization
{
	/// <summary>
	/// Describes the behaviour and structure of a JSON object. This class is similar in feel to Dictionary.
	/// </summary>
	public class JsonObject : JsonElement, IEnumerable, ICollection<KeyValuePair<String, JsonElement>>, IEnumerable<KeyValuePair<String, JsonElement>>, IDictionary<String, JsonElement>
	{
		#region Fields
		
		/// <summary>
		/// Values are held by reference; only the copying constructor, DeepCopy and CopyTo
		/// duplicate them.
		/// </summary>
		internal readonly Dictionary<String, JsonElement> _elements;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonObject"/> class.
		/// </summary>
		public JsonObject()
		{
			_elements = new Dictionary<String, JsonElement>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonObject"/> class based on a 
		/// collection of KeyValuePairs.
		/// </summary>
		public JsonObject(ICollection<KeyValuePair<String, JsonElement>> keyCollection)
		{
			_elements = new Dictionary<String, JsonElement>(keyCollection.Count);

			foreach (KeyValuePair<String, JsonElement> item in keyCollection)
			{
				// Each value is deep-copied, so later changes to the source pairs do not reach
				// this object. A duplicate key throws ArgumentException.
				_elements.Add(item.Key, item.Value.DeepCopy());
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonObject"/> class based on a 
		/// IDictionary derived from JSON string.
		/// </summary>
		public JsonObject(IDictionary<String, Object> jsonObject)
		{
			_elements = new Dictionary<String, JsonElement>(jsonObject.Count);

			// Branch order matters. KeyValuePair and Char are structs, so neither a nested
			// dictionary nor a string is ever an IEnumerable<Object>. Strings fall through to
			// JsonPrimitive, and dictionaries reach the recursive JsonObject branch.
			foreach (KeyValuePair<String, Object> item in jsonObject)
			{
				if (item.Value == null)
				{
					_elements.Add(item.Key, new JsonNull());
				}
				else if (item.Value is IEnumerable<Object>)
				{
					_elements.Add(item.Key, JsonArray.FromObjects(item.Value as IEnumerable<Object>));
				}
				else if (item.Value is IDictionary<String, Object>)
				{
					_elements.Add(item.Key, new JsonObject(item.Value as IDictionary<String, Object>));
				}
				else
				{
					// Values of types JsonPrimitive does not support are still wrapped here, but
					// they end up holding null and a warning is logged.
					_elements.Add(item.Key, new JsonPrimitive(item.Value));
				}
			}
		}

		#endregion

		#region IEnumerable Implementation

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	
		#region IDictionary Implementation
		
		/// <summary>
		/// Gets the number of elements contained in the JsonObject.
		/// </summary>
		public Int32 Count
		{
			get
			{
				return _elements.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the JsonObject is read-only.
		/// </summary>
		public Boolean IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a collection containing the keys in the JsonObject.
		/// </summary>
		public ICollection<String> Keys
		{
			get
			{
				// This is a live view, so later changes to this object show through it.
				return _elements.Keys;
			}
		}

		/// <summary>
		/// Gets a collection containing the values in the JsonObject.
		/// </summary>
		public ICollection<JsonElement> Values
		{
			get
			{
				return _elements.Values;
			}
		}

		/// <summary>
		/// Gets or sets the element with the specified key.
		/// </summary>
		/// <param name="key">The key of the element to get or set.</param>
		public JsonElement this[String key]
		{
			get
			{
				// A missing key throws KeyNotFoundException; use TryGetValue when absent keys are
				// expected.
				return _elements[key];
			}
			set
			{
				// This adds or replaces the entry and stores the given element without copying it;
				// null is stored as JSON null.
				_elements[key] = value ?? JsonNull.Instance;
			}
		}
		
		/// <summary>
		/// Returns an enumerator that iterates through the JsonObject.
		/// </summary>
		public IEnumerator<KeyValuePair<String, JsonElement>> GetEnumerator()
		{
			return _elements.GetEnumerator();
		}

		/// <summary>
		/// Adds an item to the JsonObject.
		/// </summary>
		/// <param name="item">The KeyValuePair to add to the JsonObject.</param>
		/// <exception cref="ArgumentException">Thrown if the key already exists inside the JsonObject.</exception>
		public void Add(KeyValuePair<String, JsonElement> item)
		{
			// Unlike the copying constructor, the element is stored without being copied.
			_elements.Add(item.Key, item.Value ?? JsonNull.Instance);
		}

		/// <summary>
		/// Removes all items from the JsonObject.
		/// </summary>
		public void Clear()
		{
			_elements.Clear();
		}

		/// <summary>
		/// Determines whether the JsonObject contains a specific value.
		/// </summary>
		public Boolean Contains(KeyValuePair<String, JsonElement> item)
		{
			JsonElement element;
			
			// The casts to Object force a reference comparison, so a distinct element with equal
			// content returns false.
			return _elements.TryGetValue(item.Key, out element) && (Object) element == (Object) item.Value;
		}

		/// <summary>
		/// Copies all key/value pairs from the JsonObject into an array.
		/// </summary>
		public void CopyTo(KeyValuePair<String, JsonElement>[] array, Int32 arrayIndex)
		{
			Int32 index = 0;
			
			foreach (KeyValuePair<String, JsonElement> item in _elements)
			{
				// Values are deep-copied into the array. There is no bounds check, so an array too
				// short for Count entries from arrayIndex throws after the earlier slots are
				// written.
				array[arrayIndex + index] = new KeyValuePair<String, JsonElement>(item.Key, item.Value.DeepCopy());
				index++;
			}
		}

		/// <summary>
		/// Removes the specified key/value pair from the JsonObject.
		/// </summary>
		public Boolean Remove(KeyValuePair<String, JsonElement> item)
		{
			// The pair is removed only when Contains matches it, key and element.
			return Contains(item) && _elements.Remove(item.Key);
		}

		/// <summary>
		/// Determines whether the JsonObject contains a specified key.
		/// </summary>
		public Boolean ContainsKey(String key)
		{
			return _elements.ContainsKey(key);
		}

		/// <summary>
		/// Adds an JsonElement to the JsonObject.
		/// </summary>
		public void Add(String key, JsonElement value)
		{
			_elements.Add(key, value ?? JsonNull.Instance);
		}

		/// <summary>
		/// Adds an Boolean to the JsonObject.
		/// </summary>
		/// <param name="key">The key which identifies the value.</param>
		/// <param name="value">The value.</param>
		public void Add(String key, Boolean value)
		{
			Add(key, new JsonPrimitive(value));
		}

		/// <summary>
		/// Adds an character to the JsonObject.
		/// </summary>
		/// <param name="key">The key which identifies the value.</param>
		/// <param name="value">The value.</param>
		public void Add(String key, Char value)
		{
			Add(key, new JsonPrimitive(value));
		}

		/// <summary>
		/// Adds an Single to the JsonObject.
		/// </summary>
		/// <param name="key">The key which identifies the value.</param>
		/// <param name="value">The value.</param>
		public void Add(String key, Single value)
		{
			Add(key, new JsonPrimitive(value));
		}

		/// <summary>
		/// Adds an Int32 to the JsonObject.
		/// </summary>
		/// <param name="key">The key which identifies the value.</param>
		/// <param name="value">The value.</param>
		public void Add(String key, Int32 value)
		{
			Add(key, new JsonPrimitive(value));
		}

		/// <summary>
		/// Adds an String to the JsonObject.
		/// </summary>
		/// <param name="key">The key which identifies the value.</param>
		/// <param name="value">The value.</param>
		public void Add(String key, String value)
		{
			Add(key, new JsonPrimitive(value));
		}

		/// <summary>
		/// Removes the element with the specified key from the JsonObject.
		/// </summary>
		/// <param name="key">The key of the element to remove.</param>
		public Boolean Remove(String key)
		{
			return _elements.Remove(key);
		}

		/// <summary>
		/// Gets the value associated with the specified key.
		/// </summary>
		/// <returns>Returns true if the JsonObject contains an element with the specified key;
		/// otherwise, false.</returns>
		/// <param name="key">The key of the value to get.</param>
		/// <param name="value">When this method returns, contains the value associated with the specified key, if the
		/// key is found; otherwise, the default value for the type of the value parameter. This parameter is passed 
		/// uninitialized.</param>
		public Boolean TryGetValue(String key, out JsonElement value)
		{
			return _elements.TryGetValue(key, out value);
		}
		
		#endregion

		#region Object Implementation
		
		/// <summary>
		/// Performs a deep copy of the JsonObject and its contained elements.
		/// </summary>
		public override JsonElement DeepCopy()
		{
			// The copying constructor rebuilds nested objects, while primitives are shared because
			// their DeepCopy returns themselves.
			return new JsonObject(this);
		}
		
		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			return obj == this || obj is JsonObject other && other._elements.Count == _elements.Count &&
				_elements.All(item => other._elements.TryGetValue(item.Key, out JsonElement element) && Object.Equals(element, item.Value));
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		public override Int32 GetHashCode()
		{
			// Keys alone, so objects that Equals matches hash alike.
			return _elements.Keys.Aggregate(_elements.Count, (hash, key) => hash ^ key.GetHashCode());
		}

		/// <summary>
		/// Serializes the JsonObject to its JSON representation.
		/// </summary>
		public override String ToString()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("{");

			Int32 index = 0;

			foreach (KeyValuePair<String, JsonElement> item in _elements)
			{
				builder.Append(Json.Serialize(item.Key));
				builder.Append(":");
				// Appending an element calls its ToString, so nested objects serialize
				// recursively.
				builder.Append(item.Value);

				// A comma follows every entry but the last. For example, two entries give
				// {"a":1,"b":"x"}, and an empty object gives {}.
				if (index != _elements.Count - 1)
				{
					builder.Append(",");
				}

				index++;
			}

			builder.Append("}");

			return builder.ToString();
		}

		#endregion
	}
}
