using System;
using System.Collections;
using System.Text;

namespace PelviVio {
    /// <summary>
    /// Base of every JSON element. The three JSON families (PelviVio, PelviVio.Data.Serialization and
    /// PelviVio.Core.Data.Serialization) all derive from this one class, which is found by name from the
    /// nested namespaces. The As conversions throw InvalidCastException on an element of another kind.
    /// </summary>
    public abstract class JsonElement : IEnumerable {
        public abstract JsonElement DeepCopy();

        public bool IsJsonPrimitive {
            get { return this is JsonPrimitive; }
        }

        public bool IsJsonObject {
            get { return this is JsonObject; }
        }

        public JsonPrimitive AsJsonPrimitive() {
            return (JsonPrimitive)this;
        }

        public JsonObject AsJsonObject() {
            return (JsonObject)this;
        }

        public JsonArray AsJsonArray() {
            return (JsonArray)this;
        }

        #region Primitive values (JsonPrimitive overrides these)

        public virtual bool AsBool() {
            throw this.NotPrimitive();
        }

        public virtual byte AsByte() {
            throw this.NotPrimitive();
        }

        public virtual char AsChar() {
            throw this.NotPrimitive();
        }

        public virtual float AsFloat() {
            throw this.NotPrimitive();
        }

        public virtual double AsDouble() {
            throw this.NotPrimitive();
        }

        public virtual short AsShort() {
            throw this.NotPrimitive();
        }

        public virtual int AsInt() {
            throw this.NotPrimitive();
        }

        public virtual long AsLong() {
            throw this.NotPrimitive();
        }

        /// <summary>
        /// A JSON null reads as a null string.
        /// </summary>
        public virtual string AsString() {
            if (this is JsonNull) {
                return null;
            }
            throw this.NotPrimitive();
        }

        private InvalidCastException NotPrimitive() {
            return new InvalidCastException(string.Format("{0} is not a JSON primitive", this.GetType().Name));
        }

        #endregion

        /// <summary>
        /// Objects and arrays walk their entries through their own IEnumerable implementation; a
        /// primitive or null has none.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return ((IEnumerable)this).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            yield break;
        }

        /// <summary>
        /// Writes the element as JSON text. JsonObject writes itself; every other element goes
        /// through the serializer, which escapes strings.
        /// </summary>
        internal virtual void Append(StringBuilder builder) {
            builder.Append(Json.SerializeFromElement(this));
        }

        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            this.Append(builder);
            return builder.ToString();
        }
    }
}
