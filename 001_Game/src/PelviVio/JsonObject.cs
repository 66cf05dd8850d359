/*
 * Holds a JSON object as a string-keyed dictionary of JsonElement values and exposes it through
 * the standard dictionary interfaces. The Add overloads turn C# scalars, sequences and
 * IJsonSerializable objects into elements, storing JsonNull.Instance wherever a reference argument
 * is null. The Get overloads read entries back and return the caller's default when a key is
 * missing or holds the wrong kind of element. Scalar and single-object getters check the element
 * kind first, while array getters attempt the conversion and log a Unity warning on failure.
 * DeepCopy, CopyTo and the copying constructor duplicate values recursively, and Append writes
 * compact JSON text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

namespace PelviVio {
    /// <summary>
    /// Dictionary rules apply throughout: a null key throws, and a duplicate key passed to any Add
    /// overload throws ArgumentException.
    /// </summary>
    public sealed class JsonObject : JsonElement, ICollection<KeyValuePair<string, JsonElement>>, IDictionary<string, JsonElement> {
        private readonly Dictionary<string, JsonElement> _elements;

        public JsonObject() {
            this._elements = new Dictionary<string, JsonElement>();
        }

        /// <summary>
        /// Deep-copies each value, so the new object shares no elements with the source; DeepCopy
        /// relies on this. A source holding the same key twice makes Dictionary.Add throw.
        /// </summary>
        public JsonObject(ICollection<KeyValuePair<string, JsonElement>> keyCollection) {
            this._elements = new Dictionary<string, JsonElement>(keyCollection.Count);

            foreach (KeyValuePair<string, JsonElement> current in keyCollection) {
                this._elements.Add(current.Key, current.Value.DeepCopy());
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public int Count {
            get {
                return this._elements.Count;
            }
        }

        /// <summary>
        /// Always false, since every mutating member of the interfaces is implemented.
        /// </summary>
        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public JsonElement this[string key] {
            // A missing key throws KeyNotFoundException here; TryGetValue or a Get overload avoids
            // that.
            get {
                return this._elements[key];
            }
            set {
                // Replaces an existing entry instead of throwing; as in Add, null is stored as
                // JsonNull.Instance.
                this._elements[key] = value ?? JsonNull.Instance;
            }
        }

        /// <summary>
        /// These are live views of the underlying dictionary, not snapshots, so later Add or Remove
        /// calls show through them.
        /// </summary>
        public ICollection<string> Keys {
            get {
                return this._elements.Keys;
            }
        }

        public ICollection<JsonElement> Values {
            get {
                return this._elements.Values;
            }
        }

        /// <summary>
        /// Declared new to hide JsonElement's GetEnumerator, so foreach over a JsonObject yields
        /// key/value pairs. The stored elements themselves are yielded, not copies.
        /// </summary>
        public new IEnumerator<KeyValuePair<string, JsonElement>> GetEnumerator() {
            return this._elements.GetEnumerator();
        }

        public void Add(KeyValuePair<string, JsonElement> item) {
            // As in Add(string, JsonElement), a null value is stored as JsonNull.Instance.
            this._elements.Add(item.Key, item.Value ?? JsonNull.Instance);
        }

        public void Clear() {
            this._elements.Clear();
        }

        /// <summary>
        /// Matches the value by reference, not by Equals. A pair holding an equal but distinct
        /// element, such as one produced by CopyTo, returns false.
        /// </summary>
        public bool Contains(KeyValuePair<string, JsonElement> item) {
            JsonElement jsonElement;
            return this._elements.TryGetValue(item.Key, out jsonElement) && (object)jsonElement == (object)item.Value;
        }

        /// <summary>
        /// Unlike the enumerator, this writes deep copies of the values, starting at arrayIndex in
        /// dictionary enumeration order. There is no length check, so a short array throws
        /// IndexOutOfRangeException after the earlier slots have been filled.
        /// </summary>
        public void CopyTo(KeyValuePair<string, JsonElement>[] array, int arrayIndex) {
            int index = 0;
            foreach (KeyValuePair<string, JsonElement> current in this._elements) {
                array[arrayIndex + index] = new KeyValuePair<string, JsonElement>(current.Key, current.Value.DeepCopy());
                ++index;
            }
        }

        /// <summary>
        /// Removes only when Contains passes, so the value must be the very instance stored under
        /// that key.
        /// </summary>
        public bool Remove(KeyValuePair<string, JsonElement> item) {
            return this.Contains(item) && this._elements.Remove(item.Key);
        }

        public bool ContainsKey(string key) {
            return this._elements.ContainsKey(key);
        }

        #region ADD

        /// <summary>
        /// Every Add overload goes through Dictionary.Add, so an existing key throws
        /// ArgumentException; the indexer is the way to overwrite an entry. The value-type
        /// overloads below cannot receive null and wrap the value in a JsonPrimitive directly.
        /// </summary>
        public void Add(string key, JsonElement value) {
            this._elements.Add(key, value ?? JsonNull.Instance);
        }

        /// <summary>
        /// Stores the ToJsonObject result taken at call time, so later changes to value do not
        /// reach this entry.
        /// </summary>
        public void Add(string key, IJsonSerializable value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : value.ToJsonObject());
        }

        public void Add(string key, IEnumerable<IJsonSerializable> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, bool value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, byte value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, char value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, float value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, double value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, short value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, int value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        public void Add(string key, long value) {
            this._elements.Add(key, new JsonPrimitive(value));
        }

        /// <summary>
        /// string is a reference type, so null maps to JsonNull.Instance like the other reference
        /// overloads instead of becoming a primitive.
        /// </summary>
        public void Add(string key, string value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonPrimitive(value));
        }

        /// <summary>
        /// Each sequence overload hands the sequence to a JsonArray constructor. A null sequence is
        /// stored as JsonNull.Instance rather than as an empty array.
        /// </summary>
        public void Add(string key, IEnumerable<bool> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<byte> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<char> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<float> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<double> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<short> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<int> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<long> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        public void Add(string key, IEnumerable<string> value) {
            this._elements.Add(key, value == null ? JsonNull.Instance : (JsonElement)new JsonArray(value));
        }

        #endregion

        public bool Remove(string key) {
            return this._elements.Remove(key);
        }

        public bool TryGetValue(string key, out JsonElement value) {
            return this._elements.TryGetValue(key, out value);
        }

        #region GET

        /// <summary>
        /// Each scalar getter returns defaultValue unless the key exists and holds a JsonPrimitive
        /// of the matching kind. For example, a key holding a JsonArray makes Get(key, true) return
        /// true.
        /// </summary>
        public bool Get(string key, bool defaultValue) {
            JsonElement jsonElement;
            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsBoolean) {
                    return jsonPrimitive.AsBool();
                }
            }
            return defaultValue;
        }

        public byte Get(string key, byte defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                // Any number passes this check; narrowing the value to byte is left to AsByte.
                if (jsonPrimitive.IsNumber) {
                    return jsonPrimitive.AsByte();
                }
            }
            return defaultValue;
        }

        public char Get(string key, char defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                // A char is read only from a primitive that reports IsString, not IsNumber; AsChar
                // performs the conversion.
                if (jsonPrimitive.IsString) {
                    return jsonPrimitive.AsChar();
                }
            }
            return defaultValue;
        }

        public float Get(string key, float defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsNumber) {
                    return jsonPrimitive.AsFloat();
                }
            }
            return defaultValue;
        }

        public double Get(string key, double defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsNumber) {
                    return jsonPrimitive.AsDouble();
                }
            }
            return defaultValue;
        }

        public short Get(string key, short defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsNumber) {
                    return jsonPrimitive.AsShort();
                }
            }
            return defaultValue;
        }

        public int Get(string key, int defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsNumber) {
                    return jsonPrimitive.AsInt();
                }
            }
            return defaultValue;
        }

        public long Get(string key, long defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsNumber) {
                    return jsonPrimitive.AsLong();
                }
            }
            return defaultValue;
        }

        public string Get(string key, string defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonPrimitive) {
                JsonPrimitive jsonPrimitive = jsonElement.AsJsonPrimitive();

                if (jsonPrimitive.IsString) {
                    return jsonPrimitive.AsString();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Only a JsonObject entry is decoded, and any other element kind returns defaultValue. An
        /// exception thrown by FromJsonObject is not caught here, unlike in the array getters.
        /// </summary>
        public T Get<T>(string key, T defaultValue) where T : IJsonSerializable, new() {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement) && jsonElement.IsJsonObject) {
                JsonObject jsonObject = jsonElement.AsJsonObject();

                // For a reference type default(T) is null, so a fresh instance is created. For a
                // value type default(T) is already a zeroed value. Either way the result is never
                // defaultValue itself, so the caller's default is not mutated.
                T t = default(T) == null ? new T() : default(T);
                t.FromJsonObject(jsonObject);
                return t;
            }
            return defaultValue;
        }

        /// <summary>
        /// The array getters do not check the element kind first. They call AsJsonArray and the
        /// typed conversion inside try, turn any exception into a warning naming the key, and then
        /// fall back to defaultValue. A missing key returns defaultValue without a warning.
        /// </summary>
        public bool[] Get(string key, bool[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsBoolArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid bool values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid bool values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public byte[] Get(string key, byte[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsByteArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid byte values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid byte values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public char[] Get(string key, char[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsCharArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid char values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid char values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public float[] Get(string key, float[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsFloatArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid float values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid float values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public double[] Get(string key, double[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsDoubleArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid double values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid double values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public short[] Get(string key, short[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsShortArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid short values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid short values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public int[] Get(string key, int[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsIntArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid int values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid int values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public long[] Get(string key, long[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsLongArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid long values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid long values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        public string[] Get(string key, string[] defaultValue) {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsStringArray();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid string values.\nException: {1}", key, ex));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid string values.\nException: {1}", key, ex));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Elements are converted by AsTypeArray&lt;T&gt;. The typed warnings here also name
        /// typeof(T), which is passed as the third format argument {2}, after the exception.
        /// </summary>
        public T[] Get<T>(string key, T[] defaultValue) where T : IJsonSerializable, new() {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsTypeArray<T>();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid {2} values.\nException: {1}", key, ex, typeof(T)));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid {2} values.\nException: {1}", key, ex, typeof(T)));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Needs its own name because C# cannot overload on constraints alone; with the same
        /// parameters it would clash with Get&lt;T&gt;(string, T[]). Its constraint requires
        /// ScriptableObject and drops new().
        /// </summary>
        public T[] GetScriptableObjectArray<T>(string key, T[] defaultValue) where T : ScriptableObject, IJsonSerializable {
            JsonElement jsonElement;

            if (this._elements.TryGetValue(key, out jsonElement)) {
                try {
                    return jsonElement.AsJsonArray().AsScriptableObjectArray<T>();
                }
                catch (InvalidCastException ex) {
                    Debug.LogWarning(string.Format("Element at key value {0} is not a JsonArray.\nException: {1}", key, ex));
                }
                catch (InvalidOperationException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid {2} values.\nException: {1}", key, ex, typeof(T)));
                }
                catch (NotSupportedException ex) {
                    Debug.LogWarning(string.Format("Not all JsonArray elements at key value {0} were valid {2} values.\nException: {1}", key, ex, typeof(T)));
                }
                catch (Exception ex) {
                    Debug.LogWarning(string.Format("Failed to get expected array values from JsonObject at key {0}.\nException: {1}", key, ex));
                }
            }
            return defaultValue;
        }

        #endregion

        /// <summary>
        /// Recursive, because the copying constructor calls DeepCopy on each value.
        /// </summary>
        public override JsonElement DeepCopy() {
            return new JsonObject(this);
        }

        /// <summary>
        /// Order-insensitive. Two objects are equal when they hold the same keys and each pair of
        /// values matches under object.Equals, which defers to the elements' own Equals. The Count
        /// check rules out other holding extra keys.
        /// </summary>
        public override bool Equals(object obj) {
            return obj == this || obj is JsonObject other && other._elements.Count == this._elements.Count &&
                this._elements.All(p => other._elements.TryGetValue(p.Key, out JsonElement e) && object.Equals(e, p.Value));
        }

        /// <summary>
        /// XOR ignores order, so the dictionary's enumeration order never changes the hash; keys
        /// "a" and "b" give 2 ^ hash("a") ^ hash("b") either way.
        /// </summary>
        public override int GetHashCode() {
            // Keys alone, so objects that Equals matches hash alike.
            return this._elements.Keys.Aggregate(this._elements.Count, (h, k) => h ^ k.GetHashCode());
        }

        /// <summary>
        /// Allocates one builder and lets Append write all nested elements into it.
        /// </summary>
        public override string ToString() {
            StringBuilder stringBuilder = new StringBuilder();
            this.Append(stringBuilder);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes entries in dictionary enumeration order, which is not sorted. Each key is
        /// formatted by Json.Serialize and each value appends itself, so nested objects and arrays
        /// recurse into the same builder.
        /// </summary>
        internal override void Append(StringBuilder builder) {
            builder.Append("{");
            int index = 0;
            foreach (KeyValuePair<string, JsonElement> current in this._elements) {
                builder.Append(Json.Serialize(current.Key));
                builder.Append(":");
                current.Value.Append(builder);
                // Comparing the running index with Count - 1 puts commas only between entries. Two
                // entries give key:value,key:value with no trailing comma, and an empty object
                // gives {}.
                if (index != this._elements.Count - 1) {
                    builder.Append(",");
                }
                ++index;
            }
            builder.Append("}");
        }
    }
}
