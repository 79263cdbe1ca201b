/*
 * Shared helpers that give any struct implementing IFixed<T> its list queries; the fixed-length
 * types forward IndexOf, Contains, CopyTo, ToArray and enumeration here. The struct constraint on
 * TFixed lets each call run without boxing. All reads go through Count and the indexer only.
 */
namespace CalvoMex.Collections.FixedLength
{
    using System;
    using System.Collections.Generic;

    using static Extensions.EnumeratorExtensions;
    using static Extensions.EnumerableExtensions;
    using static Extensions.ArraySegmentExtensions;
    using static Extensions.ArrayExtensions;

    public interface IFixed <T>
    {
        int Count { get; }
        T this[int index] { get; set; }
    }

    public static class Fixed<T>
    {
        public static IEnumerator<T> Enumerator <TFixed> (TFixed @fixed) where TFixed : struct, IFixed<T>
        {
            for (int i = 0, j = @fixed.Count; i < j; i++)
                yield return @fixed[i];
        }
        
        public static int IndexOf <TFixed> (in TFixed @fixed, T item) where TFixed : struct, IFixed<T>
            => Enumerator(@fixed).AsOneShotEnumerable().IndexOf(item);

        public static bool Contains <TFixed> (in TFixed @fixed, T item) where TFixed : struct, IFixed<T>
            => IndexOf(in @fixed, item) >= 0;

        public static void CopyTo <TFixed> (in TFixed @fixed, ArraySegment<T> segment) where TFixed : struct, IFixed<T>
        {
            // The length is checked before any write, so a short destination is left untouched:
            // copying a Five<T> into a segment of 4 throws.
            if (segment.Count < @fixed.Count) throw new ArgumentException($"Copy destination too short.", nameof(segment));

            for (int i = 0, j = @fixed.Count; i < j; i++)
                segment.At(i) = @fixed[i];
        }

        public static void CopyTo <TFixed> (in TFixed @fixed, T[] array, int index) where TFixed : struct, IFixed<T>
            => CopyTo(in @fixed, array.Segment(index));

        public static T[] ToArray <TFixed> (in TFixed @fixed) where TFixed : struct, IFixed<T>
        {
            // The array is sized by Count, so CopyTo at offset 0 fills it exactly.
            var array = new T[@fixed.Count];
            CopyTo(in @fixed, array, 0);

            return array;
        }
    }
}
