/*
 * Holds a Gantt control's columns, typed to GanttColumn and owned by the control.
 */
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt {
	public class GanttColumnCollection : ColumnCollectionBase<GanttColumn> {
		public GanttColumnCollection(GanttControl gantt) : base(gantt) {
		}
	}
}
