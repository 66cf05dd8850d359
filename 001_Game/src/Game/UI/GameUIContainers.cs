/*
 * Gathers the game's UI screens, popups, backgrounds and overlays as GameObjects wired in the
 * Unity Inspector, and hands them to the rest of the code through static properties. Each static
 * property reads through the Instance singleton, which finds the one GameUIContainers in the scene
 * on first use and caches it. Callers therefore need no reference to the component, and there is
 * no Awake registration and no required call order. If no active GameUIContainers exists, Instance
 * is null and every static property throws a NullReferenceException.
 */
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// A plain MonoBehaviour with no Unity callbacks. It must sit on an active GameObject in the
    /// loaded scene for Instance to find it, and unlike GameUIElements it does no duplicate check.
    /// </summary>
    public class GameUIContainers : MonoBehaviour {

        /// <summary>
        /// Each field is set in the Inspector and this class never assigns them, so a field left
        /// unassigned stays null and its matching static property returns null instead of failing.
        /// </summary>
        [SerializeField] private GameObject m_ARChoice;
        [SerializeField] private GameObject m_ARMain;
        [SerializeField] private GameObject m_BackgroundAngel;
        [SerializeField] private GameObject m_BackgroundDevil;
        [SerializeField] private GameObject m_BackgroundRose;
        [SerializeField] private GameObject m_EcardBackNext;
        [SerializeField] private GameObject m_EcardChoosePhoto;
        [SerializeField] private GameObject m_EcardCloseWithoutSave;
        [SerializeField] private GameObject m_ConnectionError;
        [SerializeField] private GameObject m_Conversation;
        [SerializeField] private GameObject m_ConversationSearching;
        [SerializeField] private GameObject m_EcardMain;
        [SerializeField] private GameObject m_EcardDressItems;
        [SerializeField] private GameObject m_EcardFacebook;
        [SerializeField] private GameObject m_EcardTutorialPage1;
        [SerializeField] private GameObject m_EcardTutorialPage2;
        [SerializeField] private GameObject m_EcardTweet;
        [SerializeField] private GameObject m_EnjoyShare;
        [SerializeField] private GameObject m_FacebookAngel;
        [SerializeField] private GameObject m_FacebookDevil;
        [SerializeField] private GameObject m_GpsErrorRedeem;
        [SerializeField] private GameObject m_GpsErrorSpin;
        [SerializeField] private GameObject m_Home;
        [SerializeField] private GameObject m_LocationError;
        [SerializeField] private GameObject m_LoseSpin;
        [SerializeField] private GameObject m_NoShare;
        [SerializeField] private GameObject m_RedeemWindow;
        [SerializeField] private GameObject m_SaveOrShare;
        [SerializeField] private GameObject m_Searching;
        [SerializeField] private GameObject m_SearchingTutorialPage1;
        [SerializeField] private GameObject m_SearchingTutorialPage2;
        [SerializeField] private GameObject m_ShareAngel;
        [SerializeField] private GameObject m_ShareDevil;
        [SerializeField] private GameObject m_Spin;
        [SerializeField] private GameObject m_SureRedeem;
        [SerializeField] private GameObject m_TermsAndConditions;
        [SerializeField] private GameObject m_TweetAngel;
        [SerializeField] private GameObject m_TweetDevil;
        [SerializeField] private GameObject m_WellDone;
        [SerializeField] private GameObject m_Wheel;
        [SerializeField] private GameObject m_Win;
        [SerializeField] private GameObject m_WinShareFacebook;
        [SerializeField] private GameObject m_WinShareTweet;
        [SerializeField] private GameObject m_WinIdle;
        [SerializeField] private GameObject m_PhotoTakenNotification;
        [SerializeField] private GameObject m_LoadingThrobber;
        [SerializeField] private GameObject m_Cooldown;
        [SerializeField] private GameObject m_Splash;
        [SerializeField] private GameObject m_CompetitionOver;
        [SerializeField] private GameObject m_PlayAtHotel;
        [SerializeField] private GameObject m_EnableGps;
        [SerializeField] private GameObject m_ConversationCancel;
        [SerializeField] private GameObject m_InvalidSpin;
        [SerializeField] private GameObject m_SearchingHint;
        [SerializeField] private GameObject m_RedeemCode;
        [SerializeField] private GameObject m_RedeemCodeError;
        [SerializeField] private GameObject m_SpinError;
		/// <summary>
		/// The debug button and debug menu are exposed like every other container, and nothing in
		/// this class shows or hides them.
		/// </summary>
		[SerializeField] private GameObject m_DebugButton;
		[SerializeField] private GameObject m_DebugMenu;
        [SerializeField] private GameObject m_EcardSavedNotification;
        [SerializeField] private GameObject m_ConversationPips;

        /// <summary>
        /// Holds the result of the scene search in Instance. Because it is static, every caller
        /// shares it, and it keeps pointing at the found component while that object exists.
        /// </summary>
        private static GameUIContainers _Instance;
        /// <summary>
        /// A lazily resolved singleton with no Awake registration, so it works even when read
        /// before this component's Awake, as long as the object is active in the loaded scene.
        /// </summary>
        public static GameUIContainers Instance
        {
            // Apart from filling the cache, the getter has no side effects, so repeated reads cost
            // only a null check once a container has been found.
            get
            {
                // Check if instance already exists
                if (_Instance == null)
                {
                    // If not, locate singleton in the scene.
                    _Instance = FindObjectOfType(typeof(GameUIContainers)) as GameUIContainers;
                }

                // Return instance.
                return _Instance;
            }
        }

        /// <summary>
        /// Every static accessor below follows the same pattern and goes through Instance on each
        /// read. For example, ARChoice first resolves Instance, searching the scene if nothing is
        /// cached yet, and then returns that component's m_ARChoice field.
        /// </summary>
        public static GameObject ARChoice { get { return Instance.m_ARChoice; } }
        public static GameObject ARMain { get { return Instance.m_ARMain; } }
        public static GameObject BackgroundAngel { get { return Instance.m_BackgroundAngel; } }
        public static GameObject BackgroundDevil { get { return Instance.m_BackgroundDevil; } }
        public static GameObject BackgroundRose { get { return Instance.m_BackgroundRose; } }
        public static GameObject EcardBackNext { get { return Instance.m_EcardBackNext; } }
        public static GameObject EcardChoosePhoto { get { return Instance.m_EcardChoosePhoto; } }
        public static GameObject EcardCloseWithoutSave { get { return Instance.m_EcardCloseWithoutSave; } }
        public static GameObject ConnectionError { get { return Instance.m_ConnectionError; } }
        public static GameObject Conversation { get { return Instance.m_Conversation; } }
        public static GameObject ConversationSearching { get { return Instance.m_ConversationSearching; } }
        public static GameObject EcardMain { get { return Instance.m_EcardMain; } }
        public static GameObject EcardDressItems { get { return Instance.m_EcardDressItems; } }
        public static GameObject EcardFacebook { get { return Instance.m_EcardFacebook; } }
        public static GameObject EcardTutorialPage1 { get { return Instance.m_EcardTutorialPage1; } }
        public static GameObject EcardTutorialPage2 { get { return Instance.m_EcardTutorialPage2; } }
        public static GameObject EcardTweet { get { return Instance.m_EcardTweet; } }
        public static GameObject EnjoyShare { get { return Instance.m_EnjoyShare; } }
        public static GameObject FacebookAngel { get { return Instance.m_FacebookAngel; } }
        public static GameObject FacebookDevil { get { return Instance.m_FacebookDevil; } }
        public static GameObject GpsErrorRedeem { get { return Instance.m_GpsErrorRedeem; } }
        public static GameObject GpsErrorSpin { get { return Instance.m_GpsErrorSpin; } }
        public static GameObject Home { get { return Instance.m_Home; } }
        public static GameObject LocationError { get { return Instance.m_LocationError; } }
        public static GameObject LoseSpin { get { return Instance.m_LoseSpin; } }
        public static GameObject NoShare { get { return Instance.m_NoShare; } }
        public static GameObject RedeemWindow { get { return Instance.m_RedeemWindow; } }
        public static GameObject SaveOrShare { get { return Instance.m_SaveOrShare; } }
        public static GameObject Searching { get { return Instance.m_Searching; } }
        public static GameObject SearchingTutorialPage1 { get { return Instance.m_SearchingTutorialPage1; } }
        public static GameObject SearchingTutorialPage2 { get { return Instance.m_SearchingTutorialPage2; } }
        public static GameObject ShareAngel { get { return Instance.m_ShareAngel; } }
        public static GameObject ShareDevil { get { return Instance.m_ShareDevil; } }
        public static GameObject Spin { get { return Instance.m_Spin; } }
        public static GameObject SureRedeem { get { return Instance.m_SureRedeem; } }
        public static GameObject TermsAndConditions { get { return Instance.m_TermsAndConditions; } }
        public static GameObject TweetAngel { get { return Instance.m_TweetAngel; } }
        public static GameObject TweetDevil { get { return Instance.m_TweetDevil; } }
        public static GameObject WellDone { get { return Instance.m_WellDone; } }
        public static GameObject Wheel { get { return Instance.m_Wheel; } }
        public static GameObject Win { get { return Instance.m_Win; } }
        public static GameObject WinShareFacebook { get { return Instance.m_WinShareFacebook; } }
        public static GameObject WinShareTweet { get { return Instance.m_WinShareTweet; } }
        public static GameObject WinIdle { get { return Instance.m_WinIdle; } }
        public static GameObject PhotoTakenNotification { get { return Instance.m_PhotoTakenNotification; } }
        public static GameObject LoadingThrobber { get { return Instance.m_LoadingThrobber; } }
        public static GameObject Cooldown { get { return Instance.m_Cooldown; } }
        public static GameObject Splash { get { return Instance.m_Splash; } }
        public static GameObject CompetitionOver { get { return Instance.m_CompetitionOver; } }
        public static GameObject PlayAtHotel { get { return Instance.m_PlayAtHotel; } }
        public static GameObject EnableGps { get { return Instance.m_EnableGps; } }
        public static GameObject ConversationCancel { get { return Instance.m_ConversationCancel; } }
        public static GameObject InvalidSpin { get { return Instance.m_InvalidSpin; } }
        public static GameObject SearchingHint { get { return Instance.m_SearchingHint; } }
        public static GameObject RedeemCode { get { return Instance.m_RedeemCode; } }
        public static GameObject RedeemCodeError { get { return Instance.m_RedeemCodeError; } }
        public static GameObject SpinError { get { return Instance.m_SpinError; } }
		/// <summary>
		/// DebugButton and DebugMenu return the same references whether or not those objects are
		/// active; whether they are visible depends only on the GameObjects' own active state.
		/// </summary>
		public static GameObject DebugButton { get { return Instance.m_DebugButton; } }
		public static GameObject DebugMenu { get { return Instance.m_DebugMenu; } }
        public static GameObject EcardSavedNotification { get { return Instance.m_EcardSavedNotification; } }
        /// <summary>
        /// Adding a screen takes both a serialized field above and a property like this one, and
        /// the property returns null until the field is assigned in the Inspector.
        /// </summary>
        public static GameObject ConversationPips { get { return Instance.m_ConversationPips; } }
    }
}
