/*
 * Expands a time region into concrete time intervals. A plain region gives its single start–end
 * interval, and a recurring one gives its occurrences within a requested interval, minus exception
 * dates. The second overload can also cut each interval into pieces by day of week.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Utils.Extensions;
	using DevExpress.PeldaTia.Native;

	static class TimeRegionIntervalsCalculator {
		/// <summary>
		/// Recurring regions read the client time zone from tze. The occurrence search stops at the
		/// earlier of the interval end and the sequence end. A non-recurring region is returned
		/// whatever the interval, so callers must filter it themselves.
		/// </summary>
		public static IEnumerable<TimeInterval> Calculate(TimeRegion region, TimeInterval interval, TimeZoneHelper tze) {
			TimeSpan duration = region.End - region.Start;
			if (region.Recurrence != null) {
				OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(region.Recurrence, tze.ClientTimeZone);
				TimeInterval sequenceInterval = calculator.CalcSequenceInterval(region.Recurrence, duration);
				if (!interval.IntersectsWith(sequenceInterval))
					return new List<TimeInterval>();
				TimeInterval resIntrv = new TimeInterval(interval.Start, DateTimeHelper.Min(interval.End, sequenceInterval.End));
				return calculator.CalcOccurrences(resIntrv, region.Recurrence, duration).Except(region.ExceptionDates).Select(x => new TimeInterval(x, duration));
			} else
				return new TimeInterval(region.Start, region.End).Yield();
		}
		public static List<TimeInterval> Calculate(TimeRegion region, TimeInterval interval, TimeZoneHelper tze, bool splitOnSunday) {
			IEnumerable<TimeInterval> calc = Calculate(region, interval, tze);

			if (!splitOnSunday) {
				return calc.ToList();
			}

			var result = new List<TimeInterval>();
			foreach (TimeInterval item in calc) {
				var begin = item.Start;
				while (begin < item.End) {
					var beginDayOfWeek = begin.DayOfWeek;
					// A piece runs up to 6 minus the day-of-week number in days, but Friday,
					// Saturday and Sunday starts get one-day pieces. Example: ten days from Monday
					// 00:00 give Monday to Saturday (5 days), Saturday, Sunday, then Monday to
					// Thursday (3 days).
					var span = DateTimeHelper.Min(item.End - begin, TimeSpan.FromDays(6 - (int)beginDayOfWeek));
					if (begin.DayOfWeek == DayOfWeek.Sunday || begin.DayOfWeek == DayOfWeek.Saturday || begin.DayOfWeek == DayOfWeek.Friday)
						span = DateTimeHelper.Min(item.End - begin, TimeSpan.FromDays(1));
					result.Add(new TimeInterval(begin, span));
					begin += span;
				}
			}
			return result;
		}
	}
}
