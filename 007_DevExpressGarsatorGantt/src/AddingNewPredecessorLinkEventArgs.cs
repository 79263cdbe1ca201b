/*
 * Event data for a routed event raised from a GanttView when a predecessor link is about to be
 * added. The task, its predecessor and the link type are fixed at construction.
 */
using System.Windows;
using DevExpress.Mvvm.Gantt;
namespace DevExpress.Garsator.Gantt {
	public sealed class AddingNewPredecessorLinkEventArgs : RoutedEventArgs {
		/// <summary>
		/// This is the only settable property, so a handler can replace the link object that will
		/// be added.
		/// </summary>
		public object NewPredecessorLink { get; set; }
		public object Task { get; }
		public object PredecessorTask { get; }
		public PredecessorLinkType LinkType { get; }
		internal AddingNewPredecessorLinkEventArgs(GanttView source, object newPredecessorLink, object task, object predecessorTask, PredecessorLinkType linkType)
			: base(GanttView.AddingNewPredecessorLinkEvent, source) {
			NewPredecessorLink = newPredecessorLink;
			Task = task;
			PredecessorTask = predecessorTask;
			LinkType = linkType;
		}
	}
}
