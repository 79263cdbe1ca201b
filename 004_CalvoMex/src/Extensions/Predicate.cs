/*
 * Negates a Predicate<T> by wrapping it in a delegate that inverts each result.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class Predicate
    {
        public static Predicate<T> Inverse<T>(this Predicate<T> predicate)
        {
            return (obj) => !predicate(obj);
        }
    }
}
