/*
 * Bounds an int from above or below, clamps it, or wraps it into a range.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class Int32Extensions
    {
        /// <summary>
        /// Returns the smaller value, so max is a ceiling; Min below is a floor.
        /// </summary>
        public static int Max(this int value, int max)
        {
            return Math.Min(value, max);
        }

        public static int Min(this int value, int min)
        {
            return Math.Max(value, min);
        }

        public static int Clamp(this int value, int min, int max)
        {
            return value.Min(min).Max(max);
        }

        /// <summary>
        /// Shifts value by whole multiples of count into offset..offset+count-1. For example, 7
        /// with offset 0 and count 5 gives 2, and -1 gives 4.
        /// </summary>
        public static int Wrap(this int value, int offset, int count)
        {
            var min = offset;
            var max = offset + count - 1;
            while (value > max) value -= count;
            while (value < min) value += count;
            return value;
        }
    }
}
