/*
 * Lists the Main UI states as integers 0 to 31, with no value repeated.
 */
namespace Game.UI
{
    /// <summary>
    /// UIStates.Main - available states of the Main UISate
    /// </summary>
    public enum UIStatesMain
    { 
        None=0,

        Cooldown = 26,

        CompetitionOver = 27,

        /// <summary>
        /// Implicit numbering runs from here up to TermsAndConditions = 25, so inserting a member
        /// shifts later values into Cooldown's 26.
        /// </summary>
        EcardChoosePhoto=1,
        EcardBuild,
        EcardSaveOrShare,
        EcardConfirmClose,
        EcardTweet,
        EcardFacebook,

        Redeem,
        Search,

        Conversation,
        Home,
        ConversationChoice,

        ShareDevil,
        ShareAngel,
        FacebookAngel,
        FacebookDevil,
        TweetAngel,
        TweetDevil,

        Spin,
        WellDone,
        Lose,
        Win,
        Splash,

        WinIdle,
        RedeemIdle,
        TermsAndConditions,
        /// <summary>
        /// Resumes after the explicit 26 and 27, so the members below take 29 to 31.
        /// </summary>
        PlayAtHotel = 28,
        EnableGps,
        NoShareAngel,
        NoShareDevil
    }
}
