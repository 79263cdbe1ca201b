/*
 * More-button calculators for the timeline view. The auto-height calculator counts an appointment
 * in a cell when their intervals overlap, excluding shared endpoints. It takes scroll positions
 * from the appointment's bounds inside its container. The stretched calculator places a cell's
 * more button along the bottom of the cell's content area. The button is inset by the appointment
 * paddings and by the cell border on the reading-start side.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Skins;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Internal {
	#region TimelineViewScrollContainerMoreButtonsForAppointmentAutoHeightCalculator
	class TimelineViewScrollContainerMoreButtonsForAppointmentAutoHeightCalculator : TimelineViewScrollContainerMoreButtonsCalculatorBase<AppointmentViewInfo> {
		public TimelineViewScrollContainerMoreButtonsForAppointmentAutoHeightCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		protected override bool IsFitToCell(int cellIndex, SchedulerViewCellBase cell, AppointmentViewInfo appointmentView) {
			return appointmentView.Interval.IntersectsWithExcludingBounds(cell.Interval);
		}
		protected override int CalculateAppointmentBottomScrollPosition(AppointmentViewInfo info, SchedulerViewCellContainer cellContainer) {
			return info.GetBoundsInContainer().Bottom;
		}
		protected override int CalculateAppointmentScrollPosition(AppointmentViewInfo info, SchedulerViewCellContainer cellContainer) {
			return info.GetBoundsInContainer().Top;
		}
	}
	#endregion
	#region TimelineViewStretchedMoreButtonsCalculator
	class TimelineViewStretchedMoreButtonsCalculator : TimelineViewMoreButtonsCalculator {
		public TimelineViewStretchedMoreButtonsCalculator(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
		}
		internal override void CalculateMoreButtonLayout(MoreButton moreButton, SchedulerViewCellBase cell, AppointmentLayoutMode layoutMode) {
			int offset = cell.ContentBounds.Y;
			// In Relative mode the offset becomes 0, so the button's Y is measured from the cell's
			// content top, not from the container.
			if (layoutMode == AppointmentLayoutMode.Relative)
				offset -= cell.ContentBounds.Y;
			AppointmentPainter appointmentPainter = ViewInfo.Painter.AppointmentPainter;
			// The border width is taken from the right edge in right-to-left layout and from the
			// left edge otherwise.
			int cellBorderWidth = Painter.IsRightToLeft ? cell.RightBorderBounds.Width : cell.LeftBorderBounds.Width;
			Rectangle bounds = new Rectangle(cell.ContentBounds.X + appointmentPainter.LeftPadding + cellBorderWidth, offset, 
				cell.ContentBounds.Width - (appointmentPainter.LeftPadding + appointmentPainter.RightPadding) - cellBorderWidth, cell.ContentBounds.Height);
			Size sz = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, 
				ViewInfo.View?.Control?.DirectXProvider?.DirectXPaint), moreButton, bounds);
			MoreButtonPainter moreButtonPainter = ViewInfo.Painter.MoreButtonPainter;
			SkinPaddingEdges contentPadding = moreButtonPainter.ContentPadding;
			int width = cell.ContentBounds.Width;
			int height = ViewInfo.LongMoreButtonHeight;
			int bounds_left = bounds.Left;
			int bounds_right = bounds.Right;
			int bounds_x = Math.Min(width, bounds_right - bounds_left);
			// The button sits one pixel plus one interspacing above the bottom of the bounds. With
			// a bottom of 200, a height of 18 and an interspacing of 2, the top is 179.
			int bounds_y = bounds.Bottom - height - 1 - Painter.VerticalInterspacing;
			// The button width is capped at the inset width. Right-to-left starts at the smaller
			// edge; left-to-right aligns the button to the right edge but never past the left
			// edge.
			int contentBounds_x = IsRightToLeft ? Math.Min(bounds_right, bounds_left) : Math.Max(bounds_left, bounds_right - width);
			int contentBounds_width = Math.Min(width, bounds_right - bounds_left);
			moreButton.Bounds = new Rectangle(contentBounds_x, bounds_y, contentBounds_width, height);
			// The content rectangle is inset horizontally by the skin content padding and
			// vertically by the appointment top and bottom paddings.
			moreButton.ContentBounds = new Rectangle(contentBounds_x + contentPadding.Left, bounds_y + appointmentPainter.TopPadding, bounds_x - contentPadding.Width, height - (appointmentPainter.TopPadding + appointmentPainter.BottomPadding));
		}
	}
	#endregion
}
