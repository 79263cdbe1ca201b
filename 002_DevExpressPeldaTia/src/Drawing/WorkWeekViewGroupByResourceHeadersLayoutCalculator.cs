/*
 * A work-week header layout for group-by-resource mode that adds nothing of its own and reuses the
 * day-view calculator's layout.
 */
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	using System.ComponentModel;
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class WorkWeekViewGroupByResourceHeadersLayoutCalculator : DayViewGroupByResourceHeadersLayoutCalculator {
		public WorkWeekViewGroupByResourceHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
}
