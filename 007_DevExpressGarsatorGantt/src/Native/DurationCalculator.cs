using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// Working-time arithmetic over the workday and working-time rules. For each day the last rule
	/// whose recurrence contains the day decides (the built-in defaults come first, so the user's
	/// rules override them): whether the day is a workday, and which hours of it are working time.
	/// The duration kind says whether non-working hours and non-workdays count as well.
	/// </summary>
	sealed class DurationCalculator {
		/// <summary>
		/// A search that finds no working time within this many days stops at the calendar end.
		/// </summary>
		const int MaxSearchDays = 366 * 100;
		static readonly TimeSpanRange[] WholeDay = { new TimeSpanRange(TimeSpan.Zero, TimeSpanExtensions.OneDay) };
		readonly Func<int, bool> isWorkday;
		readonly Func<int, TimeSpanRange[]> workingTime;
		readonly int minDay = DateTime.MinValue.DaysFloor();
		readonly int maxDay = DateTime.MaxValue.DaysFloor();

		public DurationCalculator(IEnumerable<WorkdayRule> workdayRules, IEnumerable<WorkingTimeRule> workingTimeRules)
			: this(workdayRules.Select(x => new KeyValuePair<RecurrenceBase, bool>(x.CoercedRecurrence(), x.IsWorkday)).ToArray(),
				   workingTimeRules.Select(x => new KeyValuePair<RecurrenceBase, TimeSpanRange[]>(x.CoercedRecurrence(), ToIntervals(x.WorkingTime))).ToArray()) {
		}
		DurationCalculator(KeyValuePair<RecurrenceBase, bool>[] workdayRules, KeyValuePair<RecurrenceBase, TimeSpanRange[]>[] workingTimeRules)
			: this(day => LastMatch(workdayRules, day, true), day => LastMatch(workingTimeRules, day, WholeDay)) {
		}
		/// <summary>
		/// Takes the day rules as functions of the day number (see DateTimeExtensions.DaysFloor).
		/// </summary>
		internal DurationCalculator(Func<int, bool> isWorkday, Func<int, IEnumerable<TimeSpanRange>> workingTime) {
			this.isWorkday = isWorkday;
			this.workingTime = day => ToIntervals(workingTime(day));
		}
		static T LastMatch<T>(KeyValuePair<RecurrenceBase, T>[] rules, int day, T defaultValue) {
			var result = defaultValue;
			foreach(var rule in rules)
				if(rule.Key.ContainsDay(day)) result = rule.Value;
			return result;
		}
		/// <summary>
		/// Merges overlapping ranges through the time line, so each hour counts once.
		/// </summary>
		static TimeSpanRange[] ToIntervals(IEnumerable<TimeSpanRange> workingTime) {
			if(workingTime == null) return new TimeSpanRange[0];
			return workingTime.CalcTimeLine()
				.Scan(new Range<TimeSpan>(TimeSpan.Zero, TimeSpanExtensions.OneDay))
				.Where(x => x.Data)
				.Select(x => new TimeSpanRange(x.Range.Start, x.Range.End))
				.ToArray();
		}
		bool IsWorkday(int day) => isWorkday(day);
		TimeSpanRange[] WorkingTime(int day) => workingTime(day);
		/// <summary>
		/// The parts of the day that count under the kind, as absolute ranges in order.
		/// </summary>
		IEnumerable<DateTimeRange> CountedIntervals(int day, DurationKind kind) {
			var dayStart = day.DaysToDate();
			if((kind & DurationKind.WithHolidays) == 0 && !IsWorkday(day)) yield break;
			var intervals = (kind & DurationKind.WithNonWorkingTime) != 0 ? WholeDay : WorkingTime(day);
			foreach(var interval in intervals) {
				var end = day == maxDay && interval.End == TimeSpanExtensions.OneDay ? DateTime.MaxValue : dayStart + interval.End;
				yield return new DateTimeRange(dayStart + interval.Start, end);
			}
		}
		IEnumerable<DateTimeRange> ForwardIntervals(DateTime from, DurationKind kind) {
			for(int day = from.DaysFloor(), last = Math.Min(maxDay, day + MaxSearchDays); day <= last; day++)
				foreach(var interval in CountedIntervals(day, kind))
					if(interval.End > from) yield return new DateTimeRange(interval.Start.Max(from), interval.End);
		}
		IEnumerable<DateTimeRange> BackwardIntervals(DateTime from, DurationKind kind) {
			for(int day = from.DaysFloor(), last = Math.Max(minDay, day - MaxSearchDays); day >= last; day--)
				foreach(var interval in CountedIntervals(day, kind).Reverse())
					if(interval.Start < from) yield return new DateTimeRange(interval.Start, interval.End.Min(from));
		}
		/// <summary>
		/// The counted time between the two dates; negative when end comes before start.
		/// </summary>
		public TimeSpan Duration(DateTime start, DateTime end, DurationKind kind) {
			if(end < start) return -Duration(end, start, kind);
			if(kind == DurationKind.WithHolidaysAndNonworkingTime) return end - start;
			var result = TimeSpan.Zero;
			for(int day = start.DaysFloor(), last = end.DaysFloor(); day <= last; day++)
				foreach(var interval in CountedIntervals(day, kind)) {
					var s = interval.Start.Max(start);
					var e = interval.End.Min(end);
					if(e > s) result += e - s;
				}
			return result;
		}
		/// <summary>
		/// Moves from the date by the counted duration, forward for a positive one and backward for
		/// a negative one. A result on the edge between two working periods goes to the start of
		/// the next one when shifting forward and to the end of the previous one when shifting
		/// backward. A zero duration only snaps the date to working time, and only when asked.
		/// </summary>
		public DateTime AddDuration(DateTime dateTime, TimeSpan duration, TimeDirection shiftingDirection, bool shiftIfDurationIsZero, DurationKind kind) {
			if(duration == TimeSpan.Zero)
				return shiftIfDurationIsZero ? SkipNonworkingTime(dateTime, shiftingDirection, kind) : dateTime;
			if(kind == DurationKind.WithHolidaysAndNonworkingTime) return dateTime.AddSafe(duration);
			var remaining = duration.Abs();
			bool forward = duration > TimeSpan.Zero;
			DateTime? result = null;
			foreach(var interval in forward ? ForwardIntervals(dateTime, kind) : BackwardIntervals(dateTime, kind)) {
				if(result != null) {
					// The target lies on an edge. When the next period follows without a gap there is
					// nothing to jump; otherwise the shift decides the side.
					if(forward ? interval.Start == result.Value : interval.End == result.Value) return result.Value;
					return (forward == (shiftingDirection == TimeDirection.Forward)) ? (forward ? interval.Start : interval.End) : result.Value;
				}
				var length = interval.End - interval.Start;
				if(remaining < length) return forward ? interval.Start + remaining : interval.End - remaining;
				remaining -= length;
				if(remaining == TimeSpan.Zero) result = forward ? interval.End : interval.Start;
			}
			return result ?? (forward ? DateTime.MaxValue : DateTime.MinValue);
		}
		/// <summary>
		/// Greedy moves go past an edge in the direction of the move; others stop before it.
		/// </summary>
		public DateTime AddDuration(DateTime dateTime, TimeSpan duration, bool isGreedy, DurationKind kind) {
			var direction = (duration >= TimeSpan.Zero) == isGreedy ? TimeDirection.Forward : TimeDirection.Backward;
			return AddDuration(dateTime, duration, direction, false, kind);
		}
		/// <summary>
		/// A date inside counted time stays; otherwise it moves to the start of the next period
		/// (forward) or the end of the previous one (backward).
		/// </summary>
		public DateTime SkipNonworkingTime(DateTime dateTime, TimeDirection direction, DurationKind kind) {
			if(direction == TimeDirection.Forward) {
				var next = ForwardIntervals(dateTime, kind).Cast<DateTimeRange?>().FirstOrDefault();
				return next?.Start ?? DateTime.MaxValue;
			}
			var previous = BackwardIntervals(dateTime, kind).Cast<DateTimeRange?>().FirstOrDefault();
			return previous?.End ?? DateTime.MinValue;
		}
		public DateTime RoundDateTimeToWorkingTime(DateTime dateTime, TimeDirection shiftingDirectionIfDurationIsZero, DurationKind kind, DateTimeRange limits) {
			return SkipNonworkingTime(dateTime, shiftingDirectionIfDurationIsZero, kind).Max(limits.Start).Min(limits.End);
		}
		/// <summary>
		/// The parts of the range that do not count under the kind, in order.
		/// </summary>
		public IEnumerable<DateTimeRange> NonworkingTimeIntervals(DateTimeRange range, TimeIntervalKind kind) {
			var durationKind = (DurationKind)kind;
			if(durationKind == DurationKind.WithHolidaysAndNonworkingTime || range.End <= range.Start) yield break;
			var gapStart = range.Start;
			for(int day = range.Start.DaysFloor(), last = range.End.DaysFloor(); day <= last; day++)
				foreach(var interval in CountedIntervals(day, durationKind)) {
					if(interval.End <= range.Start || interval.Start >= range.End) continue;
					if(interval.Start > gapStart) yield return new DateTimeRange(gapStart, interval.Start);
					gapStart = gapStart.Max(interval.End);
				}
			if(gapStart < range.End) yield return new DateTimeRange(gapStart, range.End);
		}
	}
}
