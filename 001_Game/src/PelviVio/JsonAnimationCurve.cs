/*
 * Wraps a Unity AnimationCurve so it can be written to and read from a JsonObject as a "keys"
 * array of JsonKeyframe entries. It also converts implicitly to and from AnimationCurve. Each
 * conversion builds a new curve from the other side's key array, so the two never share one curve
 * instance.
 */
using System;

using UnityEngine;

namespace PelviVio {
    [Serializable]
    public class JsonAnimationCurve : IJsonSerializable {
        public static readonly JsonAnimationCurve DefaultLinear = (JsonAnimationCurve)AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        public static readonly JsonAnimationCurve DefaultEase = (JsonAnimationCurve)AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

        #region Editor Fields
        [SerializeField]
        private AnimationCurve m_Value;
        #endregion

        public JsonAnimationCurve() {
            this.m_Value = new AnimationCurve();
        }

        public JsonAnimationCurve(params Keyframe[] keys) {
            this.m_Value = new AnimationCurve(keys);
        }

        public void FromJsonObject(JsonObject obj) {
            if (obj == null) {
                throw new ArgumentNullException("obj");
            }

            // When "keys" is missing or cannot be read as a keyframe array, Get returns
            // JsonKeyframe.DefaultArray, so the curve's previous keys are replaced either way.
            this.m_Value.keys = Array.ConvertAll(obj.Get<JsonKeyframe>("keys", JsonKeyframe.DefaultArray), jk => (Keyframe)jk);
        }

        public JsonObject ToJsonObject() {
            JsonArray jsonKeys = new JsonArray(this.m_Value.keys.Length);
            foreach (Keyframe k in this.m_Value.keys) {
                jsonKeys.Add((IJsonSerializable)(JsonKeyframe)k);
            }

            return new JsonObject {
                { "keys", jsonKeys }
            };
        }

        /// <summary>
        /// Returns a separate curve built from the wrapped keys, so editing the result leaves this
        /// wrapper unchanged.
        /// </summary>
        public static implicit operator AnimationCurve(JsonAnimationCurve animationCurve) {
            return new AnimationCurve(animationCurve.m_Value.keys);
        }

        public static implicit operator JsonAnimationCurve(AnimationCurve animationCurve) {
            return new JsonAnimationCurve { m_Value = new AnimationCurve(animationCurve.keys) };
        }
    }
}
