using UnityEngine;

namespace PelviVio.Core.Linq
{
    /// <summary>
    /// Transform helpers. Unity's parent setter keeps the child's world pose; SetParent instead lets the
    /// child inherit the parent's transform by keeping its local values.
    /// </summary>
    public static class TransformLinq
    {
        /// <summary>
        /// The one flag stands for position, scale and rotation alike. Not an extension, so it never
        /// meets Unity's own Transform.SetParent(Transform, bool).
        /// </summary>
        public static void SetParent(Transform child, Transform parent, bool inheritTransform)
        {
            child.SetParent(parent, inheritTransform, inheritTransform, inheritTransform);
        }

        public static void SetParent(this Transform child, Transform parent, bool inheritPosition, bool inheritScale, bool inheritRotation)
        {
            Vector3 position = child.localPosition;
            Vector3 scale = child.localScale;
            Quaternion rotation = child.localRotation;

            child.parent = parent;

            if (inheritPosition) child.localPosition = position;
            if (inheritScale) child.localScale = scale;
            if (inheritRotation) child.localRotation = rotation;
        }

        public static void SetLocalPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            position.x = x;
            transform.localPosition = position;
        }

        public static void SetLocalScaleX(this Transform transform, float x)
        {
            Vector3 scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }
    }
}
