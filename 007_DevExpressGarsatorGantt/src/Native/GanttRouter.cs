/*
 * Routes a Gantt connector with an A* search over a sparse grid. The grid's columns are the start
 * and end dates of valid task ranges plus the end date, and its rows are the tasks' visible
 * indices plus the end position. GanttRouterGrid builds those sorted axes once per route and, for
 * any point, yields the nearest date and position on each side that pass its checks against task
 * bars. FindPath expands points in order of lowest F, using step costs from CalculateG, and
 * NormalizePath then drops the points where the route does not turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.Native;
using DevExpress.Utils.Routing;
namespace DevExpress.Garsator.Gantt.Native {
    class GanttRouter : IGanttRouter {
        /// <summary>
        /// When no route exists the result is empty, since normalizing an empty path keeps it
        /// empty.
        /// </summary>
        public IEnumerable<GanttPointF> RouteGanttConnector(GanttRouteData data) {
            var routerGrid = new GanttRouterGrid(data);
            var path = FindPath(routerGrid, data.BeginPoint, data.EndPoint);
            return GanttPointExtensions.NormalizePath(path);
        }
        /// <summary>
        /// An expanded point's G is kept in closedSet, and that point is reopened only when a
        /// cheaper G reaches it. An open node reached more cheaply gets the new parent and is
        /// queued again.
        /// </summary>
        static IEnumerable<GanttPointF> FindPath(GanttRouterGrid grid, GanttPointF start, GanttPointF end) {
            var queue = new SortedDictionaryOfQueues<double, AStarNode<GanttPointF>>(x => x.F);
            var openSet = new Dictionary<GanttPointF, AStarNode<GanttPointF>>();
            var closedSet = new Dictionary<GanttPointF, double>();
            var current = new AStarNode<GanttPointF>(start, CalculateH(start, end));
            queue.Enqueue(current);
            openSet[current.Position] = current;
            AStarNode<GanttPointF> node = null;
            while(openSet.Count > 0) {
                current = queue.DequeueMin();
                // The end is recognised only when dequeued, so the returned path is the lowest-F
                // one reaching it.
                if(end.Equals(current.Position))
                    return current.GetPath();
                openSet.Remove(current.Position);
                closedSet[current.Position] = current.G;
                var points = grid.GetNeighbourPoints(current.Position);
                foreach(var point in points) {
                    // A step straight back to the parent is skipped.
                    if(current.Parent != null && current.Parent.Position.Equals(point))
                        continue;
                    var newG = CalculateG(current, point);
                    if(closedSet.TryGetValue(point, out var newF)) {
                        if(newF <= newG)
                            continue;
                        closedSet.Remove(point);
                    }
                    if(openSet.TryGetValue(point, out node)) {
                        if(node.G <= newG)
                            continue;
                        // The node leaves the queue before UpdateParent changes it, since the
                        // queue is keyed by F.
                        queue.Remove(node);
                        node.UpdateParent(current, newG);
                    } else {
                        node = new AStarNode<GanttPointF>(point, CalculateH(point, end));
                        node.UpdateParent(current, newG);
                    }
                    queue.Enqueue(node);
                    openSet[node.Position] = node;
                }
            }
            return EmptyArray<GanttPointF>.Instance;
        }
        /// <summary>
        /// A step costs the H distance between the two neighbouring points, plus 1 when current is
        /// a corner between its parent and point. At equal length, routes with fewer turns
        /// therefore win.
        /// </summary>
        static double CalculateG(AStarNode<GanttPointF> current, GanttPointF point) {
            double turnPenalty = CalculateH(point, current.Position);
            if(current.Parent != null && GanttPointExtensions.IsCorner(current.Position, current.Parent.Position, point))
                turnPenalty += 1;
            return current.G + turnPenalty;
        }
        /// <summary>
        /// One row of position weighs 13 and one whole hour weighs 1. The tick difference uses
        /// integer division, so partial hours are dropped. Example: from position 2 at 10:00 to
        /// position 4 at 13:30 gives 2*13 + 3 = 29.
        /// </summary>
        static double CalculateH(GanttPointF current, GanttPointF target) => Math.Abs(target.Position - current.Position) * 13 + Math.Abs((target.DateTime - current.DateTime).Ticks) / TimeSpan.TicksPerHour;

        /// <summary>
        /// Positions and Dates are sorted distinct arrays, so BinarySearch can find neighbours.
        /// Tasks is keyed by visible index, and ToDictionary throws if two tasks share one.
        /// </summary>
        class GanttRouterGrid {
            GanttPointF BeginPoint => Data.BeginPoint;
            GanttPointF EndPoint => Data.EndPoint;
            readonly TimeSpan DateMargin = TimeSpan.FromTicks(1);
            readonly Dictionary<int, GanttNodeRouteData> Tasks;
            readonly double[] Positions;
            readonly DateTime[] Dates;
            readonly int EndIndex;
            readonly GanttRouteData Data;
            public GanttRouterGrid(GanttRouteData data) {
                this.Data = data;
                Tasks = data.Tasks.ToDictionary(x => x.VisibleIndex, x => x);
                // The end position is included even when fractional, so the search can land
                // exactly on it.
                Positions = data.Tasks.Select(node => (double)node.VisibleIndex).Concat(EndPoint.Position.Yield()).Distinct().ToArray();
                // Only ranges with End >= Start contribute dates, and the end date is added as its
                // own column.
                Dates = data.Tasks.Where(x => x.Range.IsValid).SelectMany(x => new[] { x.Range.Start, x.Range.End }).Concat(EndPoint.DateTime.Yield()).Distinct().ToArray();
                Array.Sort(Dates);
                Array.Sort(Positions);
                EndIndex = EndPoint.GetVisibleIndex();
            }
            public IEnumerable<GanttPointF> GetNeighbourPoints(GanttPointF point) {
                // From the begin point the only move keeps the position and goes to one edge of
                // the begin task: its range start if the point's date is at or before Middle,
                // otherwise its range end.
                if(BeginPoint.Equals(point)) {
                    var beginNode = Tasks[BeginPoint.GetVisibleIndex()];
                    var range = beginNode.Range;
                    var dateTime = point.DateTime <= beginNode.Middle ? range.Start : range.End;
                    yield return point.WithNewDate(dateTime);
                    yield break;
                }
                // If the date is absent, BinarySearch returns the complement of the insertion
                // index, so Dates[index] is the next later date and index - 1 the earlier one. If
                // found, index + 1 and index - 1 are used. Example: Dates [1, 4, 7] and date 5
                // give ~2, offering 7 and 4.
                int index = Array.BinarySearch(Dates, point.DateTime);
                if(index < 0) {
                    index = ~index;
                    if(IsDateIndexValid(index, point))
                        yield return point.WithNewDate(Dates[index]);
                } else if(IsDateIndexValid(index + 1, point))
                    yield return point.WithNewDate(Dates[index + 1]);
                if(IsDateIndexValid(index - 1, point))
                    yield return point.WithNewDate(Dates[index - 1]);
                index = Array.BinarySearch(Positions, point.Position);
                if(index < 0) {
                    index = ~index;
                    if(IsVisibleIndexValid(index, point))
                        yield return point.WithNewPosition(Positions[index]);
                } else if(IsVisibleIndexValid(index + 1, point))
                    yield return point.WithNewPosition(Positions[index + 1]);
                if(IsVisibleIndexValid(index - 1, point))
                    yield return point.WithNewPosition(Positions[index - 1]);
            }
            /// <summary>
            /// A position is accepted unless it lies in the end task's row at a fractional level in
            /// a route that is not top-bottom. In that case it is refused while the end task's
            /// range after Enlarge(-DateMargin) contains the point's date.
            /// </summary>
            bool IsVisibleIndexValid(int idx, GanttPointF point) {
                if(!IsIndexValid(idx, Positions))
                    return false;
                double position = Positions[idx];
                int visibleIndey = GanttPointExtensions.GetVisibleIndex(position);
                if(visibleIndey != EndIndex || Data.IsTopBottom || Math.Abs(visibleIndey - position) < 0.0001)
                    return true;
                return !Tasks[EndIndex].Range.Enlarge(-DateMargin).Contains(point.DateTime, false);
            }
            /// <summary>
            /// Date moves on a whole-number position are always accepted. On a fractional position,
            /// the task of that row is checked. A move is refused when the range MakeValidRange
            /// builds between the two dates contains the task range. A move ending inside the task
            /// range is refused if that span holds the task's Middle, or, on the begin row, if the
            /// start date lies outside the range after Enlarge(-DateMargin).
            /// </summary>
            bool IsDateIndexValid(int idx, GanttPointF point) {
                if(!IsIndexValid(idx, Dates))
                    return false;
                var visibleIndex = point.GetVisibleIndex();
                if(visibleIndex == point.Position)
                    return true;
                var task = Tasks[visibleIndex];
                var range = task.Range;
                var date = Dates[idx];
                var add = date.MakeValidRange(point.DateTime);
                if(add.Contains(range))
                    return false;
                if(range.Contains(date, false)) {
                    if(point.Position == BeginPoint.Position && !range.Enlarge(-DateMargin).Contains(point.DateTime, false))
                        return false;
                    return !add.Contains(task.Middle, false);
                }
                return true;
            }
            static bool IsIndexValid(int index, Array array) => index >= 0 && index < array.Length;
        }
    }
    static class GanttPointExtensions {
        public static GanttAttachmentPoint WithNewDate(this GanttAttachmentPoint point, DateTime dateTime) => new GanttAttachmentPoint(dateTime, point.Index, point.TargetKind);
        public static GanttPoint WithNewDate(this GanttPoint point, DateTime dateTime) => new GanttPoint(dateTime, point.Index);
        public static GanttPointF WithNewDate(this GanttPointF point, DateTime dateTime) => new GanttPointF(dateTime, point.Position);
        public static GanttPointF OffsetDate(this GanttPointF point, TimeSpan offset) => new GanttPointF(point.DateTime.Add(offset), point.Position);
        public static GanttPointF WithNewPosition(this GanttPointF point, double position) => new GanttPointF(point.DateTime, position);
        /// <summary>
        /// Three points on one position are never a corner. Otherwise they are a corner unless all
        /// three share one date, so a run along one position or along one date counts as straight.
        /// </summary>
        public static bool IsCorner(this GanttPointF point, GanttPointF prevPoint, GanttPointF nextPoint) {
            if(prevPoint.Position == point.Position && point.Position == nextPoint.Position)
                return false;
            return prevPoint.DateTime != point.DateTime || point.DateTime != nextPoint.DateTime;
        }
        public static GanttPoint CalcLeftTopPoint(this GanttAttachmentPoint ganttPoint, GanttAttachmentPoint point) => new GanttPoint(point.DateTime.Min(ganttPoint.DateTime), Math.Min(point.Index, ganttPoint.Index));
        /// <summary>
        /// Each interior point that is not a corner is removed. The index then steps back one,
        /// because the previous triple now has a new third point. Example: dates A, B, C on one
        /// position reduce to A, C.
        /// </summary>
        public static IEnumerable<GanttPointF> NormalizePath(IEnumerable<GanttPointF> path) {
            var list = path.ToList();
            for(int i = 0; i < list.Count - 2;) {
                if(list[i + 1].IsCorner(list[i], list[i + 2]))
                    i++;
                else {
                    list.RemoveAt(i + 1);
                    i = Math.Max(0, i - 1);
                }
            }
            return list;
        }
        public static int GetVisibleIndex(this GanttPointF point) => GetVisibleIndex(point.Position);
        /// <summary>
        /// Floor rather than truncation, so 2.7 maps to 2 and -0.5 to -1.
        /// </summary>
        public static int GetVisibleIndex(double position) => (int)Math.Floor(position);
    }
}
