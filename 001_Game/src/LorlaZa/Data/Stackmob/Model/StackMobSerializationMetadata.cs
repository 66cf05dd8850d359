/*
 * Caches per-class serialization categories by reflecting over instance fields. EnsureMetadata
 * runs once per type. It walks from the type up its base chain and fills two shared static maps
 * keyed by type: one from field name to SerializationMetadata, one from JSON name to field name.
 * Both public lookups call it first, so callers need no separate setup, and unknown fields come
 * back as Ignore or null. DetermineMetadata sorts each field into primitive, model or plain
 * object, and collection fields are sorted by their element type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace LorlaZa.Data.Stackmob.Model
{
    public static class StackMobSerializationMetadata
    {
        /// <summary>
        /// Filled only by EnsureMetadata. An entry for a type is created before its fields are
        /// walked and is never removed, so a later call for the same type returns at once.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, SerializationMetadata>> _MetadataForClasses =
                new Dictionary<Type, Dictionary<string, SerializationMetadata>>();

        /// <summary>
        /// Each recorded field maps to its own name, so a JSON name resolves only when it equals
        /// the field name exactly.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, string>> _JsonNamesForClasses =
                new Dictionary<Type, Dictionary<string, string>>();

        public static SerializationMetadata GetSerializationMetadata(Type actualClass, string fieldName)
        {
            EnsureMetadata(actualClass);

            var classMap = _MetadataForClasses[actualClass];
            SerializationMetadata metadata;
            // A field not recorded for the type, including any declared on StackMobModel or its
            // ancestors, is reported as Ignore.
            return (classMap.TryGetValue(fieldName, out metadata)) ? metadata : SerializationMetadata.Ignore;
        }

        public static string GetFieldInfoNameFromJsonName(Type actualClass, string jsonName)
        {
            EnsureMetadata(actualClass);

            var namesMap = _JsonNamesForClasses[actualClass];
            string fieldInfoName;
            return (namesMap.TryGetValue(jsonName, out fieldInfoName)) ? fieldInfoName : null;
        }

        public static void EnsureMetadata(Type actualClass)
        {
            if (_MetadataForClasses.ContainsKey(actualClass)) return;

            _MetadataForClasses.Add(actualClass, new Dictionary<string, SerializationMetadata>());
            _JsonNamesForClasses.Add(actualClass, new Dictionary<string, string>());

            for (var parentClass = actualClass; parentClass != null; parentClass = parentClass.BaseType)
            {
                // IsAssignableFrom is true for StackMobModel itself and for every type it derives
                // from, including object, so only fields declared below StackMobModel in the chain
                // are recorded.
                if (parentClass.IsAssignableFrom(typeof(StackMobModel))) continue; // do not include metadata about base class fields

                // DeclaredOnly combined with the walk up BaseType picks up each ancestor's private
                // fields, which a single flattened GetFields call would not return.
                var fields = parentClass.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (var f in fields)
                {
                    _MetadataForClasses[actualClass].Add(f.Name, DetermineMetadata(f));
                    _JsonNamesForClasses[actualClass].Add(f.Name, f.Name);
                }
            }
        }

        private static SerializationMetadata DetermineMetadata(FieldInfo field)
        {
            // Examples: int[] and List<int> give PrimitiveArray, and List<T> with T a
            // StackMobModel subclass gives ModelArray. A string gives Primitive, while decimal
            // gives Object because it is not a CLR primitive.
            if (IsArray(field.FieldType))
            {
                var componentType = GetComponentClassType(field);
                if (IsPrimitive(componentType)) return SerializationMetadata.PrimitiveArray;
                if (IsModel(componentType)) return SerializationMetadata.ModelArray;
                return SerializationMetadata.ObjectArray;
            }
            if (IsPrimitive(field.FieldType)) return SerializationMetadata.Primitive;
            if (IsModel(field.FieldType)) return SerializationMetadata.Model;
            return SerializationMetadata.Object;
        }

        private static bool IsArray(Type aClass)
        {
            // Any type implementing ICollection<T> counts, so List<T> and HashSet<T> qualify.
            // String does not, because it implements IEnumerable<char> but not ICollection<char>.
            return aClass.IsArray ||
                Array.Exists(aClass.GetInterfaces(), i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
        }

        public static Type GetComponentClassType(FieldInfo field)
        {
            if (field.FieldType.IsArray) return field.FieldType.GetElementType();
            var genericType = Array.Find(field.FieldType.GetInterfaces(),
                i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            if (genericType != null)
            {
                // ICollection<T> has exactly one generic argument, which is the element type.
                var genericArgumentType = genericType.GetGenericArguments()[0];
                if (genericArgumentType != null)
                {
                    if (genericArgumentType.IsInstanceOfType(typeof(ICollection<>)))
                    {
                        return genericArgumentType.GetElementType();
                    }
                    return genericArgumentType ;
                }
            }
            return null;
        }

        private static bool IsPrimitive(Type classType)
        {
            // Type.IsPrimitive covers bool, char and the built-in numeric types except decimal.
            // Enums and string are not CLR primitives, so string is added explicitly.
            return classType.IsPrimitive || classType == typeof(string);
        }

        private static bool IsModel(Type aClass)
        {
            return typeof(StackMobModel).IsAssignableFrom(aClass);
        }
    }
}
