using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Player
{
    /// <summary>
    /// The game server's seed (the Parse stand-in's data file), read for the values the scene names:
    /// the marker ids its interactions use and its configs.
    /// </summary>
    public class ServerData
    {
        readonly JsonElement _root;

        ServerData(JsonElement root)
        {
            _root = root;
        }

        public static ServerData Load(string path)
        {
            using (var document = JsonDocument.Parse(File.ReadAllText(path)))
                return new ServerData(document.RootElement.Clone());
        }

        IEnumerable<JsonElement> Rows(string className)
        {
            JsonElement rows;
            return _root.TryGetProperty(className, out rows) ? rows.EnumerateArray() : Enumerable.Empty<JsonElement>();
        }

        /// <summary>The frame marker ids the interactions are for.</summary>
        public int[] MarkerIds
        {
            get { return Rows("Interaction").Select(r => r.GetProperty("frame_marker_index").GetInt32()).Distinct().OrderBy(i => i).ToArray(); }
        }

        public string Config(string key)
        {
            return Rows("Config").Where(r => r.GetProperty("key").GetString() == key).Select(r => r.GetProperty("value").GetString()).FirstOrDefault();
        }

        /// <summary>A hotel's point (joburg or cape_town) as the configs give it.</summary>
        public GeoPoint Hotel(string name)
        {
            return new GeoPoint(double.Parse(Config("location_" + name + "_latitude"), CultureInfo.InvariantCulture),
                                double.Parse(Config("location_" + name + "_longitude"), CultureInfo.InvariantCulture));
        }
    }
}
