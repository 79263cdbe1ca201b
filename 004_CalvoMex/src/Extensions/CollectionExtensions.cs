/*
 * Small ICollection helpers that add items, add an item only when it is absent, or force an item
 * to be present or absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddEach<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Adds item when it is missing; returns whether it was added.
        /// </summary>
        public static bool EnsureContains<T>(this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
                return false;
            collection.Add(item);
            return true;
        }

        public static void ShouldContain<T>(this ICollection<T> collection, T item, bool shouldContain = true)
        {
            // The non-short-circuit & still calls Contains when shouldContain is false. With true,
            // an item already present is left alone; with false, Remove repeats until it fails, so
            // a List holding 3, 5, 3 loses both 3s.
            if (!collection.Contains(item) & shouldContain)
            {
                collection.Add(item);
            }
            else if (!shouldContain)
            {
                while (collection.Remove(item))
                {
                }
            }
        }
    }
}
