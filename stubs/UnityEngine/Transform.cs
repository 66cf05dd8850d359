// Stand-in for the Unity engine: Transform (hierarchy, local and world pose) and Space.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.Normalized(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        /// <summary>
        /// Internal here, although Unity makes localToWorldMatrix public.
        /// </summary>
        internal Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : Matrix4x4.Multiply(m_Parent.localToWorldMatrix, local);
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            // Multiplies the scales component by component and ignores rotation, so under a
            // rotated, non-uniformly scaled parent it can differ from Unity's lossyScale, which is
            // derived from the full world matrix.
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(up, value) * rotation; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (value == m_Parent) return;
                var pos = position; var rot = rotation; var scale = lossyScale;
                var wasActive = gameObject.activeInHierarchy;
                var willBeActive = gameObject.activeSelf && (value == null || value.gameObject.activeInHierarchy);
                if (wasActive && !willBeActive) Lifecycle.Deactivate(gameObject);
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                m_Parent?.m_Children.Add(this);
                position = pos; rotation = rot;
                var parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
                if (!wasActive && willBeActive) Lifecycle.Activate(gameObject);
            }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var forward = worldPosition - position;
            if (forward.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(forward, worldUp);
        }

        public Transform FindChild(string name)
        {
            if (name.Contains("/"))
            {
                var t = this;
                foreach (var part in name.Split('/')) if ((t = t?.FindChild(part)) == null) return null;
                return t;
            }
            return m_Children.FirstOrDefault(c => c.gameObject.name == name && !c.destroyed);
        }

        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
    }
}
