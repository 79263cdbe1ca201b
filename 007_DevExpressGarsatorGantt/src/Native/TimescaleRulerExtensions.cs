/*
 * Works out the date span of a single timescale tick for a unit and count, the tick that follows
 * it, its label and whether it fits on screen. Month-based units align to multiples of months
 * counted from year 0, and weeks align by the current culture's week rules. Days and smaller units
 * align through the view's duration calculator and are cut at the next year start. The static
 * constructor builds three tables keyed by duration per pixel, and GetDefaultTimescales picks
 * ruler sets from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Garsator.Gantt.Localization;
using DevExpress.Mvvm;
namespace DevExpress.Garsator.Gantt.Native {
	static class TimescaleRulerExtensions {
		/// <summary>
		/// Static field initializers run before the static constructor body, so these providers
		/// already exist when the tables below reference them.
		/// </summary>
		static readonly IFormatProvider QuarterFormattProvider = DelegateFormatProvider.Create(FormattQuarterScale);
		static readonly IFormatProvider HalfYearFormatProvider = DelegateFormatProvider.Create(FormatHalfYearScale);
		static readonly IFormatProvider HalfYearWithYearFormatProvider = DelegateFormatProvider.Create(FormatHalfYearWithYearScale);
		/// <summary>
		/// Day-level ruler sets; when Peek returns null here, GetDefaultTimescales falls through to
		/// one of the two time-level maps.
		/// </summary>
		static readonly DataLine<TimeSpan, IList<TimescaleRuler>> DayTimescalesMap;
		static readonly DataLine<TimeSpan, IList<TimescaleRuler>> TimeTimescalesMap;
		/// <summary>
		/// Chosen when nonworking time is collapsed; for the same key it uses finer hour steps than
		/// TimeTimescalesMap, for example 4 hours instead of 12 at 20 minutes.
		/// </summary>
		static readonly DataLine<TimeSpan, IList<TimescaleRuler>> WorkingTimeTimescalesMap;
		public static DateTimeRange GetTimeRange(this GanttView view, TimescaleRuler timeScale, DateTime startDate) {
			return GetTimeRange(view, timeScale.Unit, timeScale.Count, startDate);
		}
		/// <summary>
		/// Any unit not matched below throws an ArgumentException carrying the unit name.
		/// </summary>
		public static DateTimeRange GetTimeRange(this GanttView view, TimescaleUnit unit, int count, DateTime dateTime) {
			switch (unit) {
				// Year, half-year and quarter become month multiples; for example, 2 years gives
				// 24-month ticks.
				case TimescaleUnit.Year: return GetTimeRangeForMonthBasedUnit(count * 12, dateTime);
				case TimescaleUnit.HalfYear: return GetTimeRangeForMonthBasedUnit(count * 6, dateTime);
				case TimescaleUnit.Quarter: return GetTimeRangeForMonthBasedUnit(count * 3, dateTime);
				case TimescaleUnit.Month: return GetTimeRangeForMonthBasedUnit(count, dateTime);
				case TimescaleUnit.Week: return GetTimeRangeForWeekBasedUnit(count, dateTime);
				case TimescaleUnit.Day: return GetTimeRangeForWorkdayBasedUnit(view, count, dateTime);
				case TimescaleUnit.Hour: return GetTimeRangeForUnitLessThanDay(view, TimeSpan.TicksPerHour, count, dateTime);
				case TimescaleUnit.Minute: return GetTimeRangeForUnitLessThanDay(view, TimeSpan.TicksPerMinute, count, dateTime);
				case TimescaleUnit.Second: return GetTimeRangeForUnitLessThanDay(view, TimeSpan.TicksPerSecond, count, dateTime);
				case TimescaleUnit.Millisecond: return GetTimeRangeForUnitLessThanDay(view, TimeSpan.TicksPerMillisecond, count, dateTime);
			}
			throw new ArgumentException(unit.ToString());
		}
		static DateTimeRange GetTimeRangeForMonthBasedUnit(int count, DateTime dateTime) {
			// Example: 2024-05-10 with count 3 gives months 24292 and remainder 1, so startMonths
			// is 24291, year 2024, month 4, and the tick runs from April 1 to July 1.
			int months = dateTime.Year * 12 + dateTime.Month - 1;
			int startMonths = months - months % count;
			int startYear = startMonths / 12;
			int startMonth = startMonths % 12 + 1;
			// Alignment can land in year 0, which DateTime cannot hold. Example: 0001-05 with
			// count 24 gives startMonths 0. The count then drops by the 12 months of year 0 to 12,
			// so the tick runs from 0001-01-01 to 0002-01-01.
			if (startYear == 0) {
				count = Math.Max(1, count - (13 - startMonth));
				startYear = 1;
				startMonth = 1;
			}
			var start = new DateTime(startYear, startMonth, 1);
			return new DateTimeRange(start, start.AddMonthsSafe(count));
		}
		static DateTimeRange GetTimeRangeForWeekBasedUnit(int count, DateTime dateTime) {
			var info = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
			int yearStart, dayOfYear;
			// The week grid depends on the current culture's FirstDayOfWeek and CalendarWeekRule,
			// so tick starts can shift between cultures.
			dateTime.DateToWeekRoundedYearStartAndDayOfYear(info.FirstDayOfWeek, info.CalendarWeekRule, out yearStart, out dayOfYear);
			int days = 7 * count;
			int daysCurrent = dayOfYear - 1;
			// Aligns down to a multiple of 7*count days counted from yearStart. Example: count 2
			// and dayOfYear 20 give daysCurrent 19 and 19 % 14 = 5, so the tick starts at
			// yearStart + 14.
			int daysStart = yearStart + daysCurrent - (daysCurrent % days);
			// A negative start is moved to day 0 and the tick shortened by the same amount; for
			// example, -3 with 7 days gives a 4-day tick.
			if (daysStart < 0) {
				days += daysStart;
				daysStart = 0;
			}
			var start = daysStart.DaysToDate();
			return new DateTimeRange(start, start.AddDaysSafe(days));
		}
		static DateTimeRange GetTimeRangeForWorkdayBasedUnit(GanttView view, int count, DateTime dateTime) {
			DateTime yearEnd;
			var start = GetDaysPeriodStart(view, count, dateTime, out yearEnd);
			// Adds count days through the view's duration calculator, with WithNonWorkingTime
			// OR-ed into the controller's kind. The end is cut at the next January 1, so a tick
			// never crosses a year boundary.
			var end = GanttViewDurationCalculatorActions.AddDuration(view, start, count.DaysToTimeSpan(), true, view.TimescaleController.DurationKind | DurationKind.WithNonWorkingTime);
			return new DateTimeRange(start, end.Min(yearEnd));
		}
		static DateTime GetDaysPeriodStart(GanttView view, int count, DateTime dateTime, out DateTime yearEnd) {
			DurationKind durationKind = view.TimescaleController.DurationKind | DurationKind.WithNonWorkingTime;
			DateTime date = dateTime.Date;
			DateTime startOfYear = new DateTime(date.Year, 1, 1);
			// Days are measured from January 1 of the date's year and floored, so the alignment
			// restarts every year. Example: count 5 and 12 days give periodStartDay 10, which is
			// then converted back to a date.
			int days = GanttViewDurationCalculatorActions.Duration(view, startOfYear, date, durationKind).Ticks.TicksToDaysFloor();
			int periodStartDay = days - (days % count);
			DateTime periodStart = GanttViewDurationCalculatorActions.AddDuration(view, startOfYear, periodStartDay.DaysToTimeSpan(), true, durationKind);
			yearEnd = startOfYear.AddYearsSafe(1);
			return periodStart;
		}
		static DateTimeRange GetTimeRangeForUnitLessThanDay(GanttView view, long ticksPerUnit, int count, DateTime dateTime) {
			// A day is 24 hours when the controller's kind includes nonworking time; otherwise it
			// is the view's workday duration.
			TimeSpan dayDuration = view.TimescaleController.DurationKind.HasFlag(DurationKind.WithNonWorkingTime) ? TimeSpanExtensions.OneDay : view.ActualWorkdayDurationCache;
			// The LCM is the length after which the unit grid lines up with day starts again.
			// Example: 5 hours on 24-hour days gives 120 hours, so 5 days; 3 hours on an 8-hour
			// workday gives 24 hours, so 3 days.
			var lcm = MathHelper.Lcm(count * ticksPerUnit, dayDuration.Ticks);
			int daysCount = (int)(lcm / dayDuration.Ticks);
			DateTime dayBoundary;
			var dayStart = GetDaysPeriodStart(view, daysCount, dateTime, out dayBoundary);
			// Time is the whole number of units from the period start to the date; for example, 57
			// hours with count 5 leaves timeLeft at 55.
			var time = GanttViewDurationCalculatorActions.Duration(view, dayStart, dateTime, null).Ticks / ticksPerUnit;
			var timeLeft = (time - (time % count));
			var start = GanttViewDurationCalculatorActions.AddDuration(view, dayStart, new TimeSpan(timeLeft * ticksPerUnit), true);
			var end = GanttViewDurationCalculatorActions.AddDuration(view, start, new TimeSpan(count * ticksPerUnit), true);
			// dayBoundary is the next January 1 returned by GetDaysPeriodStart, so sub-day ticks
			// are cut at the year end as well.
			return new DateTimeRange(start, end.Min(dayBoundary));
		}
		public static DateTimeRange GetNextTimeRange(this GanttView view, TimescaleRuler scale, DateTimeRange dateRange) {
			return GetNextTimeRange(view, scale.Unit, scale.Count, dateRange);
		}
		public static DateTimeRange GetNextTimeRange(this GanttView view, TimescaleUnit scaleUnit, int count, DateTimeRange dateRange) {
			// A range ending at MaxValue yields an empty range at MaxValue instead of computing a
			// tick beyond it.
			if(dateRange.End == DateTime.MaxValue)
				return new DateTimeRange(DateTime.MaxValue, DateTime.MaxValue);
			// The next tick is the one GetTimeRange aligns around the current end, so ticks chain
			// end to start.
			return GetTimeRange(view, scaleUnit, count, dateRange.End);
		}
		/// <summary>
		/// Week shares the day format. HalfYear and any other unit fall to default and get null.
		/// </summary>
		internal static GanttControlStringId? GetDefaultDisplayFormat(this TimescaleUnit scaleUnit) {
			switch(scaleUnit) {
				case TimescaleUnit.Year: return GanttControlStringId.TimescaleYearFormat;
				case TimescaleUnit.Quarter: return GanttControlStringId.TimescaleQuarterFormat;
				case TimescaleUnit.Month: return GanttControlStringId.TimescaleMonthShortFormat;
				case TimescaleUnit.Week:
				case TimescaleUnit.Day: return GanttControlStringId.TimescaleDayFormat;
				case TimescaleUnit.Hour: return GanttControlStringId.TimescaleHourShortFormat;
				case TimescaleUnit.Minute: return GanttControlStringId.TimescaleMinuteFormat;
				case TimescaleUnit.Second: return GanttControlStringId.TimescaleSecondFormat;
				case TimescaleUnit.Millisecond: return GanttControlStringId.TimescaleMillisecondFormat;
				default: return null;
			}
		}
		internal static string GetDisplayText(this TimescaleRuler timeScale, DateTimeRange timeRange) {
			// An ArgumentOutOfRangeException thrown while formatting gives an empty label instead
			// of propagating.
			try {
				// With a provider, the whole range is formatted, which is what the quarter and
				// half-year formatters cast their value to. Without one, only Start is formatted
				// with DisplayFormat.
				if(timeScale.FormatProvider != null)
					return timeRange.ToString(timeScale.DisplayFormat, timeScale.FormatProvider);
				return timeRange.Start.ToString(timeScale.DisplayFormat);
			}
			catch(ArgumentOutOfRangeException) {
				return string.Empty;
			}
		}
		internal static bool GetIsVisible(this TimescaleRuler timeScale, GanttView view) {
			// Takes the tick at the first visible date, converts it to screen offsets and shows
			// the ruler only when that pixel width lies within MinWidth and MaxWidth, both ends
			// inclusive.
			DateTimeRange range = GetTimeRange(view, timeScale, GanttViewDurationCalculatorActions.AddDuration(view, view.FirstVisibleDate, TimeSpan.Zero, TimeDirection.Forward, true, null));
			var pixelRange = GanttViewDurationCalculatorActions.DateTimeRangeToScreenOffsets(view, range, null);
			double pixelWidth = Range.Delta(pixelRange);
			return timeScale.MinWidth <= pixelWidth && pixelWidth <= timeScale.MaxWidth;
		}
		/// <summary>
		/// Above one hour per pixel, a Visible nonworking-day setting becomes Hidden. A hit in the
		/// day map forces nonworking time to Collapsed. Otherwise the time map is chosen by the
		/// nonworking-time visibility passed in.
		/// </summary>
		public static IEnumerable<TimescaleRuler> GetDefaultTimescales(TimeSpan durationPerPixel, int count, ref Visibility nonworkingDayVisibility, ref Visibility nonworkingTimeVisibility) {
			if(nonworkingDayVisibility == Visibility.Visible && durationPerPixel > TimeSpan.FromHours(1.0)) {
				nonworkingDayVisibility = Visibility.Hidden;
			}
			var list = DayTimescalesMap.Peek(durationPerPixel);
			if(list != null) {
				nonworkingTimeVisibility = Visibility.Collapsed;
			}
			else {
				var dataLine = nonworkingTimeVisibility == Visibility.Collapsed ? WorkingTimeTimescalesMap : TimeTimescalesMap;
				list = dataLine.Peek(durationPerPixel);
			}
			// Keeps the last count rulers of the list: count 2 of 3 skips 1, and a count larger
			// than the list returns all of them.
			return list.Skip(Math.Max(0, list.Count - count));
		}
		/// <summary>
		/// The value must be a DateTimeRange, or the cast throws. The localized pattern gets the
		/// part index of Start as {0} and its year as {1}.
		/// </summary>
		static string FormatYearPart(object value, GanttControlStringId patternStringId, Func<DateTime, int> getPartIndex) {
			DateTimeRange range = (DateTimeRange)value;
			string format = GanttControlLocalizer.Active.GetLocalizedString(patternStringId);
			return string.Format(format, getPartIndex(range.Start), range.Start.Year);
		}
		static string FormattQuarterScale(string format, object value, IFormatProvider provider) {
			// The format string and provider are ignored; only the localized pattern is used.
			return FormatYearPart(value, GanttControlStringId.TimescaleQuarterNumberPattern, x => x.GetQuarterNumberInYear());
		}
		static string FormattQuarterWithYearScale(string format, object value, IFormatProvider provider) {
			return FormatYearPart(value, GanttControlStringId.TimescaleQuarterNumberLongPattern, x => x.GetQuarterNumberInYear());
		}
		static string FormatHalfYearScale(string format, object value, IFormatProvider provider) {
			return FormatYearPart(value, GanttControlStringId.TimescaleHalfYearNumberPattern, x => x.GetHalfYearNumberInYear());
		}
		static string FormatHalfYearWithYearScale(string format, object value, IFormatProvider provider) {
			return FormatYearPart(value, GanttControlStringId.TimescaleHalfYearNumberLongPattern, x => x.GetHalfYearNumberInYear());
		}
		/// <summary>
		/// SortedDictionary orders entries by key whatever the order of adding, and Add throws on a
		/// repeated key. Each list runs from coarse to fine, so the Skip in GetDefaultTimescales
		/// keeps the finest rulers.
		/// </summary>
		static TimescaleRulerExtensions() {
			var series = new SortedDictionary<TimeSpan, IList<TimescaleRuler>>();
			series.Add(TimeSpan.MaxValue, new[] {
				new TimescaleRuler(TimescaleUnit.Year, 50, 30, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Year, 20, 30, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Year, 5, 30, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromDays(7), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 30, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Year, 10, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromDays(5), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 10, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.HalfYear, 1, 1, double.PositiveInfinity, HalfYearFormatProvider),
			});
			series.Add(TimeSpan.FromDays(2), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 5, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Quarter, 1, 1, double.PositiveInfinity, QuarterFormattProvider),
			});
			series.Add(TimeSpan.FromHours(36.0), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.HalfYear, 1, 1, double.PositiveInfinity, HalfYearWithYearFormatProvider),
				new TimescaleRuler(TimescaleUnit.Month, 2, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromDays(1), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.HalfYear, 1, 1, double.PositiveInfinity, HalfYearWithYearFormatProvider),
				new TimescaleRuler(TimescaleUnit.Month, 1, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromHours(12.0), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Quarter, 1, 1, double.PositiveInfinity, DelegateFormatProvider.Create(FormattQuarterWithYearScale)),
				new TimescaleRuler(TimescaleUnit.Month, 1, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromHours(5.0), new[] {
				new TimescaleRuler(TimescaleUnit.Year, 1, 1, double.PositiveInfinity),
				new TimescaleRuler(TimescaleUnit.Month, GanttControlStringId.TimescaleMonthFormat),
				new TimescaleRuler(TimescaleUnit.Week, 1, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromHours(4.0), new[] {
				new TimescaleRuler(TimescaleUnit.Quarter, 1, 1, double.PositiveInfinity, DelegateFormatProvider.Create(FormattQuarterWithYearScale)),
				new TimescaleRuler(TimescaleUnit.Month, GanttControlStringId.TimescaleMonthLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, 5, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromHours(3.0), new[] {
				new TimescaleRuler(TimescaleUnit.Quarter, 1, 1, double.PositiveInfinity, DelegateFormatProvider.Create(FormattQuarterWithYearScale)),
				new TimescaleRuler(TimescaleUnit.Month, GanttControlStringId.TimescaleMonthLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, 3, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(50), new[] {
				new TimescaleRuler(TimescaleUnit.Month, GanttControlStringId.TimescaleMonthLongFormat),
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleWeekDayFormat),
			});
			// The null list at this key is the value that makes GetDefaultTimescales switch to the
			// time-level maps.
			series.Add(TimeSpan.FromMinutes(20), null);
			DayTimescalesMap = new DataLine<TimeSpan, IList<TimescaleRuler>>(series);
			// A new dictionary is created rather than cleared, so the one already given to the
			// earlier DataLine stays untouched; the same holds at the next switch.
			series = new SortedDictionary<TimeSpan, IList<TimescaleRuler>>();
			series.Add(TimeSpan.FromMinutes(20), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 12 ,1 , double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(10), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 6 ,1 , double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(5), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 2 ,1 , double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(2), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 1 ,1 , double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(1), new[] {
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, GanttControlStringId.TimescaleHourFormat),
				new TimescaleRuler(TimescaleUnit.Minute, 30 ,1 , double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromSeconds(30), new[] {
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, GanttControlStringId.TimescaleHourLongFormat),
				new TimescaleRuler(TimescaleUnit.Minute, 15 ,1 , double.PositiveInfinity),
			});
			TimeTimescalesMap = new DataLine<TimeSpan, IList<TimescaleRuler>>(series);
			series = new SortedDictionary<TimeSpan, IList<TimescaleRuler>>();
			series.Add(TimeSpan.FromMinutes(20), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 4, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(15), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 2, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(6), new[] {
				new TimescaleRuler(TimescaleUnit.Week, GanttControlStringId.TimescaleWeekLongFormat),
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, 1, 1, double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromMinutes(3), new[] {
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, GanttControlStringId.TimescaleHourFormat),
				new TimescaleRuler(TimescaleUnit.Minute, 30 ,1 , double.PositiveInfinity),
			});
			series.Add(TimeSpan.FromSeconds(90), new[] {
				new TimescaleRuler(TimescaleUnit.Day, GanttControlStringId.TimescaleDayLongFormat),
				new TimescaleRuler(TimescaleUnit.Hour, GanttControlStringId.TimescaleHourLongFormat),
				new TimescaleRuler(TimescaleUnit.Minute, 15 ,1 , double.PositiveInfinity),
			});
			WorkingTimeTimescalesMap = new DataLine<TimeSpan, IList<TimescaleRuler>>(series);
		}
	}
}
