using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalvoMex.Extensions
{
    public static class ListExtensions
    {
        public static ReadOnlyCollection<T> AsReadOnly<T>(this IList<T> list) => new ReadOnlyCollection<T>(list);

        /// <summary>
        /// Removes every item from startIndex on that matches, and returns them in order.
        /// </summary>
        public static List<T> TakeAll<T>(this List<T> list, int startIndex, Predicate<T> match)
        {
            var taken = new List<T>();
            for (int i = startIndex; i < list.Count;)
            {
                if (match(list[i]))
                {
                    taken.Add(list[i]);
                    list.RemoveAt(i);
                }
                else i++;
            }
            return taken;
        }

        #region Ordered
        /// <summary>
        /// Index of the first item of a list sorted by comparer that is greater than item, so an
        /// insert there keeps the order and puts item after its equals.
        /// </summary>
        private static int UpperBound<T>(IList<T> list, T item, IComparer<T> comparer)
        {
            int low = 0, high = list.Count;
            while (low < high)
            {
                int middle = low + (high - low) / 2;
                if (comparer.Compare(list[middle], item) <= 0) low = middle + 1;
                else high = middle;
            }
            return low;
        }

        /// <summary>
        /// Inserts into a list sorted by comparer, keeping it sorted.
        /// </summary>
        public static void InsertOrdered<T>(this IList<T> list, T item, IComparer<T> comparer)
            => list.Insert(UpperBound(list, item, comparer ?? Comparer<T>.Default), item);

        /// <summary>
        /// Binary search of a list sorted by comparer.
        /// </summary>
        public static bool BinaryContains<T>(this IList<T> list, T item, IComparer<T> comparer)
        {
            comparer ??= Comparer<T>.Default;
            int index = UpperBound(list, item, comparer) - 1;
            return index >= 0 && comparer.Compare(list[index], item) == 0;
        }

        public static void InsertEachOrderedBy<TSource, TKey>(this IList<TSource> list, IEnumerable<TSource> items, Func<TSource, TKey> keySelector)
            => list.InsertEachOrderedBy(items, keySelector, Comparer<TKey>.Default);

        /// <summary>
        /// Inserts each item into a list sorted ascending by key, keeping it sorted.
        /// </summary>
        public static void InsertEachOrderedBy<TSource, TKey>(this IList<TSource> list, IEnumerable<TSource> items, Func<TSource, TKey> keySelector, IComparer<TKey> comparer)
        {
            var itemComparer = Comparer<TSource>.Create((a, b) => comparer.Compare(keySelector(a), keySelector(b)));
            foreach (var item in items)
                list.InsertOrdered(item, itemComparer);
        }

        /// <summary>
        /// Inserts each item into a list sorted descending by key, keeping it sorted.
        /// </summary>
        public static void InsertEachOrderedByDescending<TSource, TKey>(this IList<TSource> list, IEnumerable<TSource> items, Func<TSource, TKey> keySelector)
        {
            var comparer = Comparer<TKey>.Default;
            var itemComparer = Comparer<TSource>.Create((a, b) => comparer.Compare(keySelector(b), keySelector(a)));
            foreach (var item in items)
                list.InsertOrdered(item, itemComparer);
        }
        #endregion
    }
}
