// Stand-in for DevExpress.Mvvm (outside assembly, not served): DateTimeRange and TimeSpanRange, plain start/end pairs.
using System;

namespace DevExpress.Mvvm {
    public struct DateTimeRange : IEquatable<DateTimeRange> {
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
        public DateTimeRange Enlarge(TimeSpan margin) => new DateTimeRange(Start - margin, End + margin);
        public bool Equals(DateTimeRange other) => Start == other.Start && End == other.End;
        public override bool Equals(object obj) => obj is DateTimeRange other && Equals(other);
        public override int GetHashCode() => Start.GetHashCode() ^ (End.GetHashCode() * 397);
        public static bool operator ==(DateTimeRange a, DateTimeRange b) => a.Equals(b);
        public static bool operator !=(DateTimeRange a, DateTimeRange b) => !a.Equals(b);
        public override string ToString() => Start + " - " + End;
    }
    public struct TimeSpanRange : IEquatable<TimeSpanRange> {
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
        public override string ToString() => Start + " - " + End;
    }
}
