using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace PelviVio.Data
{
    /// <summary>
    /// The app's persistent store, in files under Application.persistentDataPath: one JSON array of rows
    /// per record type (named by its DataObjectAttribute, else by the type's name), and one JSON object of
    /// key/values. Every change is written at once, as a mobile app can be killed at any time.
    /// </summary>
    public static class Data
    {
        private const string _ValuesStore = "values";

        // The key/values are read every frame by some callers, so the file of the current folder is kept.
        private static string _ValuesPath;
        private static JsonObject _Values;

        /// <summary>
        /// The stored records of type T that match, each rebuilt with new T() and FromJsonObject. Nothing
        /// stored gives an empty list.
        /// </summary>
        public static List<T> GetObjects<T>(Predicate<T> match) where T : IJsonSerializable, new()
        {
            var records = new List<T>();
            foreach (JsonObject row in ReadRows(typeof(T)))
            {
                T record = new T();
                record.FromJsonObject(row);
                if (match(record))
                    records.Add(record);
            }
            return records;
        }

        /// <summary>
        /// Each record replaces the stored row it matches, or is appended; rows no record matches are kept.
        /// </summary>
        public static void SetObjects<T>(IEnumerable<T> records, Func<T, JsonObject, bool> matches) where T : IJsonSerializable
        {
            List<JsonObject> rows = ReadRows(typeof(T));
            foreach (T record in records)
            {
                int index = rows.FindIndex(row => matches(record, row));
                if (index == -1)
                    rows.Add(record.ToJsonObject());
                else
                    rows[index] = record.ToJsonObject();
            }

            var array = new JsonArray(rows.Count);
            rows.ForEach(array.Add);
            Write(StoreName(typeof(T)), array);
        }

        public static long GetLong(string key, long defaultValue)
        {
            return Values.Get(key, defaultValue);
        }

        public static void SetLong(string key, long value)
        {
            Values[key] = new JsonPrimitive(value);
            Write(_ValuesStore, Values);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return Values.Get(key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            Values[key] = new JsonPrimitive(value);
            Write(_ValuesStore, Values);
        }

        private static JsonObject Values
        {
            get
            {
                string path = StorePath(_ValuesStore);
                if (path != _ValuesPath)
                {
                    _ValuesPath = path;
                    _Values = File.Exists(path) ? Json.DeserializeToElement(File.ReadAllText(path)).AsJsonObject() : new JsonObject();
                }
                return _Values;
            }
        }

        private static List<JsonObject> ReadRows(Type type)
        {
            var rows = new List<JsonObject>();
            string path = StorePath(StoreName(type));
            if (File.Exists(path))
            {
                foreach (JsonElement row in Json.DeserializeToElement(File.ReadAllText(path)).AsJsonArray())
                    rows.Add(row.AsJsonObject());
            }
            return rows;
        }

        private static void Write(string store, JsonElement content)
        {
            File.WriteAllText(StorePath(store), Json.SerializeFromElement(content));
        }

        private static string StoreName(Type type)
        {
            var attribute = (DataObjectAttribute)Attribute.GetCustomAttribute(type, typeof(DataObjectAttribute));
            return attribute != null ? attribute.Name : type.Name;
        }

        private static string StorePath(string store)
        {
            return Path.Combine(Application.persistentDataPath, store + ".json");
        }
    }
}
