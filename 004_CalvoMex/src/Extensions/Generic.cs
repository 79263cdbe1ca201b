/*
 * Helpers on any value: wrap it as a one-item sequence, pipe it into a function or action, or
 * duplicate it into a pair.
 */
using System;
using System.Collections.Generic;

namespace CalvoMex.Extensions
{
    public static class Generic
    {
        public static IEnumerable<T> Yield<T>(this T value)
        {
            yield return value;
        }

        public static TResult Let<T, TResult>(this T arg, Func<T, TResult> func)
        {
            return func(arg);
        }

        /// <summary>
        /// Returns the same object after the action, so calls can be chained.
        /// </summary>
        public static T Let<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        public static (T, T) Diagonal<T>(this T value)
        {
            return (value, value);
        }
    }
}
