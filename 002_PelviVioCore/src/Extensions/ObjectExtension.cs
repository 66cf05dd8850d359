/*
 * Static pass-through helpers over UnityEngine.Object's destroy, find and instantiate methods,
 * letting callers reach them through this class. Most methods forward their arguments unchanged
 * and return Unity's result. The three Instantiate overloads that take a parent GameObject first
 * clone the original. If the clone is not a GameObject they log a warning and return null;
 * otherwise they place it under the parent's transform, and they differ only in how the clone's
 * transform follows the parent.
 */
using System;
using UnityEngine;
using PelviVio.Core.Extensions;
using PelviVio.Core.Linq;

namespace PelviVio.Core.Extensions
{
    public static class ObjectExtension
    {
        public static void Destroy(UnityEngine.Object obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        public static void Destroy(UnityEngine.Object obj, float t)
        {
            UnityEngine.Object.Destroy(obj, t);
        }

        public static void DestroyImmediate(UnityEngine.Object obj)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is forwarded so Unity may destroy an asset itself, not just a
        /// scene object.
        /// </summary>
        public static void DestroyImmediate(UnityEngine.Object obj, bool allowDestroyingAssets)
        {
            UnityEngine.Object.DestroyImmediate(obj, allowDestroyingAssets);
        }

        public static void DestroyObject(UnityEngine.Object obj)
        {
            UnityEngine.Object.DestroyObject(obj);
        }

        public static void DestroyObject(UnityEngine.Object obj, float t)
        {
            UnityEngine.Object.DestroyObject(obj, t);
        }

        public static void DontDestroyOnLoad(UnityEngine.Object obj)
        {
            UnityEngine.Object.DontDestroyOnLoad(obj);
        }

        public static UnityEngine.Object FindObjectOfType(Type type)
        {
            return UnityEngine.Object.FindObjectOfType(type);
        }

        /// <summary>
        /// When no object of type T is found, the null result casts to a null T. A found object is
        /// of type T, so the cast does not throw.
        /// </summary>
        public static T FindObjectOfType<T>() where T : UnityEngine.Object
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        public static UnityEngine.Object[] FindObjectsOfType(Type type)
        {
            return UnityEngine.Object.FindObjectsOfType(type);
        }

        public static UnityEngine.Object[] FindObjectsOfTypeIncludingAssets(Type type)
        {
            return UnityEngine.Object.FindObjectsOfTypeIncludingAssets(type);
        }

        public static UnityEngine.Object[] FindSceneObjectsOfType(Type type)
        {
            return UnityEngine.Object.FindSceneObjectsOfType(type);
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original)
        {
            return UnityEngine.Object.Instantiate(original);
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation)
        {
            return UnityEngine.Object.Instantiate(original, position, rotation);
        }

        /// <summary>
        /// parent must not be null, as its transform is read. When original is a component rather
        /// than a GameObject, Unity returns the cloned component, the cast gives null and that
        /// clone is left unparented.
        /// </summary>
        public static UnityEngine.Object Instantiate(UnityEngine.Object original, GameObject parent)
        {
            var go = UnityEngine.Object.Instantiate(original) as GameObject;
            if (go == null)
            {
                Debug.LogWarning("Instantiated object is null, nothing to parent");
                return null;
            }
            //Copy the parent transform when instantiating
            go.transform.parent = parent.transform;
            return go;
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original, GameObject parent, bool inheritTransform)
        {
            var go = UnityEngine.Object.Instantiate(original) as GameObject;
            if (go == null)
            {
                Debug.LogWarning("Instantiated object is null, nothing to parent");
                return null;
            }
            //Copy the parent transform when instantiating
            TransformLinq.SetParent(go.transform, parent.transform, inheritTransform);
            return go;
        }

        public static UnityEngine.Object Instantiate(UnityEngine.Object original, GameObject parent, bool inheritPosition, bool inheritScale, bool inheritRotation)
        {
            var go = UnityEngine.Object.Instantiate(original) as GameObject;
            if (go == null)
            {
                Debug.LogWarning("Instantiated object is null, nothing to parent");
                return null;
            }
            //Copy the parent transform when instantiating
            go.transform.SetParent(parent.transform, inheritPosition, inheritScale, inheritRotation);
            return go;
        }
    }
}
