/*
 * Helpers that clamp DateTime values and date arithmetic to the representable range, convert
 * between dates and whole-day or month counts, and map weekdays to a Monday-first index (Monday 0
 * through Sunday 6) and to DaysOfWeek flags. The nullable Min/Max overloads treat a null bound as
 * "no bound". The day-count conversions go through TimeSpanExtensions, counting ticks from
 * DateTime.MinValue, so DaysFloor and DaysToDate are inverses for midnight values. The
 * week-rounded year helpers build on those day counts to place a date inside a week-based year.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Mvvm;

namespace DevExpress.Garsator.Gantt.Native {
	static class DateTimeExtensions {
		public static DateTime Min(this DateTime date, DateTime compareTo) {
			return date >= compareTo ? compareTo : date;
		}
		public static DateTime Min(this DateTime date, DateTime? compareTo) {
			return compareTo.HasValue ? (date >= compareTo.Value ? compareTo.Value : date) : date;
		}
		/// <summary>
		/// A null date stays null even when compareTo has a value, and a null compareTo returns
		/// date unchanged.
		/// </summary>
		public static DateTime? Min(this DateTime? date, DateTime? compareTo) {
			return compareTo.HasValue ?
				date.HasValue ? (DateTime?)(date.Value >= compareTo.Value ? compareTo.Value : date.Value) : null
				: date;
		}
		public static DateTime Max(this DateTime date, DateTime compareTo) {
			return date <= compareTo ? compareTo : date;
		}
		public static DateTime Max(this DateTime date, DateTime? compareTo) {
			return compareTo.HasValue ? (date <= compareTo.Value ? compareTo.Value : date) : date;
		}
		public static DateTime? Max(this DateTime? date, DateTime? compareTo) {
			return compareTo.HasValue ?
				date.HasValue ? (DateTime?)(date.Value <= compareTo.Value ? compareTo.Value : date.Value) : null
				: date;
		}
		/// <summary>
		/// Clamps into the current culture calendar's supported range, which can be narrower than
		/// DateTime.MinValue to DateTime.MaxValue.
		/// </summary>
		public static DateTime Correct(this DateTime date) {
			var calendar = CultureInfo.CurrentCulture.DateTimeFormat.Calendar;
			return date.Min(calendar.MaxSupportedDateTime).Max(calendar.MinSupportedDateTime);
		}
		public static DateTimeRange Correct(this DateTimeRange range) {
			return new DateTimeRange(range.Start.Correct(), range.End.Correct());
		}
		public static DateTime MaxSupportedDate { get { return CultureInfo.CurrentCulture.DateTimeFormat.Calendar.MaxSupportedDateTime; } }
		public static DateTime MinSupportedDate { get { return CultureInfo.CurrentCulture.DateTimeFormat.Calendar.MinSupportedDateTime; } }
		/// <summary>
		/// Clamps the offset to [MinValue - date, MaxValue - date] so the sum cannot leave the
		/// DateTime range. For example, with date one day before MaxValue and value of three days,
		/// the offset becomes one day and the result is MaxValue.
		/// </summary>
		public static DateTime AddSafe(this DateTime date, TimeSpan value) {
			return date + TimeSpanExtensions.Max(TimeSpanExtensions.Min(value, DateTime.MaxValue - date), DateTime.MinValue - date);
		}
		/// <summary>
		/// Months 1–6 give 1 and 7–12 give 2. For July, (7 - 1) / 6 + 1 = 2.
		/// </summary>
		public static int GetHalfYearNumberInYear(this DateTime dateTime) {
			return (dateTime.Month - 1) / 6 + 1;
		}
		public static int GetQuarterNumberInYear(this DateTime dateTime) {
			return (dateTime.Month - 1) / 3 + 1;
		}
		/// <summary>
		/// Orders the two dates, so the range is valid whichever argument is earlier.
		/// </summary>
		public static DateTimeRange MakeValidRange(this DateTime current, DateTime dateTime) {
			return new DateTimeRange(current.Min(dateTime), current.Max(dateTime));
		}
		/// <summary>
		/// The limit is the latest (or, for negative years, earliest) date that can still be
		/// shifted. Past it, the method returns false and leaves dateTime untouched. With years =
		/// 1, any date in 9999 is past MaxValue.AddYears(-1), so it fails.
		/// </summary>
		public static bool TryAddYears(ref DateTime dateTime, int years) {
			var limitedDate = years >= 0 ? DateTime.MaxValue.AddYears(-years) : DateTime.MinValue.AddYears(-years);
			if(years >= 0 ? limitedDate < dateTime : limitedDate > dateTime) return false;
			dateTime = dateTime.AddYears(years);
			return true;
		}
		/// <summary>
		/// Clamps the date to the shiftable limit before adding, so the result saturates near the
		/// range edge instead of overflowing.
		/// </summary>
		public static DateTime AddYearsSafe(this DateTime dateTime, int years) {
			return years >= 0 ? (dateTime.Min(DateTime.MaxValue.AddYears(-years))).AddYears(years) : (dateTime.Max(DateTime.MinValue.AddYears(-years))).AddYears(years);
		}
		public static bool TryAddMonths(ref DateTime dateTime, int months) {
			var limitedDate = months >= 0 ? DateTime.MaxValue.AddMonths(-months) : DateTime.MinValue.AddMonths(-months);
			if(months >= 0 ? limitedDate < dateTime : limitedDate > dateTime) return false;
			dateTime = dateTime.AddMonths(months);
			return true;
		}
		/// <summary>
		/// In the forward case, a date at or past the limit returns exactly MaxValue instead of the
		/// clamped-then-shifted value.
		/// </summary>
		public static DateTime AddMonthsSafe(this DateTime dateTime, int months) {
			return months >= 0 ? (DateTime.MaxValue.AddMonths(-months) <= dateTime ? DateTime.MaxValue : dateTime.AddMonths(months))
							   : (dateTime.Max(DateTime.MinValue.AddMonths(-months))).AddMonths(months);
		}
		public static bool TryAddDays(ref DateTime dateTime, int days) {
			var timeSpan = new TimeSpan(days, 0, 0, 0);
			// For negative days, timeSpan is negative, so MinValue - timeSpan lies |days| days
			// after MinValue.
			var limitedDate = days < 0 ? DateTime.MinValue - timeSpan : DateTime.MaxValue - timeSpan;
			if(days < 0 ? limitedDate > dateTime : limitedDate < dateTime) return false;
			dateTime += timeSpan;
			return true;
		}
		public static DateTime AddDaysSafe(this DateTime dateTime, int days) {
			var timeSpan = new TimeSpan(days, 0, 0, 0);
			return days >= 0 ? (DateTime.MaxValue - timeSpan).Min(dateTime) + timeSpan : (dateTime.Max(DateTime.MinValue - timeSpan)) + timeSpan;
		}
		public static DateTime YearStart(this DateTime dateTime) {
			return new DateTime(dateTime.Year, 1, 1);
		}
		public static DateTime MonthStart(this DateTime dateTime) {
			return new DateTime(dateTime.Year, dateTime.Month, 1);
		}
		/// <summary>
		/// Drops the time of day. Any date on day 1 returns that month's start, and any other date
		/// returns the next month's start, e.g. 15 March gives 1 April.
		/// </summary>
		public static DateTime MonthStartCeiling(this DateTime dateTime) {
			var monthStart = MonthStart(dateTime);
			return dateTime.Day == 1 ? monthStart : monthStart.AddMonthsSafe(1);
		}
		public static DateTime WeekStart(this DateTime dateTime) {
			// Steps back by the Monday-first index, so a Wednesday (index 2) goes back two days to
			// Monday at midnight.
			return dateTime.Date.AddDays(-dateTime.DayOfWeek.Index());
		}
		public static int Index(this DayOfWeek dayOfWeek) {
			// Sunday (0) maps to 6, and Monday (1) maps to 0.
			return ((int)dayOfWeek - 1 + 7) % 7;
		}
		public static DayOfWeek IndexToDayOfWeek(int index) {
			// Inverse of Index: index 6 gives (6 + 1) % 7 = 0, which is Sunday.
			return (DayOfWeek)((index + 1) % 7);
		}
		public static DaysOfWeek IndexToDaysOfWeek(this int index) {
			// Shifts 1 by the DayOfWeek number of the index, so index 0 (Monday) gives 1 << 1.
			return (DaysOfWeek)(1 << ((index + 1) % 7));
		}
		/// <summary>
		/// Yields the Monday-first indexes of the set flags in ascending order. An empty set yields
		/// nothing.
		/// </summary>
		public static IEnumerable<int> Indexes(this DaysOfWeek daysOfWeek) {
			if((daysOfWeek & DaysOfWeek.Monday) != 0) yield return 0;
			if((daysOfWeek & DaysOfWeek.Tuesday) != 0) yield return 1;
			if((daysOfWeek & DaysOfWeek.Wednesday) != 0) yield return 2;
			if((daysOfWeek & DaysOfWeek.Thursday) != 0) yield return 3;
			if((daysOfWeek & DaysOfWeek.Friday) != 0) yield return 4;
			if((daysOfWeek & DaysOfWeek.Saturday) != 0) yield return 5;
			if((daysOfWeek & DaysOfWeek.Sunday) != 0) yield return 6;
		}
		public static DaysOfWeek ToDays(this DayOfWeek dayOfWeek) {
			switch(dayOfWeek) {
				case DayOfWeek.Sunday: return DaysOfWeek.Sunday;
				case DayOfWeek.Monday: return DaysOfWeek.Monday;
				case DayOfWeek.Tuesday: return DaysOfWeek.Tuesday;
				case DayOfWeek.Wednesday: return DaysOfWeek.Wednesday;
				case DayOfWeek.Thursday: return DaysOfWeek.Thursday;
				case DayOfWeek.Friday: return DaysOfWeek.Friday;
				case DayOfWeek.Saturday: return DaysOfWeek.Saturday;
				default: throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Returns whole days since DateTime.MinValue and puts the remaining ticks in timeOfDay.
		/// </summary>
		public static int DaysAndTimeOfDay(this DateTime dateTime, out TimeSpan timeOfDay) {
			long dayTicks;
			var days = TimeSpanExtensions.TicksToDaysAndTicks(dateTime.Ticks, out dayTicks);
			timeOfDay = new TimeSpan(dayTicks);
			return days;
		}
		public static int DaysFloor(this DateTime dateTime) {
			return TimeSpanExtensions.TicksToDaysFloor(dateTime.Ticks);
		}
		/// <summary>
		/// Any nonzero time of day rounds up to the next day count.
		/// </summary>
		public static int DaysCeiling(this DateTime dateTime) {
			return TimeSpanExtensions.TicksToDaysCeiling(dateTime.Ticks);
		}
		/// <summary>
		/// Zero-based month count from January of year 1. Year 2, month 3 gives 12 + 2 = 14, and
		/// TotalMonthToYearMonth turns 14 back into year 2, month 3.
		/// </summary>
		public static int YearMonthToTotalMonth(this int year, int month) {
			return (year - 1) * 12 + (month - 1);
		}
		public static void TotalMonthToYearMonth(this int totalMonth, out int year, out int month) {
			year = 1 + totalMonth / 12;
			month = 1 + totalMonth % 12;
		}
		public static void DaysToTotalMonthDay(this int days, out int totalMonth, out int day) {
			var date = DaysToDate(days);
			totalMonth = YearMonthToTotalMonth(date.Year, date.Month);
			day = date.Day;
		}
		public static void DaysToYearMonthDay(this int days, out int year, out int month, out int day) {
			var date = DaysToDate(days);
			year = date.Year;
			month = date.Month;
			day = date.Day;
		}
		public static void DaysToYearDay(this int days, out int year, out int dayOfYear) {
			var date = DaysToDate(days);
			year = date.Year;
			dayOfYear = date.DayOfYear;
		}
		/// <summary>
		/// Length of the Gregorian 400-year cycle. It is used to place year 0, which DateTime
		/// cannot represent, one cycle before year 400.
		/// </summary>
		const int DaysPer400Years = 146097;
		/// <summary>
		/// Finds the day count on which the date's week-based year starts, and the date's 1-based
		/// day within that year. A date on or before the week-rounded start belongs to the previous
		/// year, so its previous year's length is added back before rebasing. Example: Jan 1 is a
		/// Wednesday, weeks start Monday, rule FirstFourDayWeek. The year starts at -2 (Monday Dec
		/// 30), so Jan 1 becomes day 3.
		/// </summary>
		public static void DateToWeekRoundedYearStartAndDayOfYear(this DateTime date, DayOfWeek firstDayOfWeek, CalendarWeekRule calendarWeekRule, out int yearStartDays, out int dayOfYear) {
			var year = date.Year;
			    dayOfYear = date.DayOfYear;
			var yearStart = WeekRoundedYearStart(year, firstDayOfWeek, calendarWeekRule);
			if(dayOfYear > yearStart) {
				dayOfYear -= yearStart;
				yearStartDays = new DateTime(year, 1, 1).DaysFloor() + yearStart;
			} else {
				year--;
				// Year 0 is counted as a leap year.
				dayOfYear += (year == 0 || DateTime.IsLeapYear(year)) ? 366 : 365;
				yearStart = WeekRoundedYearStart(year, firstDayOfWeek, calendarWeekRule);
				dayOfYear -= yearStart;
				yearStartDays = (year == 0) ? new DateTime(400, 1, 1).DaysFloor() + yearStart - DaysPer400Years : new DateTime(year, 1, 1).DaysFloor() + yearStart;
			}
		}
		/// <summary>
		/// Returns the offset in days from Jan 1 to the first day of week 1. The value is negative
		/// or zero when week 1 starts in December. Here weekOffset is the number of days from Jan 1
		/// up to the next week start (1–7), and the rule decides whether to start there or one week
		/// earlier.
		/// </summary>
		static int WeekRoundedYearStart(int calendarYear, DayOfWeek firstDayOfWeek, CalendarWeekRule calendarWeekRule) {
			// Year 0 cannot be built as a DateTime. Saturday is the weekday 366 days before 1 Jan
			// 0001, which is a Monday.
			var yearFirstDayOfWeek = calendarYear == 0 ? DayOfWeek.Saturday : new DateTime(calendarYear, 1, 1).DayOfWeek;
			var weekOffset = 7 - MathHelper.Mod(yearFirstDayOfWeek.Index() - firstDayOfWeek.Index(), 7);
			int roundFactor;
			switch(calendarWeekRule) {
				case CalendarWeekRule.FirstDay: roundFactor = -7; break;
				case CalendarWeekRule.FirstFullWeek: roundFactor = (weekOffset == 7 ? -7 : 0); break;
				// If the partial first week has fewer than four days, week 1 starts after it.
				// Otherwise week 1 starts at the week containing Jan 1.
				case CalendarWeekRule.FirstFourDayWeek: roundFactor = (weekOffset < 4 ? 0 : -7); break;
				default: throw new InvalidOperationException();
			}
			return weekOffset + roundFactor;
		}
		/// <summary>
		/// Midnight of the given day count from DateTime.MinValue.
		/// </summary>
		public static DateTime DaysToDate(this int days) {
			return new DateTime(TimeSpanExtensions.DaysToTicks(days));
		}
	}
}
