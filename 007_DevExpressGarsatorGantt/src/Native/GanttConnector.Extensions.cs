/*
 * Computes where a Gantt dependency connector is drawn and on which rows and dates its line
 * starts, bends and ends. The Begin/End and link-type matchers at the top feed direction helpers,
 * which decide whether time margins move forward or backward. GetDrawingPoint combines a point's
 * fractional row position from CalculatePosition with a date shifted by line, arrow and milestone
 * margins. It also tests whether the End point enters the task from above or below. Those drawing
 * points are then converted to display coordinates relative to the connector's left-top point, and
 * a StreamGeometryContext helper draws the routed polyline with rounded corners.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using DevExpress.Mvvm.Gantt;
    using DevExpress.Mvvm.Native;
    using DevExpress.Utils;
    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.Grid;
    using DevExpress.Garsator.Gantt;

    public static class ConnectorPointTypeExtensions {
        /// <summary>
        /// Any value other than Begin maps to Begin, so only Begin maps to End.
        /// </summary>
        public static ConnectorPointType Opposite(this ConnectorPointType pointType) {
            return pointType == ConnectorPointType.Begin ? ConnectorPointType.End : ConnectorPointType.Begin;
        }
        /// <summary>
        /// Every non-Begin value selects the end value, in this and the other Match overloads.
        /// </summary>
        public static T Match<T>(this ConnectorPointType pointType, T beginValue, T endValue) {
            return pointType == ConnectorPointType.Begin ? beginValue : endValue;
        }
        /// <summary>
        /// Only the chosen function is invoked.
        /// </summary>
        public static T Match<T>(this ConnectorPointType pointType, Func<T> beginValueFunc, Func<T> endValueFunc) {
            return pointType == ConnectorPointType.Begin ? beginValueFunc() : endValueFunc();
        }
        public static void Match(this ConnectorPointType pointType, Action beginValueAction, Action endValueAction) {
            if(pointType == ConnectorPointType.Begin)
                beginValueAction();
            else
                endValueAction();
        }
        /// <summary>
        /// The start point picks the first half of the link type and the finish point the second,
        /// with Begin meaning Start and End meaning Finish: start End with finish Begin gives
        /// FinishToStart. A null finish point gives null.
        /// </summary>
        public static PredecessorLinkType? GetLinkTypeFromStart(this ConnectorPointType startPointType, ConnectorPointType? finishPointType) {
            return finishPointType.Return(x => (PredecessorLinkType?)startPointType.Match(x.Value.Match(PredecessorLinkType.StartToStart, PredecessorLinkType.StartToFinish),
                x.Value.Match(PredecessorLinkType.FinishToStart, PredecessorLinkType.FinishToFinish)), () => null);
        }
    }
    static class PredecessorLinkTypeExtensions {
        /// <summary>
        /// Selects by the first half of the link type: StartToStart and StartToFinish choose
        /// startValue.
        /// </summary>
        public static T MatchFrom<T>(this PredecessorLinkType linkType, T startValue, T finishValue) {
            return linkType == PredecessorLinkType.StartToStart || linkType == PredecessorLinkType.StartToFinish ? startValue : finishValue;
        }
        /// <summary>
        /// Selects by the second half: StartToStart and FinishToStart choose startValue.
        /// </summary>
        public static T MatchTo<T>(this PredecessorLinkType linkType, T startValue, T finishValue) {
            return linkType == PredecessorLinkType.StartToStart || linkType == PredecessorLinkType.FinishToStart ? startValue : finishValue;
        }
    }
    static class GanttConnectorExtensions {
        public static GanttConnectorData GetConnectorData(this GanttConnector connector) {
            return connector.DataContext as GanttConnectorData;
        }
        public static DateTime GetMinDate(this GanttConnector connector) {
            return connector.BeginPoint.DateTime.Min(connector.EndPoint.DateTime);
        }
        public static DateTime GetMaxDate(this GanttConnector connector) {
            return connector.BeginPoint.DateTime.Max(connector.EndPoint.DateTime);
        }
        public static IEnumerable<GanttPointF> GetDrawingPoints(this GanttConnector connector) {
            // When the connector has no routed Points (null or empty), the line falls back to its
            // two drawing endpoints.
            if(connector.Points?.Any() != true) return new[] { connector.GetDrawingPoint(ConnectorPointType.Begin), connector.GetDrawingPoint(ConnectorPointType.End) };
            return connector.Points;
        }
        public static TimeSpan GetTimeMargin(this GanttConnector connector, int? margin = null) {
            // The margin counts Scale steps: a Scale of one hour with margin 5 gives five hours. A
            // null margin uses LineMargin.
            return TimeSpan.FromTicks(connector.LogicalToDisplay.Scale.Ticks * ((margin != null) ? (int)margin : connector.LineMargin));
        }
        /// <summary>
        /// Margin for one end: LineMargin, plus MilestoneLineMargin when that end's task is a
        /// milestone, plus the truncated arrow width at End. With 8, 4 and an arrow 6.8 wide, a
        /// milestone End gets 8 + 4 + 6 = 18 steps.
        /// </summary>
        public static TimeSpan GetTimeMargin(this GanttConnector connector, ConnectorPointType pointType) {
            int lineMarginSize = connector.LineMargin;
            if(connector.IsMilestone(pointType))
                lineMarginSize += connector.MilestoneLineMargin;
            if(pointType == ConnectorPointType.End)
                lineMarginSize += (int)connector.ArrowSize.Width;
            return TimeSpan.FromTicks(connector.LogicalToDisplay.Scale.Ticks * lineMarginSize);
        }
        public static IEnumerable<Point> GetDisplayLocalPoints(this GanttConnector connector) {
            // Points are made relative to the left-top of the begin and end points, so they are
            // local to the connector's own arrange rectangle.
            GanttPoint relativePoint = CalcLeftTopPoint(connector);
            LogicalToDisplay logicalToDisplay = connector.LogicalToDisplay;
            return connector.GetDrawingPoints().Select(point => logicalToDisplay.ToDisplayPoint(point, relativePoint));
        }
        public static Rect GetDisplayBounds(this GanttConnector connector) {
            // Seeding with MaxValue/MinValue lets the first point replace every edge;
            // GetDrawingPoints supplies at least two points when no route exists.
            var pointBounds = connector.GetDisplayLocalPoints().Aggregate(new { Left = Double.MaxValue, Top = Double.MaxValue, Right = Double.MinValue, Bottom = Double.MinValue },
                (bounds, point) => new {
                    Left = Math.Min(bounds.Left, point.X),
                    Top = Math.Min(bounds.Top, point.Y),
                    Right = Math.Max(bounds.Right, point.X),
                    Bottom = Math.Max(bounds.Bottom, point.Y)
                });
            return new Rect(new Point(pointBounds.Left, pointBounds.Top), new Point(pointBounds.Right, pointBounds.Bottom));
        }
        public static GanttPoint CalcLeftTopPoint(this GanttConnector connector) {
            return connector.BeginPoint.CalcLeftTopPoint(connector.EndPoint);
        }
        public static GanttPointF GetDrawingPoint(this GanttConnector connector, ConnectorPointType pointType) {
            // The row position from CalculatePosition replaces the point's own position; the date
            // is adjusted below.
            var point = (GanttPointF)connector.GetPoint(pointType);
            point = point.WithNewPosition(connector.CalculatePosition(pointType));
            bool isMilestone = connector.IsMilestone(pointType);
            var timeMargin = TimeSpan.Zero;
            var timeDirection = pointType.CalculateTimeDirection(connector.PredecessorLinkType);
            DateTime time = point.DateTime;
            var logicalToDisplay = connector.LogicalToDisplay;
            var connectorLinkType = connector.PredecessorLinkType;
            // At a top/bottom End point, the line enters the task vertically. Its date is derived
            // from the opposite drawing point plus a directed line margin. Begin is never
            // top/bottom, so the recursive call on the opposite point goes only one level deep.
            if(connector.IsTopBottomPoint(pointType)) {
                TimeSpan timeMarginWithDirection = GetActualMargin(connectorLinkType, pointType.Opposite(), connector.GetTimeMargin());
                DateTime oppositePointDateTime = connector.GetDrawingPoint(pointType.Opposite()).DateTime;
                DateTime calculatedDateTime = logicalToDisplay.AddDuration(oppositePointDateTime, timeMarginWithDirection, timeDirection);
                // FinishToStart, and FinishToFinish into a milestone, keep the later of the two
                // dates; other link types keep the earlier.
                time = connectorLinkType == PredecessorLinkType.FinishToStart || (isMilestone && connectorLinkType == PredecessorLinkType.FinishToFinish)
                    ? time.Max(calculatedDateTime)
                    : time.Min(calculatedDateTime);
            }
            else if(isMilestone)
                timeMargin = connector.GetMilestoneTimeMargin(pointType);
            // In the top/bottom case timeMargin stays zero, so only the clamped date is used.
            return point.WithNewDate(logicalToDisplay.AddDuration(time, timeMargin, timeDirection));
        }
        public static Point GetDisplayPoint(this GanttConnector connector, ConnectorPointType pointType) {
            return connector.LogicalToDisplay.ToDisplayPoint(connector.GetDrawingPoint(pointType), connector.CalcLeftTopPoint());
        }
        public static TimeDirection CalculateTimeDirection(this ConnectorPointType pointType, PredecessorLinkType linkType) {
            // Begin follows the first half of the link type and End the second; Start gives
            // Forward and Finish gives Backward. For FinishToStart, Begin is Backward and End is
            // Forward.
            return pointType.Match(linkType.MatchFrom(TimeDirection.Forward, TimeDirection.Backward), linkType.MatchTo(TimeDirection.Forward, TimeDirection.Backward));
        }
        public static TimeDirection Inverse(this TimeDirection timeDirection) {
            return timeDirection == TimeDirection.Forward ? TimeDirection.Backward : TimeDirection.Forward;
        }
        /// <summary>
        /// Returns a fractional row: the node's visible index plus the vertical fraction of that
        /// row where the line attaches. Bounds stored on the connector data take priority over the
        /// node's rendered task bounds.
        /// </summary>
        public static double CalculatePosition(this GanttConnector connector, ConnectorPointType pointType) {
            var node = connector.GetNode(pointType);
            var taskBounds = pointType.Match(() => connector.GetConnectorData().BeginTaskBounds, () => connector.GetConnectorData().EndTaskBounds) ?? node.GetTaskRenderBounds();
            int nodeVisibleIndex = connector.LogicalToDisplay.GetNodeVisibleIndex(node);
            // Without task bounds the line attaches at mid-row: visible index 3 gives 3.5.
            if(taskBounds.IsEmpty) return nodeVisibleIndex + 0.5;
            double rowHeight = connector.LogicalToDisplay.GetRowHeight(nodeVisibleIndex);
            double offset = 0.0;
            if(connector.IsTopBottomPoint(pointType))
                offset = pointType.Match(() =>
                    (taskBounds.Top + taskBounds.Height / 2) / rowHeight,
                    () => (nodeVisibleIndex > connector.GetPoint(pointType.Opposite()).Index ? taskBounds.Top : taskBounds.Bottom) / rowHeight);
            else
                offset = (taskBounds.Top + taskBounds.Height / 2) / rowHeight;
            return nodeVisibleIndex + offset;
        }
        /// <summary>
        /// Decides whether the End point is reached vertically from above or below rather than
        /// horizontally. Both dates go through AddDuration with a zero span in their own time
        /// direction before they are compared.
        /// </summary>
        internal static bool IsTopBottomPoint(this GanttConnector connector, ConnectorPointType pointType) {
            if(pointType == ConnectorPointType.Begin) return false;
            var linkType = connector.PredecessorLinkType;
            var logicalToDisplay = connector.LogicalToDisplay;
            DateTime startOrEnd = logicalToDisplay.AddDuration(connector.GetPoint(pointType).DateTime, TimeSpan.Zero, pointType.CalculateTimeDirection(linkType));
            var oppositeType = pointType.Opposite();
            DateTime oppositeStartOrEnd = logicalToDisplay.AddDuration(connector.GetPoint(oppositeType).DateTime, TimeSpan.Zero, oppositeType.CalculateTimeDirection(linkType));
            if(connector.IsMilestone(pointType)) {
                // A milestone too close to the opposite date, within this end's full margin, is
                // entered horizontally. StartToStart with End before Begin, or FinishToFinish with
                // End after it, makes the line bend around the milestone.
                if(Math.Abs(logicalToDisplay.GetDuration(startOrEnd, oppositeStartOrEnd).Ticks) <= Math.Abs(connector.GetTimeMargin(pointType).Ticks)) return false;
                bool isBendBeforeStart = linkType == PredecessorLinkType.StartToStart && startOrEnd < oppositeStartOrEnd || linkType == PredecessorLinkType.FinishToFinish && startOrEnd > oppositeStartOrEnd;
                if(isBendBeforeStart) return true;
            }
            // Without those milestone cases, only StartToFinish with End not after Begin, or
            // FinishToStart with End not before Begin, is entered vertically.
            return (linkType == PredecessorLinkType.StartToFinish && startOrEnd <= oppositeStartOrEnd) || (linkType == PredecessorLinkType.FinishToStart && startOrEnd >= oppositeStartOrEnd);
        }
        internal static bool IsMilestone(this GanttConnector connector, ConnectorPointType pointType) {
            var node = connector.GetNode(pointType);
            // A connector with no data or node is treated as not a milestone.
            if(node == null) return false;
            return node.IsMilestone();
        }
        /// <summary>
        /// Shifts a horizontally entered milestone end by half its rendered width, rounded with
        /// Math.Round: a width of 13 gives 6. Empty bounds fall back to MilestoneLineMargin, and
        /// top/bottom points get no shift.
        /// </summary>
        static TimeSpan GetMilestoneTimeMargin(this GanttConnector connector, ConnectorPointType pointType) {
            if(connector.IsTopBottomPoint(pointType)) return TimeSpan.Zero;
            var node = connector.GetNode(pointType);
            var taskBounds = node.GetTaskRenderBounds();
            int lineMarginSize = (taskBounds.IsEmpty) ? connector.MilestoneLineMargin : (int)Math.Round(taskBounds.Width / 2);
            return GetActualMargin(connector.PredecessorLinkType, pointType, connector.GetTimeMargin(lineMarginSize));
        }
        /// <summary>
        /// A Backward end keeps the margin positive; a Forward end negates it.
        /// </summary>
        static TimeSpan GetActualMargin(PredecessorLinkType linkType, ConnectorPointType pointType, TimeSpan timeMargin) {
            var timeDirection = pointType.CalculateTimeDirection(linkType);
            return timeDirection == TimeDirection.Backward ? timeMargin : -timeMargin;
        }
        public static GanttPoint GetPoint(this GanttConnectorData connectorData, ConnectorPointType pointType) {
            return (GanttPoint)pointType.Match(connectorData.BeginPoint, connectorData.EndPoint);
        }
        public static bool IsConnected(this GanttConnectorData connectorData) {
            // Both node values must report IsRight.
            return connectorData.BeginNode.IsRight() && connectorData.EndNode.IsRight();
        }
        public static GanttPoint GetPoint(this GanttConnector connector, ConnectorPointType pointType) {
            return (GanttPoint)pointType.Match(connector.BeginPoint, connector.EndPoint);
        }
        public static GanttNode GetNode(this GanttConnectorData connectorData, ConnectorPointType pointType) {
            return pointType.Match(connectorData.BeginNode, connectorData.EndNode).ToRight();
        }
        public static GanttNode GetNode(this GanttConnector connector, ConnectorPointType pointType) {
            var connectorData = connector.GetConnectorData();
            // Without connector data no node is available, so the default (null) is returned.
            if(connectorData == null) return default(GanttNode);
            return connectorData.GetNode(pointType);
        }
        public static bool EqualsToNewConnector(this GanttConnectorData connectorData, NewConnector newConnector) {
            // Null data matches only a null newConnector; otherwise begin node, end node and link
            // type must all be equal.
            return connectorData.Return(data =>
                newConnector != null && data.BeginNode.ToRight() == newConnector.BeginNode && data.EndNode.ToRight() == newConnector.EndNode && data.LinkType == newConnector.LinkType,
                () => newConnector == null);
        }
        public static Point GetLocation(this GanttConnector connector, DateTime relativeTo) {
            return connector.LogicalToDisplay.GetPointOffset(connector.CalcLeftTopPoint(), relativeTo);
        }
        /// <summary>
        /// Returns the bounds, in root coordinates, of the first element found from child that
        /// GanttConnector marks as an attachment target, or Rect.Empty if none. TransformToAncestor
        /// requires root to be a visual ancestor of that element.
        /// </summary>
        public static Rect FindChildAttachmentTargetBounds(this FrameworkElement root, FrameworkElement child) {
            var attachmentTargetElement = DevExpress.Garsator.Core.Native.LayoutHelper.FindElement(child, x => GanttConnector.GetIsAttachmentTarget(x));
            if(attachmentTargetElement == null) return Rect.Empty;
            return attachmentTargetElement.TransformToAncestor(root).TransformBounds(new Rect(attachmentTargetElement.RenderSize));
        }
    }
    static class StreamGeometryContextExtensions {
        /// <summary>
        /// With a zero radius or fewer than two points this draws a plain polyline. Otherwise each
        /// point except the last becomes a rounded corner. It draws a line to a point near the
        /// corner on the incoming side, then an arc to a point near it on the outgoing side. `from`
        /// carries the previous point, so the first corner uses the caller's current position.
        /// </summary>
        public static void PolyLineTo(this StreamGeometryContext context, IList<Point> points, bool isStroked, bool isSmoothJoin, int cornerRadius, Point from) {
            if(cornerRadius == 0 || points.Count < 2) {
                context.PolyLineTo(points, isStroked, isSmoothJoin);
                return;
            }
            var arcSize = new Size(cornerRadius, cornerRadius);
            for(int i = 0; i < points.Count - 1; i++) {
                Point corner = points[i];
                Point next = points[i + 1];
                Point arcStart = MathHelper.MovePoint(corner, from, -cornerRadius);
                Point arcEnd = MathHelper.MovePoint(corner, next, -cornerRadius);
                // The sign of the sine of the turn angle chooses the arc's sweep, so left and
                // right turns bend the correct way.
                var sweepDirection = Math.Sin(MathHelper.GetAngleRad(from, corner, next)) > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                context.LineTo(arcStart, true, true);
                context.ArcTo(arcEnd, arcSize, 0, false, sweepDirection, isStroked, isSmoothJoin);
                from = corner;
            }
            // The last point is never rounded and is reached with a straight segment.
            context.LineTo(points[points.Count - 1], isStroked, isSmoothJoin);
        }
    }
}
