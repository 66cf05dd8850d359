/*
 * Maps a prize status to and from JSON: its availability time, cooldown, weight and prize_info id.
 * Unlike the other record types it loads nothing and saves nothing itself.
 */
using PelviVio;
using System;
using System.Collections.Generic;
using PelviVio.Data;

namespace Game.Data
{
	public class PrizeStatusRecord : IJsonSerializable
	{
		[NonSerialized]
		static readonly Dictionary<string, PrizeInfoRecord> _PrizeInfos;
		public string prize_status_id;
		public long available_time;
		public long cooldown;
		public long weight;
		public string prize_info;
		
		public void FromJsonObject(JsonObject obj)
		{
			// objectId from the server takes precedence over prize_status_id, as in the other
			// record types.
			prize_status_id = obj.ContainsKey ( "objectId" ) ? obj["objectId"].AsString() : obj["prize_status_id"].AsString ();
			prize_info = obj["prize_info"].AsString();
			available_time = obj["available_time"].AsLong();
			cooldown = obj["cooldown"].AsLong();
			weight = obj["weight"].AsLong();
		}
		
		public JsonObject ToJsonObject()
		{
			return new JsonObject
			{
				{ "prize_status_id", new JsonPrimitive ( prize_status_id ) },
				{ "prize_info", new JsonPrimitive ( prize_info ) },
				{ "available_time", new JsonPrimitive ( available_time ) },
				{ "cooldown", new JsonPrimitive ( cooldown ) },
				{ "weight", new JsonPrimitive ( weight ) },
			};
		}
	}
}
