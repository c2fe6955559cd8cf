using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
    /// <summary>
    /// Config data helpers: JSON configs under Resources, lookup tables built from config lists.
    /// </summary>
    public static class TallenorData
    {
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
            return JsonUtility.FromJson<T>(asset.text);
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
    }
}
