/*
 * Computes the bounds, header sources and borders of month-view week containers for grouping by
 * date and grouping by resource. In the date variant each week row takes its vertical extent from
 * the resource header at the same index and reads the shared weekday headers. In the resource
 * variant each week column spans one resource header and reads that resource's own weekday
 * headers. Border rules apply only when EnhancedBorderCalculation is on; otherwise the base rules
 * hold.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByDateCellsLayoutCalculator
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public class MonthViewGroupByDateCellsLayoutCalculator : MonthViewGroupCellsLayoutCalculator {
		public MonthViewGroupByDateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected override Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber) {
			// The header at index weekNumber anchors this row, so weekNumber must be a valid index
			// into ResourceHeaders.
			Rectangle anchorBounds = ViewInfo.ResourceHeaders[weekNumber].AnchorBounds;
			Rectangle result;
			// The row runs from the anchor's edge to the opposite side of bounds: its right edge
			// left-to-right, mirrored to its left edge right-to-left.
			if (IsRightToLeft)
				result = Rectangle.FromLTRB(bounds.Left, anchorBounds.Top, anchorBounds.Left, anchorBounds.Bottom);
			else
				result = Rectangle.FromLTRB(anchorBounds.Right, anchorBounds.Top, bounds.Right, anchorBounds.Bottom);
			// Only rows after the first are moved down.
			if (weekNumber > 0)
				result = AdjustWeekVerticallyDown(result.Left, result.Top, result.Right, result.Bottom);
			return result;
		}
		protected override SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber) {
			return ViewInfo.WeekDaysHeaders;
		}
		protected internal override void InitializeContainerBorders(MonthSingleWeekViewInfo container, bool isNotLastContainer) {
			if (!ViewInfo.EnhancedBorderCalculation) {
				base.InitializeContainerBorders(container, isNotLastContainer);
				return;
			}
			// Borders are cleared first, so only the flags set below apply.
			ResetContainerBorders(container);
			bool isLast = (container.Position & SchedulerItemLayoutPosition.Last) == SchedulerItemLayoutPosition.Last;
			bool isFirst = (container.Position & SchedulerItemLayoutPosition.First) == SchedulerItemLayoutPosition.First;
			// A top border appears only on a visible container that is not first, and only if the
			// view has a vertical separator.
			container.HasTopBorder = !isFirst && container.FirstVisible ? ViewInfo.HasVerticalSeparator : false;
			container.HasRightBorder = false;
			container.HasLeftBorder = true;
			// Example: a container positioned Last with isNotLastContainer false gets no bottom
			// border; any other combination gets one.
			container.HasBottomBorder = !isLast || isNotLastContainer;
		}
	}
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public class MonthViewGroupByResourceCellsLayoutCalculator : MonthViewGroupCellsLayoutCalculator {
		public MonthViewGroupByResourceCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected override Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber) {
			SchedulerHeader resourceHeader = ViewInfo.ResourceHeaders[weekNumber];
			SchedulerHeaderCollection weekDayHeaders = ViewInfo.GetResourceWeekDaysHeaders(resourceHeader.Resource);
			Rectangle resourceHeaderBounds = resourceHeader.Bounds;
			// Horizontally matches the resource header; vertically starts below the resource's
			// first weekday header, so that collection must not be empty, and ends at the bottom
			// of bounds.
			return Rectangle.FromLTRB(resourceHeaderBounds.Left, weekDayHeaders[0].AnchorBounds.Bottom, resourceHeaderBounds.Right, bounds.Bottom);
		}
		protected override SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber) {
			SchedulerHeader resourceHeader = ViewInfo.ResourceHeaders[weekNumber];
			return ViewInfo.GetResourceWeekDaysHeaders(resourceHeader.Resource);
		}
		protected internal override void InitializeContainerBorders(MonthSingleWeekViewInfo container, bool hasBottomBorder) {
			if (!ViewInfo.EnhancedBorderCalculation) {
				base.InitializeContainerBorders(container, hasBottomBorder);
				return;
			}
			ResetContainerBorders(container);
			container.HasBottomBorder = hasBottomBorder;
			bool isFirst = (container.Position & SchedulerItemLayoutPosition.First) == SchedulerItemLayoutPosition.First;
			bool isLast = (container.Position & SchedulerItemLayoutPosition.Last) == SchedulerItemLayoutPosition.Last;
			// Right borders separate resource columns, so the last column has none, and the others
			// have one only with a vertical separator.
			container.HasRightBorder = !isLast ? ViewInfo.HasVerticalSeparator : false;			
			container.HasLeftBorder = !isFirst;
		}
	}
	#endregion MonthViewGroupByResourceCellsLayoutCalculator
}
