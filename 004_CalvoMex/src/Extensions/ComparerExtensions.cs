/*
 * Builds a comparer that reverses another's order by swapping the arguments.
 */
using System.Collections.Generic;

namespace CalvoMex.Extensions
{
    public static class ComparerExtensions
    {
        public static IComparer<T> Inverse<T>(this IComparer<T> comparer)
            => Comparer<T>.Create((x, y) => comparer.Compare(y, x));
    }
}
