/*
 * Extension methods that route time arithmetic through the view's DurationCalculator and convert
 * between dates and horizontal screen offsets. Most helpers take an omitted DurationKind or
 * TimeIntervalKind from the TimescaleController, so results follow which nonworking days and hours
 * are currently shown. UpdateDurationCalculator rebuilds the calculator from built-in defaults
 * plus the view's own rules and pushes the derived workday length into dependent state.
 * UpdateDurationCalculatorAndDurations then refreshes the scale factor, critical path and painted
 * layout in that order. The Task helpers always measure without holidays and nonworking time,
 * whatever the view shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Internal;

namespace DevExpress.Garsator.Gantt.Native {
    static class GanttViewDurationCalculatorActions {
        /// <summary>
        /// Saturday and Sunday are nonworking by default; these rules come first in
        /// ActualWorkdayRules, so the view's own rules follow them.
        /// </summary>
        static readonly WorkdayRule[] DefaultWorkdayRules = new[] { 
            new WorkdayRule {
                IsWorkday = false,
                Recurrence = new Weekly {
                    DayOfWeek = DaysOfWeek.Saturday | DaysOfWeek.Sunday,
                },
            },
        };

        /// <summary>
        /// Two ranges, 8:00 to 12:00 and 13:00 to 17:00, make a default working day of 8 hours with
        /// a one-hour break.
        /// </summary>
        static readonly WorkingTimeRule[] DefaultWorkingTimeRules = new[] {
            new WorkingTimeRule {
                WorkingTime = new TimeSpanRangeCollection(new[] {
                    new TimeSpanRange(new TimeSpan( 8, 0, 0), new TimeSpan(12, 0, 0)),
                    new TimeSpanRange(new TimeSpan(13, 0, 0), new TimeSpan(17, 0, 0)),
                }),
            },
        };

        /// <summary>
        /// Converts a date into screen units from the range start: the duration under the current
        /// DurationKind is divided by Scale. With a Scale of one hour per unit, a date three
        /// counted hours after the start maps to 3.
        /// </summary>
        internal static double DateTimeToScreen(this GanttView view, DateTime value, DateTimeRange relativeTo) {
            return view.Duration(relativeTo.Start, value).Divide(view.TimescaleController.Scale);
        }

        /// <summary>
        /// Same conversion, measured from FirstVisibleDate when no origin is given.
        /// </summary>
        public static double DateTimeToScreenOffset(this GanttView view, DateTime value, DateTime? relativeTo = null) {
            return view.Duration(relativeTo ?? view.FirstVisibleDate, value).Divide(view.TimescaleController.Scale);
        }

        public static Range<double> DateTimeRangeToScreenOffsets(this GanttView view, DateTimeRange range, DateTime? relativeTo = null) {
            return new Range<double>(view.DateTimeToScreenOffset(range.Start, relativeTo), view.DateTimeToScreenOffset(range.End, relativeTo));
        }

        public static DateTimeRange EnlargeRange(this GanttView view, DateTimeRange range, TimeSpan margin) {
            return view.EnlargeRange(range, margin, margin);
        }

        /// <summary>
        /// Moves the start back by minMargin, by adding its negation, and the end forward by
        /// maxMargin, both with greedy addition.
        /// </summary>
        public static DateTimeRange EnlargeRange(this GanttView view, DateTimeRange range, TimeSpan minMargin, TimeSpan maxMargin) {
            return new DateTimeRange(view.AddDuration(range.Start, minMargin.Negate(), true), view.AddDuration(range.End, maxMargin, true));
        }

        /// <summary>
        /// Widens by a number of screen units rather than a time span, going through
        /// AddScreenOffset so the current zoom decides how much time that is.
        /// </summary>
        public static DateTimeRange EnlargeRange(this GanttView view, DateTimeRange range, double margin) {
            return new DateTimeRange(view.AddScreenOffset(range.Start, -margin), view.AddScreenOffset(range.End, margin));
        }

        public static DateTime SkipNonworkingTime(this GanttView view, DateTime dateTime, TimeDirection shiftingDirection, DurationKind? kind = null) {
            return view.DurationCalculator.SkipNonworkingTime(dateTime, shiftingDirection, kind ?? view.TimescaleController.DurationKind);
        }

        public static DateTime AddDuration(this GanttView view, DateTime dateTime, TimeSpan duration, TimeDirection shiftingDirection, bool shiftIfDurationIsZero = true, DurationKind? kind = null) {
            return view.DurationCalculator.AddDuration(dateTime, duration, shiftingDirection, shiftIfDurationIsZero, kind ?? view.TimescaleController.DurationKind);
        }

        public static DateTime AddDuration(this GanttView view, DateTime dateTime, TimeSpan duration, bool isGreedy = true, DurationKind? kind = null) {
            return view.DurationCalculator.AddDuration(dateTime, duration, isGreedy, kind ?? view.TimescaleController.DurationKind);
        }

        /// <summary>
        /// Turns the offset into time by multiplying the scale for the given zoom, or the view's
        /// zoom, by the offset; it then adds that greedily and passes the result through Correct.
        /// </summary>
        public static DateTime AddScreenOffset(this GanttView view, DateTime dateTime, double screenOffset, TimeSpan? zoom = null) {
            return view.AddDuration(dateTime, view.TimescaleController.GetScale(zoom ?? view.Zoom).MultiplyExact(screenOffset)).Correct();
        }

        /// <summary>
        /// Lets a view whose rule collection is null behave as if it had no rules.
        /// </summary>
        static IEnumerable<T> NullIsEmpty<T>(this IEnumerable<T> enumerable) {
            return enumerable ?? EmptyArray<T>.Instance;
        }

        static IEnumerable<WorkdayRule> ActualWorkdayRules(this GanttView view) {
            var rules = view.WorkdayRules.NullIsEmpty();
            return DefaultWorkdayRules.Concat(rules);
        }

        static IEnumerable<WorkingTimeRule> ActualWorkingTimeRules(this GanttView view) {
            var rules = view.WorkingTimeRules.NullIsEmpty();
            return DefaultWorkingTimeRules.Concat(rules);
        }

        /// <summary>
        /// Steps run in dependency order: the new calculator and workday length must exist before
        /// DaytimeBaseFactor is derived and before nodes, tasks and connectors recompute from them.
        /// The base factor is the workday length as a fraction of a day, for example 8 hours / 24
        /// hours = 0.333. This method only stores DaytimeBaseFactor; the TimescaleController reads
        /// it on its next UpdateDaytimeFactor.
        /// </summary>
        public static void UpdateDurationCalculator(this GanttView view) {
            var workdayRules = view.ActualWorkdayRules().ToReadOnlyCollection();
            var workingTimeRules = view.ActualWorkingTimeRules().ToReadOnlyCollection();

            view.DurationCalculator = new DurationCalculator(workdayRules, workingTimeRules);

            // The computed length is kept in the cache field, and the later steps read it from
            // there.
            view.ActualWorkdayDurationCache = view.CalculateActualWorkdayDuration(workingTimeRules, workdayRules);
            view.ActualWorkdayDuration = view.ActualWorkdayDurationCache;

            // Passes the workday length to TimeSpanMaskGanttOptions as the day duration for the
            // Gantt object.
            view.Gantt.Do(x => TimeSpanMaskGanttOptions.SetDayDuration(x, view.ActualWorkdayDurationCache));

            view.DaytimeBaseFactor = view.ActualWorkdayDurationCache.Divide(TimeSpanExtensions.OneDay);

            GanttNode.UpdateDurationCalculatorDependentData(view);
            view.TasksController().DoUpdate(true);

            GanttDataFlows.UpdateInvalidConnectorsIfInvalidatedAndNotLocked(view);
        }

        /// <summary>
        /// UpdateDaytimeFactor is called after UpdateDurationCalculator because it reads the
        /// DaytimeBaseFactor that call has just set; UpdateDurations comes last so painting uses
        /// the new scale.
        /// </summary>
        public static void UpdateDurationCalculatorAndDurations(this GanttView view) {
            view.UpdateDurationCalculator();
            view.TimescaleController.UpdateDaytimeFactor();
            view.EnqueueCriticalPathUpdate(false);
            view.UpdateDurations();
        }

        /// <summary>Should be called when painted duration are no more valid.</summary>
        public static void UpdateDurations(this GanttView view) {
            // Republishes the timescale rulers, recomputes row offsets and the logical-to-display
            // mapping, then redraws the nonworking bands and strip lines for the visible range.
            view.TimescaleController.RefreshTimescales();
            view.UpdateGanttRowsOffset();
            GanttDataFlows.RefreshLogicalToDisplay(view);
            view.TimescaleController.UpdateMarkedTimeIntervals();
        }

        public static IEnumerable<DateTimeRange> NonworkingTimeIntervals(this GanttView view, DateTimeRange range, TimeIntervalKind? kind = null) {
            return view.DurationCalculator.NonworkingTimeIntervals(range, kind ?? view.TimescaleController.NonworkingTimeIntervalsKind);
        }

        public static TimeSpan Duration(this GanttView view, DateTime start, DateTime end, DurationKind? kind = null) {
            return view.DurationCalculator.Duration(start, end, kind ?? view.TimescaleController.DurationKind);
        }

        /// <summary>
        /// An omitted range means the whole DateTime span from MinValue to MaxValue.
        /// </summary>
        public static DateTime RoundDateTimeToWorkingTime(this GanttView view, DateTime dateTime, TimeDirection shiftingDirectionIfDurationIsZero, DurationKind? durationKind = null, DateTimeRange? range = null) {
            return view.DurationCalculator.RoundDateTimeToWorkingTime(dateTime, shiftingDirectionIfDurationIsZero, durationKind ?? view.TimescaleController.DurationKind, range ?? new DateTimeRange(DateTime.MinValue, DateTime.MaxValue));
        }

        // Convenient wrap over `DurationCalculator`.
        public static TimeSpan TaskDuration(this DurationCalculator calculator, DateTime startDate, DateTime finishDate) {
            // Task measures always use WithoutHolidaysAndNonworkingTime, independent of the
            // timescale's display mode.
            return calculator.Duration(startDate, finishDate, DurationKind.WithoutHolidaysAndNonworkingTime);
        }

        public static DateTime TaskStartDate(this DurationCalculator calculator, TimeSpan duration, DateTime finishDate) {
            // The start is found by adding the negated duration to the finish date, with
            // shiftIfDurationIsZero false; the direction argument is Forward here but Backward in
            // TaskFinishDate.
            return calculator.AddDuration(finishDate, -duration, TimeDirection.Forward, false, DurationKind.WithoutHolidaysAndNonworkingTime);
        }

        public static DateTime TaskFinishDate(this DurationCalculator calculator, DateTime startDate, TimeSpan duration) {
            return calculator.AddDuration(startDate, duration, TimeDirection.Backward, false, DurationKind.WithoutHolidaysAndNonworkingTime);
        }

        // Convenient wrap over `GanttView`.
        public static TimeSpan TaskDuration(this GanttView view, DateTime startDate, DateTime finishDate) {
            return view.DurationCalculator.TaskDuration(startDate, finishDate);
        }

        public static DateTime TaskStartDate(this GanttView view, TimeSpan duration, DateTime finishDate) {
            return view.DurationCalculator.TaskStartDate(duration, finishDate);
        }

        public static DateTime TaskFinishDate(this GanttView view, DateTime startDate, TimeSpan duration) {
            return view.DurationCalculator.TaskFinishDate(startDate, duration);
        }

        public static TimeSpan TaskDuration(this GanttView view, DateTime? startDate, DateTime? finishDate) {
            // A missing start or finish yields a zero duration instead of throwing.
            return startDate != null && finishDate != null ? view.TaskDuration(startDate.Value, finishDate.Value) : TimeSpan.Zero;
        }

        public static DateTime? TaskStartDate(this GanttView view, TimeSpan duration, DateTime? finishDate) {
            // Without a finish date no start can be derived, so null is returned.
            return finishDate != null ? view.TaskStartDate(duration, finishDate.Value) : (DateTime?)null;
        }

        public static DateTime? TaskFinishDate(this GanttView view, DateTime? startDate, TimeSpan duration) {
            return startDate != null ? view.TaskFinishDate(startDate.Value, duration) : (DateTime?)null;
        }

        public static bool IsStartOfCalendar(this GanttView view, DateTime dateTime, double margin = 1) {
            // True when stepping margin screen units back, one by default, and correcting lands
            // exactly on the minimum supported date.
            return DateTimeExtensions.MinSupportedDate == view.AddScreenOffset(dateTime, -margin).Correct();
        }

        public static bool IsEndOfCalendar(this GanttView view, DateTime dateTime, double margin = 1) {
            // Mirror check toward the maximum supported date, stepping forward.
            return DateTimeExtensions.MaxSupportedDate == view.AddScreenOffset(dateTime, margin).Correct();
        }
    }
}
