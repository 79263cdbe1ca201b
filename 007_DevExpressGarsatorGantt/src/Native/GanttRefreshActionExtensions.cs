/*
 * Turns a flags value into view updates: each set flag runs one step, and the view refresh runs
 * before the predecessor and resource link sources update.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using DevExpress.Garsator.Editors;
	using DevExpress.Garsator.Grid;
	using DevExpress.Garsator.Gantt;
	static class GanttRefreshActionExtensions {
		public static void Refresh(this GanttRefreshAction action, GanttView view) {
			if((action & GanttRefreshAction.DoRefresh) !=0 )
				view.DoRefresh(false);
			if((action & GanttRefreshAction.UpdatePredecessorLinksSource) != 0)
				view.PredecessorLinksProcessor.UpdateSourceIfNotLocked();
			if((action & GanttRefreshAction.UpdateResourceLinksSource) != 0)
				view.ResourceLinksProcessor.UpdateSourceIfNotLocked();
		}
	}
}
