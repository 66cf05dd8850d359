using System;

using UnityEngine;

namespace PelviVio {
    /// <summary>
    /// One key of a JsonAnimationCurve, in the JsonColor pattern: a missing value loads as 0.
    /// </summary>
    [Serializable]
    public class JsonKeyframe : IJsonSerializable {
        /// <summary>
        /// The keys a curve gets when its JSON has none: no keys, like a new AnimationCurve.
        /// </summary>
        public static readonly JsonKeyframe[] DefaultArray = new JsonKeyframe[0];

        [SerializeField]
        private Keyframe m_Value;

        public void FromJsonObject(JsonObject obj) {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj));
            }

            m_Value = new Keyframe(obj.Get("time", 0f), obj.Get("value", 0f), obj.Get("inTangent", 0f), obj.Get("outTangent", 0f));
        }

        public JsonObject ToJsonObject() {
            return new JsonObject {
                { "time", m_Value.time },
                { "value", m_Value.value },
                { "inTangent", m_Value.inTangent },
                { "outTangent", m_Value.outTangent },
            };
        }

        public static implicit operator Keyframe(JsonKeyframe keyframe) {
            return keyframe.m_Value;
        }

        public static implicit operator JsonKeyframe(Keyframe keyframe) {
            return new JsonKeyframe { m_Value = keyframe };
        }
    }
}
