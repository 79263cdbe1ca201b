/*
 * Chooses the borders of each single-week container in a month view grouped by resource category
 * headers. With enhanced border calculation off it defers to the base rules. Otherwise it clears
 * the borders, applies the given bottom border, and sets left and right from the container's First
 * and Last position flags.
 */
using DevExpress.Data.Filtering;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Services;
using DevExpress.Data.Utils;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	using DevExpress.PeldaTia.Drawing.Internal;
	internal class MonthViewGroupByResourceCategoryHeadersCellsLayoutCalculator : MonthViewGroupByResourceTabAreaCellsLayoutCalculator {
		public MonthViewGroupByResourceCategoryHeadersCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal override void InitializeContainerBorders(MonthSingleWeekViewInfo container, bool hasBottomBorder) {
			if (!ViewInfo.EnhancedBorderCalculation) {
				base.InitializeContainerBorders(container, hasBottomBorder);
				return;
			}
			ResetContainerBorders(container);
			container.HasBottomBorder = hasBottomBorder;
			bool hasLeftBorder = (container.Position & SchedulerItemLayoutPosition.First) == SchedulerItemLayoutPosition.First;
			bool hasRightBorder = (container.Position & SchedulerItemLayoutPosition.Last) == SchedulerItemLayoutPosition.Last;
			// A container flagged Last gets no right border; the others get one only when the view
			// shows a vertical separator.
			container.HasRightBorder = hasRightBorder ? false : ViewInfo.HasVerticalSeparator;
			// The left border is the inverse of the First flag, so the first container has none
			// and every other container has one.
			container.HasLeftBorder = !hasLeftBorder;
		}
	}
}
