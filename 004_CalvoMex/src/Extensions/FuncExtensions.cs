/*
 * Negates a boolean Func by wrapping it in a delegate that inverts each result.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class FuncExtensions
    {
        public static Func<T, bool> Inverse<T>(this Func<T, bool> func)
        {
            return (a) => !func(a);
        }
    }
}
