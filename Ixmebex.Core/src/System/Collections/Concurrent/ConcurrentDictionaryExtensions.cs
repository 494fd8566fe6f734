/*
 * Add and Remove on a concurrent dictionary with the plain dictionary's meaning, as the drivers,
 * reference frames, filters and filter manager call them on their concurrent maps: Add throws when
 * the key is already present, Remove reports whether the key was there. Declared in the
 * dictionary's own namespace so every file that names ConcurrentDictionary sees them.
 */
namespace System.Collections.Concurrent
{
    public static class ConcurrentDictionaryExtensions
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
