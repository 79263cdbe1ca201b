/*
 * A yearly rule that falls on a fixed day of a fixed month. Setting Day or Month clamps the value
 * into the Actual fields and recomputes CoercedActualStartYear, the first year whose occurrence is
 * not before the start date. ContainsDayCore and EnumerateDaysCore measure years from that year
 * and apply the interval and count limits. A day beyond the month's length becomes the last day,
 * and zero or negative values count back from the month's end.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.UI;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Garsator.Gantt.Native;
    using System.Windows.Markup;
    using DevExpress.Mvvm.Native;

    public sealed class Yearly : Recurrence {
        /// <summary>
        /// ActualDayOfMonth is a day counted from the month's start, or, when zero or negative, an
        /// offset back from the month's length. ActualMonth stays within 1–12.
        /// </summary>
        internal int ActualDayOfMonth = 1;
        internal int ActualMonth = 1;
        internal int CoercedActualStartYear;

        #region DependencyProperties
        public static readonly DependencyProperty DayProperty;
        public static readonly DependencyProperty MonthProperty;

        static Yearly() {
            DependencyPropertyRegistrator<Yearly>.New()
                .Register(nameof(Day), out DayProperty, 1, (d, _, v) => {
                    // Maps the raw Day value as follows. Values below -30 become 1. Values from
                    // -30 to -1 shift up by one, so -1 becomes 0, meaning the last day. Zero
                    // becomes 1. Values above 30 become 0, which is also the last day.
                    d.ActualDayOfMonth = v < -30 ? 1 : v < 0 ? v + 1 : v < 1 ? 1 : v > 30 ? 0 : v;

                    d.UpdateCoercedActualStart();
                }).Attributes(Native.Attributes.DXDescription)
                .Register(nameof(Month), out MonthProperty, 1, (d, _, v) => {
                    // Month is clamped to 1–12, and the first occurrence year is recomputed after
                    // the change.
                    d.ActualMonth = v < 1 ? 1 : v > 12 ? 12 : v;

                    d.UpdateCoercedActualStart();
                }).Attributes(Native.Attributes.DXDescription);
        }
        [Description("Gets or sets a day of Yearly.Month when the rule is applied. This is a dependency property.")]
        public int Day {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }
        [Description("Gets or sets month when the rule is applied. This is a dependency property.")]
        public int Month {
            get { return (int)GetValue(MonthProperty); }
            set { SetValue(MonthProperty, value); }
        }
        #endregion

        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore() {
            return new Yearly();
        }

        #endregion

        internal override int IntervalUnitPerActualIntervalUnit() {
            return 1;
        }
        /// <summary>
        /// If the start month is later than the rule month, that year's occurrence has already
        /// passed, so counting starts the next year. If the months are equal, the start day
        /// decides.
        /// </summary>
        internal override void UpdateCoercedActualStart() {
            if(ActualStartMonth > ActualMonth)
                CoercedActualStartYear = ActualStartYear + 1;
            else if(ActualStartMonth < ActualMonth)
                CoercedActualStartYear = ActualStartYear;
            else {
                var daysInMonth = DateTime.DaysInMonth(ActualStartYear, ActualStartMonth);
                // A day of zero or less is added to the month length, with a floor of 1. In a
                // 28-day February, 0 gives 28 and -1 gives 27. A positive day is capped at the
                // month length, so 30 becomes 28.
                var dayCoerced = ActualDayOfMonth <= 0 ? Math.Max(1, daysInMonth + ActualDayOfMonth) : Math.Min(daysInMonth, ActualDayOfMonth);

                // A start later in the same month than the coerced day moves the first occurrence
                // to the next year.
                CoercedActualStartYear = ActualStartDayOfMonth > dayCoerced ? ActualStartYear + 1 : ActualStartYear;
            }
        }

        internal override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) {
            // This rule supplies no candidate days here.
            return EmptyArray<int>.Instance;
        }

        internal override bool ContainsDayCore(int day) {
            int year;
            int month;
            int dayOfMonth;
            day.DaysToYearMonthDay(out year, out month, out dayOfMonth);

            // month
            if(month != ActualMonth)
                return false;

            // day
            var daysInMonth = DateTime.DaysInMonth(year, ActualMonth);
            // The day is coerced against this year's month length, so the result for February
            // follows leap years.
            var dayCoerced = ActualDayOfMonth <= 0 ? Math.Max(1, daysInMonth + ActualDayOfMonth) : Math.Min(daysInMonth, ActualDayOfMonth);
            if(dayOfMonth != dayCoerced)
                return false;

            // The offset is counted in years from the first year that has an occurrence.
            return MatchIntervalAndCount(year - CoercedActualStartYear);
        }

        internal override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            int rangeStartYear, yearDay;
            visibleRange.Start.DaysToYearDay(out rangeStartYear, out yearDay);

            int rangeInclusiveEndYear;
            (visibleRange.End - 1).DaysToYearDay(out rangeInclusiveEndYear, out yearDay);

            // skipCount is the number of occurrences before the range's first year. For example, a
            // start of 2020, a range start of 2025 and interval 2 give (5 + 1) / 2 = 3, so the
            // first year produced is 2026.
            var skipCount = (Math.Max(rangeStartYear, CoercedActualStartYear) - CoercedActualStartYear + (ActualInterval - 1)) / ActualInterval;
            // Nothing is produced when a count limit is set and all allowed occurrences fall
            // before the range.
            if(ActualCount != 0 && skipCount >= ActualCount)
                yield break;

            // generateCount counts occurrences up to the inclusive end year, capped by
            // ActualCount. When the range ends before the first occurrence year, the count is zero
            // or less and the loop below does not run.
            var generateCount = (rangeInclusiveEndYear - CoercedActualStartYear) / ActualInterval + 1;
            if(ActualCount != 0) generateCount = Math.Min(generateCount, ActualCount);

            var actualStartEnumerateYear = CoercedActualStartYear + skipCount * ActualInterval;
            // This year is an exclusive bound, one interval past the last occurrence that may be
            // produced.
            var actualEndEnumerateYear = CoercedActualStartYear + generateCount * ActualInterval;

            var year = actualStartEnumerateYear;
            while(year < actualEndEnumerateYear) {
                var daysInMonth = DateTime.DaysInMonth(year, ActualMonth);
                var dayCoerced = ActualDayOfMonth <= 0 ? Math.Max(1, daysInMonth + ActualDayOfMonth) : Math.Min(daysInMonth, ActualDayOfMonth);

                yield return new DateTime(year, ActualMonth, dayCoerced).DaysFloor();

                year += ActualInterval;
            }
        }

        internal override TimeSpan MinVisibleScale() {
            // Returns about three years. Rule strip lines stop showing at this scale unless
            // HideOnZoom is set.
            return TimeSpan.FromDays(365.25 * 3);
        }
    }
}
