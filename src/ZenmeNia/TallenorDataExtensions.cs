using System;
using System.Collections.Generic;

namespace ZenmeNia
{
    public static class TallenorDataExtensions
    {
        /// <summary>The value for key, or the default when the key (or the dictionary) is absent.</summary>
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            if (dictionary == null || key == null || !dictionary.TryGetValue(key, out value))
            {
                return default(TValue);
            }
            return value;
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        public static void ForEach<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Action<TKey, TValue> action)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                action(pair.Key, pair.Value);
            }
        }

        /// <summary>A random item (UnityEngine.Random), or the default when there are none.</summary>
        public static T GetRandomItem<T>(this T[] items)
        {
            if (items == null || items.Length == 0)
            {
                return default(T);
            }
            return items[UnityEngine.Random.Range(0, items.Length)];
        }
    }
}
