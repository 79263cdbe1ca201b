/*
 * Exposes the Gantt view's interaction hooks as WPF routed events: timescale ruler requests, new
 * link creation, scheduling results, summary task calculations, permission queries, and the start,
 * update, finish and cancel steps of task moves, finish date moves, progress drags and new task
 * drawing. Most events use three members. A public CLR event stores its handlers in the element's
 * routed-event store through AddHandler and RemoveHandler. A protected virtual On method calls
 * RaiseEvent. An internal Raise method builds the args, calls the On method, copies the values
 * handlers may have changed back into its ref parameters, and turns the Handled flag into a
 * HandledEventResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.Gantt;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;
namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		/// <summary>
		/// Maps an unbound column's field name to a GanttRColumnBindingSource value by exact,
		/// case-sensitive string match, so "DX$GanttRKey" gives Key and "dx$ganttrkey" gives null.
		/// A null fieldName matches no case and also falls through to null, not an exception.
		/// </summary>
		internal static GanttRColumnBindingSource? GetRMappingByUnboundColumnFieldName(string fieldName) {
			switch(fieldName) {
				case "DX$GanttRName":
					return GanttRColumnBindingSource.Name;
				case "DX$GanttRKey":
					return GanttRColumnBindingSource.Key;
				case "DX$GanttRColor":
					return GanttRColumnBindingSource.Color;
			}
			// Null tells the caller that the field name is none of the three recognised unbound
			// columns, so every caller must check for it before using the result.
			return null;
		}
		[
		Description("Contains information on mappings of resources to appropriate fields in a data source. This is a dependency property."), 
		Category("Options Behavior")
		]
		public GanttResourceMappings ResourceMappings {
			get { return (GanttResourceMappings)GetValue(ResourceMappingsProperty); }
			set { SetValue(ResourceMappingsProperty, value); }
		}
		public event EventHandler<RequestTimescaleRulersEventArgs> RequestTimescaleRulers {
			// Handlers go into the routed-event store rather than a delegate field, so RaiseEvent
			// in OnRequestTimescaleRulers is what invokes them. A handler added twice runs twice.
			add { AddHandler(GanttView.RequestTimescaleRulersEvent, value); }
			remove { RemoveHandler(GanttView.RequestTimescaleRulersEvent, value); }
		}
		/// <summary>
		/// Subclasses can override this to run code before or after the handlers. An override that
		/// never calls base skips RaiseEvent, so no handler runs and the Raise method copies back
		/// whatever the args already hold.
		/// </summary>
		[Native.Api]
		protected virtual void OnRequestTimescaleRulers(RequestTimescaleRulersEventArgs e) {
			// Handlers run synchronously inside RaiseEvent, so every change they make to e is
			// visible once this returns.
			RaiseEvent(e);
		}
		/// <summary>
		/// The three ref parameters are both input and output. They seed the args, and after the
		/// handlers run they receive whatever the args hold. For example, a handler that sets
		/// TimescaleRulers to a new list leaves timescaleRulers pointing at that list. zoom is
		/// passed by value and never comes back.
		/// </summary>
		internal HandledEventResult RaiseRequestTimescaleRulers(ref List<TimescaleRuler> timescaleRulers, ref Visibility nonworkingDayVisibility, ref Visibility nonworkingTimeVisibility, TimeSpan zoom) {
			var ea = new RequestTimescaleRulersEventArgs(this, timescaleRulers, nonworkingDayVisibility, nonworkingTimeVisibility, zoom);
			OnRequestTimescaleRulers(ea);
			// The copy-back happens whether or not Handled was set, so a handler can change the
			// rulers or visibilities and still let the caller proceed with its default handling.
			timescaleRulers = ea.TimescaleRulers;
			nonworkingDayVisibility = ea.NonworkingDayVisibility;
			nonworkingTimeVisibility = ea.NonworkingTimeVisibility;
			// Handled maps to HandledEventResult.Handled and anything else maps to Proceed.
			// Callers branch on this result, separately from the values returned through ref.
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<AddingNewPredecessorLinkEventArgs> AddingNewPredecessorLink {
			add { AddHandler(GanttView.AddingNewPredecessorLinkEvent, value); }
			remove { RemoveHandler(GanttView.AddingNewPredecessorLinkEvent, value); }
		}
		[Native.Api]
		protected virtual void OnAddingNewPredecessorLink(AddingNewPredecessorLinkEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// newPredecessorLink carries the caller's proposed link object in and the handler's
		/// replacement out. task, predecessorTask and linkType go only to the handlers.
		/// </summary>
		internal HandledEventResult RaiseAddingNewPredecessorLink(ref object newPredecessorLink, object task, object predecessorTask, PredecessorLinkType linkType) {
			var ea = new AddingNewPredecessorLinkEventArgs(this, newPredecessorLink, task, predecessorTask, linkType);
			OnAddingNewPredecessorLink(ea);
			newPredecessorLink = ea.NewPredecessorLink;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<AddingNewResourceLinkEventArgs> AddingNewResourceLink {
			add { AddHandler(GanttView.AddingNewResourceLinkEvent, value); }
			remove { RemoveHandler(GanttView.AddingNewResourceLinkEvent, value); }
		}
		[Native.Api]
		protected virtual void OnAddingNewResourceLink(AddingNewResourceLinkEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Only NewResourceLink is copied back. A handler cannot change allocationPercentage, task
		/// or resource through this call.
		/// </summary>
		internal HandledEventResult RaiseAddingNewResourceLink(ref object newResourceLink, object task, object resource, double allocationPercentage) {
			var ea = new AddingNewResourceLinkEventArgs(this, newResourceLink, task, resource, allocationPercentage);
			OnAddingNewResourceLink(ea);
			newResourceLink = ea.NewResourceLink;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TasksScheduledEventArgs> TasksScheduled {
			add { AddHandler(GanttView.TasksScheduledEvent, value); }
			remove { RemoveHandler(GanttView.TasksScheduledEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTasksScheduled(TasksScheduledEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// The invalid links reach handlers as a read-only collection. The only value that comes
		/// back is rollbackChanges, which keeps its input value unless a handler changes it in the
		/// args.
		/// </summary>
		internal HandledEventResult RaiseTasksScheduled(ReadOnlyCollection<object> invalidPredecessorLinks, ref bool rollbackChanges) {
			var ea = new TasksScheduledEventArgs(this, invalidPredecessorLinks, rollbackChanges);
			OnTasksScheduled(ea);
			rollbackChanges = ea.RollbackChanges;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<CalculateSummaryTaskProgressEventArgs> CalculateSummaryTaskProgress {
			add { AddHandler(GanttView.CalculateSummaryTaskProgressEvent, value); }
			remove { RemoveHandler(GanttView.CalculateSummaryTaskProgressEvent, value); }
		}
		[Native.Api]
		protected virtual void OnCalculateSummaryTaskProgress(CalculateSummaryTaskProgressEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Gives handlers a chance to override the progress computed for a summary node. The
		/// caller's computed value goes in, and the args' Progress comes back in its place.
		/// </summary>
		internal HandledEventResult RaiseCalculateSummaryTaskProgress(TreeListNode node, ref double progress) {
			var ea = new CalculateSummaryTaskProgressEventArgs(this, node, progress);
			OnCalculateSummaryTaskProgress(ea);
			progress = ea.Progress;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<CalculateSummaryTaskBoundsEventArgs> CalculateSummaryTaskBounds {
			add { AddHandler(GanttView.CalculateSummaryTaskBoundsEvent, value); }
			remove { RemoveHandler(GanttView.CalculateSummaryTaskBoundsEvent, value); }
		}
		[Native.Api]
		protected virtual void OnCalculateSummaryTaskBounds(CalculateSummaryTaskBoundsEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Start and finish are copied back independently. Nothing here checks that the returned
		/// startDate is still on or before finishDate, so the caller gets whatever pair the
		/// handlers left.
		/// </summary>
		internal HandledEventResult RaiseCalculateSummaryTaskBounds(TreeListNode node, ref DateTime startDate, ref DateTime finishDate) {
			var ea = new CalculateSummaryTaskBoundsEventArgs(this, node, startDate, finishDate);
			OnCalculateSummaryTaskBounds(ea);
			startDate = ea.StartDate;
			finishDate = ea.FinishDate;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<QueryKeepTasksLinkedEventArgs> QueryKeepTasksLinked {
			add { AddHandler(GanttView.QueryKeepTasksLinkedEvent, value); }
			remove { RemoveHandler(GanttView.QueryKeepTasksLinkedEvent, value); }
		}
		[Native.Api]
		protected virtual void OnQueryKeepTasksLinked(QueryKeepTasksLinkedEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// keepLinked carries the caller's default in and the handlers' decision out for the given
		/// link between predecessor and successor.
		/// </summary>
		internal HandledEventResult RaiseQueryKeepTasksLinked(object predecessorLink, TreeListNode predecessor, TreeListNode successor, ref bool keepLinked) {
			var ea = new QueryKeepTasksLinkedEventArgs(this, predecessorLink, predecessor, successor, keepLinked);
			OnQueryKeepTasksLinked(ea);
			keepLinked = ea.KeepLinked;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<QueryAllowScheduleTaskEventArgs> QueryAllowScheduleTask {
			add { AddHandler(GanttView.QueryAllowScheduleTaskEvent, value); }
			remove { RemoveHandler(GanttView.QueryAllowScheduleTaskEvent, value); }
		}
		[Native.Api]
		protected virtual void OnQueryAllowScheduleTask(QueryAllowScheduleTaskEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// allowSchedule works like keepLinked. The caller supplies the default, and the value from
		/// the args after the handlers run replaces it.
		/// </summary>
		internal HandledEventResult RaiseQueryAllowScheduleTask(TreeListNode node, ref bool allowSchedule) {
			var ea = new QueryAllowScheduleTaskEventArgs(this, node, allowSchedule);
			OnQueryAllowScheduleTask(ea);
			allowSchedule = ea.AllowSchedule;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<QueryAllowPredecessorLinkEditEventArgs> QueryAllowPredecessorLinkEdit {
			add { AddHandler(GanttView.QueryAllowPredecessorLinkEditEvent, value); }
			remove { RemoveHandler(GanttView.QueryAllowPredecessorLinkEditEvent, value); }
		}
		[Native.Api]
		protected virtual void OnQueryAllowPredecessorLinkEdit(QueryAllowPredecessorLinkEditEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Edit and delete permissions travel as two separate ref flags, so a handler can, for
		/// example, keep allowEdit true while setting allowDelete to false.
		/// </summary>
		internal HandledEventResult RaiseQueryAllowPredecessorLinkEdit(object predecessorLink, TreeListNode predecessor, TreeListNode successor, PredecessorLinkType linkType, ref bool allowEdit, ref bool allowDelete) {
			var ea = new QueryAllowPredecessorLinkEditEventArgs(this, predecessorLink, predecessor, successor, linkType, allowEdit, allowDelete);
			OnQueryAllowPredecessorLinkEdit(ea);
			allowEdit = ea.AllowEdit;
			allowDelete = ea.AllowDelete;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<QueryAllowPredecessorEditEventArgs> QueryAllowPredecessorEdit {
			add { AddHandler(GanttView.QueryAllowPredecessorEditEvent, value); }
			remove { RemoveHandler(GanttView.QueryAllowPredecessorEditEvent, value); }
		}
		[Native.Api]
		protected virtual void OnQueryAllowPredecessorEdit(QueryAllowPredecessorEditEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// visibleConnectorThumbKind is returned from the args, so handlers decide which
		/// ConnectorThumbKind the caller shows for the node and predecessor pair.
		/// </summary>
		internal HandledEventResult RaiseQueryAllowPredecessorEdit(TreeListNode node, TreeListNode predecessor, ref ConnectorThumbKind visibleConnectorThumbKind) {
			var ea = new QueryAllowPredecessorEditEventArgs(this, node, predecessor, visibleConnectorThumbKind);
			OnQueryAllowPredecessorEdit(ea);
			visibleConnectorThumbKind = ea.VisibleConnectorThumbKind;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<BeginTaskMoveEventArgs> BeginTaskMove {
			add { AddHandler(GanttView.BeginTaskMoveEvent, value); }
			remove { RemoveHandler(GanttView.BeginTaskMoveEvent, value); }
		}
		[Native.Api]
		protected virtual void OnBeginTaskMove(BeginTaskMoveEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Carries no values besides the node. The caller's only output is whether a handler marked
		/// the args Handled.
		/// </summary>
		internal HandledEventResult RaiseBeginTaskMove(TreeListNode node) {
			var ea = new BeginTaskMoveEventArgs(this, node);
			OnBeginTaskMove(ea);
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TaskMovingEventArgs> TaskMoving {
			add { AddHandler(GanttView.TaskMovingEvent, value); }
			remove { RemoveHandler(GanttView.TaskMovingEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTaskMoving(TaskMovingEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// startDate lets handlers adjust the date proposed for the node. The adjusted value
		/// replaces the caller's variable.
		/// </summary>
		internal HandledEventResult RaiseTaskMoving(TreeListNode node, ref DateTime startDate) {
			var ea = new TaskMovingEventArgs(this, node, startDate);
			OnTaskMoving(ea);
			startDate = ea.StartDate;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TaskMovedEventArgs> TaskMoved {
			add { AddHandler(GanttView.TaskMovedEvent, value); }
			remove { RemoveHandler(GanttView.TaskMovedEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTaskMoved(TaskMovedEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Returns two independent outputs besides the result: the possibly adjusted startDate and
		/// the cancel flag. Handled and Cancel are separate, so a handler may set either one
		/// without the other.
		/// </summary>
		internal HandledEventResult RaiseTaskMoved(TreeListNode node, ref DateTime startDate, ref bool cancel) {
			var ea = new TaskMovedEventArgs(this, node, startDate, cancel);
			OnTaskMoved(ea);
			startDate = ea.StartDate;
			cancel = ea.Cancel;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TaskMoveCanceledEventArgs> TaskMoveCanceled {
			add { AddHandler(GanttView.TaskMoveCanceledEvent, value); }
			remove { RemoveHandler(GanttView.TaskMoveCanceledEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTaskMoveCanceled(TaskMoveCanceledEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Like RaiseBeginTaskMove, only the node goes to handlers, and only the Handled state
		/// comes back.
		/// </summary>
		internal HandledEventResult RaiseTaskMoveCanceled(TreeListNode node) {
			var ea = new TaskMoveCanceledEventArgs(this, node);
			OnTaskMoveCanceled(ea);
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<BeginTaskFinishDateMoveEventArgs> BeginTaskFinishDateMove {
			add { AddHandler(GanttView.BeginTaskFinishDateMoveEvent, value); }
			remove { RemoveHandler(GanttView.BeginTaskFinishDateMoveEvent, value); }
		}
		[Native.Api]
		protected virtual void OnBeginTaskFinishDateMove(BeginTaskFinishDateMoveEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Only the node goes to handlers, and only the Handled state comes back.
		/// </summary>
		internal HandledEventResult RaiseBeginTaskFinishDateMove(TreeListNode node) {
			var ea = new BeginTaskFinishDateMoveEventArgs(this, node);
			OnBeginTaskFinishDateMove(ea);
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TaskFinishDateMovingEventArgs> TaskFinishDateMoving {
			add { AddHandler(GanttView.TaskFinishDateMovingEvent, value); }
			remove { RemoveHandler(GanttView.TaskFinishDateMovingEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTaskFinishDateMoving(TaskFinishDateMovingEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Works like RaiseTaskMoving, but for finishDate: the handlers' value replaces the
		/// caller's variable.
		/// </summary>
		internal HandledEventResult RaiseTaskFinishDateMoving(TreeListNode node, ref DateTime finishDate) {
			var ea = new TaskFinishDateMovingEventArgs(this, node, finishDate);
			OnTaskFinishDateMoving(ea);
			finishDate = ea.FinishDate;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TaskFinishDateMovedEventArgs> TaskFinishDateMoved {
			add { AddHandler(GanttView.TaskFinishDateMovedEvent, value); }
			remove { RemoveHandler(GanttView.TaskFinishDateMovedEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTaskFinishDateMoved(TaskFinishDateMovedEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Returns the possibly adjusted finishDate and the cancel flag, both copied back no matter
		/// how Handled ends up.
		/// </summary>
		internal HandledEventResult RaiseTaskFinishDateMoved(TreeListNode node, ref DateTime finishDate, ref bool cancel) {
			var ea = new TaskFinishDateMovedEventArgs(this, node, finishDate, cancel);
			OnTaskFinishDateMoved(ea);
			finishDate = ea.FinishDate;
			cancel = ea.Cancel;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<TaskFinishDateMoveCanceledEventArgs> TaskFinishDateMoveCanceled {
			add { AddHandler(GanttView.TaskFinishDateMoveCanceledEvent, value); }
			remove { RemoveHandler(GanttView.TaskFinishDateMoveCanceledEvent, value); }
		}
		[Native.Api]
		protected virtual void OnTaskFinishDateMoveCanceled(TaskFinishDateMoveCanceledEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Only the node goes to handlers, and only the Handled state comes back.
		/// </summary>
		internal HandledEventResult RaiseTaskFinishDateMoveCanceled(TreeListNode node) {
			var ea = new TaskFinishDateMoveCanceledEventArgs(this, node);
			OnTaskFinishDateMoveCanceled(ea);
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<BeginProgressMoveEventArgs> BeginProgressMove {
			add { AddHandler(GanttView.BeginProgressMoveEvent, value); }
			remove { RemoveHandler(GanttView.BeginProgressMoveEvent, value); }
		}
		[Native.Api]
		protected virtual void OnBeginProgressMove(BeginProgressMoveEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Only the node goes to handlers, and only the Handled state comes back.
		/// </summary>
		internal HandledEventResult RaiseBeginProgressMove(TreeListNode node) {
			var ea = new BeginProgressMoveEventArgs(this, node);
			OnBeginProgressMove(ea);
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<ProgressMovingEventArgs> ProgressMoving {
			add { AddHandler(GanttView.ProgressMovingEvent, value); }
			remove { RemoveHandler(GanttView.ProgressMovingEvent, value); }
		}
		[Native.Api]
		protected virtual void OnProgressMoving(ProgressMovingEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// progress carries the proposed value in, and the args' Progress, possibly changed by a
		/// handler, comes back out.
		/// </summary>
		internal HandledEventResult RaiseProgressMoving(TreeListNode node, ref double progress) {
			var ea = new ProgressMovingEventArgs(this, node, progress);
			OnProgressMoving(ea);
			progress = ea.Progress;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<ProgressMovedEventArgs> ProgressMoved {
			add { AddHandler(GanttView.ProgressMovedEvent, value); }
			remove { RemoveHandler(GanttView.ProgressMovedEvent, value); }
		}
		[Native.Api]
		protected virtual void OnProgressMoved(ProgressMovedEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Returns the possibly adjusted progress and the cancel flag. Both are copied back no
		/// matter how Handled ends up.
		/// </summary>
		internal HandledEventResult RaiseProgressMoved(TreeListNode node, ref double progress, ref bool cancel) {
			var ea = new ProgressMovedEventArgs(this, node, progress, cancel);
			OnProgressMoved(ea);
			progress = ea.Progress;
			cancel = ea.Cancel;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<ProgressMoveCanceledEventArgs> ProgressMoveCanceled {
			add { AddHandler(GanttView.ProgressMoveCanceledEvent, value); }
			remove { RemoveHandler(GanttView.ProgressMoveCanceledEvent, value); }
		}
		[Native.Api]
		protected virtual void OnProgressMoveCanceled(ProgressMoveCanceledEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// Only the node goes to handlers, and only the Handled state comes back.
		/// </summary>
		internal HandledEventResult RaiseProgressMoveCanceled(TreeListNode node) {
			var ea = new ProgressMoveCanceledEventArgs(this, node);
			OnProgressMoveCanceled(ea);
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<BeginNewTaskDrawEventArgs> BeginNewTaskDraw {
			add { AddHandler(GanttView.BeginNewTaskDrawEvent, value); }
			remove { RemoveHandler(GanttView.BeginNewTaskDrawEvent, value); }
		}
		[Native.Api]
		protected virtual void OnBeginNewTaskDraw(BeginNewTaskDrawEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// There is no node yet, so the args carry only startDate, which handlers may change before
		/// it is copied back.
		/// </summary>
		internal HandledEventResult RaiseBeginNewTaskDraw(ref DateTime startDate) {
			var ea = new BeginNewTaskDrawEventArgs(this, startDate);
			OnBeginNewTaskDraw(ea);
			startDate = ea.StartDate;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<NewTaskDrawingEventArgs> NewTaskDrawing {
			add { AddHandler(GanttView.NewTaskDrawingEvent, value); }
			remove { RemoveHandler(GanttView.NewTaskDrawingEvent, value); }
		}
		[Native.Api]
		protected virtual void OnNewTaskDrawing(NewTaskDrawingEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// startDate is passed by value here, so handlers cannot move it. Only finishDate is copied
		/// back from the args.
		/// </summary>
		internal HandledEventResult RaiseNewTaskDrawing(DateTime startDate, ref DateTime finishDate) {
			var ea = new NewTaskDrawingEventArgs(this, startDate, finishDate);
			OnNewTaskDrawing(ea);
			finishDate = ea.FinishDate;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<NewTaskDrawnEventArgs> NewTaskDrawn {
			add { AddHandler(GanttView.NewTaskDrawnEvent, value); }
			remove { RemoveHandler(GanttView.NewTaskDrawnEvent, value); }
		}
		[Native.Api]
		protected virtual void OnNewTaskDrawn(NewTaskDrawnEventArgs e) {
			RaiseEvent(e);
		}
		/// <summary>
		/// startDate again goes one way only. finishDate and cancel are both copied back, so a
		/// handler can shorten or extend the drawn task or cancel it.
		/// </summary>
		internal HandledEventResult RaiseNewTaskDrawn(DateTime startDate, ref DateTime finishDate, ref bool cancel) {
			var ea = new NewTaskDrawnEventArgs(this, startDate, finishDate, cancel);
			OnNewTaskDrawn(ea);
			finishDate = ea.FinishDate;
			cancel = ea.Cancel;
			return ea.Handled ? HandledEventResult.Handled : HandledEventResult.Proceed;
		}
		public event EventHandler<NewTaskDrawCanceledEventArgs> NewTaskDrawCanceled {
			add { AddHandler(GanttView.NewTaskDrawCanceledEvent, value); }
			remove { RemoveHandler(GanttView.NewTaskDrawCanceledEvent, value); }
		}
		/// <summary>
		/// An override that does not call base stops NewTaskDrawCanceled handlers from running.
		/// </summary>
		[Native.Api]
		protected virtual void OnNewTaskDrawCanceled(NewTaskDrawCanceledEventArgs e) {
			RaiseEvent(e);
		}
	}
}
