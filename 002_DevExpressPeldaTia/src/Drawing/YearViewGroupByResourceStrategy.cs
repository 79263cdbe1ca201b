/*
 * Chooses the layout calculators for a year view grouped by resources. The checks run in order:
 * resource tab first, then grouping by category, then the plain resource calculators. For cells,
 * the tab case and the category case both produce the tab-area calculator. For headers each case
 * has its own calculator, and the tab case also takes the tab-area painter from viewInfo.Painter.
 */
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Drawing {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByResourceStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			if (viewInfo.View.CanShowResourceTab())
				return new YearViewGroupByResourceTabAreaCellsLayoutCalculator(cache, viewInfo, painter);
			if (viewInfo.View.CanGroupByCategory())
				return new YearViewGroupByResourceTabAreaCellsLayoutCalculator(cache, viewInfo, painter);
			return new YearViewGroupByResourceCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			if (viewInfo.View.CanShowResourceTab())
				return new YearViewGroupByResourceTabAreasLayoutCalculator(cache, viewInfo, painter, viewInfo.Painter.TabAreaPainter);
			if (viewInfo.View.CanGroupByCategory())
				return new YearViewGroupByResourceCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			return new YearViewGroupByResourceHeadersLayoutCalculator(cache, viewInfo, painter);
		}
	}
}
