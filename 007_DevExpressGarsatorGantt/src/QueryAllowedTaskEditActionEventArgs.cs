/*
 * Carries a tree list node and the task edit permissions to handlers of the view's
 * QueryAllowedTaskEditAction routed event. Each property reads and writes a flag on the stored
 * editActions object.
 */
#pragma warning disable 1591

namespace DevExpress.Garsator.Gantt {
	public sealed class QueryAllowedTaskEditActionEventArgs : System.Windows.RoutedEventArgs {
		readonly Gantt.Native.TaskEditActions editActions;
		public Grid.TreeListNode Node { get; }
		/// <summary>
		/// The public names map onto differently named flags: task move to StartDate, finish-date
		/// move to Duration, and connector thumbs to Successors.
		/// </summary>
		public bool AllowTaskMove {
			get { return editActions.StartDate; }
			set { editActions.StartDate = value; }
		}
		public bool AllowTaskFinishDateMove {
			get { return editActions.Duration; }
			set { editActions.Duration = value; }
		}
		public bool AllowTaskProgressMove {
			get { return editActions.Progress; }
			set { editActions.Progress = value; }
		}
		public ConnectorThumbKind VisibleConnectorThumbKind {
			get { return editActions.Successors; }
			set { editActions.Successors = value; }
		}
		/// <summary>
		/// Only the view can build these args, and the routed event is always
		/// QueryAllowedTaskEditActionEvent.
		/// </summary>
		internal QueryAllowedTaskEditActionEventArgs(GanttView source, Grid.TreeListNode node, Gantt.Native.TaskEditActions editActions) : base(GanttView.QueryAllowedTaskEditActionEvent, source) {
			Node = node;
			this.editActions = editActions;
		}
	}
}
