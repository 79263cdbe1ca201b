using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Garsator.Gantt;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm;
using Xunit;

namespace Tests.Gantt {
    public class RouterTests {
        static readonly DateTime Day = new DateTime(2024, 1, 1);
        // As the connector router gives them: the bar's range widened by the line margin, and its middle.
        static GanttNodeRouteData Task(int row, int startHour, int endHour) {
            var range = new DateTimeRange(Day.AddHours(startHour), Day.AddHours(endHour));
            return new GanttNodeRouteData(row, range.Enlarge(TimeSpan.FromMinutes(30)), range.Start + TimeSpan.FromTicks(range.Duration.Ticks / 2));
        }
        static void AssertOrthogonal(IList<GanttPointF> path) {
            for(int i = 1; i < path.Count; i++)
                Assert.True(path[i].Position == path[i - 1].Position || path[i].DateTime == path[i - 1].DateTime, "diagonal step " + path[i - 1] + " -> " + path[i]);
        }

        [Fact]
        public void FinishToStartLinkRunsFromTheFirstTaskToTheNextRow() {
            // Task A on row 0 ends at 10:00; task B on row 2 starts at 14:00.
            var begin = new GanttPointF(Day.AddHours(10), 0.5);
            var end = new GanttPointF(Day.AddHours(14), 2.5);
            var path = new GanttRouter().RouteGanttConnector(new GanttRouteData(begin, end, new[] { Task(0, 8, 10), Task(2, 14, 18) }, false)).ToList();
            Assert.Equal(begin, path.First());
            Assert.Equal(end, path.Last());
            AssertOrthogonal(path);
            // Straight runs are merged, so no three points in a row share a row or a date.
            for(int i = 1; i < path.Count - 1; i++) Assert.True(path[i].IsCorner(path[i - 1], path[i + 1]));
        }

        [Fact]
        public void BackwardLinkGoesAroundTheSuccessorBar() {
            // B on row 1 starts before A ends, so the line has to leave A, drop and come back.
            var begin = new GanttPointF(Day.AddHours(12), 0.5);
            var end = new GanttPointF(Day.AddHours(9), 1.5);
            var path = new GanttRouter().RouteGanttConnector(new GanttRouteData(begin, end, new[] { Task(0, 8, 12), Task(1, 9, 11) }, false)).ToList();
            Assert.Equal(end, path.Last());
            AssertOrthogonal(path);
            Assert.True(path.Count >= 4);
            // No segment on B's row runs through the inside of B's bar.
            var inside = new DateTimeRange(Day.AddHours(8.5), Day.AddHours(11.5));
            for(int i = 1; i < path.Count; i++)
                if(path[i].Position == 1.5 && path[i - 1].Position == 1.5)
                    Assert.False(path[i].DateTime.MakeValidRange(path[i - 1].DateTime).Contains(inside));
        }

        [Fact]
        public void NormalizePathDropsMiddlePointsOfStraightRuns() {
            var a = new GanttPointF(Day, 0);
            var b = new GanttPointF(Day.AddHours(1), 0);
            var c = new GanttPointF(Day.AddHours(2), 0);
            var d = new GanttPointF(Day.AddHours(2), 3);
            Assert.Equal(new[] { a, c, d }, GanttPointExtensions.NormalizePath(new[] { a, b, c, d }).ToArray());
        }
    }

    public class WorkingTimeLineTests {
        [Fact]
        public void OverlappingWorkingRangesCountOnce() {
            var line = new[] {
                new TimeSpanRange(TimeSpan.FromHours(8), TimeSpan.FromHours(12)),
                new TimeSpanRange(TimeSpan.FromHours(11), TimeSpan.FromHours(13)),
                new TimeSpanRange(TimeSpan.FromHours(14), TimeSpan.FromHours(18)),
            }.CalcTimeLine();
            Assert.Equal(TimeSpan.FromHours(9), line.Duration());
            Assert.True(line.Peek(TimeSpan.FromHours(12.5)));
            Assert.False(line.Peek(TimeSpan.FromHours(13.5)));
            Assert.Equal(TimeSpan.Zero, new TimeSpanRange[0].CalcTimeLine().Duration());
        }
    }
}
