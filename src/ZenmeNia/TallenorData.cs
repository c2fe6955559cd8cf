using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace ZenmeNia
{
    /// <summary>
    /// Config data helpers: JSON configs under Resources, lookup tables built from config lists.
    /// </summary>
    public static class TallenorData
    {
        /// <summary>
        /// Maps what Unity serializes: public fields and [SerializeField] fields, not [NonSerialized]
        /// ones. Enums may be written as names or numbers; fields the JSON leaves out keep their
        /// defaults.
        /// </summary>
        private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Converters = { new JsonStringEnumConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { MapSerializedFields } },
        };

        /// <summary>
        /// Reads the TextAsset at path under Resources as JSON into a new T. A missing or empty asset
        /// gives null and an error.
        /// </summary>
        public static T LoadFromJsonResource<T>(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null || string.IsNullOrEmpty(asset.text))
            {
                Debug.LogError("TallenorData: no JSON resource at '" + path + "'");
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(asset.text, s_JsonOptions);
        }

        /// <summary>Indexes the items by key; when two share a key, the first one is kept.</summary>
        public static Dictionary<TKey, TValue> CreateDictionary<TKey, TValue>(IEnumerable<TValue> items, Func<TValue, TKey> keySelector)
        {
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            if (items == null)
            {
                return dictionary;
            }
            foreach (TValue item in items)
            {
                dictionary.TryAdd(keySelector(item), item);
            }
            return dictionary;
        }

        /// <summary>A random item, or the default when there are none.</summary>
        public static T GetRandomItem<T>(T[] items)
        {
            return items.GetRandomItem();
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
