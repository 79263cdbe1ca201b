/*
 * Event-argument types for the routed events GanttView raises. Each sealed class derives from
 * RoutedEventArgs and passes its base constructor the matching static RoutedEvent field of
 * GanttView, with the view as source, so each class is tied to exactly one event. Get-only
 * properties carry context such as tree nodes, links or dates. Settable properties start at the
 * value passed to the internal constructor, and handlers can replace them or veto the action. The
 * constructors are internal, so only code in this assembly creates these objects.
 */
using DevExpress.Mvvm.Gantt;
using DevExpress.Garsator.Grid;
using System;
using System.Collections.ObjectModel;
using System.Windows;
namespace DevExpress.Garsator.Gantt {
	/// <summary>
	/// NewResourceLink is settable, so a handler can substitute the link object. The task, resource
	/// and allocation that describe the link are fixed once the object is constructed.
	/// </summary>
	public sealed class AddingNewResourceLinkEventArgs : RoutedEventArgs {
		public object NewResourceLink { get; set; }
		public object Task { get; }
		public object Resource { get; }
		public double AllocationPercentage { get; }
		/// <summary>
		/// Each property is initialized from its argument, and the base call fixes RoutedEvent to
		/// AddingNewResourceLinkEvent and Source to the view.
		/// </summary>
		internal AddingNewResourceLinkEventArgs(GanttView source, object newResourceLink, object task, object resource, double allocationPercentage) : base(GanttView.AddingNewResourceLinkEvent, source) {
			NewResourceLink = newResourceLink;
			Task = task;
			Resource = resource;
			AllocationPercentage = allocationPercentage;
		}
	}
	/// <summary>
	/// The links reported as invalid arrive as a ReadOnlyCollection, so handlers can inspect them
	/// but cannot edit the list. RollbackChanges starts at the constructor's value, and a handler
	/// may flip it.
	/// </summary>
	public sealed class TasksScheduledEventArgs : RoutedEventArgs {
		public ReadOnlyCollection<object> InvalidPredecessorLinks { get; }
		public bool RollbackChanges { get; set; }
		internal TasksScheduledEventArgs(GanttView source, ReadOnlyCollection<object> invalidPredecessorLinks, bool rollbackChanges) : base(GanttView.TasksScheduledEvent, source) {
			InvalidPredecessorLinks = invalidPredecessorLinks;
			RollbackChanges = rollbackChanges;
		}
	}
	/// <summary>
	/// Progress starts at the value passed in for Node and is settable, which lets a handler supply
	/// its own summary progress.
	/// </summary>
	public sealed class CalculateSummaryTaskProgressEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public double Progress { get; set; }
		internal CalculateSummaryTaskProgressEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, double progress) : base(GanttView.CalculateSummaryTaskProgressEvent, source) {
			Node = node;
			Progress = progress;
		}
	}
	/// <summary>
	/// StartDate and FinishDate are both settable and start at the values passed in; the class does
	/// not compare them with each other.
	/// </summary>
	public sealed class CalculateSummaryTaskBoundsEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public DateTime StartDate { get; set; }
		public DateTime FinishDate { get; set; }
		internal CalculateSummaryTaskBoundsEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, DateTime startDate,
			DateTime finishDate) : base(GanttView.CalculateSummaryTaskBoundsEvent, source) {
			Node = node;
			StartDate = startDate;
			FinishDate = finishDate;
		}
	}
	/// <summary>
	/// KeepLinked is the only writable member, so a handler decides whether this link between
	/// Predecessor and Successor stays, overriding the default passed in.
	/// </summary>
	public sealed class QueryKeepTasksLinkedEventArgs : RoutedEventArgs {
		public object PredecessorLink { get; }
		public DevExpress.Garsator.Grid.TreeListNode Predecessor { get; }
		public DevExpress.Garsator.Grid.TreeListNode Successor { get; }
		public bool KeepLinked { get; set; }
		internal QueryKeepTasksLinkedEventArgs(GanttView source, object predecessorLink, DevExpress.Garsator.Grid.TreeListNode predecessor, DevExpress.Garsator.Grid.TreeListNode successor,
			bool keepLinked) : base(GanttView.QueryKeepTasksLinkedEvent, source) {
			PredecessorLink = predecessorLink;
			Predecessor = predecessor;
			Successor = successor;
			KeepLinked = keepLinked;
		}
	}
	/// <summary>
	/// AllowSchedule starts at the default passed in for Node, and a handler may overwrite it.
	/// </summary>
	public sealed class QueryAllowScheduleTaskEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public bool AllowSchedule { get; set; }
		internal QueryAllowScheduleTaskEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, bool allowSchedule) : base(GanttView.QueryAllowScheduleTaskEvent, source) {
			Node = node;
			AllowSchedule = allowSchedule;
		}
	}
	/// <summary>
	/// Edit permission and delete permission are separate flags, so a handler can allow one while
	/// forbidding the other. LinkType is non-nullable here, unlike in the link-edit stage classes
	/// further down.
	/// </summary>
	public sealed class QueryAllowPredecessorLinkEditEventArgs : RoutedEventArgs {
		public object PredecessorLink { get; }
		public DevExpress.Garsator.Grid.TreeListNode Predecessor { get; }
		public DevExpress.Garsator.Grid.TreeListNode Successor { get; }
		public PredecessorLinkType LinkType { get; }
		public bool AllowEdit { get; set; }
		public bool AllowDelete { get; set; }
		internal QueryAllowPredecessorLinkEditEventArgs(GanttView source, object predecessorLink, DevExpress.Garsator.Grid.TreeListNode predecessor, DevExpress.Garsator.Grid.TreeListNode successor, PredecessorLinkType linkType,
			bool allowEdit, bool allowDelete) : base(GanttView.QueryAllowPredecessorLinkEditEvent, source) {
			PredecessorLink = predecessorLink;
			Predecessor = predecessor;
			Successor = successor;
			LinkType = linkType;
			AllowEdit = allowEdit;
			AllowDelete = allowDelete;
		}
	}
	/// <summary>
	/// VisibleConnectorThumbKind is settable, which lets a handler change the ConnectorThumbKind
	/// value for Node and Predecessor.
	/// </summary>
	public sealed class QueryAllowPredecessorEditEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public DevExpress.Garsator.Grid.TreeListNode Predecessor { get; }
		public ConnectorThumbKind VisibleConnectorThumbKind { get; set; }
		internal QueryAllowPredecessorEditEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, DevExpress.Garsator.Grid.TreeListNode predecessor,
			ConnectorThumbKind visibleConnectorThumbKind) : base(GanttView.QueryAllowPredecessorEditEvent, source) {
			Node = node;
			Predecessor = predecessor;
			VisibleConnectorThumbKind = visibleConnectorThumbKind;
		}
	}
	/// <summary>
	/// This is the first of four classes for the start-date drag: begin, moving, moved and
	/// canceled. The begin and canceled classes carry only the node.
	/// </summary>
	public sealed class BeginTaskMoveEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		internal BeginTaskMoveEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node) : base(GanttView.BeginTaskMoveEvent, source) {
			Node = node;
		}
	}
	/// <summary>
	/// StartDate is settable, so a handler can adjust the start date carried by the moving stage.
	/// </summary>
	public sealed class TaskMovingEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public DateTime StartDate { get; set; }
		internal TaskMovingEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, DateTime startDate) : base(GanttView.TaskMovingEvent, source) {
			Node = node;
			StartDate = startDate;
		}
	}
	/// <summary>
	/// Adds Cancel to the moving stage's data; StartDate and Cancel both begin at the constructor's
	/// arguments.
	/// </summary>
	public sealed class TaskMovedEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public DateTime StartDate { get; set; }
		public bool Cancel { get; set; }
		internal TaskMovedEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, DateTime startDate, bool cancel) : base(GanttView.TaskMovedEvent, source) {
			Node = node;
			StartDate = startDate;
			Cancel = cancel;
		}
	}
	/// <summary>
	/// Carries no date, so a handler has nothing to adjust at this stage.
	/// </summary>
	public sealed class TaskMoveCanceledEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		internal TaskMoveCanceledEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node) : base(GanttView.TaskMoveCanceledEvent, source){
			Node = node;
		}
	}
	/// <summary>
	/// The finish-date drag has the same four-stage shape as the start-date drag, carrying
	/// FinishDate instead of StartDate.
	/// </summary>
	public sealed class BeginTaskFinishDateMoveEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		internal BeginTaskFinishDateMoveEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node) : base(GanttView.BeginTaskFinishDateMoveEvent, source) {
			Node = node;
		}
	}
	public sealed class TaskFinishDateMovingEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public DateTime FinishDate { get; set; }
		internal TaskFinishDateMovingEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, DateTime finishDate)
			: base(GanttView.TaskFinishDateMovingEvent, source){
			Node = node;
			FinishDate = finishDate;
		}
	}
	public sealed class TaskFinishDateMovedEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public DateTime FinishDate { get; set; }
		public bool Cancel { get; set; }
		internal TaskFinishDateMovedEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, DateTime finishDate, bool cancel) :
			base(GanttView.TaskFinishDateMovedEvent, source) {
			Node = node;
			FinishDate = finishDate;
			Cancel = cancel;
		}
	}
	public sealed class TaskFinishDateMoveCanceledEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		internal TaskFinishDateMoveCanceledEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node) : base(GanttView.TaskFinishDateMoveCanceledEvent, source) {
			Node = node;
		}
	}
	/// <summary>
	/// The progress drag has the same four-stage shape again. Progress is a plain double, and no
	/// range is enforced here.
	/// </summary>
	public sealed class BeginProgressMoveEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		internal BeginProgressMoveEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node) : base(GanttView.BeginProgressMoveEvent, source) {
			Node = node;
		}
	}
	public sealed class ProgressMovingEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public double Progress { get; set; }
		internal ProgressMovingEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, double progress) : base(GanttView.ProgressMovingEvent, source) {
			Node = node;
			Progress = progress;
		}
	}
	/// <summary>
	/// Cancel starts at the value passed in, and Progress stays writable alongside it.
	/// </summary>
	public sealed class ProgressMovedEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		public double Progress { get; set; }
		public bool Cancel { get; set; }
		internal ProgressMovedEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node, double progress, bool cancel) : base(GanttView.ProgressMovedEvent, source) {
			Node = node;
			Progress = progress;
			Cancel = cancel;
		}
	}
	public sealed class ProgressMoveCanceledEventArgs : RoutedEventArgs {
		public DevExpress.Garsator.Grid.TreeListNode Node { get; }
		internal ProgressMoveCanceledEventArgs(GanttView source, DevExpress.Garsator.Grid.TreeListNode node) : base(GanttView.ProgressMoveCanceledEvent, source) {
			Node = node;
		}
	}
	/// <summary>
	/// A new task being drawn has no node yet, so these classes carry only dates. StartDate is
	/// settable only at this begin stage.
	/// </summary>
	public sealed class BeginNewTaskDrawEventArgs : RoutedEventArgs {
		public DateTime StartDate { get; set; }
		internal BeginNewTaskDrawEventArgs(GanttView source, DateTime startDate) : base(GanttView.BeginNewTaskDrawEvent, source) {
			StartDate = startDate;
		}
	}
	/// <summary>
	/// From this stage on StartDate is get-only, and only FinishDate stays writable.
	/// </summary>
	public sealed class NewTaskDrawingEventArgs : RoutedEventArgs {
		public DateTime StartDate { get; }
		public DateTime FinishDate { get; set; }
		internal NewTaskDrawingEventArgs(GanttView source, DateTime startDate, DateTime finishDate) : base(GanttView.NewTaskDrawingEvent, source) {
			StartDate = startDate;
			FinishDate = finishDate;
		}
	}
	/// <summary>
	/// Has the same data as the drawing stage plus Cancel; StartDate still cannot be changed.
	/// </summary>
	public sealed class NewTaskDrawnEventArgs : RoutedEventArgs {
		public DateTime StartDate { get; }
		public DateTime FinishDate { get; set; }
		public bool Cancel { get; set; }
		internal NewTaskDrawnEventArgs(GanttView source, DateTime startDate, DateTime finishDate, bool cancel) : base(GanttView.NewTaskDrawnEvent, source) {
			StartDate = startDate;
			FinishDate = finishDate;
			Cancel = cancel;
		}
	}
	/// <summary>
	/// Carries nothing beyond the routed-event data.
	/// </summary>
	public sealed class NewTaskDrawCanceledEventArgs : RoutedEventArgs {
		internal NewTaskDrawCanceledEventArgs(GanttView source) : base(GanttView.NewTaskDrawCanceledEvent, source) { }
	}
	/// <summary>
	/// LinkType is nullable in all three link-edit stage classes, so a handler must allow for a
	/// link whose type is not given.
	/// </summary>
	public sealed class BeginPredecessorLinkEditEventArgs : RoutedEventArgs {
		public object PredecessorLink { get; }
		public DevExpress.Garsator.Grid.TreeListNode Predecessor { get; }
		public DevExpress.Garsator.Grid.TreeListNode Successor { get; }
		public PredecessorLinkType? LinkType { get; }
		internal BeginPredecessorLinkEditEventArgs(GanttView source, object predecessorLink, DevExpress.Garsator.Grid.TreeListNode predecessor, DevExpress.Garsator.Grid.TreeListNode successor,
			PredecessorLinkType? linkType) : base(GanttView.BeginPredecessorLinkEditEvent, source) {
			PredecessorLink = predecessorLink;
			Predecessor = predecessor;
			Successor = successor;
			LinkType = linkType;
		}
	}
	/// <summary>
	/// OldSuccessor and Successor are both kept, so a handler can compare the successor before and
	/// after the edit. ChangeType gives the PredecessorLinkAction, and Cancel is the only settable
	/// member.
	/// </summary>
	public sealed class PredecessorLinkEditedEventArgs : RoutedEventArgs {
		public object PredecessorLink { get; }
		public DevExpress.Garsator.Grid.TreeListNode Predecessor { get; }
		public DevExpress.Garsator.Grid.TreeListNode OldSuccessor { get; }
		public DevExpress.Garsator.Grid.TreeListNode Successor { get; }
		public PredecessorLinkType? LinkType { get; }
		public PredecessorLinkAction ChangeType { get; }
		public bool Cancel { get; set; }
		internal PredecessorLinkEditedEventArgs(GanttView source, object predecessorLink, DevExpress.Garsator.Grid.TreeListNode predecessor, DevExpress.Garsator.Grid.TreeListNode oldSuccessor,
			DevExpress.Garsator.Grid.TreeListNode successor, PredecessorLinkType? linkType, PredecessorLinkAction changeType, bool cancel) : base(GanttView.PredecessorLinkEditedEvent, source) {
			PredecessorLink = predecessorLink;
			Predecessor = predecessor;
			OldSuccessor = oldSuccessor;
			Successor = successor;
			LinkType = linkType;
			ChangeType = changeType;
			Cancel = cancel;
		}
	}
	/// <summary>
	/// Mirrors the begin stage's data and has no settable members.
	/// </summary>
	public sealed class PredecessorLinkEditCanceledEventArgs : RoutedEventArgs {
		public object PredecessorLink { get; }
		public DevExpress.Garsator.Grid.TreeListNode Predecessor { get; }
		public DevExpress.Garsator.Grid.TreeListNode Successor { get; }
		public PredecessorLinkType? LinkType { get; }
		internal PredecessorLinkEditCanceledEventArgs(GanttView source, object predecessorLink, DevExpress.Garsator.Grid.TreeListNode predecessor, DevExpress.Garsator.Grid.TreeListNode successor,
			PredecessorLinkType? linkType) : base(GanttView.PredecessorLinkEditCanceledEvent, source) {
			PredecessorLink = predecessorLink;
			Predecessor = predecessor;
			Successor = successor;
			LinkType = linkType;
		}
	}
}
