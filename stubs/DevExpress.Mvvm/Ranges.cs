// Stand-in for DevExpress.Mvvm (outside assembly, not served): DateTimeRange and TimeSpanRange, plain start/end pairs.
using System;

namespace DevExpress.Mvvm {
    public struct DateTimeRange : IEquatable<DateTimeRange>, IFormattable {
        public static readonly DateTimeRange Empty = new DateTimeRange();
        public DateTimeRange(DateTime start, DateTime end) { Start = start; End = end; }
        public DateTimeRange(DateTime start, TimeSpan duration) : this(start, start + duration) { }
        public DateTime Start { get; }
        public DateTime End { get; }
        public TimeSpan Duration => End - Start;
        public bool IsEmpty => Start == End;
        public bool IsValid => End >= Start;
        /// <summary>
        /// With includeBounds false, a value on either bound is outside.
        /// </summary>
        public bool Contains(DateTime value, bool includeBounds = true) => includeBounds ? value >= Start && value <= End : value > Start && value < End;
        public bool Contains(DateTimeRange range) => range.Start >= Start && range.End <= End;
        /// <summary>
        /// With includeBounds, ranges that only touch count as intersecting.
        /// </summary>
        public bool IntersectsWith(DateTimeRange range, bool includeBounds = false) => includeBounds ? range.Start <= End && range.End >= Start : range.Start < End && range.End > Start;
        public DateTimeRange Enlarge(TimeSpan margin) => new DateTimeRange(Start - margin, End + margin);
        public bool Equals(DateTimeRange other) => Start == other.Start && End == other.End;
        public override bool Equals(object obj) => obj is DateTimeRange other && Equals(other);
        public override int GetHashCode() => Start.GetHashCode() ^ (End.GetHashCode() * 397);
        public static bool operator ==(DateTimeRange a, DateTimeRange b) => a.Equals(b);
        public static bool operator !=(DateTimeRange a, DateTimeRange b) => !a.Equals(b);
        public override string ToString() => ToString(null, null);
        public string ToString(string format, IFormatProvider formatProvider) => Start.ToString(format, formatProvider) + " - " + End.ToString(format, formatProvider);
        /// <summary>
        /// The overlap of the two ranges; Empty when they do not overlap.
        /// </summary>
        public DateTimeRange Intersect(DateTimeRange range) {
            var start = Start > range.Start ? Start : range.Start;
            var end = End < range.End ? End : range.End;
            return end > start ? new DateTimeRange(start, end) : Empty;
        }
    }
    public struct TimeSpanRange : IEquatable<TimeSpanRange>, IFormattable {
        public static readonly TimeSpanRange Empty = new TimeSpanRange();
        public TimeSpanRange(TimeSpan start, TimeSpan end) { Start = start; End = end; }
        public TimeSpan Start { get; }
        public TimeSpan End { get; }
        public TimeSpan Duration => End - Start;
        public bool IsEmpty => Start == End;
        public bool IsValid => End >= Start;
        public bool Equals(TimeSpanRange other) => Start == other.Start && End == other.End;
        public override bool Equals(object obj) => obj is TimeSpanRange other && Equals(other);
        public override int GetHashCode() => Start.GetHashCode() ^ (End.GetHashCode() * 397);
        public static bool operator ==(TimeSpanRange a, TimeSpanRange b) => a.Equals(b);
        public static bool operator !=(TimeSpanRange a, TimeSpanRange b) => !a.Equals(b);
        public override string ToString() => ToString(null, null);
        /// <summary>
        /// Both ends in the given TimeSpan format, joined by a dash: "08:00:00-12:00:00".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => Start.ToString(format, formatProvider) + "-" + End.ToString(format, formatProvider);
        public static bool TryParse(string input, IFormatProvider formatProvider, out TimeSpanRange result) {
            result = Empty;
            var parts = (input ?? string.Empty).Split('-');
            TimeSpan start, end;
            if(parts.Length != 2 || !TimeSpan.TryParse(parts[0].Trim(), formatProvider, out start) || !TimeSpan.TryParse(parts[1].Trim(), formatProvider, out end)) return false;
            result = new TimeSpanRange(start, end);
            return true;
        }
    }
}
