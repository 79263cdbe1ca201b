/*
 * Tests and lists the days of a monthly rule that picks a week of the month and one or more
 * weekdays. ContainsDayCore turns a day number into year, month and day, then checks the week
 * slot, the weekday flag, and the month offset from the start through MatchIntervalAndCount.
 * EnumerateDaysCore handles each selected weekday on its own. For each one it finds the months
 * that overlap the visible range within the interval and count limits, then works out that
 * weekday's date in the chosen week. A positive ActualWeek counts weeks from the first of the
 * month, and zero or a negative value counts them back from the month's last day.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.UI;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Garsator.Gantt.Native;
    using System.Windows.Markup;

    public sealed class MonthlyByDayOfWeek : RecurrenceByDayOfWeek {
        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore() {
            return new MonthlyByDayOfWeek();
        }

        #endregion
        internal override int IntervalUnitPerActualIntervalUnit() {
            return 1;
        }
        internal override bool ContainsDayCore(int day) {
            int year;
            int month;
            int dayOfMonth;
            day.DaysToYearMonthDay(out year, out month, out dayOfMonth);

            // week
            if(ActualWeek <= 0) {
                // (daysInMonth - dayOfMonth) / 7 counts the whole weeks left after the day, so 0
                // means the last seven days. In a 31-day month, day 27 gives 4 / 7 = 0, which
                // matches ActualWeek 0. Day 20 gives 11 / 7 = 1, which matches ActualWeek -1.
                if(((DateTime.DaysInMonth(year, month) - dayOfMonth) / 7) != -ActualWeek)
                    return false;
            } else {
                // (dayOfMonth + 6) / 7 maps days 1–7 to 1 and days 8–14 to 2, and so on. For
                // example, day 8 gives 14 / 7 = 2.
                if((dayOfMonth + 6) / 7 != ActualWeek)
                    return false;
            }

            // day
            var dayOfWeekIndex = day % 7;
            // The day number modulo 7 is used as the weekday index. A day whose weekday flag is
            // not set in ActualDayOfWeek is rejected.
            if((ActualDayOfWeek & dayOfWeekIndex.IndexToDaysOfWeek()) == DaysOfWeek.None)
                return false;

            // When SkipStartMonth is true for this weekday, counting starts one month later. The
            // offset passed on is then measured from the month after the start.
            var actualStartTotalMonth = SkipStartMonth(dayOfWeekIndex) ? ActualStartTotalMonth + 1 : ActualStartTotalMonth;
            return MatchIntervalAndCount(Native.DateTimeExtensions.YearMonthToTotalMonth(year, month) - actualStartTotalMonth);
        }
        internal override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            int rangeStartTotalMonth, monthDay;
            // The visible range is half-open, so the last included day is End - 1, used on the
            // next call.
            visibleRange.Start.DaysToTotalMonthDay(out rangeStartTotalMonth, out monthDay);

            int rangeInclusiveEndTotalMonth;
            (visibleRange.End - 1).DaysToTotalMonthDay(out rangeInclusiveEndTotalMonth, out monthDay);

            foreach(var dayOfWeekIndex in ActualDayOfWeek.Indexes()) {
                var actualStartTotalMonth = SkipStartMonth(dayOfWeekIndex) ? ActualStartTotalMonth + 1 : ActualStartTotalMonth;
                // skipCount is the month distance from the start to the range start, divided by
                // the interval and rounded up. That is the number of occurrences that fall before
                // the range. For example, start month 100, range start 105 and interval 2 give (5
                // + 1) / 2 = 3, so enumeration begins at month 106.
                var skipCount = (Math.Max(rangeStartTotalMonth, actualStartTotalMonth) - actualStartTotalMonth + (ActualInterval - 1)) / ActualInterval;
                // When a count limit is set and every allowed occurrence falls before the range,
                // nothing is produced for this weekday.
                if(ActualCount == 0 || skipCount < ActualCount) {
                    // generateCount is the number of occurrences up to the inclusive end month,
                    // capped by ActualCount. The end month computed from it is an exclusive bound.
                    var generateCount = (rangeInclusiveEndTotalMonth - actualStartTotalMonth) / ActualInterval + 1;
                    if(ActualCount != 0)
                        generateCount = Math.Min(generateCount, ActualCount);

                    var actualStartEnumerateMonth = actualStartTotalMonth + skipCount * ActualInterval;

                    var actualEndEnumerateMonth = actualStartTotalMonth + generateCount * ActualInterval;

                    var totalMonth = actualStartEnumerateMonth;
                    while(totalMonth < actualEndEnumerateMonth) {
                        int year;
                        int month;
                        totalMonth.TotalMonthToYearMonth(out year, out month);

                        var daysInMonth = DateTime.DaysInMonth(year, month);
                        if(ActualWeek <= 0) {
                            // length is the last day of the target week counted from the end. For
                            // example, a 31-day month with ActualWeek -1 gives 24. Because length
                            // is a whole number of weeks before the month's last day, it has the
                            // same weekday as that day. Stepping back by Mod(weekEnd -
                            // dayOfWeekIndex, 7) then reaches the wanted weekday: with weekEnd 3
                            // and a target index of 1, the result is 24 - 2 = 22.
                            var length = daysInMonth + 7 * ActualWeek;
                            var weekEnd = new DateTime(year, month, daysInMonth).DayOfWeek.Index();
                            var dayOfMonth = length - MathHelper.Mod(weekEnd - dayOfWeekIndex, 7);
                            if(dayOfMonth > 0)
                                yield return new DateTime(year, month, dayOfMonth).DaysFloor();
                        } else {
                            // weekStart is the first day of the target week, for example 8 for
                            // week 2. That day has the same weekday as the 1st, so
                            // Mod(dayOfWeekIndex - weekBegin, 7) moves forward to the wanted
                            // weekday. Results past the month's end, such as a fifth week in a
                            // short month, are dropped.
                            var weekStart = 1 + 7 * (ActualWeek - 1);
                            var weekBegin = new DateTime(year, month, 1).DayOfWeek.Index();
                            var dayOfMonth = weekStart + MathHelper.Mod(dayOfWeekIndex - weekBegin, 7);
                            if(dayOfMonth <= daysInMonth)
                                yield return new DateTime(year, month, dayOfMonth).DaysFloor();
                        }

                        totalMonth += ActualInterval;
                    }
                }
            }
        }
        internal override TimeSpan MinVisibleScale() {
            // Returns 90 days. StripLineExtensions uses this as the scale at which rule strip
            // lines stop showing, unless HideOnZoom is set.
            return TimeSpan.FromDays(30 * 3);
        }
    }
}
