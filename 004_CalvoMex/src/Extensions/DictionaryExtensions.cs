/*
 * Wraps a dictionary in a ReadOnlyDictionary view; later changes to the wrapped dictionary stay
 * visible through it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;

namespace CalvoMex.Extensions
{
    public static class DictionaryExtensions
    {
        public static ReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) => new ReadOnlyDictionary<TKey, TValue>(dictionary);
    }
}
