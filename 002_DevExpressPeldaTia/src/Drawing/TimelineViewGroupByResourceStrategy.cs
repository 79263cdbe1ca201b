/*
 * Chooses the layout calculators for a timeline view grouped by resource. Cells use the
 * group-by-date timeline calculator. Headers use the resource-category calculator when the view
 * can group by category and the group-by-date one otherwise. Navigation buttons get the standard
 * calculator with true passed as its last argument.
 */
#region Using Directives

using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;
using DevExpress.Utils;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupByResourceStrategy
	public class TimelineViewGroupByResourceStrategy : TimelineViewGroupTypeStrategy {
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			return new TimelineViewGroupByDateCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			// The check runs on every call, so the header calculator follows whatever the view
			// reports at the time the calculators are created.
			if(viewInfo.View.CanGroupByCategory())
				return new TimelineViewGroupByResourceCategoryHeadersLayoutCalculator(cache, viewInfo, painter);
			return new TimelineViewGroupByDateHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override NavigationButtonsLayoutCalculator CreateNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter) {
			// Unlike the group-by-none strategy, this one overrides the navigation calculator
			// instead of keeping the inherited one.
			return new NavigationButtonsLayoutCalculator(data, cache, viewInfo, painter, true);
		}
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			// The viewInfo and alternate arguments are ignored, and every call returns a new
			// calculator.
			return new TimelineViewGroupByResourceVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
}
