/*
 * Provides the year view's no-grouping strategy. It inherits everything from the month view's
 * no-grouping strategy except the cell and header layout calculators. Those two are replaced by
 * year-view versions built from the same cache, view info and painter.
 */
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Drawing {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByNoneStrategy : MonthViewGroupByNoneStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			return new YearViewGroupByNoneCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			return new YearViewGroupByNoneHeadersLayoutCalculator(cache, viewInfo, painter);
		}
	}
}
