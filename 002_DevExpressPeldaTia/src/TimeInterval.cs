using System;
namespace DevExpress.PeldaTia {
	#region TimeInterval
	/// <summary>
	/// A span of time given by its start and duration. An all-day interval starts at midnight and
	/// lasts whole days (at least one); the raw values are kept as InnerStart and InnerDuration, so
	/// switching AllDay off restores them. Setting Start keeps the duration; setting End changes it.
	/// </summary>
	public class TimeInterval {
		static readonly TimeSpan OneDay = TimeSpan.FromDays(1);
		DateTime start;
		TimeSpan duration;
		bool allDay;
		public TimeInterval() : this(DateTime.MinValue, TimeSpan.Zero) { }
		public TimeInterval(DateTime start, DateTime end) : this(start, end >= start ? end - start : TimeSpan.Zero) { }
		public TimeInterval(DateTime start, TimeSpan duration) {
			this.start = start;
			this.duration = duration < TimeSpan.Zero ? TimeSpan.Zero : duration;
		}
		public static TimeInterval Empty { get { return new TimeInterval(DateTime.MinValue, TimeSpan.Zero); } }
		/// <summary>The span of the start's day the interval covers (its end may be 24:00, or later for an interval past midnight).</summary>
		public TimeOfDayInterval ToTimeOfDayInterval() {
			return new TimeOfDayInterval(Start.TimeOfDay, End - Start.Date);
		}
		public static bool IsEmpty(TimeInterval interval) {
			return interval == null || (interval.Start == DateTime.MinValue && interval.Duration == TimeSpan.Zero);
		}
		public DateTime InnerStart { get { return start; } }
		public TimeSpan InnerDuration { get { return duration; } }
		public DateTime Start {
			get { return allDay ? start.Date : start; }
			set { start = value; }
		}
		/// <summary>An end before Start moves Start there and leaves a zero duration.</summary>
		public DateTime End {
			get { return Start + Duration; }
			set {
				if (value < Start) {
					start = value;
					duration = TimeSpan.Zero;
				}
				else
					duration = value - start;
			}
		}
		public TimeSpan Duration {
			get {
				if (!allDay)
					return duration;
				DateTime end = (start + duration).Date;
				if (end < start + duration)
					end = end.AddDays(1);
				TimeSpan days = end - start.Date;
				return days < OneDay ? OneDay : days;
			}
			set { duration = value < TimeSpan.Zero ? TimeSpan.Zero : value; }
		}
		public bool AllDay { get { return allDay; } set { allDay = value; } }
		public bool LongerThanADay { get { return Duration >= OneDay; } }
		/// <summary>True when the interval ends no later than the midnight after its start.</summary>
		public bool SameDay { get { return End <= Start.Date.AddDays(1); } }
		public bool Contains(DateTime date) {
			return Start <= date && date < End;
		}
		public bool Contains(TimeInterval interval) {
			return Start <= interval.Start && interval.End <= End;
		}
		public bool IntersectsWith(TimeInterval interval) {
			return Start <= interval.End && interval.Start <= End;
		}
		public bool IntersectsWithExcludingBounds(TimeInterval interval) {
			return Start < interval.End && interval.Start < End;
		}
		/// <summary>
		/// Like IntersectsWithExcludingBounds, but a zero-length interval counts when it lies at or
		/// after the other's start and before its end.
		/// </summary>
		public bool IntersectsWithExcludingBoundsEx(TimeInterval interval) {
			if (interval.Duration == TimeSpan.Zero)
				return Start <= interval.Start && interval.Start < End;
			if (Duration == TimeSpan.Zero)
				return interval.Start <= Start && Start < interval.End;
			return IntersectsWithExcludingBounds(interval);
		}
		/// <summary>The common part, zero-length where they only touch, Empty where they are apart.</summary>
		public TimeInterval Intersect(TimeInterval interval) {
			return Intersect(this, interval);
		}
		public static TimeInterval Intersect(TimeInterval first, TimeInterval second) {
			if (first == null || second == null || !first.IntersectsWith(second))
				return Empty;
			DateTime start = first.Start > second.Start ? first.Start : second.Start;
			DateTime end = first.End < second.End ? first.End : second.End;
			return new TimeInterval(start, end);
		}
		public TimeInterval Clone() {
			return Clone(true);
		}
		/// <summary>With keepAllDay the copy keeps the flag and the raw values; without, it is a plain interval over the same span.</summary>
		public TimeInterval Clone(bool keepAllDay) {
			if (!keepAllDay)
				return new TimeInterval(Start, Duration);
			TimeInterval result = new TimeInterval(start, duration);
			result.allDay = allDay;
			return result;
		}
		public override bool Equals(object obj) {
			TimeInterval interval = obj as TimeInterval;
			return interval != null && interval.Start == Start && interval.Duration == Duration && interval.AllDay == AllDay;
		}
		public override int GetHashCode() {
			return Start.GetHashCode() ^ Duration.GetHashCode();
		}
		public override string ToString() {
			return String.Format("{0} - {1}", Start, End);
		}
	}
	#endregion
}
