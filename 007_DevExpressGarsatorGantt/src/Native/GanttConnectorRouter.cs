/*
 * Routes Gantt connector lines. For each connector it collects the begin and end drawing points
 * plus the time ranges of the task rows it links, passes these to an IGanttRouter, and stores the
 * returned points on the connector's data. The end task is added only when it sits on a different
 * visible row than the begin task. All routes are computed before any connector is updated.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt.Native {
	class GanttConnectorRouter {
		readonly IGanttRouter router;
		public GanttConnectorRouter()
			: this(new GanttRouter()) { }
		/// <summary>
		/// Lets a different router be supplied in place of the default GanttRouter.
		/// </summary>
		internal GanttConnectorRouter(IGanttRouter router) {
			this.router = router;
		}
		public void RouteConnectors(GanttView view, IEnumerable<GanttConnector> connectors) {
			// ToDictionary throws if the same connector appears twice.
			var connectorsData = connectors.ToDictionary(x => x, x => {
				var beginPoint = x.GetDrawingPoint(ConnectorPointType.Begin);
				var endPoint = x.GetDrawingPoint(ConnectorPointType.End);
				var tasks = new List<GanttNodeRouteData>{GetNodeRouteData(view, x, ConnectorPointType.Begin)};
				if(beginPoint.GetVisibleIndex() != endPoint.GetVisibleIndex()) tasks.Add(GetNodeRouteData(view, x, ConnectorPointType.End));
				return new GanttRouteData(beginPoint, endPoint, tasks, x.IsTopBottomPoint(ConnectorPointType.End));
			});
			// ToList forces each route to be computed once and freezes the point list handed to
			// the connector.
			var calculatedData = connectorsData.ToDictionary(x => x.Key, x => router.RouteGanttConnector(x.Value).ToList().AsReadOnly());
			calculatedData.ForEach(x => x.Key.GetConnectorData().Points = x.Value);
		}
		/// <summary>
		/// Takes the middle from the bar's visible range before the connector's time margin widens
		/// it, so enlarging does not shift the midpoint.
		/// </summary>
		GanttNodeRouteData GetNodeRouteData(GanttView view, GanttConnector connector, ConnectorPointType pointType) {
			var node = (GanttNode)connector.LogicalToDisplay.GetNodeByIndex(connector.GetPoint(pointType).Index);
			var range = node.GetVisibleRange(view);
			var middle = range.Start + range.Duration.MultiplyExact(0.5);
			range = range.Enlarge(connector.GetTimeMargin(pointType), view);
			return new GanttNodeRouteData(connector.LogicalToDisplay.GetNodeVisibleIndex(node), range, middle);
		}
	}
	class GanttRouteData {
		public readonly GanttPointF BeginPoint;
		public readonly GanttPointF EndPoint;
		public readonly bool IsTopBottom;
		public IEnumerable<GanttNodeRouteData> Tasks;
		public GanttRouteData(GanttPointF beginPoint, GanttPointF endPoint, IEnumerable<GanttNodeRouteData> tasks, bool isTopBottom) {
			BeginPoint = beginPoint;
			EndPoint = endPoint;
			Tasks = tasks;
			IsTopBottom = isTopBottom;
		}
	}
	class GanttNodeRouteData {
		public readonly int VisibleIndex;
		public readonly DateTimeRange Range;
		public readonly DateTime Middle;
		public GanttNodeRouteData(int visibleIndex, DateTimeRange range, DateTime middle) {
			Range = range;
			Middle = middle;
			VisibleIndex = visibleIndex;
		}
	}
}
