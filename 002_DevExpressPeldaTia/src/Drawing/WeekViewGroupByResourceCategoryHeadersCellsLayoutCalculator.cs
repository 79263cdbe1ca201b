/*
 * Border rules for single-week containers in a week view grouped by resource category headers.
 * With enhanced border calculation off, the base rules apply. Otherwise the borders are reset.
 * Containers that are not SingleWeekViewInfo keep the reset borders, and the rest take their left
 * and right borders from the First and Last position flags.
 */
using DevExpress.Data.Filtering;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	using DevExpress.PeldaTia.Drawing.Internal;
	internal class WeekViewGroupByResourceCategoryHeadersCellsLayoutCalculator : WeekViewGroupByResourceTabAreaCellsLayoutCalculator {
		public WeekViewGroupByResourceCategoryHeadersCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) { }
		protected internal override void InitializeContainerBorders(SchedulerViewCellContainer container) {
			if (!ViewInfo.EnhancedBorderCalculation) {
				base.InitializeContainerBorders(container);
				return;
			}
			ResetContainerBorders(container);
			SingleWeekViewInfo singleWeekViewInfo = container as SingleWeekViewInfo;
			if (singleWeekViewInfo == null)
				return;
			// A right border is set only when the container is not Last and the view shows a
			// vertical separator. A left border is set on every container except the First.
			singleWeekViewInfo.HasRightBorder = (singleWeekViewInfo.Position & SchedulerItemLayoutPosition.Last) == 0 && ViewInfo.HasVerticalSeparator;
			singleWeekViewInfo.HasLeftBorder = (singleWeekViewInfo.Position & SchedulerItemLayoutPosition.First) == 0;
		}
	}
}
