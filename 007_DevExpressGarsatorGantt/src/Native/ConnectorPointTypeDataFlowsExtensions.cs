/*
 * Maps the two ends of a dependency link, and the start or finish point of a task, onto the
 * matching members of connector data, nodes and the view. Callers can then write one code path and
 * pick Begin or End, Start or Finish, as an argument instead of duplicating it per end. The Begin
 * end follows the predecessor side: its task, node, outgoing connector list, processor, point and
 * loaded flag. The End end follows the dependent side.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace DevExpress.Garsator.Gantt.Native {
	static class ConnectorPointTypeDataFlowsExtensions {
		/// <summary>
		/// The Begin end of a link belongs to the predecessor task; the End end to the dependent
		/// task.
		/// </summary>
		public static object Task(this ConnectorPointType pointType, GanttConnectorData connectorData) {
			return pointType == ConnectorPointType.Begin ? connectorData.PredecessorTask : connectorData.Task;
		}
		public static Either<object, GanttNode> Node(this ConnectorPointType pointType, GanttConnectorData connectorData) {
			// The node is an Either, so an end can hold a GanttNode or some other object.
			return pointType == ConnectorPointType.Begin ? connectorData.BeginNode : connectorData.EndNode;
		}
		public static void SetNode(this ConnectorPointType pointType, GanttConnectorData connectorData, Either<object, GanttNode> node) {
			if(pointType == ConnectorPointType.Begin) {
				connectorData.BeginNode = node;
			} else {
				connectorData.EndNode = node;
			}
		}
		public static IList<GanttConnectorData> NodeConnectors(this ConnectorPointType pointType, GanttNode node) {
			// A link starts at its predecessor, so the Begin end reads outgoing links and the End
			// end incoming ones.
			return pointType == ConnectorPointType.Begin ? node.OutgoingConnectors : node.IncomingConnectors;
		}
		/// <summary>
		/// The two ends are stored differently. Begin replaces the node's outgoing list directly,
		/// while End hands the collection to the node's predecessor links processor as attached
		/// data rather than assigning IncomingConnectors.
		/// </summary>
		public static void SetNodeConnectors(this ConnectorPointType pointType, GanttNode node,
			ObservableCollection<GanttConnectorData> connectors) {
			if(pointType == ConnectorPointType.Begin) {
				node.OutgoingConnectors = connectors;
			} else {
				node.PredecessorLinksProcessor.AttachedData = connectors;
			}
		}
		public static ItemLinksProcessor<GanttConnectorData, GanttNode> ConnectorsProcessor(this ConnectorPointType pointType, GanttView view) {
			return pointType == ConnectorPointType.Begin ? view.NodeOutgoingConnectorsProcessor : view.NodeIncomingConnectorsProcessor;
		}
		public static void SetPoint(this ConnectorPointType pointType, GanttConnectorData connectorData, GanttAttachmentPoint point) {
			if(pointType == ConnectorPointType.Begin) {
				connectorData.BeginPoint = point;
			} else {
				connectorData.EndPoint = point;
			}
		}
		public static void SetPointIsLoaded(this ConnectorPointType pointType, GanttConnectorData connectorData, bool isLoaded) {
			if(pointType == ConnectorPointType.Begin) {
				connectorData.BeginPointIsLoaded = isLoaded;
			} else {
				connectorData.EndPointIsLoaded = isLoaded;
			}
		}
		/// <summary>
		/// A node's dates are nullable, so the result can be null for a node without a start or
		/// finish. Values other than Start and Finish throw.
		/// </summary>
		public static DateTime? Date(this TaskPointType pointType, GanttNode node) {
			switch(pointType) {
				case TaskPointType.Start: return node.StartDate;
				case TaskPointType.Finish: return node.FinishDate;
				default: throw new InvalidOperationException();
			}
		}
		public static DateTime Date(this TaskPointType pointType, DateTimeRange range) {
			switch(pointType) {
				case TaskPointType.Start: return range.Start;
				case TaskPointType.Finish: return range.End;
				default: throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// The given date is kept as one end of the range, and the view computes the other end from
		/// the duration. For Start, pointDate is the range start and the finish comes from
		/// TaskFinishDate. For Finish, pointDate is the range end and the start comes from
		/// TaskStartDate.
		/// </summary>
		public static DateTimeRange TaskBounds(this TaskPointType pointType, DateTime pointDate, TimeSpan duration, GanttView view) {
			switch(pointType) {
				case TaskPointType.Start: return new DateTimeRange(pointDate, view.TaskFinishDate(pointDate, duration));
				case TaskPointType.Finish: return new DateTimeRange(view.TaskStartDate(duration, pointDate), pointDate);
				default: throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Picks which point of a task a link end attaches to. In FinishToStart, the Begin end sits
		/// on the predecessor's Finish and the End end on the dependent's Start. In StartToFinish,
		/// Begin sits on Start and End on Finish. FinishToFinish and StartToStart use the same
		/// point for both ends.
		/// </summary>
		public static TaskPointType NodePoint(this ConnectorPointType pointType, PredecessorLinkType type) {
			switch(type) {
				case PredecessorLinkType.FinishToFinish: return TaskPointType.Finish;
				case PredecessorLinkType.FinishToStart: return pointType == ConnectorPointType.End ? TaskPointType.Start : TaskPointType.Finish;
				case PredecessorLinkType.StartToFinish: return pointType == ConnectorPointType.Begin ? TaskPointType.Start : TaskPointType.Finish;
				case PredecessorLinkType.StartToStart: return TaskPointType.Start;
				default: throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Only Start shifts forward in time. Finish, and any other value, shifts backward.
		/// </summary>
		public static TimeDirection ShiftingDirection(this TaskPointType pointType) {
			switch(pointType) {
				case TaskPointType.Start: return TimeDirection.Forward;
				default: return TimeDirection.Backward;
			}
		}
	}
}
