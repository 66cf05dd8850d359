/*
 * Holds key-value configuration records in a static dictionary keyed by key. The static
 * constructor fills it from stored objects the first time the type is used. UpdateConfigData
 * overwrites or adds entries from a JSON array and then writes all of them back, and the getters
 * read the dictionary. CompetitionEndDate is built from three of these values.
 */
using System;
using System.Collections.Generic;
using PelviVio;
using PelviVio.Data;

namespace Game.Data
{
	public class ConfigRecord : IJsonSerializable
	{
		private static readonly Dictionary<string, ConfigRecord> _Configs;
		private static DateTime _Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
		
		public string key;
		public string value;
		
		public static bool Initialized { get; private set; }

		public static DateTime CompetitionEndDate
		{
			get
			{
				int year, month, day;
				// A missing key yields an empty value, which fails TryParse, so any absent or
				// non-numeric part gives DateTime.MaxValue.
				if (!int.TryParse(GetConfig("competition_end_year").value, out year) ||
					!int.TryParse(GetConfig("competition_end_month").value, out month) ||
					!int.TryParse(GetConfig("competition_end_day").value, out day))
				{
					return DateTime.MaxValue;
				}

				return new DateTime(year, month, day);
			}
		}
		
		static ConfigRecord()
		{
			_Configs = new Dictionary<string, ConfigRecord>();
			var all = PelviVio.Data.Data.GetObjects<ConfigRecord>(cr => true);
			foreach ( var record in all )
			{
				// Add throws if two stored records share the same key.
				_Configs.Add(record.key, record);
			}
			
		}
		
		public static void Initialize() 
		{
			Initialized = true;
		}
		
		public static void UpdateConfigData(JsonArray array)
		{
			foreach (JsonElement element in array)
			{
				var el = element.AsJsonObject();
				var record = Json.ParseFromElement<ConfigRecord>(el);

				_Configs[record.key] = record;
			}
			
			SaveData();
		}

		public static string GetConfigValue( string key )
		{
			// Throws KeyNotFoundException for an unknown key. GetConfig instead returns a new
			// record with an empty value and does not add it to the dictionary.
			return _Configs[key].value;
		}
		
		public static ConfigRecord GetConfig( string key )
		{
			ConfigRecord record;
			if (!_Configs.TryGetValue(key, out record))
			{
				record = new ConfigRecord() { key = key, value = string.Empty };
			}

			return record;
		}

		public static List<ConfigRecord> GetConfigs()
		{
			return new List<ConfigRecord>(_Configs.Values);
		}

		private static void SaveData()
		{
			PelviVio.Data.Data.SetObjects( GetConfigs(), (crA, crB) => crA.key == crB["key"].AsString() );
		}

		public void FromJsonObject( JsonObject obj )
		{
			key = obj["key"].AsString();
			value = obj["value"].AsString();
		}
		
		public JsonObject ToJsonObject()
		{
			return new JsonObject(){
				{"key", new JsonPrimitive(key)},
				{"value", new JsonPrimitive(value)}
			};
		}
	}
}
