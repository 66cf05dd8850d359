/*
 * Stores dialog items in a static dictionary keyed by dialog_item_id, loaded from stored objects
 * the first time the type is used. UpdateDialogItemData merges items parsed from a JSON array and
 * then writes the whole set back. Stored objects are matched by objectId when present and by
 * dialog_item_id otherwise. The integer fields are exposed as character, emotion and target enums,
 * and the duration as a TimeSpan. GetDialogItems(keys) builds an item sequence in key order.
 */
using System;
using System.Collections.Generic;
using Game.Interaction;
using PelviVio;
using PelviVio.Data;
using UnityEngine;

namespace Game.Data
{
	public class DialogItemRecord : IJsonSerializable
	{
		private static readonly Dictionary<string, DialogItemRecord> _DialogItems;


		/// <summary>
		/// Raw integer codes as stored in JSON. The properties below cast them to enums without
		/// range checks, so an unknown code becomes an unnamed enum value.
		/// </summary>
		public int talking_character;
		public int angel_emotion;
		public int angel_target;
		public int devil_emotion;
		public int devil_target;
		/// <summary>
		/// In milliseconds, so a value of 2500 becomes a Duration of 2.5 seconds.
		/// </summary>
		public int duration;

		public string text;
		public int position;
		public string dialog_item_id;

		public static bool Initialized { get; private set; }

		public CharacterType TalkingCharacter { get { return (CharacterType)talking_character; } }
		public CharacterEmotion AngelEmotion { get { return (CharacterEmotion)angel_emotion; } }
		public CharacterTarget AngelTarget { get { return (CharacterTarget)angel_target; } }
		public CharacterEmotion DevilEmotion { get { return (CharacterEmotion)devil_emotion; } }
		public CharacterTarget DevilTarget { get { return (CharacterTarget)devil_target; } }
		public string Text { get { return text; } }
		public TimeSpan Duration { get { return TimeSpan.FromMilliseconds(duration); } }

		static DialogItemRecord()
		{
			_DialogItems = new Dictionary<string, DialogItemRecord>();
			var all = PelviVio.Data.Data.GetObjects<DialogItemRecord>(sr => true);
			foreach ( var record in all )
			{
				_DialogItems.Add(record.dialog_item_id, record);
			}
		}

		public static void Initialize() 
		{
			Initialized = true;
		}
		
		public static void UpdateDialogItemData(JsonArray array)
		{
			foreach ( JsonElement element in array )
			{
				var el = element.AsJsonObject( );
				var record = Json.ParseFromElement< DialogItemRecord >( el );

				_DialogItems[ record.dialog_item_id ] = record;
			}

			SaveData();
		}

		public static DialogItemRecord GetDialogItem( string key )
		{
			// Throws KeyNotFoundException for an unknown id, so a single bad key makes the whole
			// GetDialogItems(keys) call fail.
			return _DialogItems[ key ];
		}

		public static List<DialogItemRecord> GetDialogItems()
		{
			return new List<DialogItemRecord>(_DialogItems.Values);
		}
		

		/// <summary>
		/// Returns an array in the order of the keys that are passed in.
		/// Passing a null array will cause an exception.
		/// </summary>
		/// <param name="keys">Keys.</param>
		public static DialogItemRecord[] GetDialogItems( string[] keys )
		{
			// A key listed twice puts the same record in two slots; the position field plays no
			// part in the order.
			var array = new DialogItemRecord[keys.Length];

			for (int i = 0; i < keys.Length; ++i)
			{
				array[i] = GetDialogItem(keys[i]);
			}
			
			return array;
		}
		
		private static void SaveData()
		{
			PelviVio.Data.Data.SetObjects( 
				GetDialogItems(), 
				(diA, diB) => diA.dialog_item_id == (diB.ContainsKey("objectId") ? diB["objectId"].AsString() : diB["dialog_item_id"].AsString()) 
			);
		}

		public void FromJsonObject( JsonObject obj )
		{
			position = obj["position"].AsInt();
			devil_emotion = obj["devil_emotion"].AsInt();
			angel_emotion = obj["angel_emotion"].AsInt();
			talking_character = obj["talking_character"].AsInt();
			text = obj["text"].AsString();
			duration = obj["duration"].AsInt();
			// Data that carries objectId takes it as the id. ToJsonObject writes only
			// dialog_item_id, so saved records are read back through the fallback.
			dialog_item_id = obj.ContainsKey("objectId") ? obj["objectId"].AsString() : obj["dialog_item_id"].AsString();
			angel_target = obj["angel_target"].AsInt();
			devil_target = obj["devil_target"].AsInt();
		}
		
		public JsonObject ToJsonObject()
		{
			return new JsonObject(){
				{"position", new JsonPrimitive(position)},
				{"devil_emotion", new JsonPrimitive(devil_emotion)},
				{"angel_emotion", new JsonPrimitive(angel_emotion)},
				{"talking_character", new JsonPrimitive(talking_character)},
				{"text", new JsonPrimitive(text)},
				{"duration", new JsonPrimitive(duration)},
				{"dialog_item_id", new JsonPrimitive(dialog_item_id)},
				{"angel_target", new JsonPrimitive(angel_target)},
				{"devil_target", new JsonPrimitive(devil_target)}
			};
		}
	}
}
