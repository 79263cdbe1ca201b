/*
 * Reads a fixed number of leading elements into a small fixed-length tuple, or reports that the
 * sequence is too short, and finds the positions where an item occurs. The FirstNOrNull methods
 * pull elements one at a time through a single enumerator and stop at the first MoveNext that
 * fails. IndexOf and LastIndexOf both reduce the lazy stream of match positions from IndicesOf,
 * with -1 standing for no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using CalvoMex.Collections.FixedLength;


namespace CalvoMex.Extensions
{
    public static partial class EnumerableExtensions
    {
        #region FirstOrNull
        /// <summary>
        /// Fills the tuple's items in order from one enumerator. The &amp;&amp; chain stops at the
        /// first MoveNext that returns false, so a source with fewer than two items returns default
        /// and nothing past the second item is read. Example: [7,8,9] gives (7,8).
        /// </summary>
        public static Two<T>? FirstTwoOrNull<T>(this IEnumerable<T> source)
        {
            Two<T> tuple = default;
            using var enumerator = source.GetEnumerator();
            if(enumerator.MoveNext(out tuple.Tuple.Item1) && enumerator.MoveNext(out tuple.Tuple.Item2)) return tuple;
            return default;
        }

        /// <summary>
        /// Same pattern with three slots; a source with only two items returns default.
        /// </summary>
        public static Three<T>? FirstThreeOrNull<T>(this IEnumerable<T> source)
        {
            Three<T> tuple = default;
            using var enumerator = source.GetEnumerator();
            if
            (
                enumerator.MoveNext(out tuple.Tuple.Item1) &&
                enumerator.MoveNext(out tuple.Tuple.Item2) &&
                enumerator.MoveNext(out tuple.Tuple.Item3)
            ) return tuple;
            return default;
        }

        public static Four<T>? FirstFourOrNull<T>(this IEnumerable<T> source)
        {
            Four<T> tuple = default;
            using var enumerator = source.GetEnumerator();
            if
            (
                enumerator.MoveNext(out tuple.Tuple.Item1) &&
                enumerator.MoveNext(out tuple.Tuple.Item2) &&
                enumerator.MoveNext(out tuple.Tuple.Item3) &&
                enumerator.MoveNext(out tuple.Tuple.Item4)
            ) return tuple;
            return default;
        }

        public static Five<T>? FirstFiveOrNull<T>(this IEnumerable<T> source)
        {
            Five<T> tuple = default;
            using var enumerator = source.GetEnumerator();
            if
            (
                enumerator.MoveNext(out tuple.Tuple.Item1) &&
                enumerator.MoveNext(out tuple.Tuple.Item2) &&
                enumerator.MoveNext(out tuple.Tuple.Item3) &&
                enumerator.MoveNext(out tuple.Tuple.Item4) &&
                enumerator.MoveNext(out tuple.Tuple.Item5)
            ) return tuple;
            return default;
        }
        #endregion

        #region IndexOf
        public static int IndexOf<T>(this IEnumerable<T> collection, T item)
        {
            return collection.IndexOf(item, EqualityComparer<T>.Default);
        }

        public static int IndexOf<T>(this IEnumerable<T> collection, T item, IEqualityComparer<T> comparer)
        {
            if(collection is null) throw new ArgumentNullException(nameof(collection));
            // DefaultIfEmpty(-1) turns no match into a single -1, and First stops the lazy scan at
            // the first match. Example: searching a in [a,b,a] gives 0.
            return collection.IndicesOf(item, comparer).DefaultIfEmpty(-1).First();
        }

        public static int LastIndexOf<T>(this IEnumerable<T> collection, T item)
        {
            return collection.LastIndexOf(item, EqualityComparer<T>.Default);
        }

        public static int LastIndexOf<T>(this IEnumerable<T> collection, T item, IEqualityComparer<T> comparer)
        {
            if(collection is null) throw new ArgumentNullException(nameof(collection));
            // Last runs the scan to the end. For [a,b,a] the matches are 0 and 2, so the result is
            // 2; with no match the lone -1 is returned.
            return collection.IndicesOf(item, comparer).DefaultIfEmpty(-1).Last();
        }

        public static IEnumerable<int> IndicesOf<T>(this IEnumerable<T> collection, T item)
        {
            return collection.IndicesOf(item, EqualityComparer<T>.Default);
        }

        public static IEnumerable<int> IndicesOf<T>(this IEnumerable<T> collection, T item, IEqualityComparer<T> comparer)
        {
            if(collection is null) throw new ArgumentNullException(nameof(collection));
            // A null comparer falls back to default equality instead of failing inside the lambda.
            comparer ??= EqualityComparer<T>.Default;

            // Each element maps to its own index when it equals item and to -1 otherwise, so
            // filtering i >= 0 leaves the match positions in ascending order. The work is
            // deferred, but the null check above runs at call time because this method does not
            // yield.
            return collection.Select((a, i) => comparer.Equals(a, item) ? i : -1).Where(i => i >= 0);
        }
        #endregion
    }
}
