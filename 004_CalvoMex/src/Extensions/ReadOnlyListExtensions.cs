/*
 * Equality searches over IReadOnlyList: first match, last match, and every matching index. Each
 * search takes an optional comparer.
 */
using System;
using System.Collections.Generic;

namespace CalvoMex.Extensions
{
    public static class ReadOnlyListExtensions
    {
        public static int IndexOf<T>(this IReadOnlyList<T> list, T item)
                        => IndexOf(list, item, null)
                        ;

        public static int IndexOf<T>(this IReadOnlyList<T> list, T item, IEqualityComparer<T> comparer)
        {
            // A null comparer falls back to EqualityComparer<T>.Default.
            comparer = comparer ?? EqualityComparer<T>.Default;

            for (var i = 0; i < list.Count; i++)
            {
                if (comparer.Equals(list[i], item))
                    return i;
            }

            return -1;
        }

        public static int LastIndexOf<T>(this IReadOnlyList<T> list, T item)
        {
            return LastIndexOf(list, item, null);
        }

        /// <summary>
        /// Scans the whole list forward and keeps the latest match, so [a, b, a] searched for a
        /// gives 2. It returns -1 when nothing matches.
        /// </summary>
        public static int LastIndexOf<T>(this IReadOnlyList<T> list, T item, IEqualityComparer<T> comparer)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            comparer = comparer ?? EqualityComparer<T>.Default;

            var index = -1;

            for (var i = 0; i < list.Count; i++)
            {
                if (comparer.Equals(list[i], item))
                    index = i;
            }

            return index;
        }
        
        public static IEnumerable<int> IndicesOf<T>(this IReadOnlyList<T> list, T item)
        {
            return IndicesOf(list, item, null);
        }

        /// <summary>
        /// This is an iterator, so the null check and the comparer fallback run only when
        /// enumeration starts, not at the call. Count is reread on every step, so changes made
        /// during enumeration are seen.
        /// </summary>
        public static IEnumerable<int> IndicesOf<T>(this IReadOnlyList<T> list, T item, IEqualityComparer<T> comparer)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            comparer = comparer ?? EqualityComparer<T>.Default;

            for(var i = 0; i < list.Count; i++)
            {
                if (comparer.Equals(list[i], item))
                    yield return i;
            }
        }
    }
}
