/*
 * Caches prize descriptions by id. The cache is loaded from the local data store on first use of
 * the type, merged from JSON arrays by UpdatePrizeInfoData, and saved back whole after each merge.
 * Lookups by a single id or by an array of ids read only this cache.
 */
using PelviVio;
using System;
using System.Collections.Generic;
using PelviVio.Data;

namespace Game.Data
{
	public class PrizeInfoRecord : IJsonSerializable
	{
		[NonSerialized]
		static readonly Dictionary<string, PrizeInfoRecord> _PrizeInfos;
		public string prize_info_id;
		public string name;
		public string description;
		
		// A couple useful startup constructs
		static PrizeInfoRecord()
		{
			_PrizeInfos = new Dictionary<string, PrizeInfoRecord> ();
			var recList = PelviVio.Data.Data.GetObjects<PrizeInfoRecord> ( sr => true );
			foreach (var sr in recList)
			{
				// Add throws on a repeated prize_info_id in the stored set.
				_PrizeInfos.Add ( sr.prize_info_id, sr );
			}
		}
		
		public void FromJsonObject(JsonObject obj)
		{
			// objectId from the server takes precedence; locally saved copies carry prize_info_id
			// instead.
			prize_info_id = obj.ContainsKey ( "objectId" ) ? obj["objectId"].AsString() : obj["prize_info_id"].AsString ();
			name = obj["name"].AsString();
			description = obj["description"].AsString();
		}
		
		public JsonObject ToJsonObject()
		{
			return new JsonObject
			{
				{ "prize_info_id" , new JsonPrimitive ( prize_info_id ) },
				{ "name" , new JsonPrimitive ( name ) },
				{ "description" , new JsonPrimitive ( description ) },
			};
		}
		
		// Statics
		
		public static bool Initialized{get;private set;}

		public static void Initialize()
		{
			Initialized = true;
		}
		
		public static void UpdatePrizeInfoData(JsonArray array)
		{
			foreach (var elem in array)
			{
				var obj = elem.AsJsonObject();
				PrizeInfoRecord prizeInfo = Json.ParseFromElement<PrizeInfoRecord> (obj);
				// Indexer assignment replaces a record with the same id instead of throwing.
				_PrizeInfos[prizeInfo.prize_info_id] = prizeInfo;
			}

			SaveData ();
		}

		public static PrizeInfoRecord GetPrizeInfo(string key)
		{
			// Throws KeyNotFoundException for an unknown id.
			return _PrizeInfos[key];
		}

		public static List<PrizeInfoRecord> GetPrizeInfos()
		{
			return new List<Data.PrizeInfoRecord> ( _PrizeInfos.Values );
		}

		static void SaveData()
		{
			// Matches records to stored JSON objects by id, read from objectId or prize_info_id.
			PelviVio.Data.Data.SetObjects ( GetPrizeInfos(), (prA, prB) => prA.prize_info_id == ( prB.ContainsKey ( "objectId" ) ? prB["objectId"].AsString() : prB["prize_info_id"].AsString() ));
		}

		public static PrizeInfoRecord[] GetPrizeInfos(string[] prizes)
		{
			PrizeInfoRecord[] result = new PrizeInfoRecord[prizes.Length];
			for (int i = 0; i < prizes.Length; i++)
				result[i] = GetPrizeInfo ( prizes[i] );
			return result;
		}
	}
}
