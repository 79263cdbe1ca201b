using System;
namespace DevExpress.PeldaTia.Native {
	/// <summary>
	/// A time span as a dictionary or set key: two wrappers are equal when their spans start and
	/// end at the same moments. The bounds are taken when the wrapper is made, so a later change
	/// to the wrapped interval does not move the key.
	/// </summary>
	public sealed class TimeIntervalWrapper : IEquatable<TimeIntervalWrapper> {
		readonly TimeInterval interval;
		readonly DateTime start;
		readonly DateTime end;
		public TimeIntervalWrapper(TimeInterval interval) {
			this.interval = interval;
			this.start = interval.Start;
			this.end = interval.End;
		}
		public TimeInterval Interval { get { return interval; } }
		public DateTime Start { get { return start; } }
		public DateTime End { get { return end; } }
		public bool Equals(TimeIntervalWrapper other) {
			if(ReferenceEquals(other, null))
				return false;
			return start == other.start && end == other.end;
		}
		public override bool Equals(object obj) {
			return Equals(obj as TimeIntervalWrapper);
		}
		public override int GetHashCode() {
			return start.GetHashCode() ^ (end.GetHashCode() * 397);
		}
		public override string ToString() {
			return interval.ToString();
		}
	}
}
