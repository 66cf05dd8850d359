/*
 * Checks the PelviVio JSON types, the local store and the Game.Data records kept in it. Rows are
 * built as JSON text by the helpers and parsed into a JsonArray, which the records' Update methods
 * take; the store keeps per-type files such as SpinRecord.json in the test's folder. Several
 * JsonObject types from different namespaces appear, and each is expected to write the same
 * compact text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.Data;
using PelviVio;
using UnityEngine;
using Xunit;
using Json = PelviVio.Core.Data.Serialization.Json;
using Store = PelviVio.Data.Data;

namespace Game.Tests
{
    /// <summary>
    /// The PelviVio JSON family, the local store and the records on it. Each test gets its own store
    /// folder through GAME_DATA_DIR (read by Application.persistentDataPath on every call). The records'
    /// caches are static, so ids here start with "pv-" and are looked up by id.
    /// </summary>
    public class PelviVioTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can put the variable back as it found it, even when it was unset.
        /// </summary>
        private readonly string _previousDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        /// <summary>
        /// A fresh temporary folder for each test instance, deleted with its contents in Dispose.
        /// </summary>
        private readonly string _dataDir = Directory.CreateTempSubdirectory("pelvivio").FullName;

        public PelviVioTests()
        {
            StandInEngine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _dataDir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _previousDataDir);
            Directory.Delete(_dataDir, true);
        }

        /// <summary>
        /// Joins the row texts into one JSON array text and parses it; no rows give an empty array.
        /// </summary>
        private static JsonArray Rows(params string[] rows)
        {
            return Json.DeserializeToElement("[" + string.Join(",", rows) + "]").AsJsonArray();
        }

        /// <summary>
        /// An interaction row on a frame marker with a time-of-day window; the interaction test
        /// reads start and end as minutes of the day, and every row has cooldown 60.
        /// </summary>
        private static string Interaction(string id, int marker, int start, int end)
        {
            return "{\"objectId\":\"" + id + "\",\"frame_marker_index\":" + marker + ",\"convo_dialog_items\":[],\"devil_choice_text\":\"d\"," +
                "\"angel_choice_text\":\"a\",\"cooldown\":60,\"start_time_of_day\":" + start + ",\"end_time_of_day\":" + end + "}";
        }

        /// <summary>
        /// A spin row in the backend form (objectId, createdAt text) when created is a text, else in the
        /// local form (spin_id, createddate in ms).
        /// </summary>
        private static string Spin(string id, string interaction, object created, long spinTime = 0)
        {
            bool backend = created is string;
            return "{\"" + (backend ? "objectId" : "spin_id") + "\":\"" + id + "\",\"interaction\":\"" + interaction +
                "\",\"prize_info\":\"\",\"prizes\":[\"p1\",\"p2\"],\"interaction_choice\":1,\"spin_time\":" + spinTime + ",\"redeem_time\":0," +
                (backend ? "\"createdAt\":\"" + created + "\"" : "\"createddate\":" + created) + ",\"sm_owner\":\"u\"}";
        }

        [Fact]
        public void JsonTextGoesToElementsAndBackAndFormats()
        {
            // The name holds escaped quotes and a backslash; the same text must come back
            // unchanged from both SerializeFromElement and ToString.
            const string text = "{\"name\":\"say \\\"hi\\\" \\\\ bye\",\"list\":[1,2.5,true,null],\"inner\":{}}";
            JsonElement element = Json.DeserializeToElement(text);

            Assert.Equal("say \"hi\" \\ bye", element.AsJsonObject()["name"].AsString());
            Assert.Equal(text, Json.SerializeFromElement(element));
            Assert.Equal(text, element.ToString());
            // Keys are written in insertion order, not sorted.
            var drink = new PelviVio.Core.Data.Serialization.JsonObject { { "ice", 2 }, { "glass", "flute" } };
            Assert.Equal("{\"ice\":2,\"glass\":\"flute\"}", drink.ToString());
            var order = new JsonObject { { "order", new PelviVio.Data.Serialization.JsonObject { { "ice", 2 } } } };
            Assert.Equal("{\"order\":{\"ice\":2}}", order.ToString());
            // A null entry is kept as null and survives DeepCopy.
            order["none"] = null;
            Assert.Equal("{\"order\":{\"ice\":2},\"none\":null}", order.DeepCopy().ToString());
            Assert.True(drink.Equals(drink.DeepCopy()));
            Assert.Equal(2.5f, Json.Deserialize<float>("2.5"));
            // Format indents by three spaces per level and breaks only at structural commas, not
            // at the one inside "x,y".
            Assert.Equal(string.Join(Environment.NewLine, "{", "   \"a\": [", "      1,", "      2", "   ],", "   \"b\": \"x,y\"", "}"),
                Json.Format("{\"a\":[1,2],\"b\":\"x,y\"}"));
        }

        [Fact]
        public void JsonPrimitivesWriteEscapedTextAndInvariantNumbers()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE a culture-formatted 2.5f would print as 2,5; the expected text demands
            // the invariant point.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var line = new PelviVio.Data.Serialization.JsonObject { { "say", "a \"b\"\n" }, { "ratio", 2.5f } };
                Assert.Equal("{\"say\":\"a \\\"b\\\"\\n\",\"ratio\":2.5}", line.ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void JsonObjectGetsTypedValuesOrTheDefault()
        {
            var written = new JsonObject { { "count", 3 }, { "label", "x" }, { "color", new JsonColor(1f, 0.5f, 0f, 1f) } };
            JsonObject obj = Json.DeserializeToElement(written.ToString()).AsJsonObject();

            // Get returns the default when the key is missing or its value is not of the default's
            // type: label is text, so asking for an int gives 9.
            Assert.Equal(3, obj.Get("count", 0));
            Assert.Equal(7, obj.Get("missing", 7));
            Assert.Equal(9, obj.Get("label", 9));
            Assert.Equal("x", obj.Get("label", "default"));
            // The colour was written as a JsonColor and comes back as a Color with all four
            // channels.
            Color color = obj.Get("color", JsonColor.White);
            Assert.Equal(new[] { 1f, 0.5f, 0f, 1f }, new[] { color.r, color.g, color.b, color.a });
        }

        [Fact]
        public void RecordsAreStoredAndReadBackInBothForms()
        {
            // The file already holds pv-s1 with an older createdAt.
            File.WriteAllText(Path.Combine(_dataDir, "SpinRecord.json"), "[" + Spin("pv-s1", "pv-i", "2026-11-01T10:00:00Z") + "]");

            // The update mixes a backend-form pv-s1, which replaces the stored one, and a
            // local-form pv-s2.
            SpinRecord.UpdateSpinData(Rows(Spin("pv-s1", "pv-i", "2026-12-01T10:00:00Z", 5), Spin("pv-s2", "pv-i", 1000L)));

            var stored = Store.GetObjects<SpinRecord>(s => s.interaction == "pv-i");
            // Both spins are stored, pv-s1 first, and pv-s1 carries the update's spin_time and
            // createdAt, not the file's.
            Assert.Equal(new[] { "pv-s1", "pv-s2" }, stored.Select(s => s.spin_id));
            Assert.Equal(5, stored[0].spin_time);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), stored[0].CreatedDate.ToUniversalTime());
            // The local form keeps createddate in milliseconds as given.
            Assert.Equal(1000, stored[1].createddate);
            Assert.Equal(new[] { "p1", "p2" }, stored[1].prizes);
        }

        [Fact]
        public void InteractionIsPickedByTimeOfDayAndCooledDownAfterItsLastSpin()
        {
            InteractionRecord.UpdateInteractionData(Rows(Interaction("pv-day", 9001, 360, 1080), Interaction("pv-night", 9001, 1080, 360)));

            // 12:00 is minute 720, inside 360 to 1080; 18:00 is minute 1080, which goes to the
            // night row; 03:00 is minute 180, inside the night window that wraps past midnight.
            Assert.Equal("pv-day", InteractionRecord.GetInteraction(9001, new DateTime(2026, 12, 1, 12, 0, 0)).interaction_id);
            Assert.Equal("pv-night", InteractionRecord.GetInteraction(9001, new DateTime(2026, 12, 1, 18, 0, 0)).interaction_id);
            Assert.Equal("pv-night", InteractionRecord.GetInteraction(9001, new DateTime(2026, 12, 1, 3, 0, 0)).interaction_id);

            // Spin times are milliseconds since SpinRecord._Epoch, so now minus n × 60000 is n
            // minutes ago.
            long now = (long)(DateTime.Now - SpinRecord._Epoch).TotalMilliseconds;
            SpinRecord.UpdateSpinData(Rows(Spin("pv-d1", "pv-day", now - 10 * 60000), Spin("pv-d2", "pv-day", now - 180 * 60000),
                Spin("pv-n1", "pv-night", now - 120 * 60000)));

            // pv-day's latest spin is 10 minutes old, under its cooldown of 60, while pv-night's
            // only spin is 120 minutes old.
            Assert.True(InteractionRecord.GetInteraction("pv-day").IsOnCooldown);
            Assert.False(InteractionRecord.GetInteraction("pv-night").IsOnCooldown);

            // An update that moves an interaction to another marker takes it off the old one.
            InteractionRecord.UpdateInteractionData(Rows(Interaction("pv-day", 9002, 360, 1080), Interaction("pv-noon", 9001, 720, 780)));
            // 12:30 is minute 750, inside pv-day's window on marker 9002 and inside pv-noon's 720
            // to 780 on 9001.
            Assert.Equal("pv-day", InteractionRecord.GetInteraction(9002, new DateTime(2026, 12, 1, 12, 30, 0)).interaction_id);
            Assert.Equal("pv-noon", InteractionRecord.GetInteraction(9001, new DateTime(2026, 12, 1, 12, 30, 0)).interaction_id);
        }

        [Fact]
        public void CompetitionEndDateComesFromTheConfigs()
        {
            ConfigRecord.UpdateConfigData(Rows("{\"key\":\"competition_end_year\",\"value\":\"2027\"}",
                "{\"key\":\"competition_end_month\",\"value\":\"2\"}", "{\"key\":\"competition_end_day\",\"value\":\"28\"}"));
            // The three configs are read as the year, month and day of the end date.
            Assert.Equal(new DateTime(2027, 2, 28), ConfigRecord.CompetitionEndDate);

            ConfigRecord.UpdateConfigData(Rows("{\"key\":\"competition_end_day\",\"value\":\"\"}"));
            // An empty day value makes the end date DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, ConfigRecord.CompetitionEndDate);
        }

        [Fact]
        public void SpinStatusFollowsSpinAndRedeemTimes()
        {
            // No spin_time gives Spinnable, a non-zero spin_time gives Redeemable, and a non-zero
            // redeem_time as well gives Redeemed.
            Assert.Equal(SpinStatus.Spinnable, new SpinRecord().Status);
            Assert.Equal(SpinStatus.Redeemable, new SpinRecord { spin_time = 5 }.Status);
            Assert.Equal(SpinStatus.Redeemed, new SpinRecord { spin_time = 5, redeem_time = 9 }.Status);
        }
    }
}
