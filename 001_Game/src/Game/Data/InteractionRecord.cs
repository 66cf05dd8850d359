/*
 * Keeps every interaction record in two in-memory indexes, one by id and one by frame marker. Both
 * are filled from the local data store the first time the type is touched. UpdateInteractionData
 * refreshes them from JSON arrays and then writes the whole set back. Lookups by marker pick the
 * record whose daily time window holds a given minute of the day, and IsOnCooldown checks the
 * latest spin recorded against this interaction. Any static member access, including Initialize,
 * runs the static constructor first, so the indexes are loaded before the first lookup.
 */
using PelviVio;
using System;
using System.Linq;
using System.Collections.Generic;
using PelviVio.Data;
using PelviVio.Linq;

namespace Game.Data
{
	public class InteractionRecord : IJsonSerializable
	{
		[NonSerialized]
		static readonly Dictionary<string, InteractionRecord> _Interactions;
		[NonSerialized]
		static readonly Dictionary<int, List<InteractionRecord>> _InteractionsByMarker;
		public int frame_marker_index;
		public string[] convo_dialog_items;
		public string devil_choice_text;
		public string angel_choice_text;
		/// <summary>
		/// Minutes; CooldownTimeSpan turns it into a TimeSpan.
		/// </summary>
		public int cooldown;
		public string interaction_id;
		/// <summary>
		/// Both bounds are minutes since midnight, 0 to 1439, compared against Hour*60+Minute of
		/// the requested time.
		/// </summary>
		public int end_time_of_day;
		public int start_time_of_day;
		
		// A couple useful startup constructs
		static InteractionRecord()
		{
			_Interactions = new Dictionary<string, InteractionRecord>();
			_InteractionsByMarker = new Dictionary<int, List<InteractionRecord>>();
			var recList = PelviVio.Data.Data.GetObjects<InteractionRecord>(sr => true);
			foreach (var sr in recList)
			{
				// Dictionary.Add throws on a repeated key, so the stored set must hold each
				// interaction_id once.
				_Interactions.Add(sr.interaction_id, sr);
				List<InteractionRecord> set;
				if (!_InteractionsByMarker.TryGetValue(sr.frame_marker_index, out set))
				{
					set = new List<InteractionRecord>(3);
					_InteractionsByMarker.Add(sr.frame_marker_index, set);
				}
				set.Add(sr);
			}
		}
		
		public void FromJsonObject(JsonObject obj)
		{
			frame_marker_index = obj["frame_marker_index"].AsInt();
			convo_dialog_items = obj["convo_dialog_items"].AsJsonArray().AsStringArray();
			devil_choice_text = obj["devil_choice_text"].AsString();
			angel_choice_text = obj["angel_choice_text"].AsString();
			cooldown = obj["cooldown"].AsInt();
			// A server object's objectId wins over interaction_id; locally saved copies carry only
			// interaction_id, since that is what ToJsonObject writes.
			interaction_id = obj.ContainsKey("objectId") ? obj["objectId"].AsString() : obj["interaction_id"].AsString();
			end_time_of_day = obj["end_time_of_day"].AsInt();
			start_time_of_day = obj["start_time_of_day"].AsInt();
		}
		
		public JsonObject ToJsonObject()
		{
			return new JsonObject
			{
				{ "frame_marker_index" , new JsonPrimitive ( frame_marker_index ) },
				{ "convo_dialog_items" , new JsonArray ( convo_dialog_items ) },
				{ "devil_choice_text" , new JsonPrimitive ( devil_choice_text ) },
				{ "angel_choice_text" , new JsonPrimitive ( angel_choice_text ) },
				{ "cooldown" , new JsonPrimitive ( cooldown ) },
				{ "interaction_id" , new JsonPrimitive ( interaction_id ) },
				{ "end_time_of_day" , new JsonPrimitive ( end_time_of_day ) },
				{ "start_time_of_day" , new JsonPrimitive ( start_time_of_day ) },
			};
		}
		
		// Statics
		
		public static bool Initialized{get;private set;}
		
		public int FrameMarkerIndex { get { return frame_marker_index; } }
		/// <summary>
		/// Resolved through DialogItemRecord on every access, not cached here.
		/// </summary>
		public DialogItemRecord[] ConversationItems { get { return DialogItemRecord.GetDialogItems(convo_dialog_items); } }
		public string DevilChoiceText { get { return devil_choice_text; } }
		public string AngelChoiceText { get { return angel_choice_text; } }
		public System.TimeSpan CooldownTimeSpan { get { return System.TimeSpan.FromMinutes(cooldown); } }
		
