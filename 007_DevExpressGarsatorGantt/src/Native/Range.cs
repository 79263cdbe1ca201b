/*
 * A plain start/end pair for value types, with extension methods that validate, intersect, unite,
 * measure, shift and clamp ranges of specific element types. None of them normalizes a range, so
 * IsValid must be checked wherever an inverted range matters.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
namespace DevExpress.Garsator.Gantt.Native {
    struct Range<TValue> where TValue : struct {
        public TValue Start;
        public TValue End;
        public Range(TValue start, TValue end) {
            Start = start;
            End = end;
        }
        public override string ToString() => "[" + Start.ToString() + ", " + End.ToString() + ")";
    }
    static class Range {
        public static Range<TValue> Create<TValue>(TValue start, TValue end) where TValue : struct => new Range<TValue>(start, end);
        /// <summary>
        /// An empty range, with End equal to Start, still counts as valid.
        /// </summary>
        public static bool IsValid(this Range<long> range) => range.End >= range.Start;
        public static bool IsValid(this Range<int> range) => range.End >= range.Start;
        public static bool IsValid(this Range<DateTime> range) => range.End >= range.Start;
        public static bool IsValid(this Range<TimeSpan> range) => range.End >= range.Start;
        /// <summary>
        /// Disjoint inputs give an inverted result: [0, 5] and [7, 9] intersect to [7, 5], which
        /// IsValid rejects.
        /// </summary>
        public static Range<long> Intersect(this Range<long> a, Range<long> b) => new Range<long>(Math.Max(a.Start, b.Start), Math.Min(a.End, b.End));
        public static Range<int> Intersect(this Range<int> a, Range<int> b) => new Range<int>(Math.Max(a.Start, b.Start), Math.Min(a.End, b.End));
        public static Range<DateTime> Union(this Range<DateTime> x, Range<DateTime> y) => new Range<DateTime>(x.Start.Min(y.Start), x.End.Max(y.End));
        /// <summary>
        /// A missing Option bound leaves the matching bound of a unchanged, and a present one
        /// widens it.
        /// </summary>
        public static Range<DateTime> Union(this Range<DateTime> a, Range<Option<DateTime>> b) => new Range<DateTime>(b.Start.Match(x => a.Start.Min(x), () => a.Start), b.End.Match(x => a.End.Max(x), () => a.End));
        public static double Delta(this Range<double> range) => range.End - range.Start;
        /// <summary>
        /// Never below 1, so a zero or inverted span yields 1, for example [3, 3] gives 1.
        /// </summary>
        public static double NonZeroDelta(this Range<double> range) => Math.Max(1, range.End - range.Start);
        public static long Delta(this Range<long> range) => range.End - range.Start;
        public static int Delta(this Range<int> range) => range.End - range.Start;
        public static Range<double> Inflate(this Range<double> range, double value) => new Range<double>(range.Start - value, range.End + value);
        public static Range<double> Offset(this Range<double> range, double value) => new Range<double>(range.Start + value, range.End + value);
        /// <summary>
        /// Clamps value into [Start, End]. With an inverted range the result is always End.
        /// </summary>
        public static double Limit(this Range<double> range, double value) => Math.Min(range.End, Math.Max(value, range.Start));
        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        public static bool Contains(this Range<double> range, double value) => value >= range.Start && value <= range.End;
        public static TimeSpan Delta(this Range<TimeSpan> range) => range.End - range.Start;
        public static TimeSpan Duration(this Range<DateTime> range) => range.End - range.Start;
        /// <summary>
        /// Copies the bounds of the library range types into the local struct.
        /// </summary>
        public static Range<DateTime> ToRange(this DateTimeRange range) => new Range<DateTime>(range.Start, range.End);
        public static Range<TimeSpan> ToRange(this TimeSpanRange range) => new Range<TimeSpan>(range.Start, range.End);
    }
}
