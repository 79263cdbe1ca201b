/*
 * Extension methods that make array segments from an array and an offset, give by-reference access
 * to a segment's elements, and copy a segment's elements with Array.Copy into a plain array or
 * into another segment.
 */
using System;

namespace CalvoMex.Extensions
{
    public static class ArraySegmentExtensions
    {
        /// <summary>
        /// The part of array from offset to its end.
        /// </summary>
        public static ArraySegment<T> Segment<T>(this T[] array, int offset) => new ArraySegment<T>(array, offset, array.Length - offset);

        public static ArraySegment<T> Segment<T>(this T[] array, int offset, int count) => new ArraySegment<T>(array, offset, count);

        public static ref T At<T>(this in ArraySegment<T> segment, int index)
        {
            // The index counts from the segment's offset, so index 0 of a segment with offset 3 is
            // array element 3, and the returned reference lets callers write that element in
            // place.
            return ref segment.Array[index + segment.Offset];
        }

        public static void CopyTo<T>(this in ArraySegment<T> segment, T[] array, int index)
        {
            ArraySegment<T> copy = segment;
            Array.Copy(copy.Array, copy.Offset, array, index, copy.Count);
        }

        public static void CopyTo<T>(this in ArraySegment<T> segment, T[] array)
        {
            CopyTo(in segment, array, 0);
        }

        public static void CopyTo<T>(this in ArraySegment<T> segment, ArraySegment<T> other)
        {
            // A longer destination is accepted; only its first segment.Count slots, starting at
            // other.Offset, are written.
            if (other.Count < segment.Count)
                throw new ArgumentException("Destination array segment shorter than source segment.", "other");

            segment.CopyTo(other.Array, other.Offset);
        }
    }
}
