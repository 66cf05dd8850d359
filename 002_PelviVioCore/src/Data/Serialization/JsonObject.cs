/*
 * Holds a json object as a mutable map from string keys to JsonElement values, kept in a
 * dictionary that code elsewhere in the assembly can also reach. The constructor taking pairs
 * copies each value deeply, and so does DeepCopy. Add, the typed Add overloads and the indexer
 * store what they are given, turning null into JsonNull.Instance. Pair-level Contains and Remove
 * match elements by reference, while Equals compares values key by key against another JsonObject
 * of the same size.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using PelviVio.Core.Data.Serialization;

namespace PelviVio.Core.Data.Serialization
{
    public class JsonObject : JsonElement, IDictionary<string, JsonElement>
    {
        internal readonly Dictionary<string, JsonElement> _elements;

        public JsonObject()
        {
            _elements = new Dictionary<string, JsonElement>();
        }

        /// <summary>
        /// Values must not be null, since DeepCopy is called on each one. The result shares no
        /// element with the source, and a key repeated in the collection throws ArgumentException.
        /// </summary>
        public JsonObject(ICollection<KeyValuePair<string, JsonElement>> keyCollection)
        {
            _elements = new Dictionary<string, JsonElement>(keyCollection.Count);
            foreach (var keypair in keyCollection)
            {
                _elements.Add(keypair.Key, keypair.Value.DeepCopy());
            }
        }

        public IEnumerator<KeyValuePair<string, JsonElement>> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count { get { return _elements.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(KeyValuePair<string, JsonElement> item)
        {
            // Stores the element itself, not a copy, and null as JsonNull.Instance. A key already
            // present throws ArgumentException.
            _elements.Add(item.Key, item.Value ?? JsonNull.Instance);
        }

        public void Clear()
        {
            _elements.Clear();
        }

        public bool Contains(KeyValuePair<string, JsonElement> item)
        {
            JsonElement element;
            // The casts to object force a reference comparison, so a pair holding an equal but
            // separate element, such as a deep copy of the stored one, is not found.
            return _elements.TryGetValue(item.Key, out element) && (object)element == (object)item.Value;
        }

        public void CopyTo(KeyValuePair<string, JsonElement>[] array, int arrayIndex)
        {
            // The array needs Count free slots starting at arrayIndex, and each slot gets a deep
            // copy rather than the stored element.
            int n = 0;
            foreach (var keypair in _elements)
            {
                array[arrayIndex + n] = new KeyValuePair<string, JsonElement>(keypair.Key, keypair.Value.DeepCopy());
                ++n;
            }
        }

        public bool Remove(KeyValuePair<string, JsonElement> item)
        {
            // Removes the pair only when Contains matches it, key and element.
            return Contains(item) && _elements.Remove(item.Key);
        }

        /// <summary>
        /// Keys and Values return the dictionary's own live views, so they change as the object
        /// changes.
        /// </summary>
        public ICollection<string> Keys { get { return _elements.Keys; } }

        public ICollection<JsonElement> Values { get { return _elements.Values; } }

        public bool ContainsKey(string key)
        {
            return _elements.ContainsKey(key);
        }

        public void Add(string key, JsonElement value)
        {
            _elements.Add(key, value ?? JsonNull.Instance);
        }

        public void Add(string key, bool value)
        {
            // Goes to the JsonElement overload with the value wrapped in a primitive. A duplicate
            // key throws.
            Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, char value)
        {
            Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, float value)
        {
            Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, int value)
        {
            Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, string value)
        {
            Add(key, new JsonPrimitive(value));
        }

        public bool Remove(string key)
        {
            return _elements.Remove(key);
        }

        public bool TryGetValue(string key, out JsonElement value)
        {
            return _elements.TryGetValue(key, out value);
        }

        public JsonElement this[string key]
        {
            get { return _elements[key]; }
            // Setting adds the key or replaces its value, null as JsonNull.Instance. Getting a
            // missing key throws KeyNotFoundException.
            set { _elements[key] = value ?? JsonNull.Instance; }
        }

        public override JsonElement DeepCopy()
        {
            // Passing this sends every pair through the copying constructor, so nested JsonObjects
            // are copied in turn.
            return new JsonObject(this);
        }

        public override bool Equals(object obj)
        {
            // object.Equals calls each stored element's Equals, so nested objects compare
            // recursively. For example, {"a": null} equals its deep copy because any two JsonNull
            // values are equal.
            return obj == this || (obj is JsonObject other && other._elements.Count == _elements.Count &&
                _elements.All(p => other._elements.TryGetValue(p.Key, out JsonElement e) && object.Equals(e, p.Value)));
        }

        /// <summary>
        /// XOR makes key order irrelevant, with the count as the seed: keys a and b give 2 ^
        /// hash(a) ^ hash(b) either way.
        /// </summary>
        public override int GetHashCode()
        {
            // Keys alone, so objects that Equals matches hash alike.
            return _elements.Keys.Aggregate(_elements.Count, (h, k) => h ^ k.GetHashCode());
        }
    }
}
