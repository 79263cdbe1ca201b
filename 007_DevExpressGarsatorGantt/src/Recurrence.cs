/*
 * Holds the shared state of the date-stepped recurrences and the markup extension base that builds
 * them. Setting Start, Until, Count or Interval runs a callback that caches an integer form in an
 * Actual field, and the Start callback then calls UpdateCoercedActualStart so subclasses can
 * refresh their derived values. ContainsDay and EnumerateDays apply the Start/Until bounds first
 * and then defer to the subclass Core methods, which share MatchIntervalAndCount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.DXBinding;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
    public abstract class Recurrence : RecurrenceBase {
        public static readonly DependencyProperty StartProperty;
        public static readonly DependencyProperty UntilProperty;
        public static readonly DependencyProperty CountProperty;
        public static readonly DependencyProperty IntervalProperty;
        static Recurrence() {
            // Until is stored as the day after its date, which makes it an exclusive end that
            // still includes Until's day. Count at or below 0 becomes 0, meaning no limit.
            // Interval below 1 becomes 1 and is multiplied by the subclass unit, so Interval 2
            // gives 14 days for Weekly.
            DependencyPropertyRegistrator<Recurrence>.New()
                .Register(nameof(Start), out StartProperty, DateTime.MinValue, (d, _, v) => {
                    // Caches Start's day number and calendar parts. UpdateCoercedActualStart is
                    // called last because subclasses compute from these fields.
                    d.ActualStart = v.DaysFloor();
                    d.ActualStartDayOfYear = v.DayOfYear;
                    d.ActualStartDayOfWeekIndex = v.DayOfWeek.Index();
                    d.ActualStartDayOfMonth = v.Day;
                    d.ActualStartMonth = v.Month;
                    d.ActualStartYear = v.Year;
                    d.ActualStartTotalMonth = d.ActualStartYear.YearMonthToTotalMonth(d.ActualStartMonth);
                    d.ActualStartMonthFirstDay = new DateTime(d.ActualStartYear, d.ActualStartMonth, 1).DaysFloor();
                    d.ActualStartMonthLastDay = d.ActualStartMonthFirstDay + DateTime.DaysInMonth(d.ActualStartYear, d.ActualStartMonth) - 1;
                    d.UpdateCoercedActualStart();
                })
                .Attributes(new object[] { Attributes.DXDescription })
                .Register(nameof(Until), out UntilProperty, DateTime.MaxValue.Date, (d, _, v) => d.ActualUntil = v.DaysFloor() + 1)
                .Attributes(new object[] { Attributes.DXDescription })
                .Register(nameof(Count), out CountProperty, 0, (d, _, v) => d.ActualCount = v <= 0 ? 0 : v)
                .Attributes(new object[] { Attributes.DXDescription })
                .Register(nameof(Interval), out IntervalProperty, 1, (d, _, v) => d.ActualInterval = (v <= 1 ? 1 : v) * d.IntervalUnitPerActualIntervalUnit())
                .Attributes(new object[] { Attributes.DXDescription });
        }
        [Description("Gets or sets the first date of a date range during which the rule is applied. This is a dependency property.")]
        public DateTime Start {
            get { return (DateTime)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }
        [Description("Gets or sets the last date of a date range during which the rule is applied. This is a dependency property.")]
        public DateTime Until {
            get { return (DateTime)GetValue(UntilProperty); }
            set { SetValue(UntilProperty, value); }
        }
        [Description("Gets or sets a value that specifies how many times the rule is applied. This is a dependency property.")]
        public int Count {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }
        [Description("Gets or sets the rule recurrence interval. This is a dependency property.")]
        public int Interval {
            get { return (int)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }
        internal int ActualStart;
        internal int ActualStartDayOfYear = 1;
        internal int ActualStartDayOfMonth = 1;
        internal int ActualStartMonth = 1;
        internal int ActualStartMonthFirstDay;
        internal int ActualStartMonthLastDay = 30;
        /// <summary>
        /// Year and month default to 1 so DateTime.DaysInMonth is valid when the constructor calls
        /// UpdateCoercedActualStart before Start has been set.
        /// </summary>
        internal int ActualStartYear = 1;
        internal int ActualStartTotalMonth = 1;
        internal int ActualStartDayOfWeekIndex;
        internal int ActualUntil = DateTime.MaxValue.DaysFloor() + 1;
        internal int ActualCount;
        internal int ActualInterval;
        public Recurrence() {
            // Callbacks only run when a value changes, so the default state is applied here.
            UpdateCoercedActualStart();
            ActualInterval = IntervalUnitPerActualIntervalUnit();
        }
        #region internal
        internal abstract int IntervalUnitPerActualIntervalUnit();
        internal abstract void UpdateCoercedActualStart();
        /// <summary>
        /// Start is inclusive and ActualUntil is exclusive; only days in between reach the subclass
        /// check.
        /// </summary>
        internal sealed override bool ContainsDay(int day) { return day >= ActualStart && day < ActualUntil && ContainsDayCore(day); }
        internal bool MatchIntervalAndCount(int actualIntervalUnitsCount) {
            // With interval 3 and offset 9, 9 % 3 is 0, and occurrence index 3 passes only when
            // Count is 0 or greater than 3.
            if(actualIntervalUnitsCount % ActualInterval != 0) return false;
            return ActualCount == 0 || actualIntervalUnitsCount / ActualInterval < ActualCount;
        }
        internal abstract bool ContainsDayCore(int day);
        internal sealed override IEnumerable<int> EnumerateDays(Range<int> visibleRange) {
            // Clamps the request to [ActualStart, ActualUntil), so subclasses receive a non-empty
            // range that starts no earlier than ActualStart.
            var coercedRange = Range.Create(Math.Max(ActualStart, visibleRange.Start), Math.Min(ActualUntil, visibleRange.End));
            if(coercedRange.End <= coercedRange.Start) return EmptyArray<int>.Instance;
            return EnumerateDaysCore(coercedRange).Where(day => coercedRange.Start <= day && day < coercedRange.End);
        }
        internal abstract IEnumerable<int> EnumerateDaysCore(Range<int> visibleRange);
        #endregion internal
    }
    public abstract class RecurrenceExtension : DXMarkupExtensionBase {
        public DateTime Start { get; set; }
        public DateTime Until { get; set; } = DateTime.MaxValue.Date;
        public int Interval { get; set; }
        #region internal
        internal abstract Recurrence ProvideValueOverride();
        #endregion internal
        /// <summary>
        /// The subclass creates the instance and sets its own properties before Start, Until and
        /// Interval are copied. An Interval of 0 is raised to 1 by the Interval callback.
        /// </summary>
        protected sealed override object ProvideValueCore() {
            var result = ProvideValueOverride();
            result.Start = Start;
            result.Until = Until;
            result.Interval = Interval;
            return result;
        }
    }
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(Daily))]
    public sealed class DailyExtension : RecurrenceExtension {
        #region internal
        internal override Recurrence ProvideValueOverride() { return new Daily(); }
        #endregion internal
    }
}
