/*
 * Chooses the month-view layout calculators used when grouping by date. The headers and cells
 * factories both test the same category-grouping check, so they always return a matching pair:
 * category-aware calculators when the view can group by category, plain date calculators
 * otherwise. The continuity calculator depends only on whether the month view info compresses
 * weekends. Navigation buttons get their own calculator, built with a final flag of true. Every
 * call returns a new calculator, and the cache, view info and painter are passed straight through.
 */
#region Using Directives

using DevExpress.PeldaTia;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using DevExpress.Data;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByDateStrategy
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MonthViewGroupByDateStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			// This test is repeated in CreateCellsLayoutCalculator, so headers and cells
			// calculators are picked as a pair.
			if (viewInfo.View.CanGroupByCategory())
				return new MonthViewGroupByDateCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			return new MonthViewGroupByDateHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			if (viewInfo.View.CanGroupByCategory())
				return new MonthViewGroupByDateCategoryCellsLayoutCalculator(cache, viewInfo, painter);
			return new MonthViewGroupByDateCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			// The cast requires a MonthViewInfo; any other SchedulerViewInfoBase throws
			// InvalidCastException here.
			MonthViewInfo actualViewInfo = (MonthViewInfo)viewInfo;
			if (actualViewInfo.CompressWeekend)
				return new MonthViewGroupByDateCompressWeekendVisuallyContinuousCellsInfosCalculator();
			return new MonthViewGroupByDateVisuallyContinuousCellsInfosCalculator();
		}
		public override NavigationButtonsLayoutCalculator CreateNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter) {
			// This always builds the base NavigationButtonsLayoutCalculator and passes true as its
			// final argument.
			return new NavigationButtonsLayoutCalculator(data, cache, viewInfo, painter, true);
		}
	}
	#endregion
}
