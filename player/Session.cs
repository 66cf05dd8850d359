/*
 * Runs a scene from text commands. Each Do call splits a line into words and dispatches on the
 * first word to a handler that either changes scene or engine state or returns an error string.
 * Only when no error comes back does it run frames until idle and print a snapshot compared
 * against the previous one. The constructor runs the first frames itself, echoes the engine log
 * and stores the baseline snapshot. Taps, markers, drags and key presses reach the scene through
 * helpers that find visible objects by name or feed synthetic touches and keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.UI;
using Game.UI.Elements;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The person at the device: reads one command a line, does it to the scene, runs the frames
    /// until nothing waits, and prints what changed.
    /// </summary>
    public class Session
    {
        /// <summary>Longest a command's frames run before the player gives up waiting (game seconds).</summary>
        public const float MaxSeconds = 60f;

        const string Help = "commands: tap <name>[#n], marker <id> found|lost, gps on|off|disabled, at <lat> <lon>, photo <file>, " +
                            "cancel, type <text>, drag <degrees>, key <K>, social refuse|accept, wait <seconds>, show, quit (# starts a comment)";

        public GameScene Scene { get; private set; }
        readonly TextWriter _out;
        /// <summary>
        /// The snapshot printed last. Print compares against it so each command shows only its
        /// changes, and it is replaced after every successful command.
        /// </summary>
        Snapshot _last;

        public Session(GameScene scene, TextWriter output)
        {
            Scene = scene;
            _out = output;
            // Frames run before the baseline is taken, so start-up work appears here as log lines
            // rather than as a diff after the first command.
            StandInEngine.RunUntilIdle(MaxSeconds);
            foreach (var line in StandInEngine.Log)
                _out.WriteLine("log: " + Snapshot.Short(line));
            _last = Snapshot.Take(Scene);
        }

        /// <summary>Runs one command line and prints what changed; false once the player quits.</summary>
        public bool Do(string line)
        {
            var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            // Keeps the text after the command word with its inner spacing and case, so "type
            // hello world" yields "hello world".
            string rest = line.Trim().Substring(words[0].Length).Trim();
            string error = null;
            // Only the command word is lowercased; arguments are compared exactly, so "marker 3
            // FOUND" gets the usage error.
            switch (words[0].ToLowerInvariant())
            {
                case "quit":
                case "exit":
                    // Returns before any frames run or any diff prints, which ends the reading
                    // loop in Main.
                    return false;
                case "show":
                    // Prints everything by passing null, without running frames or updating _last,
                    // so the next diff is still relative to the earlier snapshot.
                    Snapshot.Take(Scene).Print(_out, null);
                    return true;
                case "tap":
                    error = Tap(rest);
                    break;
                case "marker":
                    error = Marker(words);
                    break;
                case "gps":
                    error = Gps(words);
                    break;
                case "at":
                    float lat, lon;
                    // Needs exactly two invariant-culture numbers: "at -26.2 28.0" works, "at
                    // -26,2 28,0" does not.
                    if (words.Length != 3 || !Number(words[1], out lat) || !Number(words[2], out lon))
                        error = "usage: at <lat> <lon>";
                    else
                        StandInEngine.SetLocation(lat, lon);
                    break;
                case "photo":
                    if (!EtceteraAndroid.PromptPending) error = "no photo prompt is open";
                    else if (!File.Exists(rest)) error = "no file " + rest;
                    else EtceteraAndroid.AnswerPhoto(rest);
                    break;
                case "cancel":
                    if (!EtceteraAndroid.PromptPending) error = "no photo prompt is open";
                    else EtceteraAndroid.CancelPrompt();
                    break;
                case "type":
                    // Only the first visible object with a UIInput, in scene order, can receive
                    // typed text.
                    var input = Visible().Select(go => go.GetComponent<UIInput>()).FirstOrDefault(i => i != null);
                    if (input == null) error = "no visible input";
                    else input.text = rest;
                    break;
                case "drag":
                    float degrees;
                    if (words.Length != 2 || !Number(words[1], out degrees)) error = "usage: drag <degrees>";
                    else error = Drag(degrees);
                    break;
                case "key":
                    KeyCode key;
                    // Enum.TryParse also accepts numeric strings such as "9999", so IsDefined
                    // rejects values that name no KeyCode member. Names match case-insensitively.
                    if (words.Length != 2 || !Enum.TryParse(words[1], true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                        error = "usage: key " + string.Join("|", Enum.GetNames(typeof(KeyCode)));
                    else
                        PressKey(key);
                    break;
                case "social":
                    if (words.Length != 2 || (words[1] != "refuse" && words[1] != "accept")) error = "usage: social refuse|accept";
                    else Social.SocialStandIn.RefuseLogin = words[1] == "refuse";
                    break;
                case "wait":
                    float seconds;
                    // Runs exactly that many seconds of frames; the shared path below then still
                    // runs until idle.
                    if (words.Length != 2 || !Number(words[1], out seconds) || seconds < 0) error = "usage: wait <seconds>";
                    else StandInEngine.Run(seconds);
                    break;
                default:
                    error = "unknown command '" + words[0] + "'; " + Help;
                    break;
            }
            // An error skips the frame run and the diff and leaves _last unchanged.
            if (error != null)
            {
                _out.WriteLine("error: " + error);
                return true;
            }
            // RunUntilIdle returns false when it hits the MaxSeconds cap. The snapshot is printed
            // anyway, so partial progress still shows.
            if (!StandInEngine.RunUntilIdle(MaxSeconds))
                _out.WriteLine("(still busy after " + MaxSeconds + " s)");
            var now = Snapshot.Take(Scene);
            now.Print(_out, _last);
            _last = now;
            return true;
        }

        /// <summary>The objects a person can see (active in the hierarchy), in scene order.</summary>
        public static IEnumerable<GameObject> Visible()
        {
            return StandInEngine.GameObjects.Where(go => go != null && go.activeInHierarchy);
        }

        /// <summary>The visible object of that name; "name#n" picks the n-th of several.</summary>
        public static GameObject FindVisible(string name)
        {
            // The "#n" suffix is 1-based: "Button#2" skips one match. Because hash must be above
            // 0, a leading '#' is never split off. A non-numeric suffix keeps the whole name, with
            // index left at 0. Index 0 makes Skip(-1), which skips nothing, so "Button#0" returns
            // the first match.
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
                name = name.Substring(0, hash);
            return Visible().Where(go => string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase)).Skip(index - 1).FirstOrDefault();
        }

        string Tap(string name)
        {
            var target = FindVisible(name);
            if (target == null) return "nothing visible named '" + name + "'";
            // Success is reported even when nothing on the object handles OnClick, because
            // DontRequireReceiver suppresses the error.
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return null;
        }

        string Marker(string[] words)
        {
            int id;
            MarkerBehaviour marker;
            if (words.Length != 3 || !int.TryParse(words[1], out id) || (words[2] != "found" && words[2] != "lost"))
                return "usage: marker <id> found|lost";
            if (!Scene.Markers.TryGetValue(id, out marker))
                return "no marker " + id + " (markers: " + string.Join(", ", Scene.Markers.Keys) + ")";
            // "found" becomes TRACKED and "lost" becomes NOT_FOUND.
            marker.SetStatus(words[2] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
            return null;
        }

        static string Gps(string[] words)
        {
            // A wrong word count maps to "", which falls through to the usage error. "disabled"
            // clears only the user flag and leaves LocationFails as it was.
            switch (words.Length == 2 ? words[1] : "")
            {
                case "on":
                    StandInEngine.LocationEnabledByUser = true;
                    StandInEngine.LocationFails = false;
                    return null;
                case "off":
                    StandInEngine.LocationEnabledByUser = true;
                    StandInEngine.LocationFails = true;
                    return null;
                case "disabled":
                    StandInEngine.LocationEnabledByUser = false;
                    return null;
            }
            return "usage: gps on|off|disabled";
        }

        /// <summary>
        /// A finger on the wheel: pressed at its top, moved round its centre a few degrees a frame,
        /// lifted. The wheel reads the first touch through the UI camera.
        /// </summary>
        string Drag(float degrees)
        {
            var wheel = Scene.Wheel;
            if (wheel == null || !wheel.gameObject.activeInHierarchy) return "the wheel is not visible";
            // The centre is in screen pixels, and the finger circles it at a fixed 200 px. Angle 0
            // gives centre + (0, 200), the top. Angle 90 gives centre + (200, 0), the right. With
            // y pointing up, positive angles therefore move clockwise.
            var centre = ScreenPoint(wheel.transform.position);
            float radius = 200f;
            Func<float, Vector2> at = a => new Vector2(centre.x + radius * (float)Math.Sin(a * Math.PI / 180), centre.y + radius * (float)Math.Cos(a * Math.PI / 180));

            // Clockwise on the screen for positive degrees.
            StandInEngine.SetTouches(new Touch(0, at(0f), Vector2.zero, TouchPhase.Began));
            wheel.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            StandInEngine.Step();
            // The finger moves in 5-degree steps and the last step is clipped. "drag 12" visits 5,
            // 10, 12 in three Moved frames, and "drag -7" visits -5, -7. "drag 0" only presses and
            // releases.
            float step = Math.Sign(degrees) * 5f;
            float angle = 0f;
            while (Math.Abs(angle) < Math.Abs(degrees))
            {
                float next = Math.Abs(angle + step) > Math.Abs(degrees) ? degrees : angle + step;
                // The touch's delta is its movement since the previous point.
                StandInEngine.SetTouches(new Touch(0, at(next), at(next) - at(angle), TouchPhase.Moved));
                angle = next;
                StandInEngine.Step();
            }
            StandInEngine.SetTouches(new Touch(0, at(angle), Vector2.zero, TouchPhase.Ended));
            wheel.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            StandInEngine.Step();
            // Clears the touches so later frames see no finger.
            StandInEngine.SetTouches();
            return null;
        }

        /// <summary>The screen point the UI camera maps to a world point (its mapping taken as affine).</summary>
        Vector2 ScreenPoint(Vector3 world)
        {
            var camera = Scene.UICamera;
            // Maps the screen origin and unit axes into world space, then solves d = u·ex + v·ey
            // by Cramer's rule, ignoring z. Example: o = (-100, -100), ex = (2, 0), ey = (0, 2)
            // and world (0, 0) give d = (100, 100) and det = 4, so u = v = 50.
            Vector3 o = camera.ScreenToWorldPoint(Vector3.zero);
            Vector3 ex = camera.ScreenToWorldPoint(new Vector3(1f, 0f, 0f)) - o;
            Vector3 ey = camera.ScreenToWorldPoint(new Vector3(0f, 1f, 0f)) - o;
            float det = ex.x * ey.y - ex.y * ey.x;
            // For a degenerate mapping the result falls back to the world x and y.
            if (Math.Abs(det) < 1e-12f) return new Vector2(world.x, world.y);
            Vector3 d = world - o;
            return new Vector2((d.x * ey.y - d.y * ey.x) / det, (ex.x * d.y - ex.y * d.x) / det);
        }

        /// <summary>
        /// A key press. The debug tools hand work to other threads, so frames keep running until no
        /// new log line has come for a while.
        /// </summary>
        static void PressKey(KeyCode key)
        {
            StandInEngine.PressKey(key);
            StandInEngine.Step();
            // Polls at most 500 times, 20 ms apart (about 10 s). It stops after 25 polls in a row
            // (about 0.5 s) with no new log lines, and any new line resets that count.
            int quiet = 0, seen = StandInEngine.Log.Count;
            for (int i = 0; i < 500 && quiet < 25; i++)
            {
                System.Threading.Thread.Sleep(20);
                StandInEngine.Step();
                int count = StandInEngine.Log.Count;
                quiet = count == seen ? quiet + 1 : 0;
                seen = count;
            }
        }

        static bool Number(string s, out float value)
        {
            // NumberStyles.Float allows a sign, a decimal point and an exponent, but not thousands
            // separators.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
