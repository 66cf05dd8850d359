namespace Game.UI
{
    /// <summary>
    /// UIStates.Help - available states of the Help UISate
    /// </summary>
    public enum UIStatesHelp
    {
        /// <summary>
        /// None is 0 and means no help page is shown.
        /// </summary>
        None = 0,

        EcardPage1 = 1,
        EcardPage2 = 2,
        SearchPage1 = 3,
        SearchPage2 = 4
    }
}
