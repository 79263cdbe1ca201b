/*
 * Checks DurationCalculator on an office calendar, then the start dates that
 * GanttViewEditingActions.ScheduledStart derives from linked tasks. OfficeCalendar builds the
 * calculator from two delegates: one says whether a day number is a working day and the other
 * gives its working ranges. Friday and Monday enclose a weekend, so spans measured between them
 * have to cross the non-working days. SchedulingTests links a fully dated predecessor to an
 * undated successor and asks for the successor's start under that same calendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Garsator.Gantt;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using Xunit;

namespace Tests.Gantt {
    public class DurationCalculatorTests {
        // Monday to Friday, 8:00-12:00 and 13:00-17:00, as the view's default rules give.
        internal static DurationCalculator OfficeCalendar() => new DurationCalculator(
            day => day.DaysToDate().DayOfWeek != DayOfWeek.Saturday && day.DaysToDate().DayOfWeek != DayOfWeek.Sunday,
            day => new[] { new TimeSpanRange(TimeSpan.FromHours(8), TimeSpan.FromHours(12)), new TimeSpanRange(TimeSpan.FromHours(13), TimeSpan.FromHours(17)) });
        /// <summary>
        /// Friday 8 March and Monday 11 March 2024, with the weekend of the 9th and 10th between
        /// them.
        /// </summary>
        internal static readonly DateTime Friday = new DateTime(2024, 3, 8);
        internal static readonly DateTime Monday = new DateTime(2024, 3, 11);
        /// <summary>
        /// Counts only working hours, and only on working days.
        /// </summary>
        const DurationKind Working = DurationKind.WithoutHolidaysAndNonworkingTime;

        [Fact]
        public void DurationCountsWhatTheKindCounts() {
            var calculator = OfficeCalendar();
            var start = Friday.AddHours(9);
            var end = Monday.AddHours(11);
            // Friday gives 9-12 plus 13-17, which is 7 hours, and Monday gives 8-11, which is 3
            // more, for 10 hours in all.
            Assert.Equal(TimeSpan.FromHours(10), calculator.Duration(start, end, Working));
            // Swapping the ends gives the same amount with a negative sign.
            Assert.Equal(TimeSpan.FromHours(-10), calculator.Duration(end, start, Working));
            // Counts every hour of working days but skips the weekend: 15 hours from Friday 9:00
            // to midnight, then 11 hours from Monday midnight to 11:00.
            Assert.Equal(TimeSpan.FromHours(15 + 11), calculator.Duration(start, end, DurationKind.WithNonWorkingTime));
            // Counts working hours on every day, weekend included: 7 on Friday, 8 on Saturday, 8
            // on Sunday and 3 on Monday.
            Assert.Equal(TimeSpan.FromHours(7 + 8 + 8 + 3), calculator.Duration(start, end, DurationKind.WithHolidays));
            // Counting everything is plain subtraction of the two dates.
            Assert.Equal(end - start, calculator.Duration(start, end, DurationKind.WithHolidaysAndNonworkingTime));
        }

        [Fact]
        public void AddDurationLandsOnTheSideTheShiftAsksFor() {
            var calculator = OfficeCalendar();
            // A task's finish is found shifting backward and its start shifting forward, as TaskFinishDate and TaskStartDate ask.
            Assert.Equal(Friday.AddHours(17), calculator.AddDuration(Friday.AddHours(13), TimeSpan.FromHours(4), TimeDirection.Backward, false, Working));
            // Both results are the same point in working time. Backward stays at the end of
            // Friday's last working range, while Forward moves on to Monday's first start.
            Assert.Equal(Monday.AddHours(8), calculator.AddDuration(Friday.AddHours(13), TimeSpan.FromHours(4), TimeDirection.Forward, false, Working));
            // Friday 15:00 to 17:00 uses 2 hours, and the other 2 run from Monday 8:00, which
            // gives 10:00.
            Assert.Equal(Monday.AddHours(10), calculator.AddDuration(Friday.AddHours(15), TimeSpan.FromHours(4), TimeDirection.Backward, false, Working));
            // Four hours back from Monday 12:00 reach 8:00, and the Forward side keeps the result
            // on Monday instead of Friday 17:00.
            Assert.Equal(Monday.AddHours(8), calculator.AddDuration(Monday.AddHours(12), TimeSpan.FromHours(-4), TimeDirection.Forward, false, Working));
            // Five hours back use Monday's 4 morning hours and then one from Friday, from 17:00
            // back to 16:00.
            Assert.Equal(Friday.AddHours(16), calculator.AddDuration(Monday.AddHours(12), TimeSpan.FromHours(-5), TimeDirection.Forward, false, Working));
            // Counting whole workdays, Monday's end is Tuesday's start: no gap to jump.
            Assert.Equal(Monday.AddDays(1), calculator.AddDuration(Monday, TimeSpan.FromHours(24), TimeDirection.Forward, false, DurationKind.WithNonWorkingTime));
        }

        [Fact]
        public void NonworkingTimeIsSkippedAndListed() {
            var calculator = OfficeCalendar();
            var saturday = Friday.AddDays(1).AddHours(10);
            // Saturday 10:00 moves forward to Monday 8:00 and backward to Friday 17:00, while a
            // time already inside working hours stays where it is.
            Assert.Equal(Monday.AddHours(8), calculator.SkipNonworkingTime(saturday, TimeDirection.Forward, Working));
            Assert.Equal(Friday.AddHours(17), calculator.SkipNonworkingTime(saturday, TimeDirection.Backward, Working));
            Assert.Equal(Friday.AddHours(9), calculator.SkipNonworkingTime(Friday.AddHours(9), TimeDirection.Forward, Working));
            // The tuples pair each gap's start hour with its end in hours from Friday midnight, so
            // the last gap ends at 24.
            var gaps = calculator.NonworkingTimeIntervals(new DateTimeRange(Friday, Friday.AddDays(1)), TimeIntervalKind.WithoutHolidaysAndNonworkingTime)
                .Select(x => (x.Start.Hour, (x.End - Friday).TotalHours)).ToArray();
            // Friday's gaps are before 8:00, the lunch hour from 12:00 to 13:00, and after 17:00.
            Assert.Equal(new[] { (0, 8.0), (12, 13.0), (17, 24.0) }, gaps);
        }

        [Fact]
        public void ACalendarWithoutWorkingTimeEndsTheSearchAtTheCalendarEnd() {
            // No day is a working day, so AddDuration never finds time to use and stops at
            // DateTime.MaxValue, and Duration finds nothing to count.
            var calculator = new DurationCalculator(day => false, day => new TimeSpanRange[0]);
            Assert.Equal(DateTime.MaxValue, calculator.AddDuration(Monday, TimeSpan.FromHours(1), TimeDirection.Forward, false, Working));
            Assert.Equal(TimeSpan.Zero, calculator.Duration(Friday, Monday, Working));
        }
    }

    public class SchedulingTests {
        static GanttNode Task(DateTime? start, DateTime? finish, TimeSpan duration) {
            var node = new GanttNode(Either<GanttDataController, object>.Right(new object())) { StartDate = start, FinishDate = finish, Duration = duration };
            node.PredecessorLinksProcessor.AttachedData = new List<GanttConnectorData>();
            return node;
        }
        static void Link(GanttNode predecessor, GanttNode successor, PredecessorLinkType type, TimeSpan lag = default(TimeSpan)) {
            // Links are marked loaded and are registered on both ends, like the links in the
            // critical-path tests.
            var link = new GanttConnectorData(new object()) { LinkType = type, Lag = lag, IsLoaded = true };
            link.BeginNode = Either<object, GanttNode>.Right(predecessor);
            link.EndNode = Either<object, GanttNode>.Right(successor);
            successor.IncomingConnectors.Add(link);
            predecessor.OutgoingConnectors.Add(link);
        }
        static DateTime? Scheduled(PredecessorLinkType type, double lagHours = 0) {
            var monday = DurationCalculatorTests.Monday;
            // a runs Monday 8:00-17:00, which is 8 working hours; b has no dates and needs 4
            // hours.
            var a = Task(monday.AddHours(8), monday.AddHours(17), TimeSpan.FromHours(8));
            var b = Task(null, null, TimeSpan.FromHours(4));
            Link(a, b, type, TimeSpan.FromHours(lagHours));
            return GanttViewEditingActions.ScheduledStart(DurationCalculatorTests.OfficeCalendar(), b);
        }

        [Fact]
        public void EachLinkTypeBindsItsEnd() {
            var monday = DurationCalculatorTests.Monday;
            // Finish-to-start puts b's start at a's finish, 17:00.
            Assert.Equal(monday.AddHours(17), Scheduled(PredecessorLinkType.FinishToStart));
            // A 2-hour lag after Monday 17:00 falls in Tuesday's working time, from 8:00 to 10:00.
            Assert.Equal(monday.AddDays(1).AddHours(10), Scheduled(PredecessorLinkType.FinishToStart, 2));
            // Start-to-start with a 1-hour lag: a starts at 8:00, so b starts at 9:00.
            Assert.Equal(monday.AddHours(9), Scheduled(PredecessorLinkType.StartToStart, 1));
            // Finish-to-finish makes b finish at 17:00, and its 4 hours go back to 13:00.
            Assert.Equal(monday.AddHours(13), Scheduled(PredecessorLinkType.FinishToFinish));
            // Start-to-finish makes b finish at a's start, Monday 8:00. Its 4 hours go back across
            // the weekend to Friday 13:00-17:00.
            Assert.Equal(DurationCalculatorTests.Friday.AddHours(13), Scheduled(PredecessorLinkType.StartToFinish));
        }

        [Fact]
        public void TheLatestLinkWinsAndUndatedPredecessorsAreSkipped() {
            var monday = DurationCalculatorTests.Monday;
            var early = Task(monday.AddHours(8), monday.AddHours(10), TimeSpan.FromHours(2));
            var late = Task(monday.AddHours(8), monday.AddHours(15), TimeSpan.FromHours(6));
            var undated = Task(null, null, TimeSpan.FromHours(1));
            var successor = Task(null, null, TimeSpan.FromHours(1));
            Link(early, successor, PredecessorLinkType.FinishToStart);
            Link(late, successor, PredecessorLinkType.FinishToStart);
            Link(undated, successor, PredecessorLinkType.FinishToStart);
            // The finish-to-start links give 10:00 and 15:00, and the later one wins. The undated
            // predecessor adds no limit.
            Assert.Equal(monday.AddHours(15), GanttViewEditingActions.ScheduledStart(DurationCalculatorTests.OfficeCalendar(), successor));
            // A task with no incoming links gets null.
            Assert.Null(GanttViewEditingActions.ScheduledStart(DurationCalculatorTests.OfficeCalendar(), early));
        }
    }
}
