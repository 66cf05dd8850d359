namespace Game.Interaction
{
    /// <summary>
    /// Chracter's type
    /// </summary>
    public enum CharacterType
    { 
        /// <summary>
        /// Explicit values keep serialized data stable if members are reordered.
        /// </summary>
        Devil = 0,
        Angel = 1
    }
}
