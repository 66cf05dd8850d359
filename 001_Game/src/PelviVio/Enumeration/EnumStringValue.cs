/*
 * Attribute carrying one string, set at construction and read through Value.
 */
using System;

namespace PelviVio.Enumeration
{
    public class EnumStringValue : Attribute
    {
        public EnumStringValue(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
