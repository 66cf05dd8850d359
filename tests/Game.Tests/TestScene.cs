using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Ar;
using Game.Data;
using Game.Interaction;
using Game.UI;
using Newtonsoft.Json.Linq;
using Parse;
using PelviVio.Shared;
using Player;
using Social;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The player's scene on a fresh install: a new data folder, fresh servers and networks, and the
    /// game's static state as a new process has it. Commands go through the player's own interpreter.
    /// </summary>
    sealed class TestScene
    {
        static readonly string DefaultSeed = ParseServer.DataFile;
        static readonly string DefaultDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");

        static TestScene()
        {
            // The debug tools continue on pool threads while the test thread waits on the frames.
            System.Threading.ThreadPool.SetMinThreads(8, 8);
        }

        public GameScene Scene { get { return _session.Scene; } }
        readonly Session _session;

        TestScene(Session session)
        {
            _session = session;
        }

        /// <summary>A new scene; seed, if given, edits the server's data before it loads.</summary>
        public static TestScene Start(string tool = null, Action<JObject> seed = null)
        {
            StandInEngine.Reset();
            StandInEngine.Quiet = true;
            var dir = Path.Combine(Path.GetTempPath(), "screen-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            ParseServer.DataFile = DefaultSeed;
            if (seed != null)
            {
                var data = JObject.Parse(File.ReadAllText(DefaultSeed));
                seed(data);
                ParseServer.DataFile = dir + "-server-data.json";
                File.WriteAllText(ParseServer.DataFile, data.ToString());
            }
            ParseServer.Reset();
            SocialStandIn.Reset();
            ForgetStatics();
            return new TestScene(new Session(GameScene.Build(tool), TextWriter.Null));
        }

        /// <summary>Puts the data folder and the server seed back for the other tests.</summary>
        public static void End()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DefaultDataDir);
            ParseServer.DataFile = DefaultSeed;
            StackMob.StackMobServer.Stop();
        }

        // What a new process would not remember: the loaded records, the characters and debug
        // options of earlier scenes, and the old conversation controller's marker handler.
        static void ForgetStatics()
        {
            foreach (var type in new[] { typeof(ConfigRecord), typeof(SpinRecord), typeof(PrizeInfoRecord), typeof(InteractionRecord),
                                         typeof(DialogItemRecord), typeof(Character), typeof(DebugOption) })
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var value = field.GetValue(null);
                    if (value is IDictionary) ((IDictionary)value).Clear();
                    else if (value is IList) ((IList)value).Clear();
                }
            typeof(ArTrackable).GetField("InteractionChanged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        public TestScene Do(params string[] commands)
        {
            foreach (var command in commands)
                _session.Do(command);
            return this;
        }

        /// <summary>Agrees to the terms, at the Joburg hotel unless told where.</summary>
        public TestScene Home(string where = null)
        {
            return Do("tap Next", "tap Agree", where ?? AtHotel);
        }

        /// <summary>From the terms to marker 0's conversation played to the choice.</summary>
        public TestScene ToChoice(string where = null)
        {
            return Home(where).Do("tap Play", "marker 0 found", "tap Next", "tap Next", "tap Next");
        }

        public string AtHotel
        {
            get { return "at " + Scene.Data.Config("location_joburg_latitude") + " " + Scene.Data.Config("location_joburg_longitude"); }
        }

        public UIStatesMain Main { get { return GameUIState.CurrentMainState; } }
        public UIStatesHelp Help { get { return GameUIState.CurrentHelpState; } }
        public UIStatesRedeem Redeem { get { return GameUIState.CurrentRedeemState; } }
        public UIStatesError Error { get { return GameUIState.CurrentErrorState; } }

        /// <summary>The text of a visible label, or null when it is not shown.</summary>
        public string Label(string name)
        {
            var go = Session.FindVisible(name);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        public bool Shown(string container)
        {
            return Scene.Containers[container].activeInHierarchy;
        }

        /// <summary>The device user's spin rows put in the seed: (spin_time, redeem_time) each.</summary>
        public static Action<JObject> Spins(params long[] times)
        {
            return data =>
            {
                var spins = (JArray)data["Spin"];
                for (int i = 0; i < times.Length; i += 2)
                    spins.Add(new JObject
                    {
                        { "objectId", "Seeded" + i }, { "interaction", "Int0000001" }, { "interaction_choice", 1 },
                        { "prizes", new JArray("Pri0000001", "Pri0000002") }, { "prize_info", times[i] == 0 ? "" : "Pri0000002" },
                        { "spin_time", times[i] }, { "redeem_time", times[i + 1] }, { "sm_owner", "user/" + UserRecord.ConstructForDevice().username },
                    });
            };
        }

        /// <summary>Only these prizes have weight on the wheel.</summary>
        public static Action<JObject> Prizes(params string[] names)
        {
            return data =>
            {
                foreach (var prize in data["PrizeInfo"])
                    prize["weight"] = names.Contains((string)prize["name"]) ? 1 : 0;
            };
        }
    }
}
