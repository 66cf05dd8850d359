namespace Game.Interaction
{
    /// <summary>
    /// Character's target.
    /// </summary>
    public enum CharacterTarget
    { 
        /// <summary>
        /// Look at the slot machine.
        /// </summary>
        LookTo = 0,

        /// <summary>
        /// Look away from the slot machine
        /// </summary>
        LookAway = 1,

        /// <summary>
        /// Look at the user.
        /// </summary>
        User = 2
    }
}
