namespace LorlaZa.Data.Stackmob.Model
{
    /// <summary>
    /// Base of the objects kept in a StackMob schema. It declares no fields of its own:
    /// StackMobSerializationMetadata walks only the fields of its subclasses.
    /// </summary>
    public abstract class StackMobModel
    {
    }
}
