/*
 * Chooses the month-view layout calculators used when grouping by resource. Headers and cells are
 * picked in the same order of precedence: the resource tab layout first, then category grouping,
 * then plain resource grouping. Because both methods use this order, the headers and cells
 * calculators stay matched. The continuity calculator depends only on the compress-weekend setting
 * of the month view info.
 */
#region Using Directives

using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using System.ComponentModel;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByResourceStrategy
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MonthViewGroupByResourceStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			// The tab check comes before the category check, so a view that can do both gets the
			// tab layout, whose calculator also takes the tab area painter from the view info's
			// painter.
			if (viewInfo.View.CanShowResourceTab())
				return new MonthViewGroupByResourceTabAreaLayoutCalculator(cache, viewInfo, painter, viewInfo.Painter.TabAreaPainter);
			if (viewInfo.View.CanGroupByCategory())
				return new MonthViewGroupByResourceCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			return new MonthViewGroupByResourceHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			// The precedence here must stay the same as in CreateHeadersLayoutCalculator, or
			// headers and cells would be built for different layouts.
			if (viewInfo.View.CanShowResourceTab())
				return new MonthViewGroupByResourceTabAreaCellsLayoutCalculator(cache, viewInfo, painter);
			if (viewInfo.View.CanGroupByCategory())
				return new MonthViewGroupByResourceCategoryHeadersCellsLayoutCalculator(cache, viewInfo, painter);
			return new MonthViewGroupByResourceCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			// The cast requires a MonthViewInfo; any other view info throws InvalidCastException.
			MonthViewInfo actualViewInfo = (MonthViewInfo)viewInfo;
			if (actualViewInfo.CompressWeekend)
				return new MonthViewGroupByResourceCompressWeekendVisuallyContinuousCellsInfosCalculator();
			return new MonthViewGroupByResourceVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
}
