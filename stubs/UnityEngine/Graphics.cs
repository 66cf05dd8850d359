// Stand-in for the Unity engine: meshes, renderers, materials, textures, cameras, colliders, animation and
// curves, and Gizmos. Nothing is drawn; these hold the data the game gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps meshes, materials, textures, animation states and curves as plain managed data so game
    /// code runs outside the engine; array properties return copies, as Unity's do, and no pixels
    /// are decoded or rendered.
    /// </summary>
    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] Vector2[] m_Uv = new Vector2[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        [SerializeField] int[] m_Triangles = new int[0];
        internal Vector3[] normals = new Vector3[0];
        internal bool dynamic;

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                if (m_Triangles.Any(i => i >= value.Length))
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                else m_Vertices = (Vector3[])value.Clone();
            }
        }

        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { if (Fits("uv", value.Length)) m_Uv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { if (Fits("colors", value.Length)) m_Colors = (Color[])value.Clone(); } }

        bool Fits(string property, int length)
        {
            if (length == 0 || length == m_Vertices.Length) return true;
            Debug.LogError("Mesh." + property + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                if (value.Any(i => i < 0 || i >= m_Vertices.Length))
                {
                    Debug.LogError("Mesh.triangles is out of bounds: some indices refer to vertices that do not exist.");
                    return;
                }
                m_Triangles = (int[])value.Clone();
            }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Uv = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0];
            normals = new Vector3[0];
        }

        public void MarkDynamic() { dynamic = true; }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }

        internal Mesh Copy()
        {
            var m = (Mesh)ShallowCopy();
            m.normals = (Vector3[])normals.Clone();
            return m; // the array setters/getters copy, so sharing the arrays here is safe
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class Material : Object
    {
        internal Dictionary<string, object> properties = new Dictionary<string, object>();

        internal Material Copy()
        {
            var m = (Material)ShallowCopy();
            m.properties = new Dictionary<string, object>(properties);
            return m;
        }

        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { properties[propertyName] = matrix; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.FirstOrDefault(); }
            set { m_Materials = new[] { value }; }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        /// <summary>As in Unity, the renderer's own copies of its materials (made on first use).</summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    m_Materials = m_Materials.Select(m => m == null ? null : (Material)Object.Instantiate(m)).ToArray();
                    ownMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); ownMaterials = true; }
        }

        bool ownMaterials;
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// These are the raw file bytes kept by LoadImage; the two-int constructor leaves this null
        /// and stores only the size, whereas Unity allocates pixel storage there.
        /// </summary>
        internal byte[] data;

        /// <summary>Unity's constructor (the photo plug-in stand-in makes its textures with it).</summary>
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        /// <summary>Reads the size from a PNG or JPEG header and keeps the bytes; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity decodes the pixels and resizes the texture; this stub only reads the size,
            // big-endian, from PNG bytes 16 and 20 or from the first JPEG start-of-frame segment
            // (excluding the DHT, JPG and DAC markers), and keeps the undecoded bytes.
            if (data == null || data.Length < 24) return false;
            if (data[0] == 137 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = BE(data, 16, 4); m_Height = BE(data, 20, 4);
                this.data = data;
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    var marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        m_Height = BE(data, i + 5, 2); m_Width = BE(data, i + 7, 2);
                        this.data = data;
                        return true;
                    }
                    i += 2 + BE(data, i + 2, 2);
                }
            }
            return false;
        }

        static int BE(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>NGUI's UI camera is orthographic with half-height 1: the screen's height spans 2 world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The camera's own projection and size are ignored, unlike Unity: on an 800x600
            // screen, unit is 2/600, so point (400, 450) becomes local (0, 0.5) before the
            // transform, and z passes through unchanged.
            var unit = 2f / Screen.height;
            var local = new Vector3((position.x - Screen.width * 0.5f) * unit, (position.y - Screen.height * 0.5f) * unit, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }

    public sealed class Gizmos
    {
        public static Matrix4x4 matrix { get; set; }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed class AnimationClip : Object { }

    public sealed class AnimationState
    {
        internal AnimationState(string name) { this.name = name; }
        internal readonly string name;
        internal bool playing;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
    }

    /// <summary>Records what the game plays. Clips are known by name; asking for a clip makes its state.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>Stand-in hook: every Play/CrossFade/Stop call, e.g. "Play idle", "CrossFade happy 0.25", "Stop idle".</summary>
        public readonly List<string> StandInPlayed = new List<string>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // Unity returns null for an unknown clip name; this stub creates an empty state
                // instead, so lookups, Play and Stop never fail.
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(name);
                return s;
            }
        }

        public bool Play(string animation)
        {
            // Playing stops the other clips of the same layer.
            var state = this[animation];
            foreach (var s in states.Values) if (s.layer == state.layer) s.playing = false;
            state.playing = true;
            StandInPlayed.Add("Play " + animation);
            // Unity returns false when no clip has this name; this stub always returns true.
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            var state = this[animation];
            foreach (var s in states.Values) if (s.layer == state.layer) s.playing = false;
            // The switch is immediate here and fadeLength is only logged, whereas Unity blends the
            // weights over that many seconds.
            state.playing = true;
            StandInPlayed.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "CrossFade {0} {1}", animation, fadeLength));
        }

        public void Stop(string name)
        {
            this[name].playing = false;
            StandInPlayed.Add("Stop " + name);
        }

        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { m_Keys = value.OrderBy(k => k.time).ToArray(); }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        /// <summary>Cubic Hermite between the keys by their tangents; clamped to the end values outside.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            var last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 0;
            while (time > m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            var dt = k1.time - k0.time;
            var t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * dt * k0.outTangent
                 + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
        }
    }
}
