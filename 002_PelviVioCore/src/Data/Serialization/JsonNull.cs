/*
 * Represents the json null value through a shared Instance: any two JsonNull objects are equal and
 * hash alike, and DeepCopy returns Instance rather than a new object.
 */
namespace PelviVio.Core.Data.Serialization
{
    /// <summary>
    /// Representation of a json null value.
    /// </summary>
    public class JsonNull : JsonElement
    {
        public static readonly JsonNull Instance = new JsonNull();

        public override bool Equals(object obj)
        {
            return this == obj || obj is JsonNull;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        public override JsonElement DeepCopy()
        {
            return Instance;
        }
    }
}
