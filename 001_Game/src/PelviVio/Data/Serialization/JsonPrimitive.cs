using System;
using System.Globalization;
using UnityEngine;
using Object = System.Object;

namespace PelviVio.Data.Serialization
{
	/// <summary>
	/// Describes the behaviour and structure of a JSON primitive.
	/// </summary>
	public sealed class JsonPrimitive : JsonElement
	{
		#region Fields

		// Primitives must be one of the following types to be supported.
		private static readonly Type[] _PrimitiveTypes =
		{
			typeof(Int32),
			typeof(Int64),
			typeof(Int16),
			typeof(Single),
			typeof(Double),
			typeof(Byte),
			typeof(Boolean),
			typeof(Char)
		};

		/// <summary>
		/// This holds a String, a value of exactly one of _PrimitiveTypes, or null.
		/// </summary>
		internal Object _value;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Boolean value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Byte value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Char value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Single value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Double value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Int16 value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Int32 value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(Int64 value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		public JsonPrimitive(String value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PelviVio.Data.Serialization.JsonPrimitive"/> class.
		/// </summary>
		internal JsonPrimitive(Object value)
		{
			SetValue(value);
		}

		#endregion

		#region JsonElement Properties

		/// <summary>
		/// Gets a value indicating whether the JsonPrimitive is a Boolean.
		/// </summary>
		public Boolean IsBoolean
		{
			get
			{
				return _value is Boolean;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the JsonPrimitive is a number.
		/// </summary>
		public Boolean IsNumber
		{
			get
			{
				return _value is Byte ||
					_value is Int16 ||
					_value is Int32 ||
					_value is Int64 ||
					_value is Single ||
					_value is Double;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the JsonPrimitive is a string.
		/// </summary>
		public Boolean IsString
		{
			get
			{
				return _value is String;
			}
		}

		/// <summary>
		/// The value contained within the JsonPrimitive.
		/// </summary>
		public Object Value
		{
			get
			{
				return _value;
			}
		}

		#endregion

		#region JsonPrimitive Implementation

		private void SetValue(Object value)
		{
			if (value is Char)
			{
				Char charValue = (Char) value;

				// Chars are stored as one-character strings, so IsString is true, IsNumber is
				// false, and the value serializes in quotes.
				_value = charValue.ToString(CultureInfo.InvariantCulture);
			}
			else if (value != null && (value is String ||
				Array.FindIndex(_PrimitiveTypes, t => t == value.GetType()) != -1))
			{
				// Types are matched exactly by GetType, so values such as UInt32 or Decimal are
				// rejected.
				_value = value;
			}
			else
			{
				// Null and unsupported values leave _value null, which serializes as JSON null and
				// reads as a null string.
				_value = null;

				Debug.LogWarning("Unable to store unsupported type as JsonPrimitive");
			}
		}

		#endregion

		#region JsonElement Implementation
		
		/// <summary>
		/// Performs a deep copy of the JsonPrimitive and its contained element. As a JsonPrimitive is immutable, 
		/// the method will return itself for optimization.
		/// </summary>
		public override JsonElement DeepCopy()
		{
			// The same instance is returned, so every copy shares it.
			return this;
		}
		
		/// <summary>
		/// Converts the value of the contained element to the equivalent Boolean representation.
		/// </summary>
		public override Boolean AsBool()
		{
			// Boolean.Parse accepts "true" or "false" in any case. A number such as 1 becomes "1"
			// and throws FormatException.
			return IsBoolean ? (Boolean) _value : Boolean.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Byte representation.
		/// </summary>
		public override Byte AsByte()
		{
			if (_value is Byte)
			{
				return (Byte) _value;
			}
			if (_value is Int16)
			{
				return (Byte) (Int16) _value;
			}
			if (_value is Int32)
			{
				// In the default unchecked context, narrowing wraps: 300 becomes 44.
				return (Byte) (Int32) _value;
			}
			if (_value is Int64)
			{
				return (Byte) (Int64) _value;
			}

			// Single and Double values reach this parse, so 3.5 becomes "3.5" and throws
			// FormatException.
			return Byte.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Char representation.
		/// </summary>
		public override Char AsChar()
		{
			// An empty string throws IndexOutOfRangeException; longer text yields only its first
			// char.
			return AsString()[0];
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Single representation.
		/// </summary>
		public override Single AsFloat()
		{
			if (_value is Single)
			{
				return (Single) _value;
			}

			if (_value is Double)
			{
				// Doubles outside the Single range become infinity, and others lose precision.
				return (Single) (Double) _value;
			}

			// Integers go through text, so 5 becomes "5" and then 5f. The current culture is used
			// both to format and to parse.
			return Single.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Double representation.
		/// </summary>
		public override Double AsDouble()
		{
			if (_value is Single)
			{
				// Widening shows the binary error of the float: 0.1f becomes 0.100000001490116.
				return (Single) _value;
			}

			if (_value is Double)
			{
				return (Double) _value;
			}

			return Double.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Int16 representation.
		/// </summary>
		public override Int16 AsShort()
		{
			if (_value is Byte)
			{
				return (Byte) _value;
			}
			if (_value is Int16)
			{
				return (Int16) _value;
			}
			if (_value is Int32)
			{
				// Narrowing wraps: 70000 becomes 4464.
				return (Int16) (Int32) _value;
			}
			if (_value is Int64)
			{
				return (Int16) (Int64) _value;
			}

			return Int16.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Int32 representation.
		/// </summary>
		public override Int32 AsInt()
		{
			if (_value is Byte)
			{
				return (Byte) _value;
			}
			if (_value is Int16)
			{
				return (Int16) _value;
			}
			if (_value is Int32)
			{
				return (Int32) _value;
			}
			if (_value is Int64)
			{
				// Narrowing keeps the low 32 bits: 4294967297 becomes 1.
				return (Int32) (Int64) _value;
			}

			return Int32.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent Int64 representation.
		/// </summary>
		public override Int64 AsLong()
		{
			if (_value is Byte)
			{
				return (Byte) _value;
			}
			if (_value is Int16)
			{
				return (Int16) _value;
			}
			if (_value is Int32)
			{
				return (Int32) _value;
			}
			if (_value is Int64)
			{
				return (Int64) _value;
			}

			return Int64.Parse(AsString());
		}

		/// <summary>
		/// Converts the value of the contained element to the equivalent String representation.
		/// </summary>
		public override String AsString()
		{
			if (IsString || _value == null)
			{
				return (String) _value;
			}

			// Numbers are formatted in the current culture, and a Boolean gives "True" or "False".
			return _value.ToString();
		}

		/// <summary>
		/// Serializes the JsonPrimitive into its JSON format.
		/// </summary>
		public override String ToString()
		{
			if (IsString)
			{
				// The serializer escapes quotes, backslashes and control characters.
				return Json.SerializeFromElement(this);
			}
			if (IsBoolean)
			{
				// The value is lowercased to give JSON true and false.
				return _value.ToString().ToLower();
			}
			// Numbers are written in the invariant culture in their round-trip form, and null as null.
			return Json.SerializeFromElement(this);
		}

		#endregion
	}
}
