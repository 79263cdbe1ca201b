/*
 * Helpers for time ranges and display modes used by the Gantt view. TimeIntervalDisplayMode is
 * mapped onto WPF Visibility. DateTimeRange values can be built from nullable bounds, tested,
 * widened, clamped, converted to a width at a given scale, or grown to cover a date. Some
 * overloads take a GanttView and move bounds through the view's duration calculator instead of
 * plain date arithmetic. TimeSpanRange helpers read their bounds in either order.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;
using System;
using System.Linq;
using System.Windows;

namespace DevExpress.Garsator.Gantt  {
    static class TimeIntervalDisplayModeExtensions {
        /// <summary>
        /// Hide maps to Hidden, which keeps the element's layout space. Cut maps to Collapsed,
        /// which removes it. Any other value throws.
        /// </summary>
        public static Visibility ToVisibility(this TimeIntervalDisplayMode mode) {
            switch(mode) {
                case TimeIntervalDisplayMode.Show: return Visibility.Visible;
                case TimeIntervalDisplayMode.Hide: return Visibility.Hidden;
                case TimeIntervalDisplayMode.Cut: return Visibility.Collapsed;
                default: throw new InvalidOperationException();
            }
        }
    }
    static class DateTimeRangeExtensions {
        /// <summary>
        /// Start is DateTime.MaxValue and End is DateTime.MinValue. When this is the seed for
        /// IncludeInto, the first date becomes both bounds, because Min(MaxValue, d) and
        /// Max(MinValue, d) both equal d.
        /// </summary>
        public static readonly DateTimeRange InvalidRange = new DateTimeRange(DateTime.MaxValue, DateTime.MinValue);
        /// <summary>
        /// Returns null unless both bounds have values.
        /// </summary>
        public static DateTimeRange? MaybeRange(DateTime? start, DateTime? end) {
            return start.HasValue && end.HasValue ?
                (DateTimeRange?)new DateTimeRange(start.Value, end.Value) : null;
        }
        public static DateTimeRange MakeValid(this DateTimeRange range) {
            return range.IsValid ?
                range :
                DateTimeExtensions.MakeValidRange(range.Start, range.End);
        }
        /// <summary>
        /// Empty or invalid ranges come back unchanged. Otherwise each bound goes through the
        /// view's duration calculator with a zero duration: Start in the Forward direction and End
        /// in the Backward direction.
        /// </summary>
        public static DateTimeRange MakeVisibleRange(this DateTimeRange range, GanttView view) {
            if(range.IsEmpty || !range.IsValid) return range;
            var start = GanttViewDurationCalculatorActions.AddDuration(
                view, range.Start, TimeSpan.Zero, TimeDirection.Forward, true, null);
            var end = GanttViewDurationCalculatorActions.AddDuration(
                view, range.End, TimeSpan.Zero, TimeDirection.Backward, true, null);
            return new DateTimeRange(start, end);
        }
        /// <summary>
        /// A zero-length range counts as valid but not as a range, because End must be strictly
        /// later than Start.
        /// </summary>
        public static bool IsRange(this DateTimeRange range) {
            return range.IsValid && range.End > range.Start;
        }
        public static DateTimeRange Enlarge(this DateTimeRange range, TimeSpan margin) {
            return Enlarge(range, margin, margin);
        }
        public static DateTimeRange Enlarge(this DateTimeRange range, TimeSpan margin, GanttView view) {
            return Enlarge(range, margin, margin, view);
        }
        /// <summary>
        /// minMargin is subtracted from Start and maxMargin is added to End, so a positive margin
        /// widens the range on both sides.
        /// </summary>
        public static DateTimeRange Enlarge(this DateTimeRange range, TimeSpan minMargin, TimeSpan maxMargin) {
            return new DateTimeRange(range.Start.AddSafe(minMargin.Negate()), range.End.AddSafe(maxMargin));
        }
        /// <summary>
        /// Same as the overload above, but both bounds are shifted through the view's duration
        /// calculator instead of through AddSafe.
        /// </summary>
        public static DateTimeRange Enlarge(this DateTimeRange range, TimeSpan minMargin, TimeSpan maxMargin, GanttView view) {
            return new DateTimeRange(
                GanttViewDurationCalculatorActions.AddDuration(view, range.Start, minMargin.Negate(), true, null),
                GanttViewDurationCalculatorActions.AddDuration(view, range.End, maxMargin, true, null));
        }
        /// <summary>
        /// Duration divided by scale. For example, 6 hours at a 2-hour scale gives 3.0.
        /// </summary>
        public static double GetRangeWidth(this DateTimeRange range, TimeSpan scale) {
            return range.Duration.Divide(scale);
        }
        /// <summary>
        /// Max is applied first and Min second. A range of 10:00–12:00 turns 13:00 into 12:00 and
        /// 09:00 into 10:00.
        /// </summary>
        public static DateTime LimitValue(this DateTimeRange range, DateTime value) {
            return value.Max(range.Start).Min(range.End);
        }
        /// <summary>
        /// Replaces the caller's range through ref with one widened to contain date. A date already
        /// inside leaves the bounds as they are.
        /// </summary>
        public static void IncludeInto(this DateTime date, ref DateTimeRange range) {
            range = new DateTimeRange(range.Start.Min(date), range.End.Max(date));
        }
    }
    static class TimeSpanRangeExtensions {
        /// <summary>
        /// Returns the smaller bound, whichever of Start and End holds it.
        /// </summary>
        public static TimeSpan Min(this TimeSpanRange range) {
            return TimeSpanExtensions.Min(range.Start, range.End);
        }
        public static TimeSpan Max(this TimeSpanRange range) {
            return TimeSpanExtensions.Max(range.Start, range.End);
        }
        /// <summary>
        /// Clamps between the smaller and larger bound. For range (5m, 1m), 10m becomes Max(10m,
        /// 1m) = 10m, then Min(10m, 5m) = 5m.
        /// </summary>
        public static TimeSpan LimitTimeSpan(this TimeSpanRange range, TimeSpan timeSpan) {
            return timeSpan.Max(range.Min()).Min(range.Max());
        }
    }
}
