namespace AnimationOrTween
{
    /// <summary>
    /// Direction that the tweening animation should play in.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The sign gives the play direction, and 0 flips whatever direction is current.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// What will happen to the GameObject when the animation gets disabled.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// The values mirror Direction, so a disable condition matches the direction with the same
        /// number.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// What happens when the animation gets enabled.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
    }

    /// <summary>
    /// Trigger condition used to determine when to play the animation.
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// Values are implicit from 0, so inserting a member renumbers every member after it.
        /// </summary>
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
