// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject,
// coroutines and the script attributes, as the game calls them (lifecycle messages run by StandInEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 13 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type Type;
        public RequireComponent(Type requiredComponent) { Type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute { }

    public class Object
    {
        [SerializeField] string m_Name = "";
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.name : m_Name; }
            set { if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.name = value; else m_Name = value; }
        }
        public HideFlags hideFlags { get; set; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static Object FindObjectOfType(Type type)
        {
            return FindSceneObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type) { return FindSceneObjectsOfType(type); }

        public static Object[] FindObjectsOfTypeIncludingAssets(Type type)
        {
            var found = StandInEngine.Live.Where(go => !go.destroyed)
                .SelectMany(go => go.components.Cast<Object>().Prepend(go))
                .Concat(StandInEngine.Resources.Values)
                .Where(o => o && type.IsInstanceOfType(o)).Distinct().ToList();
            return ToArray(type, found);
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in StandInEngine.Live.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return ToArray(type, found);
        }

        static Object[] ToArray(Type type, List<Object> found)
        {
            var elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
            var array = (Object[])Array.CreateInstance(elementType, found.Count);
            for (int i = 0; i < found.Count; i++) array[i] = found[i];
            return array;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) StandInEngine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DestroyImmediate(Object obj) { StandInEngine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, and the object always goes to DestroyNow. Unity
        /// refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { StandInEngine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // There is only one scene here and no level is ever loaded, so nothing is ever unloaded.
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here, non-public ones included. Unity also sends Awake and
        /// OnEnable to a newly created ScriptableObject, and this stub sends neither.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_Active = true;

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            StandInEngine.Live.Add(this);
            AttachNew(typeof(Transform));
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool active) // for clones: no lifecycle until Cloner is done
        {
            this.name = name;
            m_Active = active;
            StandInEngine.Live.Add(this);
            AttachNew(typeof(Transform));
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_Active) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            var was = activeInHierarchy;
            m_Active = value;
            if (!value && was) Lifecycle.Deactivate(this, true);
            if (value && activeInHierarchy) Lifecycle.Activate(this);
        }

        internal Component AttachNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            return c;
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.Type) == null) AddComponent(req.Type);
            var c = AttachNew(type);
            if (activeInHierarchy) Lifecycle.Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>().Where(c => !c.destroyed));
            foreach (var child in go.transform.m_Children.ToList()) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!(activeInHierarchy && Lifecycle.Send(this, methodName, value)) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            if (!Broadcast(this, methodName) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string methodName)
        {
            if (!go.activeInHierarchy) return false;
            var received = Lifecycle.Send(go, methodName, null);
            foreach (var child in go.transform.m_Children.ToList())
                received |= Broadcast(child.gameObject, methodName);
            return received;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed)
                {
                    if (value) Lifecycle.Enable(mb);
                    else Lifecycle.Disable(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal bool live; // OnEnable has run and OnDisable not since

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Lifecycle.Find(GetType(), methodName, value == null ? 0 : 1)
                ?? Lifecycle.Find(GetType(), methodName, value == null ? 1 : 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
            return StartCoroutine((IEnumerator)method.Invoke(this, args), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            StandInEngine.Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in StandInEngine.Coroutines.ToList())
                if (co.owner == this && co.methodName == methodName) co.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>There is no physics step here: a fixed update is taken to come with the next frame.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly IEnumerator routine;
        internal bool done;
        float waitUntil = float.MinValue;
        internal bool waitsForEndOfFrame;
        int advancedFrame = -1; // `yield return null` goes on in the next frame, not later in this one
        Coroutine waitFor;
        bool ownsWaitFor; // waitFor runs an IEnumerator this one yielded

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal void Stop()
        {
            done = true;
            if (waitFor != null && ownsWaitFor) waitFor.Stop();
            StandInEngine.Coroutines.Remove(this);
        }

        /// <summary>One frame's step: resumes the routine unless it is still waiting.</summary>
        internal void Tick(bool endOfFrame = false)
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            if (Time.time < waitUntil - 1e-4f) return;
            if (waitFor != null && !waitFor.done) return;
            if (waitsForEndOfFrame != endOfFrame || (!endOfFrame && advancedFrame == Time.frames)) return;
            Advance();
        }

        internal void Advance()
        {
            waitFor = null;
            ownsWaitFor = false;
            advancedFrame = Time.frames;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { StandInEngine.LogException(e); more = false; }
            if (!more || done)
            {
                Stop();
                // The coroutines waiting for this one go on in the same frame.
                foreach (var parent in StandInEngine.Coroutines.ToList())
                    if (parent.waitFor == this && !parent.done) parent.Advance();
                return;
            }
            var current = routine.Current;
            waitsForEndOfFrame = current is WaitForEndOfFrame;
            if (current is WaitForSeconds wait) waitUntil = Time.time + wait.seconds;
            else if (current is Coroutine co) waitFor = co;
            else if (current is IEnumerator nested)
            {
                waitFor = new Coroutine(owner, nested, null);
                ownsWaitFor = true;
                StandInEngine.Coroutines.Add(waitFor);
                waitFor.Advance();
            }
        }
    }

    /// <summary>Calls the script messages by name (private ones too), as the engine does.</summary>
    static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
            return cache[key] = found;
        }

        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            var method = Find(mb.GetType(), name, args.Length);
            if (method == null) return false;
            try
            {
                var result = method.Invoke(mb, args);
                if (result is IEnumerator routine && name == "Start") mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { StandInEngine.LogException(e.InnerException); }
            return true;
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                var method = value != null ? Find(mb.GetType(), name, 1) : null;
                if (method != null && !method.GetParameters()[0].ParameterType.IsInstanceOfType(value)) method = null;
                if (method != null) { Call(mb, name, value); received = true; continue; }
                if (Find(mb.GetType(), name, 0) != null) { Call(mb, name); received = true; continue; }
                if (value == null && (method = Find(mb.GetType(), name, 1)) != null)
                {
                    var p = method.GetParameters()[0].ParameterType;
                    Call(mb, name, p.IsValueType ? Activator.CreateInstance(p) : null);
                    received = true;
                }
            }
            return received;
        }

        /// <summary>Awake (once), then OnEnable, for a component on an object active in the hierarchy.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.live || !mb.awoken || !mb.enabled || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.live = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        /// <summary>Wakes the scripts of an object that has just become active, and of its active children.
        /// A script that deactivates the object (in its Awake, say) stops the rest.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) { if (!go.activeInHierarchy) return; Wake(c); }
            foreach (var child in go.transform.m_Children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go, bool root = false)
        {
            if (!go.activeSelf && !root) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Disable(mb);
                foreach (var co in StandInEngine.Coroutines.ToList()) if (co.owner == mb) co.Stop();
            }
            foreach (var child in go.transform.m_Children.ToList()) Deactivate(child.gameObject);
        }
    }
}
