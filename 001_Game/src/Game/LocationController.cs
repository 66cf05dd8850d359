/*
 * Tracks whether the device is within a configured radius of one of two hotel points, raises
 * events when that changes, and emails an alert about a redeemed prize from the hotel the player
 * is at. The static accessors all go through the single instance set in Awake, so they need that
 * object to exist first. Radius, coordinates and email fields are read from ConfigRecord on every
 * access, and coordinates fall back to serialized values. Update starts polling once terms are
 * agreed and compares each reading with the last known at-hotel state. The same document also
 * holds a key-driven migration that fetches spin and user records through a Stackmob datastore and
 * rewrites them into Parse, a login test, and a screenshot controller that hides the UI, captures
 * the screen, waits for the file and saves it to the gallery.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Parse;

using PelviVio;
using PelviVio.Data;
using PelviVio.Shared;

using Game;
using Game.Data;

#region LocationController
namespace Game
{
/// <summary>
/// Scene-wide single instance. While a debug option's Enabled flag is set, it can force the
/// at-hotel answer or the tracker state, swap the reference point, or keep the default email
/// recipient.
/// </summary>
public class LocationController : MonoBehaviour
    {
        // Serialized:
        [SerializeField] DebugOption m_DebugIsAtHotel; 
        [SerializeField] DebugOption m_DebugUseDebugEmail;
        [SerializeField] DebugOption m_DebugUseDebugLocation;
        [SerializeField] DebugOption m_DebugLocationTrackerActive;
        /// <summary>
        /// Reference point used in place of a hotel point when the debug-location option is
        /// enabled.
        /// </summary>
        [SerializeField] GeoPoint m_DebugLocation = new GeoPoint(-33.934517, 18.419601);

        /// <summary>
        /// These are keys looked up in ConfigRecord, not the values themselves; the email
        /// properties resolve them on each read.
        /// </summary>
        [SerializeField] string m_EmailSourceKey;
        [SerializeField] string m_EmailSubjectKey;

        /// <summary>
        /// Fallback used only when the matching latitude and longitude config values do not both
        /// parse as floats.
        /// </summary>
        [SerializeField] GeoPoint m_JalvalinHotelJoburg;
        [SerializeField] string m_JoburgEmailAddressKey;
        
        [SerializeField] GeoPoint m_JalvalinHotelCapeTown;
        [SerializeField] string m_CapeTownEmailAddressKey;

        /// <summary>
        /// Config key for the radius, stored as whole meters; see LocationDistance.
        /// </summary>
        [SerializeField] string m_LocationDistanceKey;

        [SerializeField] string m_LocationCapeTownLatitudeKey;
        [SerializeField] string m_LocationCapeTownLongitudeKey;

        [SerializeField] string m_LocationJoburgLatitudeKey;
        [SerializeField] string m_LocationJoburgLongitudeKey;

        /// <summary>
        /// Set by the first Awake. Every static accessor dereferences it, so calling one before
        /// that Awake, or with no controller present, throws.
        /// </summary>
        static LocationController _Instance;
        LocationService _locationService;

        // Events
        public static event Action EnteredHotel;
        public static event Action ExitedHotel;

        /// <summary>
        /// Last at-hotel state seen by Update. It starts false, so the first in-range reading
        /// raises EnteredHotel.
        /// </summary>
        bool _wasAtHotel = false;
        
        // Accessors:
        public static LocationController Instance { get { return _Instance; } }

        /// <summary>
        /// Each half recomputes the location and reads config again, so one call may query the
        /// service twice.
        /// </summary>
        public static bool IsAtHotel { get { return IsAtJoburgHotel || IsAtCapeTownHotel; } }
        public static bool IsAtJoburgHotel
        {
            get
            {
                // A forced debug value wins over everything, including a stopped location service.
                if(Instance.m_DebugIsAtHotel.Enabled)
                    return Instance.m_DebugIsAtHotel.Value;
            
                // Without a running service, lastData is not read and the player counts as away.
                if(Instance._locationService.status != LocationServiceStatus.Running)
                    return false;

                GeoPoint playerLocation = new GeoPoint(
                    Instance._locationService.lastData.latitude,
                    Instance._locationService.lastData.longitude);

                // With the debug location enabled, the distance is measured against
                // m_DebugLocation instead of the hotel point.
                if(Instance.m_DebugUseDebugLocation.Enabled)
                {
                    float distance = Haversine.Distancef(Instance.m_DebugLocation, playerLocation, DistanceType.Kilometers);
                    return distance <= LocationDistance;
                }
            
                // Great-circle distance in kilometres compared with the radius in kilometres. With
                // the default 300 m radius, a fix 0.25 km away returns true and one 0.31 km away
                // returns false.
                return Haversine.Distancef(Instance.JalvalinHotelJoburg, playerLocation, DistanceType.Kilometers) <= LocationDistance;
            }
        }
        /// <summary>
        /// Same steps as IsAtJoburgHotel, but measured against the Cape Town point.
        /// </summary>
        public static bool IsAtCapeTownHotel
        {
            get
            {
                if(Instance.m_DebugIsAtHotel.Enabled)
                    return Instance.m_DebugIsAtHotel.Value;
            
                if(Instance._locationService.status != LocationServiceStatus.Running)
                    return false;

                GeoPoint playerLocation = new GeoPoint(
                    Instance._locationService.lastData.latitude,
                    Instance._locationService.lastData.longitude);

                if(Instance.m_DebugUseDebugLocation.Enabled)
                {
                    float distance = Haversine.Distancef(Instance.m_DebugLocation, playerLocation, DistanceType.Kilometers);
                    return distance <= LocationDistance;
                }
            
                return Haversine.Distancef(Instance.JalvalinHotelCapeTown, playerLocation, DistanceType.Kilometers) <= LocationDistance;
            }
        }
        
        /// <summary>
        /// Resolved from config on every access; nothing is cached.
        /// </summary>
        public static string EmailSource { get { return ConfigRecord.GetConfig(Instance.m_EmailSourceKey).value; } }
        public static string EmailSubject { get { return ConfigRecord.GetConfig(Instance.m_EmailSubjectKey).value; } }

        /// <summary>
        /// Converts the configured whole-meter radius to kilometres so it matches the unit of the
        /// Haversine result.
        /// </summary>
        public static float LocationDistance { get 
        {
            int distanceMeters;
            // Any value int.TryParse rejects, such as 250.5, falls back to 300 m.
            if(!int.TryParse(ConfigRecord.GetConfig(Instance.m_LocationDistanceKey).value, out distanceMeters))
                distanceMeters = 300;

            // 300 becomes 0.3 km and 1500 becomes 1.5 km.
            return distanceMeters * 0.001f;
        } }

        public static string JoburgEmailAddress { get { return ConfigRecord.GetConfig(Instance.m_JoburgEmailAddressKey).value; } }
        public static string CapeTownEmailAddress { get { return ConfigRecord.GetConfig(Instance.m_CapeTownEmailAddressKey).value; } }

        // Has the user enabled location settings
        public static bool IsEnabled { get { return Instance._locationService.isEnabledByUser; } }

        // Are we currently tracking a location
        public static bool IsActive
        {
            get
            {
                // A forced tracker state overrides the real service status, here and in Update.
                if(Instance.m_DebugLocationTrackerActive.Enabled)
                    return Instance.m_DebugLocationTrackerActive.Value;

                return Instance._locationService.status == LocationServiceStatus.Running;
            }
        }
        // Has the location service been started, but isn't quite active yet
        // Used by the settings menu to decide whether to display 'Searching' or 'Inactive'
        public static bool IsActiveOrStarted
        {
            get
            {
                if(Instance.m_DebugLocationTrackerActive.Enabled)
                    return Instance.m_DebugLocationTrackerActive.Value;

                // Initializing counts as well, so a service that has started but has no fix yet
                // still reports true.
                return Instance._locationService.status == LocationServiceStatus.Running
                    || Instance._locationService.status == LocationServiceStatus.Initializing;
            }
        }

        // Hotel Locations
        public GeoPoint JalvalinHotelJoburg
        {
            get
            {
                float latitude,longitude;      
                // Both latitude and longitude must parse, otherwise the serialized point is used.
                // Config values go through float, so they keep about seven significant digits; they
                // are read with a '.' decimal point whatever the device's culture.
                if(float.TryParse(ConfigRecord.GetConfig(Instance.m_LocationJoburgLatitudeKey).value,NumberStyles.Float,CultureInfo.InvariantCulture,out latitude)
                   && float.TryParse(ConfigRecord.GetConfig(Instance.m_LocationJoburgLongitudeKey).value,NumberStyles.Float,CultureInfo.InvariantCulture,out longitude))
                    return new GeoPoint(latitude,longitude);
                
                return m_JalvalinHotelJoburg;   
            }
        }
        /// <summary>
        /// Same parse-or-fallback rule as JalvalinHotelJoburg, using the Cape Town keys.
        /// </summary>
        public GeoPoint JalvalinHotelCapeTown
        {
            get
            {
        
                float latitude,longitude;       
                if(float.TryParse(ConfigRecord.GetConfig(Instance.m_LocationCapeTownLatitudeKey).value,NumberStyles.Float,CultureInfo.InvariantCulture,out latitude)
                   && float.TryParse(ConfigRecord.GetConfig(Instance.m_LocationCapeTownLongitudeKey).value,NumberStyles.Float,CultureInfo.InvariantCulture,out longitude))
                    return new GeoPoint(latitude,longitude);
                
                return m_JalvalinHotelCapeTown;   
            }
        }

        // Functions:
        void Awake() 
        {
            // Only the first controller becomes the instance. A later one removes just this
            // component, not its GameObject, and skips registration.
            if(_Instance != null)
            {
                Debug.LogWarning("Found more than one LocationController in scene, destroying.", this);
                Destroy(this);
                return;
            }

            // Only the instance that survives the duplicate check registers its debug options.
            DebugOption.Register(m_DebugIsAtHotel);
            DebugOption.Register(m_DebugUseDebugEmail);
            DebugOption.Register(m_DebugUseDebugLocation);
            DebugOption.Register(m_DebugLocationTrackerActive);

            _Instance = this;
        
            // Unity's shared location service, the same object for every caller.
            _locationService = UnityEngine.Input.location;

            //This wants authorization for GPS which was breaking the app at certain points should only be active once terms have been agreed
            if(!m_DebugLocationTrackerActive.Enabled && PelviVio.Data.Data.GetBool("agreed_to_terms"))
            _locationService.Start();
        }

        /// <summary>
        /// Runs every frame and turns the polled at-hotel state into EnteredHotel and ExitedHotel
        /// events, once per transition.
        /// </summary>
        void Update() 
        {
            // Before terms are agreed, nothing is tracked and no events fire, even with debug
            // options set.
            if(!PelviVio.Data.Data.GetBool("agreed_to_terms"))
                return;

            // Wait until the service is active
            if(m_DebugLocationTrackerActive.Enabled)
            {
                // With the tracker option enabled, its Value alone decides whether polling
                // continues.
                if(!m_DebugLocationTrackerActive.Value)
                    return;   
            }
            else if(Instance._locationService.status != LocationServiceStatus.Running)
                return;

            // Has the user entered the hotel?
            if(!_wasAtHotel && IsAtHotel)
            {
                // The state is stored before the event is raised, so the next frame does not raise
                // it again.
                _wasAtHotel = IsAtHotel;
                // With no subscribers the transition is still recorded.
                if(EnteredHotel != null)
                    EnteredHotel();
            }
            // Did the user leave the hotel?
            else if(_wasAtHotel && !IsAtHotel)
            {
                _wasAtHotel = IsAtHotel;
                if(ExitedHotel != null)
                    ExitedHotel();
            }
        }

        /// <summary>
        /// Returns without sending unless the player is at a hotel. The recipient is the matching
        /// hotel's configured address, or the built-in default when the debug-email option is
        /// enabled.
        /// </summary>
        public static void SendEmailNotification(SpinRecord redeemedRecord)
        {
            // The message body takes the prize name from the redeemed spin's PrizeInfo.
            string messageBody = string.Format(" A {0} WAS REDEEMED FROM THE JALVALIN HOTEL FIRE & ICE! NAUGHTY OR NICE APP.", redeemedRecord.PrizeInfo.name);
        
            // Default recipient, kept when the debug-email option is enabled.
            string recipient = "prize-alerts@mail.example";
        
            if (IsAtHotel)
            {
                if(!Instance.m_DebugUseDebugEmail.Enabled)
                {
                    // Joburg is tested first. If both checks are true, as with a forced debug
                    // value or the debug location, the Joburg address is used.
                    if (IsAtJoburgHotel)
                        recipient = JoburgEmailAddress;
                    else if (IsAtCapeTownHotel)
                        recipient = CapeTownEmailAddress;
                }
            }
            else
                return;

        
            Debug.Log(string.Format("Sending email to {0} with subject {1} from source {2} using message {3}",
                                    recipient,
                                    EmailSubject,
                                    EmailSource,
                                    messageBody));
        
            // Subject and source are read from config again here, separately from the log line
            // above.
            DataController.SendMail(recipient, EmailSubject, EmailSource, messageBody);
        }
    
        /// <summary>
        /// Runs StartServiceCoroutine on the instance and returns the coroutine so callers can
        /// yield on it.
        /// </summary>
        public static Coroutine StartService(Action<bool> callback) 
        {
            return Instance.StartCoroutine(Instance.StartServiceCoroutine(callback));
        }
        /// <summary>
        /// Reports through callback whether the service is running. It reports true at once if
        /// already active; otherwise it starts the service and polls each frame while it
        /// initializes.
        /// </summary>
        IEnumerator StartServiceCoroutine(Action<bool> callback) 
        {
            // The user has disabled the location service
            if(!IsEnabled)
                yield break;

            // The service is already active
            if(IsActive)
            {
                if(callback != null)
                    callback(true);
                yield break;
            }

            Instance._locationService.Start();

            // Counts down by frame time, so the limit is about 15 seconds of elapsed frames.
            float waitTime = 15f; // How long before we assume we can't connect to the LocationService
            // Stops when the status leaves Initializing or the time runs out; at 30 fps that is
            // roughly 450 frames.
            while(Instance._locationService.status == LocationServiceStatus.Initializing && waitTime > 0f) 
            {
                yield return null;
                waitTime -= Time.deltaTime;  
            }

            // The service has already been started even with no callback; only the report is
            // skipped.
            if(callback == null)
                yield break;

            // No dice
            if(waitTime <= 0f || Instance._locationService.status == LocationServiceStatus.Failed) 
            {
                callback(false);
                yield break;
            }

            // We're good
            callback(true);
        }
    }
}
#endregion

#region Migration
/// <summary>
/// Stackmob user type constructed with fixed base arguments; DoUser logs it in.
/// </summary>
public class MigrationUser : LorlaZa.Data.Stackmob.Model.StackMobUser
{
    public MigrationUser() : base("MigrationUser", "a1b2c3d4e5")
    {
    }
}

/// <summary>
/// Developer-only migration driven by keys. U logs in, S fetches spin and user records, P writes
/// them to Parse, and C deletes Parse Spin and User rows. P uses whatever S has delivered so far.
/// </summary>
public class Migration : MonoBehaviour
{
      /// <summary>
      /// Appended to the Parse class names in ClearParseClass and ConvertToParse.
      /// </summary>
      private const string _SAVE_SUFFIX = "";
      private LorlaZa.Data.Stackmob.API.StackMob _production;

    private List<ConfigRecord> _configRecords;
    private List<DialogItemRecord> _dialogItemRecords;
    private List<InteractionRecord> _interactionRecords;
    private List<PrizeInfoRecord> _prizeInfoRecords;
    private List<PrizeStatusRecord> _prizeStatusRecords;
    /// <summary>
    /// Replaced wholesale by the QueryCallback setters when the Stackmob responses arrive.
    /// </summary>
    private List<SpinRecord> _spinRecords;
    private List<UserRecord> _userRecords;

	private void Awake () 
	{
	    _production = new LorlaZa.Data.Stackmob.API.StackMob(1, "YOUR_STACKMOB_API_KEY");

	    _configRecords = new List<ConfigRecord>();
	    _dialogItemRecords = new List<DialogItemRecord>();
	    _interactionRecords = new List<InteractionRecord>();
	    _prizeInfoRecords = new List<PrizeInfoRecord>();
	    _prizeStatusRecords = new List<PrizeStatusRecord>();
	    _spinRecords = new List<SpinRecord>();
	    _userRecords = new List<UserRecord>();
	}

    private void Update()
	{
	    // Each key runs its step independently. DoParse only has data after both DoStackMob
	    // callbacks have run.
	    if (Input.GetKeyDown(KeyCode.U))
	        DoUser();

	    if (Input.GetKeyDown(KeyCode.S))
	        DoStackMob();

	    if (Input.GetKeyDown(KeyCode.P))
	        DoParse();

	    if (Input.GetKeyDown(KeyCode.C))
	        ClearParse();
	}

    private void ClearParse()
    {
        Debug.Log("Clearing parse");

        ClearParseClass("Spin");

        ClearParseClass("User");
    }

    /// <summary>
    /// Finds the rows of the class and starts a delete for each, without waiting for the deletes.
    /// </summary>
    private void ClearParseClass(string className)
    {
        var query = Parse.ParseObject.GetQuery(className + _SAVE_SUFFIX);

        // t.Result throws if the query failed, which ends the continuation.
        query.FindAsync().ContinueWith(t =>
        {
            foreach (var result in t.Result)
                result.DeleteAsync();
        });
    }

    private void DoUser()
    {
        var migrationUser = new MigrationUser();

        // The callback's Success and Failure bodies are empty, so the outcome is not reported.
        migrationUser.Login(new UserLoginCallback());
    }
	private void DoStackMob()
    {
        Debug.Log("Doing StackMob");

        // Both requests run asynchronously; each list changes only when its response arrives.
        _production.Datastore.Get("spin", new QueryCallback<SpinRecord>(s => { _spinRecords = s;}));

        _production.Datastore.Get("user", new QueryCallback<UserRecord>(s => { _userRecords = s; }));
	}

    /// <summary>
    /// Signs up one Parse user per fetched user record and loads the Interaction and PrizeInfo
    /// tables. It then maps each spin's old ids to Parse object ids and saves the spins as new Spin
    /// objects.
    /// </summary>
    private void DoParse()
    {
        // Surrounding quotes are trimmed from usernames before signup.
        List<Parse.ParseUser> userConverted = ConvertToParseUser(_userRecords);

        List<Parse.ParseObject> interactions = null;
        List<Parse.ParseObject> prizeInfos = null;
        List<Parse.ParseObject> spins = null;

        List<Task> tasks = new List<Task>();

        Debug.Log("Starting Parse!");

        foreach (var user in userConverted)
        {
            // Signup failures are logged inside the continuation, so they do not fault the task
            // added here.
            tasks.Add(user.SignUpAsync().ContinueWith(t =>
            {
                if (t.IsFaulted)
                    Debug.Log("Failed to signup user: " + user.Username);
            }));
        }

        // If this query fails, t.Result throws inside the continuation, which faults the task and
        // stops the spin step below.
        tasks.Add(Parse.ParseObject.GetQuery("Interaction").FindAsync().ContinueWith(t =>
          {
              Debug.Log("Interaction complete.");
              interactions = t.Result.ToList();
          }));

        tasks.Add(Parse.ParseObject.GetQuery("PrizeInfo").FindAsync().ContinueWith(t =>
        {
            Debug.Log("PrizeInfo complete.");
            prizeInfos = t.Result.ToList();
        }));


        // Spins are rewritten only after all signups and both lookups finish, because the ids
        // below come from those query results. A failed lookup ends it here.
        Task.WhenAll(tasks).ContinueWith(t =>
        {
            if (t.IsFaulted)
                throw t.Exception;

            Debug.Log("Starting prize spins");

            foreach (var spin in _spinRecords)
            {
                // First throws when no Interaction row has the spin's interaction id, which faults
                // the whole step.
                spin.interaction = interactions.First(f => f.Get<string>("interaction_id") == spin.interaction).ObjectId;

                // Unlike interaction, an unmatched prize_info becomes an empty id instead of
                // failing.
                var prizeInfo = prizeInfos.FirstOrDefault(pi => pi.Get<string>("prize_info_id") == spin.prize_info);

                spin.prize_info = prizeInfo == null ? string.Empty : prizeInfo.ObjectId;

                // Each prize entry is replaced in place, and any unmatched prize id throws. The
                // lambda reads spin.prizes[i] during First, so it compares against the current
                // entry.
                for (int i = 0; i < spin.prizes.Length; i++)
                    spin.prizes[i] = prizeInfos.First(pi => pi.Get<string>("prize_info_id") == spin.prizes[i]).ObjectId;
            }

            // Records are serialized after the id rewrite, so the new objects carry Parse ids.
            spins = ConvertToParse("Spin", _spinRecords);

            Debug.Log("Done with spin convert");

            Debug.Log("Saving spin");

            // Wait blocks this continuation until every spin is saved and rethrows any failure.
            spins.SaveAllAsync().Wait();

            Debug.Log("All Complete");
        }).ContinueWith(t =>
        {
            // Whatever ended the migration before the save is logged, not lost with the task.
            if (t.IsFaulted)
                Debug.LogError("Spin migration failed: " + t.Exception.GetBaseException().Message);
        });
    }

    /// <summary>
    /// Builds one unsaved ParseObject per record by copying each top-level field of its JSON
    /// object. The cast throws if that JSON does not convert to a string-keyed dictionary.
    /// </summary>
    private List<ParseObject> ConvertToParse<T>(string className, List<T> records) where T : IJsonSerializable
    {
        var savedRecords = new List<ParseObject>();

        foreach (var rec in records)
        {
            var afterParse = ParseObject.Create(className + _SAVE_SUFFIX);

            foreach (var kvp in (Dictionary<string, object>)Json.ObjectFromElement(rec.ToJsonObject()))
                afterParse.Add(kvp.Key, kvp.Value);

            savedRecords.Add(afterParse);
        }

        return savedRecords;
    }

    /// <summary>
    /// Creates one unsaved ParseUser per record. The password comes from
    /// UserRecord.GeneratePassword applied to the trimmed username.
    /// </summary>
    private List<ParseUser> ConvertToParseUser(List<UserRecord> records)
    {
        var savedRecords = new List<ParseUser>();

        foreach (var rec in records)
        {
            var user = new ParseUser() { Username = rec.username.Trim('"'), Password = UserRecord.GeneratePassword(rec.username.Trim('"')) };
            savedRecords.Add(user);
        }

        return savedRecords;
    }
}

/// <summary>
/// Raw callback that turns a JSON array response into a list of T and hands it to the setter; new()
/// lets it build each record.
/// </summary>
public class QueryCallback<T> : LorlaZa.Data.Stackmob.Callback.StackMobRawCallback
    where T : class, IJsonSerializable, new()
{
    private readonly Action<List<T>> _setter;

    public QueryCallback(Action<List<T>> setter)
    {
        _setter = setter;
    }

    /// <summary>
    /// Errors are only logged. The setter is not called, so the target list keeps its previous
    /// contents.
    /// </summary>
    public override void Unsent(LorlaZa.Data.Stackmob.Exception.StackMobException e)
    {
        Debug.Log(e);
    }

    public override void TemporaryPasswordResetRequired(LorlaZa.Data.Stackmob.Exception.StackMobException e)
    {
        Debug.Log(e);
    }

    /// <summary>
    /// The response body must be a JSON array of objects, and each element fills a fresh T through
    /// FromJsonObject. An empty array yields an empty list that still replaces the target.
    /// </summary>
    public override void Done(LorlaZa.HttpRequestVerb requestVerb,
                              string requestURL,
                              Dictionary<string, string> requestHeaders,
                              string requestBody,
                              int responseStatusCode,
                              Dictionary<string, string> responseHeaders,
                              string responseBody)
    {
        // Conver the response to a JsonArray
        JsonElement element = Json.DeserializeToElement(responseBody);
      
        JsonArray array = element.AsJsonArray();

        var records = new List<T>();

        // For each of those JsonElements, create a new record from them
        foreach (JsonElement item in array)
        {
            T record = new T();
            record.FromJsonObject(item.AsJsonObject());
            records.Add(record);  
        }

        _setter(records);
    }
}

/// <summary>
/// Both handlers are empty, so login results are discarded.
/// </summary>
public class UserLoginCallback : LorlaZa.Data.Stackmob.Callback.StackMobCallback
{

    public override void Success(string responseBody)
    {
        
    }

    public override void Failure(LorlaZa.Data.Stackmob.Exception.StackMobException e)
    {
        
    }
}
#endregion

#region ParseTest

	/// <summary>
	/// Test component: it logs in on Start, then redeems one prize by a fixed id and logs when the
	/// spin callback fires.
	/// </summary>
	public class ParseTest : MonoBehaviour
	{
	    private void Start()
        {
            Debug.Log("Login in!");
		    DataController.Login(LoginHandler);
		}

	    private void Callback(SpinRecord spinRecord)
	    {
	        Debug.Log("spin complete");
        }
        
	    void LoginHandler()
	    {
	        Debug.Log("Logged in!");

	        // Runs only after login succeeds; the callback just logs.
	        DataController.RedeemPrize("PRJFl3Ea4p", Callback);

            Debug.Log("Doing spin");
	    }
        void AppInitHandler()
        {
			Debug.Log("App inited!");
        }
    }
#endregion


#region ScreenShotController
namespace Game.Gui 
{
    /// <summary>
    /// TakeScreenshot hides the UI root, captures the screen, waits for the file, restores the UI
    /// and saves the image to the gallery. ScreenShotTaken is raised only when the save path is
    /// reached.
    /// </summary>
    public class ScreenShotController : MonoBehaviour
    {
        // Fields
        [SerializeField] Camera m_ArCamera;
        [SerializeField] float m_ScreenshotTimeout = 1f;

        /// <summary>
        /// Set by the first Awake; TakeScreenshot throws if no Awake has run.
        /// </summary>
        static ScreenShotController _Instance;
        static bool _registered = false;

        // Events
        public static event EventHandler<EventArgs> ScreenShotTaken;

        // Functions
        void Awake()
        {
            // A second instance only logs. It stays alive but TakeScreenshot never uses it.
            if(_Instance != null)
            {
                Debug.LogWarning("Multiple screen shotter instances in scene?");
                return;
            }

            _Instance = this;
        }

        void PhotoSavedToAlbum()
        {
            if(ScreenShotTaken != null)
                ScreenShotTaken(this, new EventArgs());
        }

        public static void TakeScreenshot()
        {
            _Instance.StartCoroutine(_Instance.TakeScreenshotCo());
        }
        public IEnumerator TakeScreenshotCo()
        {
            string screenshotName = GetScreenshotName();
            // The wait loop polls this path for the file CaptureScreenshot writes from the bare
            // name.
            string path = System.IO.Path.Combine(Application.persistentDataPath,screenshotName);

            // Disable the UI (ONLY NGUI)
            UI.UIUtility.UIRoot.gameObject.SetActive(false);

            // tell camera to render a screenshot to a temp path
            Application.CaptureScreenshot(screenshotName);

            // wait for file to be written to disk before continuing, at most m_ScreenshotTimeout
            // seconds
            float waitTime = m_ScreenshotTimeout;
            // With the default 1 s timeout at 60 fps, this polls for about 60 frames.
            while(!System.IO.File.Exists(path) && waitTime > 0f)
            {
                yield return null;
                waitTime -= Time.deltaTime;
            }

            // Re-enable the UI
            UI.UIUtility.UIRoot.gameObject.SetActive(true);
            // Panels are rebuilt after reactivation, even when the capture timed out.
            UI.GameUIElements.RebuildPanels();

            // No file in time: nothing is saved and no screenshot is reported.
            if(!System.IO.File.Exists(path))
                yield break;
            
            // Copies the file into the device gallery under the same name.
            EtceteraAndroid.saveImageToGallery(path, screenshotName);
            
            // Reached only when the file exists, directly after the gallery call.
            PhotoSavedToAlbum();
        }
        static string GetScreenshotName()
        {
            // Second resolution with a 24-hour clock. For example 2:05:09 PM gives HH_mm_ss as
            // 14_05_09, so two captures in the same second share a name.
            return "FireAndIce_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".png";
        }
    }
}
#endregion
