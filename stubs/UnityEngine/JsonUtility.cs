// Stand-in for Unity's JsonUtility: JSON read into what Unity serializes, public and [SerializeField] fields, not [NonSerialized] ones; a string names an asset.
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Enums may be names or numbers; fields the JSON leaves out keep their defaults; comments are allowed.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility writes enums as their numbers, while the string enum converter here
        /// writes their names.
        /// </summary>
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Converters = { new JsonStringEnumConverter(), new AssetReference() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { MapSerializedFields } },
        };

        /// <summary>Only fields are written, by the same rules as FromJson reads them; properties are not.</summary>
        private static readonly JsonSerializerOptions s_WriteOptions = new JsonSerializerOptions(s_Options)
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { MapSerializedFields, DropProperties } },
        };

        /// <summary>
        /// Public properties are read as well, since only the write options drop them, while
        /// Unity's FromJson fills fields only.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_Options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), s_WriteOptions);
        }

        /// <summary>Sets the serialized fields the JSON names on an existing object, such as an asset.</summary>
        internal static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // This method is internal here, while Unity's FromJsonOverwrite is public.
            FieldInfo[] fields = Engine.SerializedFields(objectToOverwrite.GetType()).ToArray();
            using (JsonDocument document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    FieldInfo field = fields.FirstOrDefault(f => f.Name == property.Name);
                    field?.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, s_Options));
                }
            }
        }

        /// <summary>A string for a field of a UnityEngine.Object type is the Resources path of the asset it refers to.</summary>
        private sealed class AssetReference : JsonConverterFactory
        {
            /// <summary>
            /// Unity's JsonUtility writes an object reference as an instance ID and never as a
            /// Resources path, so reading a path string into an asset happens only in this stub.
            /// </summary>
            public override bool CanConvert(Type typeToConvert) => typeof(Object).IsAssignableFrom(typeToConvert);

            public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
            {
                return (JsonConverter)Activator.CreateInstance(typeof(AssetPath<>).MakeGenericType(typeToConvert));
            }
        }

        private sealed class AssetPath<T> : JsonConverter<T> where T : Object
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return (T)Resources.Load(reader.GetString(), typeToConvert);
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                throw new NotSupportedException();
            }
        }

        private static void DropProperties(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (info.Properties[i].AttributeProvider is PropertyInfo)
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        private static void MapSerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (info.Properties[i].AttributeProvider is FieldInfo field && field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    info.Properties.RemoveAt(i);
                }
            }
            for (Type type = info.Type; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    property.Set = field.SetValue;
                    info.Properties.Add(property);
                }
            }
        }
    }
}
