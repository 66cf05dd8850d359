/*
 * Holds the player's spins in a cache keyed by spin_id, loaded from the local data store on first
 * use. Server JSON updates it one object at a time or in arrays, and the whole cache is saved
 * after each change. Timestamps are stored as milliseconds since _Epoch and exposed as DateTime
 * values, and Status derives the spin's stage from which of them are zero. The reference
 * properties resolve stored ids through the interaction and prize-info caches.
 */
using System;

using PelviVio;
using PelviVio.Linq;
using PelviVio.Data;
using System.Collections.Generic;
using Game.Interaction;

namespace Game.Data
{
	public class SpinRecord : IJsonSerializable
	{
		/// <summary>
		/// Unix epoch in local time, so every millisecond field converts to a local DateTime that
		/// compares directly with DateTime.Now.
		/// </summary>
		public static DateTime _Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
		[NonSerialized]
		static readonly Dictionary<string, SpinRecord> _Spins;
		public string interaction;
		public string prize_info;
		public string spin_id;
		public string[] prizes;
		public int interaction_choice;
		public long spin_time;
		public long redeem_time;
		/// <summary>
		/// Milliseconds after _Epoch; IsOnCooldown uses it to find an interaction's latest spin.
		/// </summary>
		public long createddate;
		public string createdAt;
		public string sm_owner;
		
		// A couple useful constructs
		static SpinRecord()
		{
			_Spins = new Dictionary<string, SpinRecord> ();
			var recList = PelviVio.Data.Data.GetObjects<SpinRecord> ( sr => true );
			foreach (var sr in recList)
			{
				// Add throws on a repeated spin_id in the stored set.
				_Spins.Add ( sr.spin_id, sr );
			}
		}
		
		public void FromJsonObject(JsonObject obj)
		{
			interaction = obj["interaction"].AsString();
			prize_info = obj["prize_info"].AsString();
			spin_id = obj.ContainsKey ( "objectId" ) ? obj["objectId"].AsString() : obj["spin_id"].AsString ();
			prizes = obj["prizes"].AsJsonArray().AsStringArray();
			interaction_choice = obj["interaction_choice"].AsInt();
			spin_time = obj["spin_time"].AsLong();
			redeem_time = obj["redeem_time"].AsLong();
			if ( obj.ContainsKey ( "createdAt" ) ) {
				createdAt = obj["createdAt"].AsString();
				// Server objects carry createdAt as text; it is parsed into milliseconds after
				// _Epoch so later code can rely on createddate alone.
				createddate = (long) (DateTime.Parse(obj["createdAt"].AsString()) - _Epoch).TotalMilliseconds;
			}
			else {
				// Locally saved copies lack createdAt because ToJsonObject does not write it, so
				// the text form is rebuilt as a long date string without the time of day.
				createddate = obj["createddate"].AsLong();
				createdAt = (_Epoch + TimeSpan.FromMilliseconds(createddate)).ToLongDateString();
			}
			sm_owner = obj["sm_owner"].AsString();
		}
		
		public JsonObject ToJsonObject()
		{
			// prize_info is written as an empty string when null; createdAt is left out and
			// rebuilt on load.
			return new JsonObject
			{
				{ "interaction" , new JsonPrimitive ( interaction ) },
				{ "prize_info" , new JsonPrimitive ( prize_info == null ? string.Empty : prize_info ) },
				{ "spin_id" , new JsonPrimitive ( spin_id ) },
				{ "prizes" , new JsonArray ( prizes ) },
				{ "interaction_choice" , new JsonPrimitive ( interaction_choice ) },
				{ "spin_time" , new JsonPrimitive ( spin_time ) },
				{ "redeem_time" , new JsonPrimitive ( redeem_time ) },
				{ "createddate" , new JsonPrimitive ( createddate ) },
				{ "sm_owner" , new JsonPrimitive ( sm_owner ) },
			};
		}
		
		public PrizeInfoRecord PrizeInfo { get { return PrizeInfoRecord.GetPrizeInfo(prize_info); } }
		/// <summary>
		/// interaction is a string, so this goes through the id lookup and throws for an unknown
		/// id.
		/// </summary>
		public InteractionRecord Interaction { get { return InteractionRecord.GetInteraction(interaction); } }
		public PrizeInfoRecord[] Prizes { get { return PrizeInfoRecord.GetPrizeInfos(prizes); } }
		
		/// <summary>
		/// Example: spin_time 60000 gives one minute after _Epoch; a zero field gives _Epoch
		/// itself.
		/// </summary>
		public DateTime SpinTime { get { return _Epoch + TimeSpan.FromMilliseconds(spin_time); } }
		public DateTime RedeemTime { get { return _Epoch + TimeSpan.FromMilliseconds(redeem_time); } }
		public DateTime CreatedDate { get { return _Epoch + TimeSpan.FromMilliseconds(createddate); } }
		
		public SpinStatus Status {
			get
			{
				// Zero spin_time means Spinnable; a set spin_time with zero redeem_time means
				// Redeemable; both set means Redeemed.
				if ( spin_time == 0 )
					return SpinStatus.Spinnable;
				else if ( redeem_time == 0 )
					return SpinStatus.Redeemable;
				else
					return SpinStatus.Redeemed;
			}
		}
		/// <summary>
		/// Plain cast, so any stored int comes through even if CharacterType defines no member for
		/// it.
		/// </summary>
		public Interaction.CharacterType InteractionChoice { get { return (CharacterType) interaction_choice; } }
		
		// Statics
		
		public static bool Initialized{get;private set;}
		
		public static void Initialize()
		{
			Initialized = true;
		}

		public static void UpdateSpinData(JsonArray array)
		{
			foreach (var elem in array)
			{
				var obj = elem.AsJsonObject();
				SpinRecord spin = Json.ParseFromElement<SpinRecord> ( obj );
				_Spins[spin.spin_id] = spin;
			}

			// One save after the whole array is merged.
			SaveData ();
		}

		public static SpinRecord GetSpin(string key)
		{
			return _Spins[key];
		}

		public static List<SpinRecord> GetSpins()
		{
			return new List<SpinRecord>(_Spins.Values);
		}

		public static void SaveData()
		{
			PelviVio.Data.Data.SetObjects ( GetSpins(), (sA, sB) => sA.spin_id == ( sB.ContainsKey ( "objectId" ) ? sB["objectId"].AsString() : sB["spin_id"].AsString() ) );
		}

		/// <summary>
		/// Adds or replaces a single spin, saves at once, and returns the parsed record.
		/// </summary>
		public static SpinRecord AddSpinData(JsonObject jsonObject)
		{
			var spin = Json.ParseFromElement<SpinRecord>( jsonObject );
			_Spins[spin.spin_id] = spin;
			SaveData ();
			return spin;
		}
	}
}
