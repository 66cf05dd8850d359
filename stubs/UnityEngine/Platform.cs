// Stand-in for the Unity engine: the device side (Input with touches, keys and the location service, Time,
// Screen, SystemInfo, Application, Debug, Resources), fed and advanced by StandInEngine.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum KeyCode { C = 99, P = 112, S = 115, U = 117 }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

    public struct Touch
    {
        /// <summary>Stand-in hook: the player builds the touches it feeds to StandInEngine.SetTouches.</summary>
        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.fingerId = fingerId; this.position = position; this.deltaPosition = deltaPosition; this.phase = phase;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public sealed class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static readonly System.Collections.Generic.HashSet<KeyCode> down = new System.Collections.Generic.HashSet<KeyCode>();
        internal static LocationService locationService = new LocationService();

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static LocationService location { get { return locationService; } }
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public struct LocationInfo
    {
        internal LocationInfo(float latitude, float longitude) { this.latitude = latitude; this.longitude = longitude; }
        public float latitude { get; }
        public float longitude { get; }
    }

    public sealed class LocationService
    {
        internal int framesSinceStart;
        internal LocationInfo data;

        public LocationServiceStatus status { get; internal set; }
        public bool isEnabledByUser { get { return StandInEngine.LocationEnabledByUser; } }
        public LocationInfo lastData { get { return status == LocationServiceStatus.Running ? data : default(LocationInfo); } }

        public void Start()
        {
            if (status == LocationServiceStatus.Running || status == LocationServiceStatus.Initializing) return;
            status = LocationServiceStatus.Initializing;
            framesSinceStart = 0;
        }

        /// <summary>The device answers a couple of frames after Start.</summary>
        internal void Tick()
        {
            if (status != LocationServiceStatus.Initializing || StandInEngine.LocationHangs || ++framesSinceStart < 3) return;
            status = StandInEngine.LocationEnabledByUser && !StandInEngine.LocationFails
                ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }
    }

    public sealed class Time
    {
        internal static float now, delta;
        internal static int frames;

        public static float time { get { return now; } }
        public static float deltaTime { get { return delta; } }
        /// <summary>Follows the frames, not the wall clock, so that runs repeat exactly.</summary>
        public static float realtimeSinceStartup { get { return now; } }
        /// <summary>
        /// Stored but never read: Step always advances Time by 1/30 s, whereas Unity, once
        /// captureFramerate is set above zero, advances Time.time by 1/captureFramerate per frame.
        /// </summary>
        public static int captureFramerate { get; set; }
        /// <summary>
        /// Fixed at 0.02 with no setter; in Unity 0.02 is only the default, and scripts can assign
        /// a different fixed step.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public sealed class Screen
    {
        public static int width { get { return StandInEngine.ScreenWidth; } }
        public static int height { get { return StandInEngine.ScreenHeight; } }
    }

    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return StandInEngine.DeviceId; } }
    }

    public sealed class Application
    {
        /// <summary>
        /// Fixed answers: this always reports a built player that is playing, whereas Unity reports
        /// whether the code is really running in the editor or in play mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        public static string persistentDataPath
        {
            get
            {
                // Taken from the GAME_DATA_DIR environment variable, or a gamedata folder under
                // the current directory, and created on each read, instead of the per-platform
                // application data folder that Unity returns.
                var dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address to the console; Unity hands it to the system to open.
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>Writes a blank PNG of the screen's size (the device would write what is on screen).</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Png.Blank(Screen.width, Screen.height));
        }
    }

    /// <summary>Hand-rolled PNG writer (grey-scale, 8 bit, zlib-compressed blank rows).</summary>
    static class Png
    {
        internal static byte[] Blank(int width, int height)
        {
            var raw = new byte[(width + 1) * height]; // filter byte 0 then one grey byte per pixel, all 0
            var ms = new MemoryStream();
            Chunk(ms, "IHDR", BE(width), BE(height), new byte[] { 8, 0, 0, 0, 0 });
            Chunk(ms, "IDAT", Zlib(raw));
            Chunk(ms, "IEND");
            var sig = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
            var all = new byte[sig.Length + ms.Length];
            sig.CopyTo(all, 0);
            ms.ToArray().CopyTo(all, sig.Length);
            return all;
        }

        static byte[] BE(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream s, string type, params byte[][] parts)
        {
            var body = new MemoryStream();
            foreach (var b in System.Text.Encoding.ASCII.GetBytes(type)) body.WriteByte(b);
            foreach (var p in parts) body.Write(p, 0, p.Length);
            var bytes = body.ToArray();
            s.Write(BE(bytes.Length - 4), 0, 4);
            s.Write(bytes, 0, bytes.Length);
            s.Write(BE((int)Crc(bytes)), 0, 4);
        }

        static byte[] Zlib(byte[] data)
        {
            var ms = new MemoryStream();
            ms.WriteByte(0x78); ms.WriteByte(0x9C);
            using (var z = new DeflateStream(ms, CompressionLevel.Optimal, true)) z.Write(data, 0, data.Length);
            uint a = 1, b = 0;
            foreach (var d in data) { a = (a + d) % 65521; b = (b + a) % 65521; }
            ms.Write(BE((int)((b << 16) | a)), 0, 4);
            return ms.ToArray();
        }

        static uint Crc(byte[] bytes)
        {
            uint c = 0xffffffff;
            foreach (var x in bytes)
            {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }
    }

    public sealed class Debug
    {
        public static void Log(object message) { StandInEngine.Write("", message); }
        public static void LogWarning(object message) { StandInEngine.Write("Warning: ", message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to point at that object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { StandInEngine.Write("Warning: ", message); }
        public static void LogError(object message) { StandInEngine.Write("Error: ", message); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
            // Draws into the editor's scene view only; there is none here.
        }
    }

    public sealed class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            // Looks only in the dictionary filled by StandInEngine.AddResource rather than in the
            // build's Resources folders.
            return StandInEngine.Resources.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
        }
    }
}
