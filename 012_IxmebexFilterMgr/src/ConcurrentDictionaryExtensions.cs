/*
 * Add and Remove on the filter manager's concurrent subscription maps, with the plain
 * dictionary's meaning: Add throws when the key is already present, Remove reports whether the
 * key was there.
 */
using System;
using System.Collections.Concurrent;

namespace Ixmebex.FilterMgr
{
    internal static class ConcurrentDictionaryExtensions
    {
        public static void Add<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.TryAdd(key, value))
            {
                throw new ArgumentException("An item with the same key has already been added.");
            }
        }

        public static bool Remove<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryRemove(key, out _);
        }
    }
}
