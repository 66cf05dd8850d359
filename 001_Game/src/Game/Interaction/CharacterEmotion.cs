namespace Game.Interaction
{
    /// <summary>
    /// Character's emotion states
    /// </summary>
    public enum CharacterEmotion
    { 
        /// <summary>
        /// Values are explicit so that stored or animator-bound integers keep their meaning.
        /// </summary>
        Contemplative = 0,
        Beckoning = 1,
        Happy = 2,
        Contrary = 3,
        Dissapointed = 4
    }
}
