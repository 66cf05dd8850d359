namespace Game.Interaction
{
    /// <summary>
    /// Direction of the Spinner
    /// </summary>
    public enum SpinDirection
    { 
        /// <summary>
        /// The sign can serve as a multiplier on spin rotation.
        /// </summary>
        Left = -1,
        Right = 1,
    }
}
