/*
 * Runs the app's cloud requests as Unity coroutines on one scene instance, which the static entry
 * points reach through Instance. These requests cover app init, sign-up and login, fetching and
 * playing spins, redeeming prizes and sending mail. Each request method first stores a closure of
 * itself in _lastAction, so RetryLastAction can rerun the latest request with the same arguments,
 * and then starts a private coroutine. Most coroutines turn on the loading display, call Parse,
 * and poll the task once per frame until it completes or times out. They then merge any reply into
 * the record stores and invoke the caller's callback. Members that read Instance need Awake to
 * have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelviVio;
using PelviVio.Data;
using PelviVio.Management;
using PelviVio.Shared;
using PelviVio.Shared.Interfaces;
using Game.Data;
using Game.Interaction;
using Parse;
using System.Linq;

namespace Game {

	/// <summary>
	/// Handles storing and recalling app data. It is a singleton.
	/// </summary>
	public class DataController : MonoBehaviour {
		/// <summary>
		/// Read only through the DebugBuild property; nothing else in this class uses it.
		/// </summary>
		[SerializeField]
		private bool m_DebugBuild = true;
		[SerializeField]
		private DebugOption m_ShowDebugMenuOnStart;
		/// <summary>
		/// When this option is enabled with a false value, every request coroutine skips the
		/// network and calls back at once, passing null to spin callbacks, to act as if there were
		/// no connection.
		/// </summary>
		[SerializeField]
		private DebugOption m_DebugIsConnected;
		/// <summary>
		/// When enabled and true, DoLogin builds a fixed development account instead of one
		/// constructed for the device.
		/// </summary>
		[SerializeField]
		private DebugOption m_DebugFixedUser;
		/// <summary>
		/// Registered with DebugOption in Awake; no other code in this class reads it.
		/// </summary>
		[SerializeField]
		private DebugOption m_DebugUseStackmobDevelopmentDatabase;
		/// <summary>
		/// Seconds of Time.time that each cloud request may wait before its coroutine gives up; the
		/// sign-up step in DoLogin waits without this limit.
		/// </summary>
		[SerializeField]
		private float m_TimeOutTime = 15;
		/// <summary>
		/// Key looked up in ConfigRecord, whose data DoAppInit refreshes from the server.
		/// </summary>
		[SerializeField]
		private string m_TermsAndConditionsURLKey;

		/// <summary>
		/// Set to true only after a successful DoAppInit; because it is serialized, its starting
		/// value comes from the inspector.
		/// </summary>
		[SerializeField]
		private bool m_Initialized;
		/// <summary>
		/// Built by the first DoLogin and kept, so later logins reuse the same credentials.
		/// </summary>
		private UserRecord _user;

		public static DataController Instance{get{ return _Instance; }}

		/// <summary>
		/// Throws if Awake has not run yet, and returns null until DoLogin has created the user
		/// record.
		/// </summary>
		public static UserRecord User { get{ return _Instance._user; } }

		/// <summary>
		/// Gets the URL for the terms and conditions.
		/// </summary>
		/// <value>The terms and conditions URL.</value>
		public static string TermsAndConditionsURL { get { return ConfigRecord.GetConfig(Instance.m_TermsAndConditionsURLKey).value; } }

		public static bool DebugBuild { get { return Instance.m_DebugBuild; } }

		/// <summary>
		/// Gets or sets the last error.
		/// </summary>
		/// <value>The last error message.</value>
		public static string LastError { get; private set; }

		public static DebugOption ShowDebugMenuOnStart { get{ return Instance.m_ShowDebugMenuOnStart; } }

		/// <summary>
		/// Mirrors m_Initialized, so it turns true once an AppInit reply has been merged.
		/// </summary>
		public static bool Initialized { get { return Instance.m_Initialized; } }

		/// <summary>
		/// Assigned in Awake; a second DataController waking later would replace the first as the
		/// target of every static call.
		/// </summary>
		private static DataController _Instance;

		/// <summary>
		/// Registers the three debug options the request coroutines read, and sets up each record
		/// store before any AppInit reply is merged into it.
		/// </summary>
		private void Awake() {
			_Instance = this;

			DebugOption.Register(m_DebugIsConnected);
			DebugOption.Register(m_DebugFixedUser);
			DebugOption.Register (m_DebugUseStackmobDevelopmentDatabase);

			ConfigRecord.Initialize();
			SpinRecord.Initialize();
			PrizeInfoRecord.Initialize();
			InteractionRecord.Initialize();
			DialogItemRecord.Initialize();
		}

		/// <summary>
		/// Written by every request entry point; it stays null until one request has been made, so
		/// RetryLastAction throws before then.
		/// </summary>
		private Func<Coroutine> _lastAction;

		/// <summary>
		/// Retries the last action.
		/// </summary>
		/// <returns>The last action.</returns>
		public static Coroutine RetryLastAction() {
			// Invoking the closure restarts the whole coroutine with the original arguments, and
			// the rerun stores an equivalent closure again.
			return Instance._lastAction();
		}

		/// <summary>
		/// Initialize application data
		/// </summary>
		public static Coroutine AppInit() {
			// Reads the stamp saved by the last successful init, using 0 when none is stored.
			Instance._lastAction = () => { return AppInit (); };
			return Instance.StartCoroutine(Instance.DoAppInit(PelviVio.Data.Data.GetLong("last_init_time", 0L), null));
		}

		/// <summary>
		/// Initialize application data
		/// </summary>
		public static Coroutine AppInit(long lastInitTime) {
			Instance._lastAction = () => { return AppInit (lastInitTime); };
			return Instance.StartCoroutine(Instance.DoAppInit(lastInitTime, null));
		}

		/// <summary>
		/// Initialize application data
		/// </summary>
		/// <param name="callback">Callback.</param>
		public static Coroutine AppInit(Action callback) {
			Instance._lastAction = () => { return AppInit (callback); };
			return Instance.StartCoroutine(Instance.DoAppInit(PelviVio.Data.Data.GetLong("last_init_time", 0L), callback));
		}

		/// <summary>
		/// Initialize application data
		/// </summary>
		/// <param name="lastInitTime">The last time we ran AppInit.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine AppInit(long lastInitTime, Action callback) {
			Instance._lastAction = () => { return AppInit (lastInitTime, callback); };
			return Instance.StartCoroutine(Instance.DoAppInit(lastInitTime, callback));
		}

		/// <summary>
		/// Log in and create a user account if there is not an existing one.
		/// </summary>
		public static Coroutine Login() {
			Instance._lastAction = () => { return Login (); };
			return Instance.StartCoroutine(Instance.DoLogin(null));
		}

		/// <summary>
		/// Log in and create a user account if there is not an existing one.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public static Coroutine Login(Action callback) {
			Instance._lastAction = () => { return Login (callback); };
			return Instance.StartCoroutine(Instance.DoLogin(callback));
		}

		/// <summary>
		/// Retrieve a spin
		/// </summary>
		/// <returns>The spin.</returns>
		/// <param name="conversationChoice">Interaction Choice.</param>
		/// <param name="interactionID">Interaction ID.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine GetSpin(CharacterType conversationChoice, string interactionID, Action<SpinRecord> callback) {
			Instance._lastAction = () => { return GetSpin (conversationChoice, interactionID, callback); };
			return Instance.StartCoroutine(Instance.DoGetSpin(conversationChoice, interactionID, callback));
		}

		/// <summary>
		/// Retrieve a spin
		/// </summary>
		/// <returns>The spin.</returns>
		/// <param name="spinRecord">Record.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine GetSpin(SpinRecord spinRecord, Action<SpinRecord> callback) {
			Instance._lastAction = () => { return GetSpin (spinRecord, callback); };
			return Instance.StartCoroutine(Instance.DoGetSpin(spinRecord, callback));
		}

		/// <summary>
		/// Perform a spin.
		/// </summary>
		/// <returns>The spin.</returns>
		/// <param name="spinRecord">Record.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine DoSpin(SpinRecord spinRecord, Action<SpinRecord> callback) {
			// DoSpin(string) then overwrites _lastAction with its own closure, so a retry reruns
			// the call by spin id alone.
			Instance._lastAction = () => { return DoSpin (spinRecord, callback); };
			return DoSpin(spinRecord.spin_id, callback);
		}

		/// <summary>
		/// Perform a spin.
		/// </summary>
		/// <returns>The spin.</returns>
		/// <param name="spinID">Spin ID.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine DoSpin(string spinID, Action<SpinRecord> callback) {
			Instance._lastAction = () => { return DoSpin (spinID, callback); };
			return Instance.StartCoroutine(Instance.DoDoSpin(spinID, callback));
		}
		
		/// <summary>
		/// Mark the prize as redeemed.
		/// </summary>
		/// <returns>The prize.</returns>
		/// <param name="spinRecord">Record.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine RedeemPrize(SpinRecord spinRecord, Action<SpinRecord> callback) {
			Instance._lastAction = () => { return RedeemPrize (spinRecord, callback); };
			// Only spin_id is read from the record; the callback receives whatever record
			// AddSpinData returns from the reply.
			return Instance.StartCoroutine(Instance.DoRedeemPrize(spinRecord.spin_id, callback));
		}
		
		/// <summary>
		/// Mark the prize as redeemed.
		/// </summary>
		/// <returns>The prize.</returns>
		/// <param name="spinID">Spin ID.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine RedeemPrize(string spinID, Action<SpinRecord> callback) {
			Instance._lastAction = () => { return RedeemPrize (spinID, callback); };
			return Instance.StartCoroutine(Instance.DoRedeemPrize(spinID, callback));
		}

		/// <summary>
		/// Sends the mail.
		/// </summary>
		/// <returns>The mail.</returns>
		/// <param name="to">To.</param>
		/// <param name="subject">Subject.</param>
		/// <param name="from">From.</param>
		/// <param name="message">Message.</param>
		/// <param name="callback">Callback.</param>
		public static Coroutine SendMail(string to, string subject, string from, string message, Action callback = null) {
			// The optional callback is captured as well, so a retry calls back the same listener.
			Instance._lastAction = () => { return SendMail (to, subject, from, message, callback); };
			return Instance.StartCoroutine(Instance.DoSendMail(to, subject, from, message, callback));
		}
		
		/// <summary>
		/// The URL is looked up at call time through the config store, so it reflects the latest
		/// merged config data.
		/// </summary>
		public static void OpenTermsOfService() {
			Application.OpenURL(TermsAndConditionsURL);
		}

		/// <summary>
		/// Calls the redeem_prize cloud function. The callback gets the spin record built from the
		/// reply's spin field, or null in simulated offline mode, on timeout or on a fault.
		/// </summary>
		private IEnumerator DoRedeemPrize(string spinID, Action<SpinRecord> callback) {
			Game.UI.Elements.LoadingThrobber.LoadingText = "Reedeming prize...";
			Game.UI.GameUIState.SetStateLoading(true);
			// Only this coroutine clears LastError before starting; login and mail leave an
			// earlier message in place until their own fault overwrites it.
			LastError = string.Empty;

			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback(null);
				}
				yield break;
			}

			var jsonObject = new JsonObject {
				{ "spin_id", spinID }
			};

			SpinRecord spinRecord = null;
			Debug.Log(string.Format("RedeemPrize(spinID: {0})", spinID));
			var t = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("redeem_prize", Json.ObjectFromElement(jsonObject));
			// Timeout example: a call started at Time.time 100 with the default of 15 gives up at
			// 115. The task is not cancelled; its later result is simply never read.
			var endTime = Time.time + m_TimeOutTime;
			// Each yield return null resumes the coroutine on the next frame, so the check runs
			// once per frame.
			while(!t.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("RedeemPrize timeout.");
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback(null);
					}
					yield break;
				}
				yield return null;
			}
			// The reply is expected to hold a spin object, which AddSpinData merges into the spin
			// store and returns as the result.
			if(!t.IsFaulted) {
				var resultObject = Json.ElementFromObject(t.Result).AsJsonObject();
				Debug.Log(string.Format("RedeemPrize result\n:{0}", Json.Format(resultObject.ToString())));
				spinRecord = SpinRecord.AddSpinData(resultObject["spin"].AsJsonObject());
			} else {
				Debug.Log("RedeemPrize faulted!");
				// GetBaseException unwraps the task's AggregateException, so LastError holds the
				// underlying message.
				LastError = t.Exception.GetBaseException().Message;
			}

			Game.UI.GameUIState.SetStateLoading(false);
			if(callback != null) {
				callback(spinRecord);
			}
		}

		/// <summary>
		/// Plays a spin through the do_spin cloud function with the same timeout and reply handling
		/// as DoRedeemPrize. On the network path it does not touch the loading display or
		/// LastError.
		/// </summary>
		private IEnumerator DoDoSpin(string spinID, Action<SpinRecord> callback) {
			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback(null);
				}
				yield break;
			}

			var jsonObject = new JsonObject {
				{ "spin_id", spinID }
			};

			SpinRecord spinRecord = null;
			Debug.Log(string.Format("DoSpin(spinID: {0})", spinID));
			var t = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("do_spin", Json.ObjectFromElement(jsonObject));
			var endTime = Time.time + m_TimeOutTime;
			while(!t.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("RedeemPrize timeout.");
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback(null);
					}
					yield break;
				}
				yield return null;
			}
			if(!t.IsFaulted) {
				var resultObject = Json.ElementFromObject(t.Result).AsJsonObject();
				Debug.Log(string.Format("RedeemPrize result\n:{0}", Json.Format(resultObject.ToString())));
				spinRecord = SpinRecord.AddSpinData(resultObject["spin"].AsJsonObject());
			} else {
				Debug.Log("RedeemPrize faulted!");
			}

			if(callback != null) {
				callback(spinRecord);
			}
		}

		/// <summary>
		/// Works in two stages: a sign_up cloud call sends the user record, then
		/// ParseUser.LogInAsync logs in with the same username and password.
		/// </summary>
		private IEnumerator DoLogin(Action callback) {
			Game.UI.Elements.LoadingThrobber.LoadingText = "Connecting to server...";
			Game.UI.GameUIState.SetStateLoading(true);

			if(_user == null) {
				if(m_DebugFixedUser.Enabled && m_DebugFixedUser.Value) {
					_user = new UserRecord("DevelopmentUser", "DEVELOPMENT_USER_PASSWORD");
				} else {
					_user = UserRecord.ConstructForDevice();
				}
			}

			// The user record is already built at this point, so User is non-null after this call
			// even in simulated offline mode.
			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback();
				}
				yield break;
			}

			Debug.Log(string.Format("SignUp(username: {0})", _user.username));
			var signupTask = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("sign_up", Json.ObjectFromElement(_user.ToJsonObject()));

			// This wait has no timeout, unlike the login wait below.
			while(!signupTask.IsCompleted) {
				yield return null;
			}
			// A faulted sign-up goes on to the login, whose outcome the callback's caller reads.
			if(!signupTask.IsFaulted && signupTask.Result.ContainsKey("code")) {
				Debug.Log("signupTask.Result[\"code\"].GetType(): " + signupTask.Result["code"].GetType());
				var code = (long)signupTask.Result["code"];
				// Code 202 is treated as an existing account and login goes ahead; any other code
				// ends the coroutine without logging in.
				if(code == 202) {
					Debug.Log("User already existed");
				} else {
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback();
					}
					Debug.Log("SignUp error {0}: " + code);
					yield break;
				}
			} 

			Debug.Log("SignupComplete. Login started.");

			// Login uses the same credentials that were just sent to sign_up.
			var loginTask = ParseUser.LogInAsync(_user.username, _user.password);
			var endTime = Time.time + m_TimeOutTime;
			while(!loginTask.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("Login timeout.");
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback();
					}
					yield break;
				}
				yield return null;
			}
			// The callback runs whether or not login succeeded; callers read the outcome from
			// User.LoggedIn, and a failed login's message is kept in LastError.
			if(loginTask.IsFaulted) {
				Debug.Log("Login faulted!");
				LastError = loginTask.Exception.GetBaseException().Message;
			} else {
				Debug.Log("Login complete");
			}

			Game.UI.GameUIState.SetStateLoading(false);
			if(callback != null) {
				callback();
			}

		}

		private IEnumerator DoAppInit(Action callback) {
			return DoAppInit(0, callback);
		}

		/// <summary>
		/// Sends the four fields as a dictionary to the send_mail cloud function and calls back
		/// with no argument on every exit. A fault leaves its message in LastError.
		/// </summary>
		private IEnumerator DoSendMail(string to, string subject, string from, string message, Action callback) {
			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback();
				}
				yield break;
			}

			var jsonObject = new Dictionary<string, object>() {
				{ "email", to },
				{ "subject", subject },
				{ "from", from },
				{ "text", message }
			};

			Debug.Log(string.Format("SendMail(email: {0}, subject: {1}, from: {2}, text: {3})", to, subject, from, message));
			var t = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("send_mail", jsonObject);
			var endTime = Time.time + m_TimeOutTime;
			while(!t.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("SendMail timeout.");
					if(callback != null) {
						callback();
					}
					yield break;
				}
				yield return null;
			}
			if(t.IsFaulted) {
				Debug.Log("SendMail faulted!");
				LastError = t.Exception.GetBaseException().Message;
			} else {
				Debug.Log("SendMail complete");
			}

			if(callback != null) {
				callback();
			}
		}
		
		/// <summary>
		/// Sends lastInitTime as last_time to app_init and merges each returned part into its
		/// record store. On success it saves a new stamp for the next call.
		/// </summary>
		private IEnumerator DoAppInit(long lastInitTime, Action callback) {
			Game.UI.Elements.LoadingThrobber.LoadingText = "Fetching application data...";
			Game.UI.GameUIState.SetStateLoading(true);

			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback();
				}
				yield break;
			}

			var jsonObject = new JsonObject {
				{ "last_time", new JsonPrimitive(lastInitTime) }
			};

			Debug.Log(string.Format("AppInit(lastInitTime:{0})", lastInitTime));
			// Taken before the request is sent, so the stamp saved below marks when this fetch was
			// asked for, not when its reply arrived.
			var requestTime = System.DateTime.Now;
			var t = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("app_init", Json.ObjectFromElement(jsonObject));
			var endTime = Time.time + m_TimeOutTime;
			while(!t.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("AppInit timeout.");
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback();
					}
					yield break;
				}
				yield return null;
			}
			if(!t.IsFaulted) {
				var resultObject = Json.ElementFromObject(t.Result).AsJsonObject();
				Debug.Log(string.Format("AppInit result:\n{0}", Json.Format(resultObject.ToString())));
				// Each new_* field holds JSON text as a string, so it is deserialized a second
				// time into an array before the store is updated.
				ConfigRecord.UpdateConfigData(Json.DeserializeToElement(resultObject["new_configs"].AsString()).AsJsonArray());
				DialogItemRecord.UpdateDialogItemData(Json.DeserializeToElement(resultObject["new_dialog_item"].AsString()).AsJsonArray());
				InteractionRecord.UpdateInteractionData(Json.DeserializeToElement(resultObject["new_interaction"].AsString()).AsJsonArray());
				PrizeInfoRecord.UpdatePrizeInfoData(Json.DeserializeToElement(resultObject["new_prize_info"].AsString()).AsJsonArray());
				SpinRecord.UpdateSpinData(Json.DeserializeToElement(resultObject["new_spins"].AsString()).AsJsonArray());

				// Saved as whole milliseconds between requestTime and SpinRecord._Epoch, with the
				// cast dropping any fraction; for example, 1.5 seconds after the epoch is saved as
				// 1500. AppInit() reads this value back as its default.
				PelviVio.Data.Data.SetLong("last_init_time", (long)(requestTime - SpinRecord._Epoch).TotalMilliseconds);

				// Set only on this path, so a timeout or fault leaves Initialized as it was.
				m_Initialized = true;
			} else {
				Debug.Log("AppInit faulted!");
			}

			Game.UI.GameUIState.SetStateLoading(false);
			if(callback != null) {
				callback();
			}
		}

		/// <summary>
		/// Asks get_spin for a spin tied to an interaction, sending the CharacterType as its
		/// integer value. The callback gets the added record, or null in offline mode, on timeout
		/// or on a fault.
		/// </summary>
		private IEnumerator DoGetSpin(CharacterType conversationChoice, string interactionID, Action<SpinRecord> callback) {
			Game.UI.Elements.LoadingThrobber.LoadingText = "Fetching prizes...";
			Game.UI.GameUIState.SetStateLoading(true);

			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback(null);
				}
				yield break;
			}

			var jsonObject = new Dictionary<string, object>(){
				{ "interaction_choice", (int)conversationChoice },
				{ "interaction_id", interactionID }
			};

			SpinRecord record = null;
			Debug.Log(string.Format("GetSpin(interaction_choice:{0}, interaction_id:{1})", (int)conversationChoice, interactionID));
			var t = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("get_spin", jsonObject);
			var endTime = Time.time + m_TimeOutTime;
			while(!t.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("GetSpin timeout.");
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback(null);
					}
					yield break;
				}
				yield return null;
			}
			if(!t.IsFaulted) {
				var resultObject = Json.ElementFromObject(t.Result).AsJsonObject();
				Debug.Log(string.Format("GetSpin result\n:{0}", Json.Format(resultObject.ToString())));
				record = SpinRecord.AddSpinData(resultObject["spin"].AsJsonObject());
			} else {
				Debug.Log("GetSpin faulted!");
			}

			Game.UI.GameUIState.SetStateLoading(false);
			if(callback != null) {
				callback(record);
			}
		}

		/// <summary>
		/// Fetches an existing spin again by its id through the same get_spin function. Only
		/// record.spin_id is read, so record must not be null.
		/// </summary>
		private IEnumerator DoGetSpin(SpinRecord record, Action<SpinRecord> callback) {
			Game.UI.Elements.LoadingThrobber.LoadingText = "Fetching prizes...";
			Game.UI.GameUIState.SetStateLoading(true);

			if(m_DebugIsConnected.Enabled && !m_DebugIsConnected.Value) {
				Game.UI.GameUIState.SetStateLoading(false);
				if(callback != null) {
					callback(null);
				}
				yield break;
			}

			var jsonObject = new Dictionary<string, object>(){
				{ "spin_id", record.spin_id }
			};

			SpinRecord spinRecord = null;
			Debug.Log(string.Format("GetSpin(spin_id:{0})", record.spin_id));
			var t = ParseCloud.CallFunctionAsync<Dictionary<string, object>>("get_spin", jsonObject);
			var endTime = Time.time + m_TimeOutTime;
			while(!t.IsCompleted) {
				if(endTime <= Time.time) {
					Debug.Log("GetSpin timeout.");
					Game.UI.GameUIState.SetStateLoading(false);
					if(callback != null) {
						callback(null);
					}
					yield break;
				}
				yield return null;
			}
			if(!t.IsFaulted) {
				var resultObject = Json.ElementFromObject(t.Result).AsJsonObject();
				Debug.Log(string.Format("GetSpin result\n:{0}", Json.Format(resultObject.ToString())));
				spinRecord = SpinRecord.AddSpinData(resultObject["spin"].AsJsonObject());
			} else {
				Debug.Log("GetSpin faulted!");
			}

			Game.UI.GameUIState.SetStateLoading(false);
			if(callback != null) {
				callback(spinRecord);
			}
		}
	}

}
