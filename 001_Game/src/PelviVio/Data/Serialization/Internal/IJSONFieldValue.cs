/*
 * A value that produces its own serialized string through Serialize.
 */
namespace PelviVio.Data.Serialization.Internal
{
    public interface IJSONFieldValue
    {
        string Serialize();
    }
}
