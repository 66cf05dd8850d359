/*
 * Four independent UI layers (main, help, redeem and error) plus a loading flag are driven from
 * one scene object. Each layer maps its enum to one UIState object built in Awake. Awake switches
 * every container on and Start switches them all off before entering Splash for main and None for
 * the other three layers, so each state shows only what its Enter turns on. Each SetState method
 * runs the old state's Exit, records it as previous, looks up and enters the new state, rebuilds
 * panels and raises that layer's static event. The static properties all reach the fields through
 * Instance, so they need a GameUIState in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Ar;
using Game.Datacontrol;
using Game.UI;
using Game.UI.Elements;

namespace Game.UI
{
    /// <summary>
    /// This class handles most of the game's transition from states.
    /// Eg. Home > Search > Idle etc
    /// </summary>
    public class GameUIState : MonoBehaviour
    {
        /// <summary>
        /// Holds one object per main state, created once in Awake and reused on every visit, so a
        /// state re-entered later is the same instance whose Enter subscribes the same handlers
        /// that its Exit removed. Every value passed to SetStateMain needs an entry here, because
        /// the lookup is an indexer and not TryGetValue.
        /// </summary>
        private Dictionary<UIStatesMain, UIState> _mainUIStates;
        /// <summary>
        /// Help pages, for example SearchPage1, which UIStateConversation opens from its Help
        /// button while the main state stays Conversation.
        /// </summary>
        private Dictionary<UIStatesHelp, UIState> _helpUIStates;
        /// <summary>
        /// Redeem popups layered on top of whatever main state is active; None maps to a separate
        /// UIStateNone object.
        /// </summary>
        private Dictionary<UIStatesRedeem, UIState> _redeemUIStates;
        /// <summary>
        /// Error popups, kept apart from the main layer so an error can be shown without exiting
        /// the current main state.
        /// </summary>
        private Dictionary<UIStatesError, UIState> _errorUIStates;

        /// <summary>
        /// Null until the first SetStateMain call, which is why the transition methods check for
        /// null before calling Exit.
        /// </summary>
        private UIState _currentMain;
        /// <summary>
        /// Stays null after the first transition, because nothing has been exited yet.
        /// </summary>
        private UIState _previousMain;

        private UIState _currentHelp;
        private UIState _previousHelp;

        private UIState _currentRedeem;
        private UIState _previousRedeem;

        private UIState _currentError;
        private UIState _previousError;

        /// <summary>
        /// Enum mirror of _currentMain; before the first transition it holds the enum's default
        /// value rather than a real state.
        /// </summary>
        private UIStatesMain _currentMainState;
        /// <summary>
        /// Read by UIStateConfirmClose's No handler to return to the screen that opened the close
        /// confirmation.
        /// </summary>
        private UIStatesMain _previousMainState;

        private UIStatesHelp _currentHelpState;
        private UIStatesHelp _previousHelpState;

        private UIStatesRedeem _currentRedeemState;
        private UIStatesRedeem _previousRedeemState;

        private UIStatesError _currentErrorState;
        private UIStatesError _previousErrorState;

        /// <summary>
        /// Starts false, so the SetStateLoading(false) call in Start changes nothing and raises no
        /// event.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Cached scene instance behind every static member; filled lazily by the Instance getter.
        /// </summary>
        private static GameUIState _Instance;
        /// <summary>
        /// Raised with the previous and current state objects, not the enum values; on the first
        /// transition the previous one is null.
        /// </summary>
        public static event StateChangedHandler MainStateChanged;
        public static event StateChangedHandler HelpStateChanged;
        public static event StateChangedHandler RedeemStateChanged;
        public static event StateChangedHandler ErrorStateChanged;
        /// <summary>
        /// Raised with the new flag value, and only when the flag actually changes.
        /// </summary>
        public static event LoadingStateChangedHandler LoadingStateChanged;

        /// <summary>
        /// Every static property and transition method goes through this getter, so they work from
        /// any script without a reference to the component.
        /// </summary>
        public static GameUIState Instance
        {
            get
            {
                // Unity's overloaded equality makes a destroyed component compare equal to null,
                // so after destruction the getter searches the scene again instead of returning
                // the dead object.
                if(_Instance == null)
                {
                    // FindObjectOfType only returns active objects in loaded scenes and gives null
                    // when none exists; SetStateLoading checks for that null result.
                    _Instance = FindObjectOfType(typeof(GameUIState)) as GameUIState;
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The setters are private, so only the SetState methods below move a layer's current and
        /// previous values, and they keep each object and its enum value in step.
        /// </summary>
        public static UIState CurrentMain
        {
            get { return Instance._currentMain; }
            private set { Instance._currentMain = value; }
        }

        public static UIState PreviousMain
        {
            get { return Instance._previousMain; }
            private set { Instance._previousMain = value; }
        }

        public static UIState CurrentHelp
        {
            get { return Instance._currentHelp; }
            private set { Instance._currentHelp = value; }
        }

        public static UIState PreviousHelp
        {
            get { return Instance._previousHelp; }
            private set { Instance._previousHelp = value; }
        }

        public static UIState CurrentRedeem
        {
            get { return Instance._currentRedeem; }
            private set { Instance._currentRedeem = value; }
        }

        public static UIState PreviousRedeem
        {
            get { return Instance._previousRedeem; }
            private set { Instance._previousRedeem = value; }
        }

        public static UIState CurrentError
        {
            get { return Instance._currentError; }
            private set { Instance._currentError = value; }
        }

        public static UIState PreviousError
        {
            get { return Instance._previousError; }
            private set { Instance._previousError = value; }
        }

        /// <summary>
        /// Read by state handlers that need the enum value rather than the object, since the
        /// dictionaries map enum to object and not back.
        /// </summary>
        public static UIStatesMain CurrentMainState
        {
            get { return Instance._currentMainState; }
            private set { Instance._currentMainState = value; }
        }

        public static UIStatesMain PreviousMainState
        {
            get { return Instance._previousMainState; }
            private set { Instance._previousMainState = value; }
        }

        public static UIStatesHelp CurrentHelpState
        {
            get { return Instance._currentHelpState; }
            private set { Instance._currentHelpState = value; }
        }

        public static UIStatesHelp PreviousHelpState
        {
            get { return Instance._previousHelpState; }
            private set { Instance._previousHelpState = value; }
        }

        public static UIStatesRedeem CurrentRedeemState
        {
            get { return Instance._currentRedeemState; }
            private set { Instance._currentRedeemState = value; }
        }

        public static UIStatesRedeem PreviousRedeemState
        {
            get { return Instance._previousRedeemState; }
            private set { Instance._previousRedeemState = value; }
        }

        public static UIStatesError CurrentErrorState
        {
            get { return Instance._currentErrorState; }
            private set { Instance._currentErrorState = value; }
        }

        public static UIStatesError PreviousErrorState
        {
            get { return Instance._previousErrorState; }
            private set { Instance._previousErrorState = value; }
        }

        //======================================================================

        /// <summary>
        /// Called on startup.
        /// </summary>
        private void Awake()
        {
            // Activate all UI containers so that all start functions are called.
            GameUIContainers.ARChoice.SetActive(true);
            // This list must match the one in Start one for one; a container switched on here but
            // missing from Start would stay visible behind every state.
            GameUIContainers.ARMain.SetActive(true);
            GameUIContainers.BackgroundAngel.SetActive(true);
            GameUIContainers.BackgroundDevil.SetActive(true);
            GameUIContainers.BackgroundRose.SetActive(true);
            GameUIContainers.EcardBackNext.SetActive(true);
            GameUIContainers.EcardChoosePhoto.SetActive(true);
            GameUIContainers.EcardCloseWithoutSave.SetActive(true);
            GameUIContainers.ConnectionError.SetActive(true);
            GameUIContainers.Conversation.SetActive(true);
            GameUIContainers.ConversationSearching.SetActive(true);
            GameUIContainers.EcardMain.SetActive(true);
            GameUIContainers.EcardDressItems.SetActive(true);
            GameUIContainers.EcardFacebook.SetActive(true);
            GameUIContainers.EcardTutorialPage1.SetActive(true);
            GameUIContainers.EcardTutorialPage2.SetActive(true);
            GameUIContainers.EcardTweet.SetActive(true);
            GameUIContainers.EnjoyShare.SetActive(true);
            GameUIContainers.FacebookAngel.SetActive(true);
            GameUIContainers.FacebookDevil.SetActive(true);
            GameUIContainers.GpsErrorRedeem.SetActive(true);
            GameUIContainers.GpsErrorSpin.SetActive(true);
            GameUIContainers.Home.SetActive(true);
            GameUIContainers.LocationError.SetActive(true);
            GameUIContainers.LoseSpin.SetActive(true);
            GameUIContainers.NoShare.SetActive(true);
            GameUIContainers.RedeemWindow.SetActive(true);
            GameUIContainers.SaveOrShare.SetActive(true);
            GameUIContainers.Searching.SetActive(true);
            GameUIContainers.SearchingTutorialPage1.SetActive(true);
            GameUIContainers.SearchingTutorialPage2.SetActive(true);
            GameUIContainers.ShareAngel.SetActive(true);
            GameUIContainers.ShareDevil.SetActive(true);
            GameUIContainers.Spin.SetActive(true);
            GameUIContainers.SureRedeem.SetActive(true);
            GameUIContainers.TermsAndConditions.SetActive(true);
            GameUIContainers.TweetAngel.SetActive(true);
            GameUIContainers.TweetDevil.SetActive(true);
            GameUIContainers.WellDone.SetActive(true);
            GameUIContainers.Wheel.SetActive(true);
            GameUIContainers.Win.SetActive(true);
            GameUIContainers.WinShareFacebook.SetActive(true);
            GameUIContainers.WinShareTweet.SetActive(true);
            GameUIContainers.WinIdle.SetActive(true);
            GameUIContainers.PhotoTakenNotification.SetActive(true);
            GameUIContainers.LoadingThrobber.SetActive(true);
            GameUIContainers.Cooldown.SetActive(true);
            GameUIContainers.Splash.SetActive(true);
            GameUIContainers.CompetitionOver.SetActive(true);
            GameUIContainers.PlayAtHotel.SetActive(true);
            GameUIContainers.EnableGps.SetActive(true);
            // The conversation cancel popup is turned on here and back off in Start; after that
            // only UIStateConversation shows it, when a marker other than the interaction marker
            // is found.
            GameUIContainers.ConversationCancel.SetActive(true);
            GameUIContainers.InvalidSpin.SetActive(true);
            GameUIContainers.SearchingHint.SetActive(true);
            GameUIContainers.RedeemCode.SetActive(true);
            GameUIContainers.RedeemCodeError.SetActive(true);
            GameUIContainers.SpinError.SetActive(true);
            GameUIContainers.DebugButton.SetActive(true);
            GameUIContainers.DebugMenu.SetActive(true);
            GameUIContainers.EcardSavedNotification.SetActive(true);
            GameUIContainers.ConversationPips.SetActive(true);

            // Main 's are the main base game states like Search, Spin, Win etc
            _mainUIStates = new Dictionary<UIStatesMain, UIState>()
                                {
                                    {UIStatesMain.None, new UIStateNone()},
                                    {UIStatesMain.Splash, new UIStateSplash()},
                                    {UIStatesMain.Home, new UIStateHome()},
                                    {UIStatesMain.Search, new UIStateSearch()},
                                    {UIStatesMain.Conversation, new UIStateConversation()},
                                    {UIStatesMain.ConversationChoice, new UIStateConversationChoice()},

                                    // AR ANGEL
                                    {UIStatesMain.ShareAngel, new UIStateShareAngel()},
                                    
                                    // AR DEVIL
                                    {UIStatesMain.ShareDevil, new UIStateShareDevil()},                                    
                                    
                                    // ECARD PAGE
                                    {UIStatesMain.EcardChoosePhoto, new UIStateEcardChoosePhoto()},
                                    {UIStatesMain.EcardBuild, new UIStateEcardBuild()},
                                    {UIStatesMain.EcardSaveOrShare, new UIStateEcardSaveOrShare()},
                                    {UIStatesMain.EcardConfirmClose, new UIStateConfirmClose()},
                                    {UIStatesMain.EcardTweet, new UIStateEcardTweet()},
                                    {UIStatesMain.EcardFacebook, new UIStateEcardFacebook()},

                                    // AR ANGEL slide sharing
                                    {UIStatesMain.FacebookAngel, new UIStateFacebookAngel()},
                                    {UIStatesMain.TweetAngel, new UIStateTweetAngel()},
                                    
                                    // AR DEVIL slide sharing
                                    {UIStatesMain.FacebookDevil, new UIStateFacebookDevil()},
                                    {UIStatesMain.TweetDevil, new UIStateTweetDevil()},
                                                                        
                                    // REDEEM PAGE and subsiquent
                                    {UIStatesMain.Redeem, new UIStateRedeem()},
                                    {UIStatesMain.RedeemIdle, new UIStateRedeemIdle()},
                                    
                                    // WIN PAGE
                                    {UIStatesMain.WellDone, new UIStateWellDone()},
                                    {UIStatesMain.Spin, new UIStateSpin()},
                                    {UIStatesMain.Lose, new UIStateLose()},
                                    {UIStatesMain.Win, new UIStateWin()},
                                    {UIStatesMain.WinIdle, new UIStateWinIdle()},
                                    {UIStatesMain.TermsAndConditions, new UIStateTermsAndConditions()},
                                    {UIStatesMain.Cooldown, new UIStateCooldown()},
                                    {UIStatesMain.CompetitionOver, new UIStateCompetitionOver()},
                                    {UIStatesMain.PlayAtHotel, new UIStatePlayAtHotel()},
                                    {UIStatesMain.EnableGps, new UIStateEnableGps()},
                                    {UIStatesMain.NoShareAngel, new UIStateNoShareAngel()},
                                    {UIStatesMain.NoShareDevil, new UIStateNoShareDevil()}
                                };

            // Help ae a general concept that allows the player to get help from the game state.
            // This are mostly popup tips or appropriate help
            _helpUIStates = new Dictionary<UIStatesHelp, UIState>()
                                {
                                    {UIStatesHelp.None, new UIStateNone()},
                                    {UIStatesHelp.EcardPage1, new UIStateEcardHelpPage1()},
                                    {UIStatesHelp.EcardPage2, new UIStateEcardHelpPage2()},
                                    {UIStatesHelp.SearchPage1, new UIStateSearchHelpPage1()},
                                    {UIStatesHelp.SearchPage2, new UIStateSearchHelpPage2()}
                                };

            //Redeem similar to help but based on the redeem page only
            _redeemUIStates = new Dictionary<UIStatesRedeem, UIState>()
                                  {
                                      {UIStatesRedeem.None, new UIStateNone()},
                                      {UIStatesRedeem.Sure, new UIStateRedeemSure()},
                                      {UIStatesRedeem.Enjoy, new UIStateRedeemEnjoyShare()},
                                      {UIStatesRedeem.FacebookShare, new UIStateRedeemFacebookShare()},
                                      {UIStatesRedeem.TwitterShare, new UIStateRedeemTwitterShare()},
                                      {UIStatesRedeem.Code, new UIStateRedeemCode()},
                                      {UIStatesRedeem.InvalidCode, new UIStateRedeemInvalidCode()}
                                  };

            // Error ae connection or gps errors
            _errorUIStates = new Dictionary<UIStatesError, UIState>()
                                 {
                                     {UIStatesError.None, new UIStateNone()},
                                     {UIStatesError.Connection, new UIStateErrorConnection()},
                                     {UIStatesError.GpsRedeem, new UIStateErrorGpsRedeem()},
                                     {UIStatesError.GpsSpin, new UIStateErrorGpsSpin()},
                                     {UIStatesError.Location, new UIStateErrorLocation()},
                                     {UIStatesError.InvalidSpin, new UIStateErrorInvalidSpin()},
                                     {UIStatesError.Spin, new UIStateSpinError()}
                                 };
        }

        //----------------------------------------------------------------------
        // Initialize
        //----------------------------------------------------------------------
        /// <summary>
        /// Called after UI containers has builed their initial setup
        /// </summary>
        private void Start()
        {
            // Close / hide all screens so the states can show the ones they
            // need
            GameUIContainers.ARChoice.SetActive(false);
            // The states rely on this blank slate: UIStateConversation.Enter, for example, turns
            // on only ARMain, Conversation, PhotoTakenNotification and ConversationPips, and shows
            // ConversationSearching only when CurrentMarkerId is -1.
            GameUIContainers.ARMain.SetActive(false);
            GameUIContainers.BackgroundAngel.SetActive(false);
            GameUIContainers.BackgroundDevil.SetActive(false);
            GameUIContainers.BackgroundRose.SetActive(false);
            GameUIContainers.EcardBackNext.SetActive(false);
            GameUIContainers.EcardChoosePhoto.SetActive(false);
            GameUIContainers.EcardCloseWithoutSave.SetActive(false);
            GameUIContainers.ConnectionError.SetActive(false);
            GameUIContainers.Conversation.SetActive(false);
            GameUIContainers.ConversationSearching.SetActive(false);
            GameUIContainers.EcardMain.SetActive(false);
            GameUIContainers.EcardDressItems.SetActive(false);
            GameUIContainers.EcardFacebook.SetActive(false);
            GameUIContainers.EcardTutorialPage1.SetActive(false);
            GameUIContainers.EcardTutorialPage2.SetActive(false);
            GameUIContainers.EcardTweet.SetActive(false);
            GameUIContainers.EnjoyShare.SetActive(false);
            GameUIContainers.FacebookAngel.SetActive(false);
            GameUIContainers.FacebookDevil.SetActive(false);
            GameUIContainers.GpsErrorRedeem.SetActive(false);
            GameUIContainers.GpsErrorSpin.SetActive(false);
            GameUIContainers.Home.SetActive(false);
            GameUIContainers.LocationError.SetActive(false);
            GameUIContainers.LoseSpin.SetActive(false);
            GameUIContainers.NoShare.SetActive(false);
            GameUIContainers.RedeemWindow.SetActive(false);
            GameUIContainers.SaveOrShare.SetActive(false);
            GameUIContainers.Searching.SetActive(false);
            GameUIContainers.SearchingTutorialPage1.SetActive(false);
            GameUIContainers.SearchingTutorialPage2.SetActive(false);
            GameUIContainers.ShareAngel.SetActive(false);
            GameUIContainers.ShareDevil.SetActive(false);
            GameUIContainers.Spin.SetActive(false);
            GameUIContainers.SureRedeem.SetActive(false);
            GameUIContainers.TermsAndConditions.SetActive(false);
            GameUIContainers.TweetAngel.SetActive(false);
            GameUIContainers.TweetDevil.SetActive(false);
            GameUIContainers.WellDone.SetActive(false);
            GameUIContainers.Wheel.SetActive(false);
            GameUIContainers.Win.SetActive(false);
            GameUIContainers.WinShareFacebook.SetActive(false);
            GameUIContainers.WinShareTweet.SetActive(false);
            GameUIContainers.WinIdle.SetActive(false);
            GameUIContainers.PhotoTakenNotification.SetActive(false);
            GameUIContainers.LoadingThrobber.SetActive(false);
            GameUIContainers.Cooldown.SetActive(false);
            GameUIContainers.Splash.SetActive(false);
            GameUIContainers.CompetitionOver.SetActive(false);
            GameUIContainers.PlayAtHotel.SetActive(false);
            GameUIContainers.EnableGps.SetActive(false);
            // Hidden here so the confirmation appears only through UIStateConversation, which also
            // removes its Yes and No handlers when it hides it.
            GameUIContainers.ConversationCancel.SetActive(false);
            GameUIContainers.InvalidSpin.SetActive(false);
            GameUIContainers.SearchingHint.SetActive(false);
            GameUIContainers.RedeemCode.SetActive(false);
            GameUIContainers.RedeemCodeError.SetActive(false);
            GameUIContainers.SpinError.SetActive(false);
            GameUIContainers.DebugButton.SetActive(false);
            GameUIContainers.DebugMenu.SetActive(false);
            GameUIContainers.EcardSavedNotification.SetActive(false);
            GameUIContainers.ConversationPips.SetActive(false);

            // Decide if the debug button should be shown.
            if (DataController.ShowDebugMenuOnStart.Enabled
                && DataController.ShowDebugMenuOnStart.Value)
            {
                // Reached only when the setting is both enabled and true; an enabled setting with
                // value false falls through to Hide.
                DebugButton.Show();
            }
            else
            {
                // Covers both a disabled setting and an enabled setting with value false, so the
                // button starts hidden unless it was asked for explicitly.
                DebugButton.Hide();
            }

            // Start on the splash screen and reset all other states to none
            SetStateMain( UIStatesMain.Splash );
            // On this first call every Current property is still null, so each layer is only
            // entered, with no Exit, and each layer's event fires with a null previous state.
            SetStateHelp( UIStatesHelp.None );
            SetStateRedeem( UIStatesRedeem.None );
            SetStateError( UIStatesError.None );
            // Also a no-op at startup, because _isLoading already starts false and the throbber
            // was hidden above.
            SetStateLoading( false );
        }

        /// <summary>
        /// Moving every layer to None runs Exit on each active state, which removes the handlers
        /// they hooked onto the static GameUIEvents and ArTrackable events in Enter.
        /// </summary>
        private void OnDestroy()
        {
            // Set all states to none
            SetStateMain(UIStatesMain.None);
            SetStateHelp(UIStatesHelp.None);
            SetStateRedeem(UIStatesRedeem.None);
            SetStateError(UIStatesError.None);
            SetStateLoading(false);
        }

        //----------------------------------------------------------------------
        // Static methods for setting new game states
        //----------------------------------------------------------------------

        /// <summary>
        /// Sets the main state.
        /// </summary>
        /// <param name="mainState"> The main state to change to</param>
        public static void SetStateMain(UIStatesMain mainState)
        {
            // False only on the first call for this layer; after that some state, possibly
            // UIStateNone, is always current.
            if (CurrentMain != null)
            {
                // Exit runs before the new Enter on purpose: when both states share a container,
                // such as ARMain, Exit turns it off and Enter turns it back on, and the other
                // order would leave it hidden. Passing the current state again exits and re-enters
                // the same object.
                CurrentMain.Exit();

                // Save this for other functions for going back in history etc
                PreviousMain = CurrentMain;
                // History is one step deep. Example: EcardBuild to EcardConfirmClose sets
                // PreviousMainState to EcardBuild; pressing No returns there, and
                // PreviousMainState then becomes EcardConfirmClose, so two backs alternate between
                // two states.
                PreviousMainState = CurrentMainState;
                
            }

            // The lookup comes after the old state's Exit, so a value with no dictionary entry
            // throws here with CurrentMain still pointing at the state that was just exited.
            CurrentMain = Instance._mainUIStates[mainState];
            CurrentMainState = mainState;            
            // CurrentMain and CurrentMainState are set before Enter, so code run from Enter
            // already sees the new state.
            CurrentMain.Enter();
            // Called once per transition, after both Exit and Enter have toggled their containers.
            GameUIElements.RebuildPanels();

            if (MainStateChanged != null)
            {
                // Handlers run after the new state has entered; PreviousMain is null only for the
                // first transition.
                MainStateChanged(PreviousMain, CurrentMain);
            }
        }

        /// <summary>
        /// Sets the help state.
        /// </summary>
        /// <param name="helpState">The help state to change to.</param>
        public static void SetStateHelp(UIStatesHelp helpState)
        {
            // The help layer follows the same Exit, record, Enter and notify order as the main
            // layer, independently of it.
            if (CurrentHelp != null)
            {
                CurrentHelp.Exit();

                // Save this for other functions for going back in history etc
                PreviousHelp = CurrentHelp;
                PreviousHelpState = CurrentHelpState;
            }

            // Entering a help page leaves the main state active, so UIStateConversation's handlers
            // stay subscribed while help is shown.
            CurrentHelp = Instance._helpUIStates[helpState];
            CurrentHelpState = helpState;
            CurrentHelp.Enter();
            GameUIElements.RebuildPanels();

            if (HelpStateChanged != null)
            {
                HelpStateChanged(PreviousHelp, CurrentHelp);
            }
        }

        /// <summary>
        /// Sets the redeem state.
        /// </summary>
        /// <param name="redeemState">The redeem state to change to.</param>
        public static void SetStateRedeem(UIStatesRedeem redeemState)
        {
            if (CurrentRedeem != null)
            {
                CurrentRedeem.Exit();

                // Save this for other functions for going back in history etc
                PreviousRedeem = CurrentRedeem;
                PreviousRedeemState = CurrentRedeemState;
            }

            // Same transition order for the redeem popups; the main state is not exited.
            CurrentRedeem = Instance._redeemUIStates[redeemState];
            CurrentRedeemState = redeemState;
            CurrentRedeem.Enter();
            GameUIElements.RebuildPanels();

            if (RedeemStateChanged != null)
            {
                RedeemStateChanged(PreviousRedeem, CurrentRedeem);
            }
        }

        /// <summary>
        /// Sets the error state.
        /// </summary>
        /// <param name="errorState">The error state to change to.</param>
        public static void SetStateError(UIStatesError errorState)
        {
            if (CurrentError != null)
            {
                CurrentError.Exit();

                // Save this for other functions for going back in history etc
                PreviousError = CurrentError;
                PreviousErrorState = CurrentErrorState;
            }

            // Error states overlay the others; switching to one exits only the previous error
            // state.
            CurrentError = Instance._errorUIStates[errorState];
            CurrentErrorState = errorState;
            CurrentError.Enter();
            GameUIElements.RebuildPanels();

            if (ErrorStateChanged != null)
            {
                ErrorStateChanged(PreviousError, CurrentError);
            }
        }

        /// <summary>
        /// Sets the state of the loading.
        /// Nothing happens if the loading status is the same as the current status.
        /// </summary>
        /// <param name="isLoading">If set to <c>true</c> [is loading].</param>
        public static void SetStateLoading(bool isLoading)
        {
            // Edge Case when application is being quit, this becomes null
            if(Instance == null)
            {
                // Nothing is updated and LoadingStateChanged is not raised when no GameUIState can
                // be found.
                return;
            }

            // True exactly when the requested value equals the current one. Example: with
            // _isLoading true, SetStateLoading(true) returns here and raises no event, while
            // SetStateLoading(false) continues.
            if (Instance._isLoading && isLoading || !Instance._isLoading && !isLoading)
            {
                return;
            }

            Instance._isLoading = isLoading;
            // The throbber follows only this flag; no UIState's Enter or Exit turns it on or off.
            GameUIContainers.LoadingThrobber.SetActive(isLoading);
            GameUIElements.RebuildPanels();

            if (LoadingStateChanged != null)
            {
                // Reached only on a real change, so listeners see strictly alternating true and
                // false values.
                LoadingStateChanged(isLoading);
            }
        }
        //======================================================================
    }
}
