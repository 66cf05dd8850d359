using MiniJSON;
using PelviVio;

namespace PelviVio.Data.Serialization
{
    /// <summary>
    /// Class can be (de)serialized from/to JSON.
    /// </summary>
    public interface IJsonSerializable
    {
        /// <summary>
        /// Deserializes the given <see cref="JsonObject"/> into this instance.
        /// </summary>
        void FromJsonObject( JsonObject obj );
        /// <summary>
        /// Serializes this instance into a <see cref="JsonObject"/>.
        /// </summary>
        JsonObject ToJsonObject();
    }

    /// <summary>
    /// Class can be (de)serialized from/to JSON.
    /// </summary>
    /// <typeparam name="T">N/A</typeparam>
    public interface ISerializable<T>
    {
        /// <summary>
        /// Deserializes the given <see cref="JsonObject"/> into this instance.
        /// </summary>
        void FromJsonObject( JsonObject obj );
        /// <summary>
        /// Serializes this instance into a <see cref="JsonObject"/>.
        /// </summary>
        JsonObject ToJsonObject();
    }
}
