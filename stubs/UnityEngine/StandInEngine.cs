// Stand-in for the Unity engine: the player loop that the player and the tests drive (StandInEngine), the
// object cloning behind Object.Instantiate, and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandInEngine
    {
        public const float FrameTime = 1f / 30f;

        public static bool LocationEnabledByUser = true;
        public static bool LocationFails;
        public static bool LocationHangs;   // the device never answers: the service stays Initializing
        public static int ScreenWidth = 640, ScreenHeight = 960;
        public static string DeviceId = "device-0001";
        public static bool Quiet;
        public static readonly List<string> Log = new List<string>();

        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static IEnumerable<GameObject> GameObjects { get { return Live.Where(go => !go.destroyed).ToList(); } }

        public static void AddResource(string path, Object o) { Resources[path] = o; }

        public static void PressKey(KeyCode k) { pressed.Add(k); }

        /// <summary>The touches stay as given until the next call (call with none to lift every finger).</summary>
        public static void SetTouches(params Touch[] t) { Input.current = (Touch[])t.Clone(); }

        public static void SetLocation(float lat, float lon) { Input.locationService.data = new LocationInfo(lat, lon); }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, then the destroys that are due.</summary>
        public static void Step()
        {
            // Every frame lasts exactly 1/30 s, and Time.time is rebuilt from the frame count,
            // unlike Unity, where deltaTime follows how long the frame really took.
            Time.delta = FrameTime;
            Time.now = (float)(++Time.frames / 30.0);
            Input.down.Clear();
            Input.down.UnionWith(pressed);
            pressed.Clear();
            Input.locationService.Tick();

            var behaviours = Running().ToList();
            foreach (var mb in behaviours)
                if (!mb.started && Runs(mb)) { mb.started = true; Lifecycle.Call(mb, "Start"); }
            foreach (var mb in behaviours) if (Runs(mb) && mb.started) Lifecycle.Call(mb, "Update");
            foreach (var co in Coroutines.ToList()) co.Tick();
            foreach (var mb in behaviours) if (Runs(mb) && mb.started) Lifecycle.Call(mb, "LateUpdate");
            foreach (var co in Coroutines.ToList()) if (co.waitsForEndOfFrame) co.Tick(true);

            foreach (var due in pendingDestroys.Where(p => p.Value <= Time.now + 1e-4f).ToList())
            {
                pendingDestroys.Remove(due);
                DestroyNow(due.Key);
            }
            Input.down.Clear();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Live.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>());
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy; }

        public static void Run(float seconds)
        {
            var end = Time.now + seconds - 1e-4f;
            while (Time.now < end) Step();
        }

        /// <summary>Runs at least one frame, then frames until no coroutine is running; false when capped.</summary>
        public static bool RunUntilIdle(float maxSeconds = 10f)
        {
            var end = Time.now + maxSeconds - 1e-4f;
            do Step(); while (Coroutines.Count > 0 && Time.now < end);
            return Coroutines.Count == 0;
        }

        public static void Reset()
        {
            // OnDestroy handlers may make objects of their own: those go too.
            for (int pass = 0; pass < 5 && Live.Count > 0; pass++)
                foreach (var go in Live.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            foreach (var go in Live.ToList()) go.destroyed = true;
            Live.Clear();
            Coroutines.Clear();
            pendingDestroys.Clear();
            Resources.Clear();
            Log.Clear();
            pressed.Clear();
            Input.down.Clear();
            Input.current = new Touch[0];
            Input.locationService = new LocationService();
            LocationEnabledByUser = true;
            LocationFails = false;
            LocationHangs = false;
            Time.now = 0f; Time.delta = 0f; Time.frames = 0; Time.captureFramerate = 0;
            Random.rng = new System.Random(0);
        }

        internal static void Write(string prefix, object message)
        {
            var line = prefix + (message == null ? "Null" : message.ToString());
            Log.Add(line);
            if (!Quiet) Console.WriteLine(line);
        }

        internal static void LogException(Exception e)
        {
            // Keeps only the first line of the stack trace, whereas Unity's console shows the
            // whole trace.
            var frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
            Write("Exception: ", e.GetType().Name + ": " + e.Message + " " + frame);
        }

        /// <summary>
        /// A device's or plug-in's report to the game made outside the frame loop: as with a frame's
        /// callbacks, an exception is logged and the session goes on.
        /// </summary>
        internal static void Report(Action callback)
        {
            try { callback(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void ScheduleDestroy(Object obj, float at) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Lifecycle.Deactivate(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                Destroyed(go);
            }
            else if (obj is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.gameObject.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Lifecycle.Disable(mb);
                    foreach (var co in Coroutines.ToList()) if (co.owner == mb) co.Stop();
                    if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Destroyed(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToList()) Destroyed(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                foreach (var co in Coroutines.ToList()) if (co.owner == mb) co.Stop();
                if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
            }
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            Live.Remove(go);
        }
    }

    /// <summary>Object.Instantiate: copies what Unity serializes (public and [SerializeField] fields), re-pointing
    /// references into the copied tree at the copies.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var sourceRoot = original is Component comp ? comp.gameObject : (GameObject)original;
                var map = new Dictionary<Object, Object>();
                var copy = CopyTree(sourceRoot, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
                copy.name = sourceRoot.name + "(Clone)";
                copy.transform.localPosition = position ?? sourceRoot.transform.position;
                copy.transform.localRotation = rotation ?? sourceRoot.transform.rotation;
                copy.transform.localScale = sourceRoot.transform.localScale;
                if (copy.activeSelf) Lifecycle.Activate(copy);
                return map[original];
            }
            var clone = original is Mesh mesh ? mesh.Copy() : original is Material material ? material.Copy() : original.ShallowCopy();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.activeSelf) { hideFlags = source.hideFlags };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1)) map[c] = copy.AttachNew(c.GetType());
            foreach (var child in source.transform.m_Children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && Serializable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays and nested lists pass here because only the element type is checked,
            // but Unity's serializer does not serialize such nested types, so clones can carry
            // data that Unity would drop.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t == typeof(object)) return false;
            return t.IsValueType || t.IsSerializable;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the copy, while Unity's serializer gives null arrays,
            // lists and plain serializable class fields an empty or new instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            // Plain nested objects stop at depth 7, and reference types give null there, whereas
            // Unity's serialization depth limit is 10.
            if (depth >= 7) return type.IsValueType ? value : null;
            var fresh = type.IsValueType ? value
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            CopyFields(value, fresh, map, depth + 1);
            return fresh;
        }
    }
}
