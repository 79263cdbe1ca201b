/*
 * A yearly rule that picks a week and weekdays within one fixed month. Its week and weekday logic
 * matches the monthly weekday rule, with an extra check that the month is the rule month. The year
 * occurrences are counted from depends on WittinglySkipStartYear. When the start and rule months
 * are the same, it depends instead on SkipStartMonth for each weekday. Changing Month clamps it to
 * 1–12 and recomputes the start.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using DevExpress.Mvvm.UI;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Mvvm;

    public sealed class YearlyByDayOfWeek : RecurrenceByDayOfWeek {
        internal int ActualMonth = 1;
        /// <summary>
        /// The value is true when the start month is after the rule month, so the first year is
        /// skipped, and false when it is before. It is null when the months are equal, which leaves
        /// the decision to SkipStartMonth for each weekday.
        /// </summary>
        internal bool? WittinglySkipStartYear;

        #region DependencyProperties
        public static readonly DependencyProperty MonthProperty;

        static YearlyByDayOfWeek() {
            DependencyPropertyRegistrator<YearlyByDayOfWeek>.New()
                .Register(nameof(Month), out MonthProperty, 1, (d, _, v) => {
                    d.ActualMonth = v < 1 ? 1 : v > 12 ? 12 : v;

                    d.UpdateCoercedActualStart();
                }).Attributes(Native.Attributes.DXDescription);
        }

        [Description("Gets or sets a month when the rule is applied. This is a dependency property.")]
        public int Month {
            get { return (int)GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }
        #endregion

        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore() {
            return new YearlyByDayOfWeek();
        }

        #endregion

        internal override int IntervalUnitPerActualIntervalUnit() {
            return 1;
        }

        internal override void UpdateCoercedActualStart() {
            // The base recompute runs first, and then the skip decision is derived from the start
            // month it leaves in place.
            base.UpdateCoercedActualStart();

            WittinglySkipStartYear = ActualStartMonth > ActualMonth ? true : ActualStartMonth < ActualMonth ? (bool?)false : null;
        }
        internal override bool ContainsDayCore(int day) {
            int year;
            int month;
            int dayOfMonth;
            day.DaysToYearMonthDay(out year, out month, out dayOfMonth);

            // month
            if(month != ActualMonth)
                return false;

            // week
            if(ActualWeek <= 0) {
                // This counts the whole weeks after the day up to the month's end; 0 matches the
                // last seven days and 1 matches the seven before them.
                if(((DateTime.DaysInMonth(year, month) - dayOfMonth) / 7) != -ActualWeek)
                    return false;
            } else {
                // Days 1–7 give week 1 and days 8–14 give week 2.
                if((dayOfMonth + 6) / 7 != ActualWeek)
                    return false;
            }

            // day
            var dayOfWeekIndex = day % 7;
            // The day number modulo 7 is taken as the weekday index and must be among the selected
            // weekdays.
            if((ActualDayOfWeek & dayOfWeekIndex.IndexToDaysOfWeek()) == DaysOfWeek.None)
                return false;

            // In C#, ?? binds tighter than ?:, so the condition is WittinglySkipStartYear, or
            // SkipStartMonth when that is null. The counting year moves ahead by one when the
            // condition is true.
            var actualStartYear = WittinglySkipStartYear ?? SkipStartMonth(dayOfWeekIndex) ? ActualStartYear + 1 : ActualStartYear;
            return MatchIntervalAndCount(year - actualStartYear);
        }
        internal override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            int rangeStartYear, yearDay;
            visibleRange.Start.DaysToYearDay(out rangeStartYear, out yearDay);

            int rangeInclusiveEndYear;
            (visibleRange.End - 1).DaysToYearDay(out rangeInclusiveEndYear, out yearDay);

            foreach(var dayOfWeekIndex in ActualDayOfWeek.Indexes()) {
                var actualStartYear = WittinglySkipStartYear ?? SkipStartMonth(dayOfWeekIndex) ? ActualStartYear + 1 : ActualStartYear;
                // skipCount is the number of occurrences before the range's first year, rounded
                // up. For example, a start of 2020, a range start of 2024 and interval 3 give (4 +
                // 2) / 3 = 2, so the first year produced is 2026.
                var skipCount = (Math.Max(rangeStartYear, actualStartYear) - actualStartYear + (ActualInterval - 1)) / ActualInterval;
                if(ActualCount == 0 || skipCount < ActualCount) {
                    // generateCount counts occurrences through the inclusive end year and is
                    // capped by ActualCount when a limit is set.
                    var generateCount = (rangeInclusiveEndYear - actualStartYear) / ActualInterval + 1;
                    if(ActualCount != 0)
                        generateCount = Math.Min(generateCount, ActualCount);

                    var actualStartEnumerateYear = actualStartYear + skipCount * ActualInterval;
                    var actualEndEnumerateYear = actualStartYear + generateCount * ActualInterval;

                    var year = actualStartEnumerateYear;
                    while(year < actualEndEnumerateYear) {
                        var daysInMonth = DateTime.DaysInMonth(year, ActualMonth);
                        if(ActualWeek <= 0) {
                            // This is the last day of the target week counted back from the
                            // month's end, and it shares the weekday of the last day. Stepping
                            // back by the weekday distance gives the date. For example, 30 days,
                            // ActualWeek -1, a last-day index of 5 and a target of 5 give 23.
                            // Results of 0 or less are dropped.
                            var length = daysInMonth + 7 * ActualWeek;
                            var weekEnd = new DateTime(year, ActualMonth, daysInMonth).DayOfWeek.Index();
                            var dayOfMonth = length - MathHelper.Mod(weekEnd - dayOfWeekIndex, 7);
                            if(dayOfMonth > 0)
                                yield return new DateTime(year, ActualMonth, dayOfMonth).DaysFloor();
                        } else {
                            // This is the first day of the target week. Moving forward by the
                            // distance from the weekday of the 1st gives the date, and a date past
                            // the month's end is dropped.
                            var weekStart = 1 + 7 * (ActualWeek - 1);
                            var weekBegin = new DateTime(year, ActualMonth, 1).DayOfWeek.Index();
                            var dayOfMonth = weekStart + MathHelper.Mod(dayOfWeekIndex - weekBegin, 7);
                            if(dayOfMonth <= daysInMonth)
                                yield return new DateTime(year, ActualMonth, dayOfMonth).DaysFloor();
                        }

                        year += ActualInterval;
                    }
                }
            }
        }

        internal override TimeSpan MinVisibleScale() {
            // Returns about three years as the scale at which these rule strip lines hide.
            return TimeSpan.FromDays(365.25 * 3);
        }
    }
}
