/*
 * Converts between JSON text, a plain-object form (Dictionary<string, object>, List<object>,
 * string, long, double, bool) and JsonElement trees, and to or from typed objects. Deserialize and
 * Serialize choose a backend from the requested type: object and list-like types go to
 * Internal.Json, and Serialize also sends primitives and strings there, while other types go to
 * JSONSerializer. Element conversions pass through the plain-object form, and ParseFromElement and
 * ParseToElement go through a full JSON string. Format re-indents JSON text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PelviVio.Core.Data.Serialization.Internal;
using UnityEngine;

namespace PelviVio.Core.Data.Serialization
{
	public static class Json
	{
		public static T Deserialize<T>(string json)
		{
			return (T)Deserialize(json, typeof(T));
		}

		public static object Deserialize(string json, System.Type type)
		{
			// Also true for object, so Deserialize<object> logs this warning too.
			if(type.IsAssignableFrom(typeof(JsonElement)))
			{
				Debug.LogWarning("Attemping generic deserialize of type JsonElement. Did you mean to use DeserializeToElement?");
			}
			// IsAssignableFrom(typeof(IList)) holds for object, IList and the interfaces IList
			// extends, so those go to the internal parser. Primitives and strings go to the
			// serializer, which converts the parser's long or double to the type asked for.
			if(type.IsAssignableFrom(typeof(IList)))
			{ // type is object or a list interface, which the parser's values already are
				return PelviVio.Core.Data.Serialization.Internal.Json.Deserialize(json);
			}
			else
			{
				return JSONSerializer.Deserialize(json, type);
			}
		}

		public static JsonElement DeserializeToElement(string json)
		{
			return ElementFromObject(Internal.Json.Deserialize(json));
		}

		public static string Serialize<T>(T obj)
		{
			return Serialize(obj, typeof(T));
		}

		public static string Serialize(object obj, System.Type type)
		{
			if(type.IsAssignableFrom(typeof(JsonElement)))
			{
				Debug.LogWarning("Attemping generic serialize of type JsonElement. Did you mean to use SerializeFromElement?");
			}
			// The IList test also holds for object, so Serialize<object> takes the Internal.Json
			// path.
			if(type.IsPrimitive || type == typeof(char) || type == typeof(string) || type.IsAssignableFrom(typeof(IList)))
			{ // type is primitive or list of primitive and as such is not parent
				return Internal.Json.Serialize(obj);
			}
			else
			{
				return JSONSerializer.Serialize(obj, type);
			}
		}

		public static string SerializeFromElement(JsonElement elt)
		{
			return Internal.Json.Serialize(ObjectFromElement(elt));
		}

		public static T ParseFromElement<T>(JsonElement elt)
		{
			return (T)ParseFromElement(elt, typeof(T));
		}

		public static object ParseFromElement(JsonElement elt, System.Type type)
		{
			// The element is written to text and parsed again, so this costs a full serialize and
			// deserialize.
			return Deserialize(SerializeFromElement(elt), type);
		}

		public static JsonElement ParseToElement<T>(T obj)
		{
			// Passes the static type T, not obj.GetType(); use the overload below to give the type
			// explicitly.
			return DeserializeToElement(Serialize(obj));
		}

		public static JsonElement ParseToElement(object obj, System.Type type)
		{
			return DeserializeToElement(Serialize(obj, type));
		}

		public static string Format(string json)
		{
			// Nesting depth; each level is indented by three spaces.
			int tabs = 0;
			// While inside a string literal, braces, brackets, commas and colons are copied
			// unchanged.
			bool inQuotes = false;
			StringBuilder str = new StringBuilder();
			for(int i = 0; i < json.Length; ++i)
			{
				char c = json[i];
				switch(c)
				{
					case('{'):
					case('['):
					{
						str.Append(c);
						if(!inQuotes)
						{
							str.AppendLine();
							++tabs;
							for(int d = 0; d < tabs; ++d) str.Append("   ");
						}
						break;
					}
					case('}'):
					case(']'):
					{
						if(!inQuotes)
						{
							str.AppendLine();
							--tabs;
							for(int d = 0; d < tabs; ++d) str.Append("   ");
						}
						str.Append(c);
						break;
					}
					case('\"'):
					{
						str.Append(c);
						bool escaped = false;
						// Counts the backslashes just before the quote: with an odd count the
						// quote is escaped. For `\"` there is one, so the quote is escaped; for
						// `\\"` there are two, so it ends the string.
						for(int d = i - 1; d >= 0; --d)
						{
							if(json[d] == '\\') escaped = !escaped;
							else break;
						}
						if(!escaped) inQuotes = !inQuotes;
						break;
					}
					case(','):
					{
						str.Append(c);
						if(!inQuotes)
						{
							str.AppendLine();
							for(int d = 0; d < tabs; ++d) str.Append("   ");
						}
						break;
					}
					case(':'):
					{
						str.Append(c);
						if(!inQuotes) str.Append(" ");
						break;
					}
					// Existing whitespace is copied as it is, so input that is already indented
					// gains extra spacing.
					default:
					{
						str.Append(c);
						break;
					}
				}
			}

			return str.ToString();
		}

		// An object's form is a Dictionary, which callers hand on as IDictionary<string, object>.
		public static Dictionary<string, object> ObjectFromElement(PelviVio.JsonObject obj)
		{
			return (Dictionary<string, object>)ObjectFromElement((JsonElement)obj);
		}

		public static object ObjectFromElement(JsonElement elt)
		{
			if(elt is JsonPrimitive)
			{
				// A primitive yields its stored value without conversion.
				return elt.AsJsonPrimitive()._value;
			}
			else if(elt is JsonArray)
			{
				JsonArray arr = elt.AsJsonArray();

				List<object> objs = new List<object>(arr.Count);
				foreach(JsonElement e in arr) objs.Add(ObjectFromElement(e));

				return objs;
			}
			else if(elt is IDictionary<string, JsonElement>)
			{
				IDictionary<string, JsonElement> obj = (IDictionary<string, JsonElement>)elt;

				Dictionary<string, object> objs = new Dictionary<string, object>(obj.Count);
				// Keys come from a dictionary, so they are distinct and Add does not meet a
				// duplicate.
				foreach(KeyValuePair<string, JsonElement> p in obj) objs.Add(p.Key, ObjectFromElement(p.Value));

				return objs;
			}
			else
			{
				// JsonNull and any other element kind map to null.
				return null;
			}
		}

		public static JsonElement ElementFromObject(object obj)
		{
			// Only Dictionary<string, object> and List<object> are treated as containers; other
			// collection types fall through to JsonNull.
			if(obj is Dictionary<string, object>)
			{
				PelviVio.JsonObject objElt = new PelviVio.JsonObject();

				foreach(KeyValuePair<string, object> p in obj as Dictionary<string, object>)
				{
					objElt.Add(p.Key, ElementFromObject(p.Value));
				}

				return objElt;
			}
			else if(obj is List<object>)
			{
				JsonArray arrElt = new JsonArray();

				foreach(object o in obj as List<object>)
				{
					arrElt.Add(ElementFromObject(o));
				}

				return arrElt;
			}
			else if(obj is string || obj is long || obj is double || obj is bool)
			{
				return new JsonPrimitive(obj);
			}
			else
			{
				return new JsonNull();
			}
		}
	}
}
