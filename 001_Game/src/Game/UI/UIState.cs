namespace Game.UI
{
    /// <summary>
    /// Base class for game state
    /// </summary>
    public abstract class UIState
    {
        /// <summary>
        /// Called on entering a new state
        /// </summary>
        public abstract void Enter();

        /// <summary>
        /// Called when exiting a state
        /// </summary>
        public abstract void Exit();
    }
}
