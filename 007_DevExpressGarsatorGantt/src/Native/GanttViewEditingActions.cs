using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// What the user's edits do to the bound data: moving, resizing, drawing and removing tasks,
	/// drawing and removing links, and the scheduling that follows, which moves each successor
	/// task to the date its predecessor links allow.
	/// </summary>
	static class GanttViewEditingActions {
		#region edit permissions
		public static bool CanMoveTask(this GanttView view, GanttNode node) {
			return node != null && node.TaskKind != GanttTaskKind.Summary && view.AllowEditing(GanttColumnBindingSource.StartDate);
		}
		public static bool CanResizeTask(this GanttView view, GanttNode node) {
			return node != null && node.TaskKind != GanttTaskKind.Milestone
				&& (node.TaskKind != GanttTaskKind.Summary || view.AllowSummaryTaskFinishDateMove)
				&& (view.AllowEditing(GanttColumnBindingSource.FinishDate) || view.AllowEditing(GanttColumnBindingSource.Duration));
		}
		public static bool CanChangeTaskProgress(this GanttView view, GanttNode node) {
			return node != null && node.TaskKind != GanttTaskKind.Milestone
				&& (node.TaskKind != GanttTaskKind.Summary || view.AllowSummaryTaskProgressMove)
				&& view.AllowEditing(GanttColumnBindingSource.Progress);
		}
		public static bool CanConnectToNode(this GanttView view, GanttNode node) {
			return node != null && !node.IsEmpty();
		}
		/// <summary>
		/// A link may not join a task to itself, to its own summary or subtask, or close a cycle.
		/// </summary>
		public static bool CanConnectNodesCore(this GanttView view, GanttNode predecessor, GanttNode successor, GanttNode existingSuccessor) {
			if(predecessor == null || successor == null || predecessor == successor) return false;
			if(predecessor.GetParents().Contains(successor) || successor.GetParents().Contains(predecessor)) return false;
			return !GanttNodeExtensions.GraphWalker.HasCycle(predecessor, successor);
		}
		public static bool CanConnectNodes(this GanttView view, GanttNode predecessor, GanttNode successor, GanttNode existingSuccessor) {
			return view.CanConnectNodesCore(predecessor, successor, existingSuccessor)
				&& (existingSuccessor == successor || !successor.IncomingConnectors.Any(x => x.BeginNode.Match(_ => false, node => node == predecessor)));
		}
		#endregion
		#region task edits
		static void SetStart(GanttView view, GanttNode node, DateTime start, TimeSpan duration) {
			var finish = view.TaskFinishDate(start, duration);
			node.StartDate = start;
			node.FinishDate = finish;
			view.TaskStartDateMappingData.SetNonCalculatedValue(node, start);
			view.TaskFinishDateMappingData.SetNonCalculatedValue(node, finish);
		}
		public static void MoveCurrentTask(this GanttView view, DateTime startDate) {
			var node = view.FocusedNode();
			if(node == null) return;
			SetStart(view, node, startDate, node.Duration);
			if(view.AllowSchedulingOnEditing) view.ScheduleDependentTasks(node);
		}
		public static void ResizeCurrentTask(this GanttView view, DateTime finishDate) {
			var node = view.FocusedNode();
			if(node == null || node.StartDate == null) return;
			var duration = view.TaskDuration(node.StartDate.Value, finishDate);
			node.FinishDate = finishDate;
			node.Duration = duration;
			view.TaskFinishDateMappingData.SetNonCalculatedValue(node, finishDate);
			view.TaskDurationMappingData.SetNonCalculatedValue(node, duration);
			if(view.AllowSchedulingOnEditing) view.ScheduleDependentTasks(node);
		}
		public static void ChangeCurrentTaskProgress(this GanttView view, double progress) {
			var node = view.FocusedNode();
			if(node == null) return;
			node.Progress = progress;
			view.TaskProgressMappingData.SetNonCalculatedValue(node, progress);
		}
		public static void AddNewTask(this GanttView view, DateTimeRange range) {
			view.AddNewNode(range);
		}
		public static void RemoveCurrentTask(this GanttView view) {
			var node = view.FocusedNode();
			if(node != null) view.DeleteTask(node);
		}
		/// <summary>
		/// After a date cell edit the other two of start, finish and duration follow: a new start or
		/// duration moves the finish, a new finish changes the duration.
		/// </summary>
		public static void OnStartDateEdited(this GanttView view, TaskBoundsType boundsType, GanttNode node, DateTime? startDate) {
			if(startDate == null) return;
			if(boundsType == TaskBoundsType.Actual) {
				SetStart(view, node, startDate.Value, node.Duration);
				if(view.AllowSchedulingOnEditing) view.ScheduleDependentTasks(node);
			} else {
				var finish = view.TaskFinishDate(startDate.Value, node.BaselineDuration);
				node.BaselineFinishDate = finish;
				view.TaskBaselineFinishDateMappingData.SetNonCalculatedValue(node, finish);
			}
		}
		public static void OnDurationEdited(this GanttView view, TaskBoundsType boundsType, GanttNode node, TimeSpan duration) {
			var start = boundsType == TaskBoundsType.Actual ? node.StartDate : node.BaselineStartDate;
			if(start == null) return;
			var finish = view.TaskFinishDate(start.Value, duration);
			if(boundsType == TaskBoundsType.Actual) {
				node.FinishDate = finish;
				view.TaskFinishDateMappingData.SetNonCalculatedValue(node, finish);
				if(view.AllowSchedulingOnEditing) view.ScheduleDependentTasks(node);
			} else {
				node.BaselineFinishDate = finish;
				view.TaskBaselineFinishDateMappingData.SetNonCalculatedValue(node, finish);
			}
		}
		public static void OnFinishDateEdited(this GanttView view, TaskBoundsType boundsType, GanttNode node, DateTime? finishDate) {
			var start = boundsType == TaskBoundsType.Actual ? node.StartDate : node.BaselineStartDate;
			if(start == null || finishDate == null) return;
			var duration = view.TaskDuration(start.Value, finishDate.Value);
			if(boundsType == TaskBoundsType.Actual) {
				node.Duration = duration;
				view.TaskDurationMappingData.SetNonCalculatedValue(node, duration);
				if(view.AllowSchedulingOnEditing) view.ScheduleDependentTasks(node);
			} else {
				node.BaselineDuration = duration;
				view.TaskBaselineDurationMappingData.SetNonCalculatedValue(node, duration);
			}
		}
		#endregion
		#region links
		static IList LinksSource(GanttView view) => view.PredecessorLinksSource as IList;
		/// <summary>
		/// Removes the edited link, if any, then adds the drawn one through AddingNewPredecessorLink
		/// and schedules its successor.
		/// </summary>
		public static void ChangeConnector(this GanttView view, NewConnector newConnector, GanttConnectorData connectorData) {
			var links = LinksSource(view);
			if(links == null) return;
			if(connectorData != null) links.Remove(connectorData.Content);
			if(newConnector == null) return;
			object link = null;
			view.RaiseAddingNewPredecessorLink(ref link, newConnector.EndNode.Content, newConnector.BeginNode.Content, newConnector.LinkType);
			if(link == null) return;
			links.Add(link);
			if(view.AllowSchedulingOnEditing) view.ScheduleTask(newConnector.EndNode);
		}
		public static object GetEditablePredecessorLinks(GanttView view, GanttNode node) {
			return node.IncomingConnectors.Select(x => x.Content).ToList();
		}
		/// <summary>
		/// Makes the node's links those in the value: links no longer listed leave the source and new
		/// ones join it.
		/// </summary>
		public static void SetEditablePredecessorLinks(GanttView view, GanttNode node, object value) {
			SetLinks(LinksSource(view), node.IncomingConnectors.Select(x => x.Content).ToList(), value as IEnumerable);
		}
		public static object GetEditableResourceLinks(GanttView view, GanttNode node) {
			return node.ResourceLinks.Select(x => x.Content).ToList();
		}
		/// <summary>
		/// The editor gives the rows it keeps: a row of a resource not yet linked gets a new link
		/// through AddingNewResourceLink.
		/// </summary>
		public static void SetEditableResourceLinks(GanttView view, GanttNode node, object value) {
			var rows = (value as IEnumerable)?.Cast<object>().Select(x => {
				var row = x as EditableResourceLinkData;
				if(row == null) return x;
				if(row.IsAssigned) return row.ResourceLink.Content;
				object link = null;
				view.RaiseAddingNewResourceLink(ref link, node.Content, row.ResourceData?.Content, row.AllocationPercentage);
				return link;
			}).Where(x => x != null).ToList();
			SetLinks(view.ResourceLinksSource as IList, node.ResourceLinks.Select(x => x.Content).ToList(), rows);
		}
		static void SetLinks(IList source, List<object> current, IEnumerable value) {
			if(source == null || value == null) return;
			var wanted = value.Cast<object>().ToList();
			foreach(var link in current.Except(wanted)) source.Remove(link);
			foreach(var link in wanted.Except(current)) source.Add(link);
		}
		#endregion
		#region scheduling
		static IEnumerable<GanttNode> Successors(GanttNode node) =>
			node.GetLeafs().SelectMany(x => x.OutgoingConnectors).Select(x => x.EndNode).Rights().SelectMany(x => x.GetLeafs());
		/// <summary>
		/// The tasks whose dates may change when the nodes go: their successors, and (expanded to
		/// their tasks) their summaries. The links touching the removed nodes leave the source
		/// through the returned cleanup.
		/// </summary>
		public static IEnumerable<Stated<bool, GanttNode>> PrepareToRemove(GanttView view, HashSet<GanttNode> nodes, out Action cleanupConnectors) {
			var removedLinks = nodes.SelectMany(x => x.GetSelfAndChildren()).SelectMany(x => x.IncomingConnectors.Concat(x.OutgoingConnectors)).Select(x => x.Content).Distinct().ToList();
			cleanupConnectors = () => {
				var links = LinksSource(view);
				if(links != null) removedLinks.ForEach(x => links.Remove(x));
			};
			return PrepareToMove(view, nodes);
		}
		public static IEnumerable<Stated<bool, GanttNode>> PrepareToMove(GanttView view, HashSet<GanttNode> nodes) {
			var successors = nodes.SelectMany(Successors).Where(x => !nodes.Contains(x)).Distinct().Select(x => x.WithState(false));
			var parents = nodes.Select(x => (GanttNode)x.ParentNode).Where(x => x != null && !x.IsRootNode && !nodes.Contains(x)).Distinct().Select(x => x.WithState(true));
			return successors.Concat(parents).ToList();
		}
		/// <summary>
		/// Deletes the nodes' items from the items source, then schedules what was asked.
		/// </summary>
		public static void DeleteAndSchedule(GanttView view, DeleteAndScheduleActionData data, bool raiseEvents) {
			var items = view.Gantt?.ItemsSource as IList;
			if(items != null)
				foreach(var node in data.NodesToDelete) items.Remove(node.Content);
			var schedule = data.ScheduleData;
			if(schedule.ScheduleAll) {
				if(view.DataProvider?.RootNode != null) Schedule(view, view.DataProvider.RootNode.GetLeafs());
				return;
			}
			Schedule(view, schedule.NodesToSchedule.Where(x => !data.NodesToDelete.Contains(x))
				.Concat(schedule.NodesToScheduleDependentNodes.Where(x => !data.NodesToDelete.Contains(x)).SelectMany(Successors)));
		}
		/// <summary>
		/// The start the node's predecessor links allow: for finish-to-start the predecessor's
		/// finish plus the lag, for start-to-start its start plus the lag; finish-to-finish and
		/// start-to-finish give the finish, and the start is found back from the duration. With
		/// several links the latest wins; with none the node keeps its start.
		/// </summary>
		internal static DateTime? ScheduledStart(DurationCalculator calculator, GanttNode node) {
			DateTime? result = null;
			foreach(var link in node.IncomingConnectors.Where(x => x.IsLoaded)) {
				var predecessor = link.BeginNode.Match(_ => null, x => x);
				if(predecessor?.StartDate == null || predecessor.FinishDate == null) continue;
				var from = link.LinkType.MatchFrom(predecessor.StartDate.Value, predecessor.FinishDate.Value);
				var bound = calculator.AddDuration(from, link.Lag, TimeDirection.Forward, false, DurationKind.WithoutHolidaysAndNonworkingTime);
				// A bound finish gives the start the way TaskStartDate does: the duration back from it.
				var start = link.LinkType.MatchTo(bound, calculator.AddDuration(bound, -node.Duration, TimeDirection.Forward, false, DurationKind.WithoutHolidaysAndNonworkingTime));
				result = result == null ? start : result.Value.Max(start);
			}
			return result;
		}
		/// <summary>
		/// Schedules the tasks and, in link order, every task after them. Links into a task that
		/// QueryAllowScheduleTask keeps in place and that starts too early stay invalid; they go to
		/// TasksScheduled, whose handler may ask for a rollback. Returns false, changing nothing,
		/// when the links among the tasks form a cycle, and false after the changes when a
		/// rollback is asked for.
		/// </summary>
		public static bool Schedule(GanttView view, IEnumerable<GanttNode> nodes) {
			var order = new List<GanttNode>();
			var state = new Dictionary<GanttNode, bool>();
			bool Visit(GanttNode node) {
				if(state.TryGetValue(node, out var done)) return done;
				state[node] = false;
				foreach(var successor in Successors(node))
					if(!Visit(successor)) return false;
				state[node] = true;
				order.Add(node);
				return true;
			}
			foreach(var node in nodes.SelectMany(x => x.GetLeafs()))
				if(!Visit(node)) return false;
			order.Reverse();
			var invalidLinks = new List<object>();
			foreach(var node in order) {
				var start = ScheduledStart(view.DurationCalculator, node);
				if(start == null || start == node.StartDate) continue;
				bool allow = true;
				view.RaiseQueryAllowScheduleTask(node, ref allow);
				if(allow) SetStart(view, node, start.Value, node.Duration);
				else if(node.StartDate < start) invalidLinks.AddRange(node.IncomingConnectors.Select(x => x.Content));
			}
			bool rollback = false;
			view.RaiseTasksScheduled(new ReadOnlyCollection<object>(invalidLinks), ref rollback);
			return !rollback;
		}
		#endregion
	}
}
