/*
 * An ordered JSON array kept as one list of JsonElement. It is filled by the constructors or by
 * Add: a record is stored as the JsonObject its ToJsonObject returns, and a primitive value as a
 * new JsonPrimitive. It is read back by enumerating it, or by the As*Array methods, which map each
 * element through the matching JsonElement conversion. DeepCopy rebuilds the whole tree, so the
 * copy shares no element with the original. Data.SetObjects builds one of these with a capacity
 * and Add, then writes it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace PelviVio {
    /// <summary>
    /// Ordered JSON array. The typed As*Array conversions throw (InvalidCastException, FormatException...)
    /// when an element cannot be read as the requested type; JsonObject's array Gets catch that.
    /// </summary>
    public sealed class JsonArray : JsonElement, IEnumerable<JsonElement> {
        /// <summary>
        /// The only state. Elements enumerate and convert in the order they were added.
        /// </summary>
        private readonly List<JsonElement> _elements;

        public JsonArray() {
            this._elements = new List<JsonElement>();
        }

        /// <summary>
        /// The capacity only presizes the list; Count stays 0 until elements are added.
        /// Data.SetObjects passes its row count here.
        /// </summary>
        public JsonArray(int capacity) {
            this._elements = new List<JsonElement>(capacity);
        }

        /// <summary>
        /// Each value is converted by Add as it is met, so the array holds a snapshot of the
        /// records.
        /// </summary>
        public JsonArray(IEnumerable<IJsonSerializable> values) : this() {
            foreach (IJsonSerializable value in values) {
                this.Add(value);
            }
        }

        /// <summary>
        /// The cast to the non-generic IEnumerable makes these calls bind to the private
        /// constructor below rather than to the same overload. Each value is boxed on the way.
        /// </summary>
        public JsonArray(IEnumerable<bool> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<byte> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<char> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<float> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<double> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<short> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<int> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<long> values) : this((IEnumerable)values) { }
        public JsonArray(IEnumerable<string> values) : this((IEnumerable)values) { }

        /// <summary>
        /// Every item becomes its own JsonPrimitive; for example, new int[] {1, 2} gives Count 2.
        /// </summary>
        private JsonArray(IEnumerable primitives) : this() {
            foreach (object value in primitives) {
                this._elements.Add(new JsonPrimitive(value));
            }
        }

        /// <summary>
        /// Wraps a parsed list: dictionaries become JsonObject, lists JsonArray, null JsonNull and
        /// anything else JsonPrimitive.
        /// </summary>
        public static JsonArray FromObjects(IEnumerable<object> objects) {
            JsonArray array = new JsonArray();
            foreach (object obj in objects) {
                array.Add(Json.ElementFromObject(obj));
            }
            return array;
        }

        public int Count {
            get { return this._elements.Count; }
        }

        public void Add(JsonElement element) {
            this._elements.Add(element);
        }

        /// <summary>
        /// The value is converted now, so later changes to it are not reflected here.
        /// </summary>
        public void Add(IJsonSerializable value) {
            this._elements.Add(value.ToJsonObject());
        }

        /// <summary>
        /// A foreach over a variable typed as JsonArray binds here and yields the stored elements
        /// directly.
        /// </summary>
        public new IEnumerator<JsonElement> GetEnumerator() {
            return this._elements.GetEnumerator();
        }

        /// <summary>
        /// The non-generic route goes through the generic enumerator, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Conversions run eagerly through ToArray. The first element that cannot convert throws,
        /// and no partial array is returned.
        /// </summary>
        public bool[] AsBoolArray() {
            return this._elements.Select(e => e.AsBool()).ToArray();
        }

        public byte[] AsByteArray() {
            return this._elements.Select(e => e.AsByte()).ToArray();
        }

        public char[] AsCharArray() {
            return this._elements.Select(e => e.AsChar()).ToArray();
        }

        public float[] AsFloatArray() {
            return this._elements.Select(e => e.AsFloat()).ToArray();
        }

        public double[] AsDoubleArray() {
            return this._elements.Select(e => e.AsDouble()).ToArray();
        }

        public short[] AsShortArray() {
            return this._elements.Select(e => e.AsShort()).ToArray();
        }

        public int[] AsIntArray() {
            return this._elements.Select(e => e.AsInt()).ToArray();
        }

        public long[] AsLongArray() {
            return this._elements.Select(e => e.AsLong()).ToArray();
        }

        public string[] AsStringArray() {
            return this._elements.Select(e => e.AsString()).ToArray();
        }

        /// <summary>
        /// Every element must be a JsonObject; each is read into a new T.
        /// </summary>
        public T[] AsTypeArray<T>() where T : IJsonSerializable, new() {
            // Each element is read into a fresh T, so the returned records do not share state with
            // one another.
            return this._elements.Select(e => {
                T t = new T();
                t.FromJsonObject(e.AsJsonObject());
                return t;
            }).ToArray();
        }

        /// <summary>
        /// As AsTypeArray, with each T made by ScriptableObject.CreateInstance.
        /// </summary>
        public T[] AsScriptableObjectArray<T>() where T : ScriptableObject, IJsonSerializable {
            return this._elements.Select(e => {
                T t = ScriptableObject.CreateInstance<T>();
                t.FromJsonObject(e.AsJsonObject());
                return t;
            }).ToArray();
        }

        /// <summary>
        /// Each element copies itself. Nested arrays and objects are duplicated too, so a change to
        /// the copy leaves this array unchanged.
        /// </summary>
        public override JsonElement DeepCopy() {
            JsonArray copy = new JsonArray(this._elements.Count);
            foreach (JsonElement element in this._elements) {
                copy.Add(element.DeepCopy());
            }
            return copy;
        }
    }
}
