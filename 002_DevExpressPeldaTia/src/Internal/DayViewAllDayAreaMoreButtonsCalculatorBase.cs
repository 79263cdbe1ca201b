/*
 * Builds the up and down scroll buttons for each cell of a day view's scrollable all-day area.
 * Each cell is paired with its entry in MaxAppointmentPositionByCells. An up button appears when
 * the container is scrolled at all, and a down button appears when that position lies below the
 * visible bottom. When numbers are shown, subclass position methods count the appointments hidden
 * above or below. Both buttons are placed at the cell's right edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
	abstract class DayViewAllDayAreaMoreButtonsCalculatorBase<T> : MoreButtonsCalculatorBase<T> {
		DayViewInfo ViewInfo { get { return (DayViewInfo)base.ViewInfo; } }
		protected DayViewAllDayAreaMoreButtonsCalculatorBase(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
		}
		public override MoreButtonCollection CreateMoreButtons(IList<T> intermediateResult, SchedulerViewCellContainer cellContainer) {
			MoreButtonCollection result = new MoreButtonCollection();
			// Returns an empty collection when more buttons are off, the all-day scroll bar is
			// hidden, or no per-cell positions exist. The positions array is indexed by cell
			// index, so it needs one entry for each cell.
			if (!ViewInfo.View.ShowMoreButtons || !ViewInfo.View.AllDayAreaScrollBarVisible || cellContainer.MaxAppointmentPositionByCells == null)
				return result;
			for (int i = 0; i < cellContainer.Cells.Count; i++) {
				SchedulerViewCellBase cell = cellContainer.Cells[i];
				List<T> infos = null;
				// Appointments are gathered only when counts are shown. Otherwise infos stays null
				// and the buttons get no AppointmentCount.
				if (ViewInfo.ShowNumbersInMoreButtons) {
					infos = new List<T>();
					infos.AddRange(intermediateResult.Cast<T>().Where(x => IsFitToCell(i, cell, x)));
				}
				if (IsAboveVisibleArea(cellContainer, cellContainer.MaxAppointmentPositionByCells[i]))
					result.Add(CreateUpMoreButton(cellContainer, cell, infos));
				if (IsBelowVisibleArea(cellContainer, cellContainer.MaxAppointmentPositionByCells[i]))
					result.Add(CreateDownMoreButton(cellContainer, cell, infos));
			}
			return result;
		}
		MoreButton CreateUpMoreButton(SchedulerViewCellContainer cellContainer, SchedulerViewCellBase cell, List<T> infos) {
			ScrollMoreButton moreButton = new ScrollMoreButton(cellContainer, ViewInfo.PaintAppearance.MoreButton, ViewInfo.PaintAppearance.MoreButtonHovered);
			moreButton.DirectionUp = true;
			moreButton.Interval = cell.Interval;
			moreButton.Resource = cell.Resource;
			if (infos != null)
				moreButton.AppointmentCount = infos.Count(x => CalculateAppointmentScrollPosition(x) < cellContainer.CalculateScrollOffset());
			CalculateUpMoreButtonBounds(moreButton, cell);
			return moreButton;
		}
		MoreButton CreateDownMoreButton(SchedulerViewCellContainer cellContainer, SchedulerViewCellBase cell, List<T> infos) {
			ScrollMoreButton moreButton = new ScrollMoreButton(cellContainer, ViewInfo.PaintAppearance.MoreButton, ViewInfo.PaintAppearance.MoreButtonHovered);
			if (infos != null)
				moreButton.AppointmentCount = infos.Count(x => CalculateAppointmentBottomScrollPosition(x) > cellContainer.Bounds.Height + cellContainer.CalculateScrollOffset());
			moreButton.DirectionUp = false;
			moreButton.Interval = cell.Interval;
			moreButton.Resource = cell.Resource;
			CalculateDownMoreButtonBounds(moreButton, cell);
			return moreButton;
		}
		void CalculateUpMoreButtonBounds(MoreButton moreButton, SchedulerViewCellBase cell) {
			Rectangle cellBounds = cell.Bounds;
			Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo.View?.Control?.DirectXProvider?.DirectXPaint), moreButton, cellBounds);
			MoreButtonPainter moreButtonPainter = ViewInfo.Painter.MoreButtonPainter;
			SkinPaddingEdges padding = moreButtonPainter.ContentPadding;
			Point offset = moreButton.HasContent ? moreButtonPainter.Offset : Point.Empty;
			// The button is at least MoreButtonSize and grows to fit its content plus skin
			// padding. For example, a 16x16 minimum, 20x10 content and padding of 4 each way give
			// 24x16. A cell right edge of 200 then puts x at 200-24-1=175 before the skin offset.
			int moreButtonWidth = Math.Max(MoreButtonSize.Width, contentSize.Width + padding.Width);
			int moreButtonHeight = Math.Max(MoreButtonSize.Height, contentSize.Height + padding.Height);
			int x = cellBounds.Right - moreButtonWidth - 1 + offset.X;
			// The up button sits 2 pixels below the cell top. The skin offset's Y is subtracted
			// here but added for the down button, so a positive offset moves each button toward
			// its own cell edge.
			int y = cellBounds.Top + 2 - offset.Y;
			Rectangle graphicsInfoBounds = new Rectangle(x, y, moreButtonWidth, moreButtonHeight);
			Rectangle contentBounds = new Rectangle(x + padding.Left, y + padding.Top, moreButtonWidth - padding.Width, moreButtonHeight - padding.Height);
			moreButton.Bounds = CoordConverter.Transform(cellBounds, graphicsInfoBounds);
			moreButton.ContentBounds = CoordConverter.Transform(contentBounds, graphicsInfoBounds);
		}
		void CalculateDownMoreButtonBounds(MoreButton moreButton, SchedulerViewCellBase cell) {
			Rectangle cellBounds = cell.Bounds;
			Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo.View?.Control?.DirectXProvider?.DirectXPaint), moreButton, cellBounds);
			MoreButtonPainter moreButtonPainter = ViewInfo.Painter.MoreButtonPainter;
			SkinPaddingEdges padding = moreButtonPainter.ContentPadding;
			Point offset = moreButton.HasContent ? moreButtonPainter.Offset : Point.Empty;
			int moreButtonWidth = Math.Max(MoreButtonSize.Width, contentSize.Width + padding.Width);
			int moreButtonHeight = Math.Max(MoreButtonSize.Height, contentSize.Height + padding.Height);
			int x = cellBounds.Right - moreButtonWidth - 1 + offset.X;
			// Mirrors the up placement at the cell bottom, 2 pixels above it.
			int y = cellBounds.Bottom - moreButtonHeight - 2 + offset.Y;
			Rectangle graphicsInfoBounds = new Rectangle(x, y, moreButtonWidth, moreButtonHeight);
			Rectangle contentBounds = new Rectangle(x + padding.Left, y + padding.Top, moreButtonWidth - padding.Width, moreButtonHeight - padding.Height);
			moreButton.Bounds = CoordConverter.Transform(cellBounds, graphicsInfoBounds);
			moreButton.ContentBounds = CoordConverter.Transform(contentBounds, graphicsInfoBounds);
		}
		protected abstract bool IsFitToCell(int cellIndex, SchedulerViewCellBase cell, T appointmentView);
		protected abstract int CalculateAppointmentScrollPosition(T info);
		protected abstract int CalculateAppointmentBottomScrollPosition(T info);
		/// <summary>
		/// A negative position yields no button. Any other position gets an up button as soon as
		/// the scroll offset is above zero, wherever the appointments are.
		/// </summary>
		bool IsAboveVisibleArea(SchedulerViewCellContainer scrollContainer, double position) {
			if (position < 0)
				return false;
			return scrollContainer.CalculateScrollOffset() > 0;
		}
		bool IsBelowVisibleArea(SchedulerViewCellContainer scrollContainer, double position) {
			if (position < 0)
				return false;
			// For example, height 100 and scroll offset 30 give a visible bottom of 130. A
			// position of 150 then needs a down button, while 130 does not.
			int visibleBottomPosition = scrollContainer.Bounds.Height + scrollContainer.CalculateScrollOffset();
			return position > visibleBottomPosition;
		}
	}
}
