/*
 * Wraps a Unity Color so that Unity can serialize it through its private field and so it can be
 * read from and written to a JsonObject under the keys r, g, b and a. Implicit conversions let it
 * be used wherever a Color is expected.
 */
using System;

using UnityEngine;

namespace PelviVio {
    [Serializable]
    public class JsonColor : IJsonSerializable {
        public JsonColor() {
            // default(Color) has every channel at zero, which is transparent black.
            m_Value = default(Color);
        }

        public JsonColor(float r, float g, float b) {
            m_Value = new Color(r,g,b);
        }
        public JsonColor(float r, float g, float b, float a) {
            m_Value = new Color(r,g,b,a);
        }

        [SerializeField]
        private Color m_Value;

        public static JsonColor White = new JsonColor {
            m_Value = Color.white,
        };

        public void FromJsonObject (JsonObject obj) {
            if ( obj == null)
                throw new ArgumentNullException(nameof(obj));

            // Any missing key falls back to 0, so an object without "a" gives a fully transparent
            // color.
            m_Value.r = obj.Get("r", 0f);
            m_Value.g = obj.Get("g", 0f);
            m_Value.b = obj.Get("b", 0f);
            m_Value.a = obj.Get("a", 0f);
        }

        public JsonObject ToJsonObject () {
            return new JsonObject {
                { "r", m_Value.r },
                { "g", m_Value.g },
                { "b", m_Value.b },
                { "a", m_Value.a },
            };
        }

        public static implicit operator Color(JsonColor color) {
            // A null JsonColor throws NullReferenceException here, because the field is read
            // directly.
            return color.m_Value;
        }

        public static implicit operator JsonColor(Color color) {
            return new JsonColor { m_Value = color };
        }
    }
}
