/*
 * Converts a Nullable<T> to a zero- or one-item array, or to a try-style result.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class NullableExtensions
    {
        public static T[] ToArray<T>(this in T? nullable) where T: struct
        {
            if (nullable.HasValue)
            {
                return new[] {nullable.GetValueOrDefault( )};
            }
            else return Array.Empty<T>( );
        }

        public static bool TryGet<T>(this in T? nullable, out T value) where T : struct
        {
            // When empty, value is default(T), for example 0 for int, so the returned bool decides
            // whether it counts.
            value = nullable.GetValueOrDefault();
            return nullable.HasValue;
        }
    }
}
