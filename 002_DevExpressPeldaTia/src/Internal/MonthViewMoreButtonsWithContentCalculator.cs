/*
 * Lays out a month view cell's more button as a strip along the bottom of the cell content. The
 * strip is inset by the appointment painter's side padding and by the cell's leading border, which
 * is the right border in right-to-left layout.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Internal {
	class MonthViewMoreButtonsWithContentCalculator : MonthViewMoreButtonsCalculator {
		public MonthViewMoreButtonsWithContentCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		MonthViewInfo MonthViewInfo { get { return (MonthViewInfo)ViewInfo; } }
		internal override void CalculateMoreButtonLayout(MoreButton moreButton, SchedulerViewCellBase cell, AppointmentLayoutMode layoutMode) {
			int y = cell.ContentBounds.Y;
			// Relative layout measures from the content's own top, so y starts at 0.
			if (layoutMode == AppointmentLayoutMode.Relative)
				y -= cell.ContentBounds.Y;
			AppointmentPainter appointmentPainter = ViewInfo.Painter.AppointmentPainter;
			int leftBorderWidth = Painter.IsRightToLeft ? cell.RightBorderBounds.Width : cell.LeftBorderBounds.Width;
			Rectangle bounds = new Rectangle(cell.ContentBounds.X + appointmentPainter.LeftPadding + leftBorderWidth, y,
				cell.ContentBounds.Width - (appointmentPainter.LeftPadding + appointmentPainter.RightPadding + leftBorderWidth), cell.ContentBounds.Height);
			Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo.View?.Control?.DirectXProvider?.DirectXPaint), moreButton, bounds);
			MoreButtonPainter moreButtonPainter = ViewInfo.Painter.MoreButtonPainter;
			SkinPaddingEdges padding = moreButtonPainter.ContentPadding;
			int cellWidth = cell.ContentBounds.Width;
			int buttonHeight = MonthViewInfo.LongMoreButtonHeight;
			int leftBound = bounds.Left;
			int rightBound = bounds.Right;
			// For example, take content at X 0, Y 100, width 120 and height 80, with paddings of 2
			// and 2 and a border of 1. Bounds span 3 to 118, left is max(3, 118-120)=3 and width
			// is min(120,115)=115. With a button height of 20 and interspacing of 2, top is
			// 180-20-4=156.
			int left = IsRightToLeft ? Math.Min(rightBound, leftBound) : Math.Max(leftBound, rightBound - cellWidth);
			int width = Math.Min(cellWidth, rightBound - leftBound);
			int top = bounds.Bottom - buttonHeight - Painter.VerticalInterspacing * 2;
			moreButton.Bounds = new Rectangle(left, top, width, buttonHeight);
			// Horizontal content insets come from the skin padding, and vertical insets come from
			// the appointment painter's top and bottom padding.
			moreButton.ContentBounds = new Rectangle(left + padding.Left, top + appointmentPainter.TopPadding, width - padding.Width, buttonHeight - (appointmentPainter.TopPadding + appointmentPainter.BottomPadding));
		}
	}
}
