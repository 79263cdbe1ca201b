/*
 * Defines recurrence rules that step by days or months, plus the markup extensions that build
 * them. Each rule works on integer day numbers. ContainsDayCore finds a day's occurrence index
 * from a series start and checks it against ActualInterval and ActualCount. EnumerateDaysCore
 * computes the first and one-past-last occurrence index for a range and steps between them. Daily
 * has one series from ActualStart, Weekly has one series per selected weekday in multiples of 7
 * days, and Monthly counts months from CoercedActualStartTotalMonth and places the target day in
 * each month.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    public abstract class DayBasedRecurrence : Recurrence {}
    public sealed class Daily : DayBasedRecurrence {
        protected override System.Windows.Freezable CreateInstanceCore() { return new Daily(); }
        #region internal
        internal sealed override int IntervalUnitPerActualIntervalUnit() { return 1; }
        internal sealed override void UpdateCoercedActualStart() { }
        /// <summary>
        /// Yields the offsets in [0, periodLength) that have ActualStart's remainder modulo
        /// ActualInterval; ActualStart 10, interval 3 and period 7 give 1 and 4. Nothing is yielded
        /// when one step is longer than the period.
        /// </summary>
        internal sealed override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) {
            if(ActualInterval > periodLength) yield break;
            for(int day = ActualStart % ActualInterval; day < periodLength; day += ActualInterval) yield return day;
        }
        internal sealed override bool ContainsDayCore(int day) {
            return MatchIntervalAndCount(day - ActualStart);
        }
        internal sealed override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            // Index of the first occurrence at or after the range start, rounded up. With
            // ActualStart 10, interval 3 and range [15, 25), (5 + 2) / 3 = 2, which is day 16.
            int actualIntergerPart = (Math.Max(visibleRange.Start, ActualStart) - ActualStart + (ActualInterval - 1)) / ActualInterval;
            // Nothing remains once all Count occurrences fall before the range; with Count 2 the
            // example above only has days 10 and 13.
            if(0 < ActualCount && ActualCount <= actualIntergerPart) yield break;
            // One past the index of the last occurrence before the range end: (24 - 10) / 3 + 1 =
            // 5. The span is not negative, because EnumerateDays clamps the range so it starts at
            // ActualStart or later.
            int actualLastDay = (visibleRange.End - 1 - ActualStart) / ActualInterval + 1;
            if(0 < ActualCount) actualLastDay = Math.Min(actualLastDay, ActualCount);
            int startDay = ActualStart + actualIntergerPart * ActualInterval;
            // Exclusive end day; the example yields 16, 19 and 22, or only 16 and 19 when Count is
            // 4.
            int endDay = ActualStart + actualLastDay * ActualInterval;
            for(int day = startDay; day < endDay; day += ActualInterval) {
                Debug.Assert(visibleRange.Start <= day && day < visibleRange.End);
                yield return day;
            }
            
        }
        internal override TimeSpan MinVisibleScale() { return TimeSpan.FromHours(8); }
        #endregion internal
    }
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(Weekly))]
    public sealed class WeeklyExtension : RecurrenceExtension {
        public DaysOfWeek DayOfWeek { get; set; }
        #region internal
        internal override Recurrence ProvideValueOverride() { return new Weekly() { DayOfWeek = DayOfWeek }; }
        #endregion internal
    }
    public sealed class Weekly : DayBasedRecurrence {
        public static readonly DependencyProperty DayOfWeekProperty;
        static Weekly() {
            DependencyPropertyRegistrator<Weekly>.New()
                .Register(nameof(DayOfWeek), out DayOfWeekProperty, default(DaysOfWeek), (d, _, v) => d.ActualDayOfWeek = v)
                .Attributes(new object[] { Attributes.DXDescription });
        }
        [Description("Gets or sets a day of week when the rule is applied. This is a dependency property.")]
        public DaysOfWeek DayOfWeek {
            get { return (DaysOfWeek)GetValue(DayOfWeekProperty); }
            set { SetValue(DayOfWeekProperty, value); }
        }
        internal DaysOfWeek ActualDayOfWeek;
        protected override System.Windows.Freezable CreateInstanceCore() { return new Weekly(); }
        #region internal
        /// <summary>
        /// Interval counts weeks, so the base Interval callback turns Interval 2 into an
        /// ActualInterval of 14 days.
        /// </summary>
        internal sealed override int IntervalUnitPerActualIntervalUnit() { return 7; }
        internal sealed override void UpdateCoercedActualStart() {}
        internal sealed override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) {
            if(ActualInterval > periodLength) yield break;
            foreach(int dayOfWeekIndex in DayOfWeek.Indexes()) {
                for(int day = dayOfWeekIndex % ActualInterval; day < periodLength; day += ActualInterval) yield return day;
            }
        }
        internal sealed override bool ContainsDayCore(int day) {
            // Treats day % 7 as the same weekday index that Start's DayOfWeek.Index() gives, so
            // day numbers and weekday indexes have to stay aligned.
            int dayOfWeekIndex = day % 7;
            if((ActualDayOfWeek & dayOfWeekIndex.IndexToDaysOfWeek()) == default(DaysOfWeek)) return false;
            // First day with this weekday counted from ActualStart, which starts this weekday's
            // own series. Start on weekday index 2 and a day on weekday index 5 give ActualStart +
            // 3. Count therefore limits each weekday's series separately.
            int skippedDay = ActualStart + MathHelper.Mod(dayOfWeekIndex - ActualStartDayOfWeekIndex, 7);
            return MatchIntervalAndCount(day - skippedDay);
        }
        internal sealed override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            // Each selected weekday's series is enumerated in full before the next one starts, so
            // days from different weekdays do not come out in date order.
            foreach(int dayOfWeek in ActualDayOfWeek.Indexes()) {
                int skippedDay = ActualStart + MathHelper.Mod(dayOfWeek - ActualStartDayOfWeekIndex, 7);
                if(skippedDay >= visibleRange.End) continue;
                int actualIntergerPart = (Math.Max(visibleRange.Start, skippedDay) - skippedDay + (ActualInterval - 1)) / ActualInterval;
                // Skips this weekday once its series has used up Count before the
                // range.
                if(0 < ActualCount && ActualCount <= actualIntergerPart) continue;
                int actualLastDay = (visibleRange.End - 1 - skippedDay) / ActualInterval + 1;
                if(0 < ActualCount) actualLastDay = Math.Min(actualLastDay, ActualCount);
                int startDay = skippedDay + actualIntergerPart * ActualInterval;
                int endDay = skippedDay + actualLastDay * ActualInterval;
                for(int day = startDay; day < endDay; day += ActualInterval) {
                    Debug.Assert(visibleRange.Start <= day && day < visibleRange.End);
                    yield return day;
                }
            }
        }
        internal override TimeSpan MinVisibleScale() { return TimeSpan.FromHours(3).MultiplyExact(7); }
        #endregion internal
    }
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(Monthly))]
    public sealed class MonthlyExtension : RecurrenceExtension {
        public int Day { get; set; } = 1;
        #region internal
        internal override Recurrence ProvideValueOverride() { return new Monthly() { Day = Day }; }
        #endregion internal
    }
    public sealed class Monthly : Recurrence {
        public static readonly DependencyProperty DayProperty;
        static Monthly() {
            DependencyPropertyRegistrator<Monthly>.New()
                .Register(nameof(Day), out DayProperty, 1, (d, _, v) => {
                    // Day 1..30 stays as it is, above 30 becomes 0, 0 and below -30 become 1, and
                    // -30..-1 shift up by one. Values of 0 or below count back from the month's
                    // last day, so Day -1 and Day 31 both select the last day and Day -2 selects
                    // the day before it.
                    d.ActualDayOfMonth = v < -30 ? 1 : v < 0 ? v + 1 : v < 1 ? 1 : v > 30 ? 0 : v;
                    d.UpdateCoercedActualStart();
                })
                .Attributes(new object[] { Attributes.DXDescription });
        }
        [Description("Gets or sets a day of month when the rule is applied. This is a dependency property.")]
        public int Day {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }
        /// <summary>
        /// Month index of the first occurrence: Start's month, or the next month when Start is
        /// already past the target day.
        /// </summary>
        internal int CoercedActualStartTotalMonth;
        internal int ActualDayOfMonth = 1;
        internal sealed override void UpdateCoercedActualStart() {
            int actualStartYearMonthLastDay = DateTime.DaysInMonth(ActualStartYear, ActualStartMonth);
            int absoluteStartDayOfMonth = ActualDayOfMonth <= 0 ? Math.Max(1, actualStartYearMonthLastDay + ActualDayOfMonth) : Math.Min(actualStartYearMonthLastDay, ActualDayOfMonth);
            // Start on day 20 with Day 15 moves the first occurrence to the following month; Start
            // on day 10 keeps Start's month.
            CoercedActualStartTotalMonth = (ActualStartDayOfMonth > absoluteStartDayOfMonth) ? (ActualStartTotalMonth + 1) : ActualStartTotalMonth;
        }
        protected sealed override System.Windows.Freezable CreateInstanceCore() { return new Monthly(); }
        #region internal
        internal sealed override int IntervalUnitPerActualIntervalUnit() { return 1; }
        internal sealed override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) { return EmptyArray<int>.Instance; }
        internal sealed override bool ContainsDayCore(int day) {
            day.DaysToYearMonthDay(out int year, out int month, out int dayOfMonth);
            int dayInMonth = DateTime.DaysInMonth(year, month);
            int absoluteDayOfMonth = ActualDayOfMonth <= 0 ? Math.Max(1, dayInMonth + ActualDayOfMonth) : Math.Min(dayInMonth, ActualDayOfMonth);
            return dayOfMonth == absoluteDayOfMonth && MatchIntervalAndCount(year.YearMonthToTotalMonth(month) - CoercedActualStartTotalMonth);
        }
        internal sealed override IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange) {
            visibleRange.Start.DaysToTotalMonthDay(out int startYearMonth, out int _);
            (visibleRange.End - 1).DaysToTotalMonthDay(out int endYearMonth, out int _);
            int actualIntergerPart = (Math.Max(startYearMonth, CoercedActualStartTotalMonth) - CoercedActualStartTotalMonth + (ActualInterval - 1)) / ActualInterval;
            if(0 < ActualCount && ActualCount <= actualIntergerPart) yield break;
            // The month span can be negative. With Start on day 20, Day 15 and a range inside
            // Start's month, endYearMonth is one below CoercedActualStartTotalMonth. With Interval
            // 3 the truncating division gives 0 + 1, so one month past the range is visited and
            // then dropped by the range check below.
            int actualLastDay = (endYearMonth - CoercedActualStartTotalMonth) / ActualInterval + 1;
            if(0 < ActualCount) actualLastDay = Math.Min(actualLastDay, ActualCount);
            int startTotalMonth = CoercedActualStartTotalMonth + actualIntergerPart * ActualInterval;
            int endTotalMonth = CoercedActualStartTotalMonth + actualLastDay * ActualInterval;
            for(int totalMonth = startTotalMonth; totalMonth < endTotalMonth; totalMonth += ActualInterval) {
                totalMonth.TotalMonthToYearMonth(out int year, out int month);
                int dayInMonth = DateTime.DaysInMonth(year, month);
                int absoluteDayOfMonth = ActualDayOfMonth <= 0 ? Math.Max(1, dayInMonth + ActualDayOfMonth) : Math.Min(dayInMonth, ActualDayOfMonth);
                var result = new DateTime(year, month, absoluteDayOfMonth).DaysFloor();
                // The first and last months can hold their target day outside the range, for
                // example day 5 of a month whose visible part begins on day 20, so such days are
                // skipped.
                if(result < visibleRange.Start || result >= visibleRange.End) continue;
                Debug.Assert(visibleRange.Start <= result && result < visibleRange.End);
                yield return result;
            }
        }
        internal override TimeSpan MinVisibleScale() { return TimeSpan.FromDays(300 / 30); }
        #endregion internal
    }
}