		public bool IsOnCooldown
		{
			get
			{
				// Scans every known spin, so the cost grows with the spin history.
				var filter = SpinRecord.GetSpins ().Where ( sr => sr.interaction == interaction_id ).ToList ();
				if ( filter.Count == 0 ) return false;
				
				var lastSpin = filter.MaxBy ( sr => sr.createddate );
				// Example: cooldown 30 and a latest spin created at 14:00 local give true until
				// 14:30. CreatedDate is built from a local-time epoch, so it compares directly
				// with DateTime.Now.
				return lastSpin.CreatedDate + CooldownTimeSpan > System.DateTime.Now;
			}
		}

		// Actual functional stuff
		public static void Initialize()
		{
			// Only sets the flag; the loading itself happened in the static constructor, which
			// runs before this body.
			Initialized = true;
		}
		
		public static void UpdateInteractionData(JsonArray array)
		{
			foreach (var elem in array)
			{
				var obj = elem.AsJsonObject();
				InteractionRecord interaction = Json.ParseFromElement<InteractionRecord>(obj);
				// The old copy leaves its marker's list, in case the update moved it to another marker.
				InteractionRecord previous;
				if (_Interactions.TryGetValue(interaction.interaction_id, out previous))
					_InteractionsByMarker[previous.frame_marker_index].Remove(previous);
				_Interactions[interaction.interaction_id] = interaction;
				List<InteractionRecord> set;
				if (!_InteractionsByMarker.TryGetValue(interaction.frame_marker_index, out set))
				{
					set = new List<InteractionRecord>(3);
					_InteractionsByMarker.Add(interaction.frame_marker_index, set);
				}
				// Keeps at most one entry per id in the target marker list.
				int index = set.FindIndex(ir => ir.interaction_id == interaction.interaction_id);
				
				if (index != -1)
					set.RemoveAt(index);
				
				set.Add(interaction);
			}
			
			// Saved once after the whole array is merged, not per element.
			SaveData ();
		}

		public static InteractionRecord GetInteraction(string key)
		{
			// Throws KeyNotFoundException for an unknown id.
			return _Interactions[key];
		}

		public static InteractionRecord GetInteraction(int frameMarkerId)
		{
			return GetInteraction(frameMarkerId, System.DateTime.Now);
		}

		public static InteractionRecord GetInteraction(int frameMarkerId, DateTime time)
		{
			var allFramedEvents = _InteractionsByMarker[frameMarkerId];
			// Example: 14:05 gives 845.
			int timeOfDay = time.Hour*60 + time.Minute;
			
			var markerRecordFilter = allFramedEvents.Where(m =>
			{
				// Same-day window, half-open: start 540 and end 1020 match minutes 540 through
				// 1019; start equal to end matches no minute at all.
				if (m.start_time_of_day <= m.end_time_of_day)
				{
					return m.start_time_of_day <= timeOfDay && m.end_time_of_day > timeOfDay;
				}
				else // (end_time_of_day < start_time_of_day)
				{
					// Window that wraps past midnight: start 1320 and end 360 exclude 360 to 1319,
					// so 1380 (23:00) and 180 (03:00) both match.
					return !(timeOfDay < m.start_time_of_day && timeOfDay >= m.end_time_of_day);
				}
			});
			
			// First throws InvalidOperationException when no window covers the minute, and the
			// indexer above throws KeyNotFoundException for a marker with no records; when windows
			// overlap, list order decides which record wins.
			var ret = markerRecordFilter.First();
			
			UnityEngine.Debug.Log( String.Format( "Value of DateTime.Now: {0}", DateTime.Now ) );
			// Count runs the deferred Where filter again over the marker list.
			UnityEngine.Debug.Log( String.Format( "Value of markerRecordFilter.Count(): {0}", markerRecordFilter.Count() ) );
			UnityEngine.Debug.Log( String.Format( "Value of timeOfDay: {0}", timeOfDay ) );
			UnityEngine.Debug.Log( String.Format( "Value of ret.start_time_of_day: {0}", ret.start_time_of_day ) );
			UnityEngine.Debug.Log( String.Format( "Value of ret.end_time_of_day: {0}", ret.end_time_of_day ) );
			
			return ret;
		}
		
		public static List<InteractionRecord> GetInteractions()
		{
			// A fresh list, so callers can change it without touching the index; the record
			// objects inside are shared.
			return new List<Data.InteractionRecord>( _Interactions.Values );
		}

		static void SaveData()
		{
			// The lambda tells SetObjects whether a record and a stored JSON object are the same,
			// reading the stored id from objectId or interaction_id just as FromJsonObject does.
			PelviVio.Data.Data.SetObjects( GetInteractions(), (iA, iB) => iA.interaction_id == ( iB.ContainsKey ( "objectId" ) ? iB["objectId"].AsString() : iB["interaction_id"].AsString() ));
		}
	}
}
