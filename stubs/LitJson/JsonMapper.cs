// Stand-in for the LitJson library: JsonMapper and [JsonIgnore], with the work handed to System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace LitJson
{
    /// <summary>
    /// Leaves a public field or property out of JsonMapper's JSON, both when writing and when
    /// reading.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Maps objects to JSON text and back the way LitJson does: public instance fields and
    /// properties are written (properties need a public getter) and read (properties need a public
    /// setter); members marked [JsonIgnore] and non-public members are left out. Reading needs a
    /// public parameterless constructor; members missing from the JSON keep the constructor's
    /// values and JSON members the type does not have are ignored. Enums are written as their
    /// integer values; dictionary keys are strings, enum keys written by name and read by name or
    /// number. Floats and doubles round trip exactly; DateTime and TimeSpan are ISO-style strings.
    /// </summary>
    public static class JsonMapper
    {
        private static readonly JsonSerializerOptions Compact = CreateOptions();
        private static readonly JsonSerializerOptions Indented = new JsonSerializerOptions(Compact) { WriteIndented = true };
        private static readonly JsonSerializerOptions Strict = new JsonSerializerOptions(Compact)
        {
            UnmappedMemberHandling = System.Text.Json.Serialization.JsonUnmappedMemberHandling.Disallow,
        };

        /// <summary>Writes obj (null gives "null") as compact JSON on one line.</summary>
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        /// <summary>
        /// Writes obj as JSON; prettyPrint true indents it over several lines, false (the default
        /// behaviour) writes it compact on one line.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), prettyPrint ? Indented : Compact);
        }

        /// <summary>Reads json into a new T, ignoring JSON members T does not have.</summary>
        public static T ToObject<T>(string json)
        {
            return ToObject<T>(json, false);
        }

        /// <summary>
        /// Reads json into a new T. rejectUnknownMembers true makes a JSON member that the target
        /// type does not map throw a JsonException; false (the default behaviour) ignores it.
        /// </summary>
        public static T ToObject<T>(string json, bool rejectUnknownMembers)
        {
            return JsonSerializer.Deserialize<T>(json, rejectUnknownMembers ? Strict : Compact);
        }

        private static JsonSerializerOptions CreateOptions()
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(ApplyLitJsonRules);
            return new JsonSerializerOptions
            {
                IncludeFields = true,
                TypeInfoResolver = resolver,
                // LitJson's reader accepts comments; NaN and infinities are written as strings.
                ReadCommentHandling = JsonCommentHandling.Skip,
                NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
            };
        }

        private static void ApplyLitJsonRules(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }

            Type type = typeInfo.Type;
            if (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null)
            {
                // LitJson can only create objects through a public parameterless constructor.
                typeInfo.CreateObject = () => throw new JsonException(
                    "LitJson stand-in: " + type.FullName + " has no public parameterless constructor to read into.");
            }

            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                if (!IsMapped(typeInfo.Properties[i].AttributeProvider as MemberInfo))
                {
                    typeInfo.Properties.RemoveAt(i);
                }
            }
        }

        private static bool IsMapped(MemberInfo member)
        {
            if (member == null || Attribute.IsDefined(member, typeof(JsonIgnoreAttribute), true))
            {
                return false;
            }
            if (member is FieldInfo field)
            {
                return field.IsPublic && !field.IsStatic;
            }
            if (member is PropertyInfo property)
            {
                MethodInfo getter = property.GetGetMethod();
                MethodInfo setter = property.GetSetMethod();
                return (getter ?? setter) != null && !(getter ?? setter).IsStatic;
            }
            return false;
        }
    }
}
