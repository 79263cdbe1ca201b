/*
 * Chooses the layout calculators for a year view grouped by date. The cell and header factories
 * both switch on View.CanGroupByCategory(): when it is true they build the resource-category
 * variants, and otherwise the plain group-by-date calculators. Every calculator gets the same
 * cache, view info and painter. Navigation buttons use the shared
 * NavigationButtonsLayoutCalculator with its last argument set to true.
 */
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByDateStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			if (viewInfo.View.CanGroupByCategory())
				return new YearViewGroupByDateResourceCategoryCellsLayoutCalculator(cache, viewInfo, painter);
			return new YearViewGroupByDateCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			if (viewInfo.View.CanGroupByCategory())
				return new YearViewGroupByDateCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			return new YearViewGroupByDateHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override NavigationButtonsLayoutCalculator CreateNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter) {
			return new NavigationButtonsLayoutCalculator(data, cache, viewInfo, painter, true); 
		}
	}
}
