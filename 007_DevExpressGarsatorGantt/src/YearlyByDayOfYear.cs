/*
 * A yearly rule that falls on a fixed day of the year. Setting DayOfYear clamps it into
 * ActualDayOfYear and recomputes CoercedActualStartYear, the first year whose occurrence is not
 * before the start. ContainsDayCore and EnumerateDaysCore count years from that year and apply the
 * interval and count limits. A value of zero or less counts back from the year's length, so the
 * result follows leap years.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.Native;
    using DevExpress.Mvvm.UI;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Garsator.Gantt.Native;

    public sealed class YearlyByDayOfYear : Recurrence {
        internal int ActualDayOfYear = 1;
        internal int CoercedActualStartYear;

        #region DependencyProperties
        public static readonly DependencyProperty DayOfYearProperty;

        static YearlyByDayOfYear() {
            DependencyPropertyRegistrator<YearlyByDayOfYear>.New()
                .Register(nameof(DayOfYear), out DayOfYearProperty, 1, (d, _, v) => {
                    // Values below -365 become 1. Values from -365 to -1 shift up by one, so -1
                    // becomes 0, the last day of the year. Zero becomes 1. Values above 365 become
                    // 0, which is also the last day.
                    d.ActualDayOfYear = v < -365 ? 1 : v < 0 ? v + 1 : v < 1 ? 1 : v > 365 ? 0 : v;

                    d.UpdateCoercedActualStart();
                }).Attributes(Native.Attributes.DXDescription);
        }

        [Description("Gets or sets a day of year when the rule is applied. This is a dependency property.")]
        public int DayOfYear {
            get { return (int)GetValue(DayOfYearProperty); }
            set { SetValue(DayOfYearProperty, value); }
        }
        #endregion

        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore() {
            return new YearlyByDayOfYear();
        }

        #endregion

        internal override int IntervalUnitPerActualIntervalUnit() {
            return 1;
        }
        internal override void UpdateCoercedActualStart() {
            // A value of zero or less is added to the start year's length. If the start falls
            // later in the year than that day, the first occurrence moves to the next year.
            var dayOfYearCoerced = ActualDayOfYear <= 0 ? (DateTime.IsLeapYear(ActualStartYear) ? 366 : 365) + ActualDayOfYear : ActualDayOfYear;
            CoercedActualStartYear = ActualStartDayOfYear > dayOfYearCoerced ? ActualStartYear + 1 : ActualStartYear;
        }

        internal override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) {
            return EmptyArray<int>.Instance;
        }

        internal override bool ContainsDayCore(int day) {
            int year;
            int yearDay;
            day.DaysToYearDay(out year, out yearDay);

            // day
            var dayOfYearCoerced = ActualDayOfYear <= 0 ? (DateTime.IsLeapYear(year) ? 366 : 365) + ActualDayOfYear : ActualDayOfYear;
            if(yearDay != dayOfYearCoerced)
                return false;

            return MatchIntervalAndCount(year - CoercedActualStartYear);
        }

        internal override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            int rangeStartYear, yearDay;
            visibleRange.Start.DaysToYearDay(out rangeStartYear, out yearDay);

            int rangeInclusiveEndYear;
            (visibleRange.End - 1).DaysToYearDay(out rangeInclusiveEndYear, out yearDay);

            // skipCount is the number of occurrences before the range's first year, rounded up.
            // Enumeration stops when a count limit is already used up.
            var skipCount = (Math.Max(rangeStartYear, CoercedActualStartYear) - CoercedActualStartYear + (ActualInterval - 1)) / ActualInterval;
            if(ActualCount != 0 && skipCount >= ActualCount)
                yield break;

            // generateCount counts occurrences up to the inclusive end year, capped by
            // ActualCount. The end year is an exclusive bound.
            var generateCount = (rangeInclusiveEndYear - CoercedActualStartYear) / ActualInterval + 1;
            if(ActualCount != 0) generateCount = Math.Min(generateCount, ActualCount);

            var actualStartEnumerateYear = CoercedActualStartYear + skipCount * ActualInterval;
            var actualEndEnumerateYear = CoercedActualStartYear + generateCount * ActualInterval;

            var year = actualStartEnumerateYear;
            while(year < actualEndEnumerateYear) {
                var dayOfYearCoerced = ActualDayOfYear <= 0 ? (DateTime.IsLeapYear(year) ? 366 : 365) + ActualDayOfYear : ActualDayOfYear;

                // Adding dayOfYearCoerced - 1 days to 1 January gives the date. For example, day
                // 60 in a leap year is 29 February.
                yield return (new DateTime(year, 1, 1) + new TimeSpan(dayOfYearCoerced - 1, 0, 0, 0)).DaysFloor();

                year += ActualInterval;
            }
        }

        internal override TimeSpan MinVisibleScale() {
            // Returns about three years as the scale at which these rule strip lines hide.
            return TimeSpan.FromDays(365.25 * 3);
        }
    }
}
