/*
 * A work-week header layout for ungrouped views that adds nothing of its own and reuses the
 * day-view calculator's layout.
 */
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	using System.ComponentModel;
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class WorkWeekViewGroupByNoneHeadersLayoutCalculator : DayViewGroupByNoneHeadersLayoutCalculator {
		public WorkWeekViewGroupByNoneHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
}
