/*
 * Adds the weekday and week-of-month settings for rules that fall on a given weekday in a given
 * week of each month, plus the markup extension base that builds them. Week is coerced into
 * ActualWeek, which UpdateCoercedActualStart combines with Start's month into
 * CoercedActualStartBase. SkipStartMonth uses that base to tell whether the start month's
 * occurrence comes before Start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    public abstract class RecurrenceByDayOfWeekExtension : RecurrenceExtension {
        public DaysOfWeek DayOfWeek { get; set; }
        public int Week { get; set; } = 1;
        #region internal
        /// <summary>
        /// DayOfWeek and Week are set before the base extension sets Start; the Start callback then
        /// recomputes CoercedActualStartBase from the real Start.
        /// </summary>
        internal sealed override Recurrence ProvideValueOverride() {
            var result = ProvideValueOverrideCore();
            result.DayOfWeek = DayOfWeek;
            result.Week = Week;
            return result;
        }
        internal abstract RecurrenceByDayOfWeek ProvideValueOverrideCore();
        #endregion internal
    }
    public abstract class RecurrenceByDayOfWeek : Recurrence {
        public static readonly DependencyProperty DayOfWeekProperty;
        public static readonly DependencyProperty WeekProperty;
        static RecurrenceByDayOfWeek() {
            DependencyPropertyRegistrator<RecurrenceByDayOfWeek>.New()
                .Register(nameof(DayOfWeek), out DayOfWeekProperty, default(DaysOfWeek), (d, _, v) => d.ActualDayOfWeek = v)
                .Attributes(new object[] { Attributes.DXDescription })
                .Register(nameof(Week), out WeekProperty, 1, (d, _, v) => {
                    // Week 1..4 stays as it is, above 4 becomes 0, 0 and below -4 become 1, and
                    // -4..-1 shift up by one. Values of 0 or below count from the month's end, so
                    // Week -1 and Week 5 both mean the last week.
                    d.ActualWeek = v < -4 ? 1 : v < 0 ? v + 1 : v < 1 ? 1 : v > 4 ? 0 : v;
                    d.UpdateCoercedActualStart();
                })
                .Attributes(new object[] { Attributes.DXDescription });
        }
        [Description("Gets or sets a day of week when the rule is applied. This is a dependency property.")]
        public DaysOfWeek DayOfWeek {
            get { return (DaysOfWeek)GetValue(DayOfWeekProperty); }
            set { SetValue(DayOfWeekProperty, value); }
        }
        [Description("Gets or sets a number of week when the rule is applied. This is a dependency property.")]
        public int Week {
            get { return (int)GetValue(WeekProperty); }
            set { SetValue(WeekProperty, value); }
        }
        internal DaysOfWeek ActualDayOfWeek;
        internal int ActualWeek = 1;
        internal int CoercedActualStartBase;
        /// <summary>
        /// Week 2 gives the month's first day + 7. ActualWeek 0 gives the month's last day and -1
        /// gives the last day - 7, and SkipStartMonth counts backwards from that base.
        /// </summary>
        internal override void UpdateCoercedActualStart() { CoercedActualStartBase = ActualWeek <= 0 ? ActualStartMonthLastDay + 7 * ActualWeek : ActualStartMonthFirstDay + 7 * (ActualWeek - 1); }
        internal sealed override IEnumerable<int> DaysInPeriodHeuristic(int periodLength) { return EmptyArray<int>.Instance; }
        internal bool SkipStartMonth(int dayOfWeekIndex) {
            // Day numbers modulo 7 act as weekday indexes. For Week 2 with a weekday offset of 3
            // the result is the first day + 10, so Start on the first day + 12 returns true and
            // the start month is skipped.
            int calculatedStartDay = ActualWeek <= 0 ? CoercedActualStartBase - MathHelper.Mod(ActualStartMonthLastDay - dayOfWeekIndex, 7) : CoercedActualStartBase + MathHelper.Mod(dayOfWeekIndex - ActualStartMonthFirstDay, 7);
            return ActualStart > calculatedStartDay;
        }
    }
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(MonthlyByDayOfWeek))]
    public sealed class MonthlyByDayOfWeekExtension : RecurrenceByDayOfWeekExtension {
        #region internal
        internal override RecurrenceByDayOfWeek ProvideValueOverrideCore() { return new MonthlyByDayOfWeek(); }
        #endregion internal
    }
}
