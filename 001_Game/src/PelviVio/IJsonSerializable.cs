using MiniJSON;
using PelviVio.Data.Serialization;

namespace PelviVio
{
    /// <summary>
    /// Class can be (de)serialized from/to JSON.
    /// </summary>
    public interface IJsonSerializable
    {
        /// <summary>
        /// Deserializes the given <see cref="JsonObject"/> into this instance.
        /// </summary>
        /// <param name="obj"><see cref="JsonObject"/> to replace this instance with.</param>
        void FromJsonObject( JsonObject obj );
        /// <summary>
        /// Serializes this instance into a <see cref="JsonObject"/>.
        /// </summary>
        /// <returns>This instance as a <see cref="JsonObject"/>.</returns>
        JsonObject ToJsonObject();
    }
}
