/*
 * Month view grouped by date reuses the week-view group-by-date header layout unchanged; the
 * constructor only forwards arguments.
 */
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByDateHeadersLayoutCalculator
	class MonthViewGroupByDateHeadersLayoutCalculator : WeekViewGroupByDateHeadersLayoutCalculator {
		public MonthViewGroupByDateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
}
