/*
 * Bound helpers: Max caps a value at max using Math.Min, Min raises it to at least min using
 * Math.Max.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class DoubleExtensions
    {
        public static double Max(this double value, double max)
            => Math.Min(value, max);

        public static double Min(this double value, double min)
            => Math.Max(value, min);

        /// <summary>
        /// Clamp(12, 0, 10) raises 12 to at least 0, giving 12, then caps it at 10.
        /// </summary>
        public static double Clamp(this double value, double min, double max)
            => value.Min(min).Max(max);

        /// <summary>
        /// Keeps the larger value, e.g. 3 with other 5 becomes 5.
        /// </summary>
        public static void SetMax(this ref double value, double other)
            => value = value.Min(other);

        public static void SetMin(this ref double value, double other)
            => value = value.Max(other);
    }
}
