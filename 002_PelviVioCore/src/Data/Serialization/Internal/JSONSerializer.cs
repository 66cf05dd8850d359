using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PelviVio.Core.Data.Serialization.Internal
{
	/// <summary>
	/// Maps JSON text to and from objects of a given type. IJsonSerializable types go through their own
	/// FromJsonObject/ToJsonObject; arrays and lists go element by element; any other class or struct
	/// field by field (public instance fields without [NonSerialized]). Keys the JSON lacks leave the field
	/// as constructed.
	/// </summary>
	public static class JSONSerializer
	{
		public static object Deserialize(string json, Type type)
		{
			return FromValue(Json.Deserialize(json), type);
		}

		public static string Serialize(object obj, Type type)
		{
			return Json.Serialize(ToValue(obj));
		}

		private static object FromValue(object value, Type type)
		{
			if(value == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if(typeof(IJsonSerializable).IsAssignableFrom(type))
			{
				IJsonSerializable obj = (IJsonSerializable)Activator.CreateInstance(type);
				obj.FromJsonObject(Serialization.Json.ElementFromObject(value).AsJsonObject());
				return obj;
			}
			if(type.IsArray)
			{
				IList items = (IList)value;
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for(int i = 0; i < items.Count; ++i) array.SetValue(FromValue(items[i], type.GetElementType()), i);
				return array;
			}
			if(type.IsGenericType && typeof(IList).IsAssignableFrom(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach(object item in (IList)value) list.Add(FromValue(item, type.GetGenericArguments()[0]));
				return list;
			}
			if(type.IsEnum)
			{
				return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if(type.IsPrimitive || type == typeof(string))
			{
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}

			IDictionary<string, object> fields = (IDictionary<string, object>)value;
			object instance = Activator.CreateInstance(type);
			foreach(FieldInfo field in Fields(type))
			{
				object fieldValue;
				if(fields.TryGetValue(field.Name, out fieldValue)) field.SetValue(instance, FromValue(fieldValue, field.FieldType));
			}
			return instance;
		}

		private static object ToValue(object obj)
		{
			if(obj == null || obj is string || obj.GetType().IsPrimitive)
			{
				return obj;
			}
			if(obj is IJsonSerializable)
			{
				return Serialization.Json.ObjectFromElement(((IJsonSerializable)obj).ToJsonObject());
			}
			if(obj is Enum)
			{
				return Convert.ToInt64(obj, CultureInfo.InvariantCulture);
			}
			if(obj is IList)
			{
				List<object> items = new List<object>();
				foreach(object item in (IList)obj) items.Add(ToValue(item));
				return items;
			}

			Dictionary<string, object> fields = new Dictionary<string, object>();
			foreach(FieldInfo field in Fields(obj.GetType())) fields.Add(field.Name, ToValue(field.GetValue(obj)));
			return fields;
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsNotSerialized);
		}
	}
}
