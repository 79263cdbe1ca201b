/*
 * Builds the "more" buttons that mark appointments lying outside the visible cells or space. The
 * generic base caches the minimum button size and lays out a single button at the bottom-right of
 * one cell. The day view calculator instead finds appointments entirely above the first visible
 * row or below the last. It then creates up and down buttons whose TargetViewStart scrolls them
 * into view. Those buttons sit either in each column or in a strip beside the time ruler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Html;
namespace DevExpress.PeldaTia.Internal {
	#region MoreButtonsCalculatorBase<T> (abstraction)
	internal abstract class MoreButtonsCalculatorBase<T> {
		Size moreButtonSize;
		SchedulerViewInfoBase viewInfo;
		protected MoreButtonsCalculatorBase(SchedulerViewInfoBase viewInfo) {
			Guard.ArgumentNotNull(viewInfo, "viewInfo");
			this.viewInfo = viewInfo;
			// The minimum button size is measured once here and reused for every button this
			// calculator lays out.
			this.moreButtonSize = this.viewInfo.CalculateMoreButtonMinSize();
		}
		protected SchedulerViewInfoBase ViewInfo { get { return viewInfo; } }
		protected SchedulerCoordConverter CoordConverter { get { return ViewInfo.Painter.CoordConverter; } }
		protected Size MoreButtonSize { get { return moreButtonSize; } }
		protected AppointmentPainter Painter { get { return ViewInfo.Painter.AppointmentPainter; } }
		protected bool IsRightToLeft { get { return Painter.IsRightToLeft; } }
		public abstract MoreButtonCollection CreateMoreButtons(IList<T> intermediateResult, SchedulerViewCellContainer cellContainer);
		/// <summary>
		/// Builds a downward button for one cell, copying that cell's interval and resource.
		/// </summary>
		internal MoreButton CreateMoreButton(SchedulerViewCellBase cell, DateTime viewStart, AppointmentLayoutMode layoutMode, int invisibleAppointmentCount) {
			MoreButton result = ViewInfo.CreateMoreButton();
			result.AppointmentCount = invisibleAppointmentCount;
			result.Interval = cell.Interval.Clone(false);
			result.Resource = cell.Resource;
			result.DirectionUp = false;
			result.TargetViewStart = viewStart;
			CalculateMoreButtonLayout(result, cell, layoutMode);
			return result;
		}
		internal virtual void CalculateMoreButtonLayout(MoreButton moreButton, SchedulerViewCellBase cell, AppointmentLayoutMode layoutMode) {
			int cellY = cell.Bounds.Y;
			// In relative mode the cell's own top is the origin, so cellY becomes 0.
			if (layoutMode == AppointmentLayoutMode.Relative)
				cellY -= cell.Bounds.Y;
			Rectangle availableBounds = new Rectangle(cell.Bounds.X, cellY, cell.Bounds.Width, cell.Bounds.Height);
			Size moreButtonSize = this.MoreButtonSize;
			Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo?.View?.Control?.DirectXProvider?.DirectXPaint, null), moreButton, availableBounds);
			MoreButtonPainter painter = ViewInfo.Painter.MoreButtonPainter;
			SkinPaddingEdges padding = painter.ContentPadding;
			Point offset = moreButton.HasContent ? painter.Offset : Point.Empty;
			// A button is at least the cached minimum size and grows to fit the measured text plus
			// skin padding; without text the minimum is used.
			int fullWidth = Math.Max(moreButtonSize.Width, contentSize.Width + padding.Width);
			int fullHeight = Math.Max(moreButtonSize.Height, contentSize.Height + padding.Height);
			int A = availableBounds.Left;
			int B = availableBounds.Right - Painter.RightPadding;
			// Left-to-right, the button hugs the right edge minus the painter's right padding but
			// never starts left of the cell. With A=100, B=190 and fullWidth=40, left is 150. With
			// fullWidth=120, left is 100 and the width is clipped to 90.
			int left = IsRightToLeft ? Math.Min(B, A) - offset.X : Math.Max(A, B - fullWidth) + offset.X;
			int width = Math.Min(fullWidth, B - A);
			// The button sits one pixel above the bottom of the available area, shifted by the
			// skin offset only when it has content.
			int top = availableBounds.Bottom - fullHeight - 1 + offset.Y;
			moreButton.Bounds = new Rectangle(left, top, width, fullHeight);
			moreButton.ContentBounds = new Rectangle(left + padding.Left, top + padding.Top, width - padding.Width, fullHeight - padding.Height);
		}
		protected Size CalculateMoreButtonContentSize(GraphicsCache cache, MoreButton moreButton, Rectangle availableBounds) {
			// Empty text yields Size.Empty, so callers fall back to the minimum button size.
			if (string.IsNullOrEmpty(moreButton.Text))
				return Size.Empty;
			// The text is measured with wrapping to the available width.
			return moreButton.Appearance.CalcTextSize(cache, moreButton.Text, availableBounds.Width).ToSize();
		}
	}
	#endregion
	#region DayViewMoreButtonsCalculator
	internal class DayViewMoreButtonsCalculator : MoreButtonsCalculator {
		public DayViewMoreButtonsCalculator(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
			Guard.ArgumentNotNull(viewInfo, "viewInfo");
			MoreButtonPainter painter = ViewInfo.Painter.MoreButtonPainter;
			// Skin content padding only applies when buttons are drawn in each column; the
			// time-ruler strip uses none.
			this.ContentPadding = ViewInfo.ShowMoreButtonsOnEachColumn ? painter.ContentPadding : SkinPaddingEdges.Empty;
		}
		#region Properties
		DayViewInfo ViewInfo { get { return (DayViewInfo)base.ViewInfo; } }
		SkinPaddingEdges ContentPadding { get; set; }
		#endregion
		public override MoreButtonCollection CreateMoreButtons(IList<IAppointmentLayoutInfo> intermediateResult, SchedulerViewCellContainer cellContainer) {
			MoreButtonCollection result = new MoreButtonCollection();
			if (!ViewInfo.View.ShowMoreButtons)
				return result;
			int upAppointmentCount;
			// Any up button is built before the down button, so a collection holding both lists up
			// first.
			AppointmentLayoutInfo iviForUpMoreButton = GetIntermediateViewInfoForUpMoreButton(intermediateResult, cellContainer.FirstVisibleIndex, out upAppointmentCount);
			// With numbers hidden, the button still appears but reports a count of 0.
			if (!ViewInfo.ShowNumbersInMoreButtons)
				upAppointmentCount = 0;
			if (iviForUpMoreButton != null)
				result.Add(CreateUpMoreButton(cellContainer, iviForUpMoreButton, upAppointmentCount));
			int downAppointmentCount;
			AppointmentLayoutInfo iviForDownMoreButton = GetIntermediateViewInfoForDownMoreButton(intermediateResult, cellContainer.LastVisibleIndex, out downAppointmentCount);
			if (!ViewInfo.ShowNumbersInMoreButtons)
				downAppointmentCount = 0;
			if (iviForDownMoreButton != null)
				result.Add(CreateDownMoreButton(cellContainer, iviForDownMoreButton, downAppointmentCount));
			return result;
		}
		AppointmentLayoutInfo GetIntermediateViewInfoForUpMoreButton(IList<IAppointmentLayoutInfo> intermediateResult, int firstVisibleCellIndex, out int upAppointmentCount) {
			upAppointmentCount = 0;
			// Nothing can be hidden above row 0, so no up button is made.
			if (firstVisibleCellIndex == 0)
				return null;
			AppointmentLayoutInfo result = null;
			// Counts appointments that end above the first visible row. Of these, the one starting
			// lowest (largest StartCellIndex) is kept as the scroll target.
			foreach (AppointmentLayoutInfo aivi in intermediateResult.Where((aivi) => { return ((AppointmentLayoutInfo)aivi).EndCellIndex < firstVisibleCellIndex && ((AppointmentLayoutInfo)aivi).StartCellIndex != firstVisibleCellIndex; })) {
				if (result == null || result.StartCellIndex < aivi.StartCellIndex)
					result = aivi;
				upAppointmentCount++;
			}
			return result;
		}
		AppointmentLayoutInfo GetIntermediateViewInfoForDownMoreButton(IList<IAppointmentLayoutInfo> intermediateResult, int lasVisibleCellIndex, out int downAppointmentCount) {
			downAppointmentCount = 0;
			AppointmentLayoutInfo result = null;
			// A cancelled layout produces no down button and a count of 0.
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return result;
			// Counts appointments that start below the last visible row. Of these, the one ending
			// highest (smallest EndCellIndex) is kept as the scroll target.
			foreach (AppointmentLayoutInfo aivi in intermediateResult.Where((aivi) => { return ((AppointmentLayoutInfo)aivi).StartCellIndex > lasVisibleCellIndex; })) {
				if (result == null || result.EndCellIndex > aivi.EndCellIndex)
					result = aivi;
				downAppointmentCount++;
			}
			return result;
		}
		MoreButton CreateUpMoreButton(SchedulerViewCellContainer cellContainer, AppointmentLayoutInfo appointmentLayoutInfo, int upAppointmentCount) {
			DateTime viewStart = CalculateTargetViewStart(cellContainer, appointmentLayoutInfo.StartCellIndex);
			return CreateUpMoreButton(cellContainer, viewStart, upAppointmentCount);
		}
		MoreButton CreateDownMoreButton(SchedulerViewCellContainer cellContainer, AppointmentLayoutInfo appointmentLayoutInfo, int appointmentCount) {
			// Scrolls so the target appointment's end cell becomes the last visible row. With rows
			// 10..25 visible and an appointment ending at 40, the new first row is 25, showing
			// 25..40. The index is clamped at 0.
			int index = appointmentLayoutInfo.EndCellIndex - (cellContainer.LastVisibleIndex - cellContainer.FirstVisibleIndex);
			DateTime viewStart = CalculateTargetViewStart(cellContainer, Math.Max(0, index));
			return CreateDownMoreButton(cellContainer, viewStart, appointmentCount);
		}
		DateTime CalculateTargetViewStart(SchedulerViewCellContainer cellContainer, int firstVisibleCellIndex) {
			// The index must be within the container's cells. Its start time becomes the view
			// start the button scrolls to.
			return cellContainer.Cells[firstVisibleCellIndex].Interval.Start;
		}
		MoreButton CreateUpMoreButton(SchedulerViewCellContainer cellContainer, DateTime viewStart, int upAppointmentCount) {
			MoreButton result = ViewInfo.CreateMoreButton();
			result.DirectionUp = true;
			result.AppointmentCount = upAppointmentCount;
			CalculateUpMoreButtonLayout(cellContainer, result);
			// A negative first visible index leaves the button's interval unset.
			if (cellContainer.FirstVisibleIndex >= 0)
				result.Interval = cellContainer.Cells[cellContainer.FirstVisibleIndex].Interval.Clone(false);
			result.TargetViewStart = viewStart;
			result.Resource = cellContainer.Resource;
			return result;
		}
		MoreButton CreateDownMoreButton(SchedulerViewCellContainer cellContainer, DateTime viewStart, int appointmentCount) {
			MoreButton result = ViewInfo.CreateMoreButton();
			result.DirectionUp = false;
			result.AppointmentCount = appointmentCount;
			CalculateDownMoreButtonLayout(cellContainer, result);
			if (cellContainer.LastVisibleIndex >= 0)
				result.Interval = cellContainer.Cells[cellContainer.LastVisibleIndex].Interval.Clone(false);
			result.TargetViewStart = viewStart;
			result.Resource = cellContainer.Resource;
			return result;
		}
		void CalculateUpMoreButtonLayout(SchedulerViewCellContainer cellContainer, MoreButton moreButton) {
			Rectangle availableBounds = CalculateMoreButtonAvailableBounds(cellContainer);
			Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo?.View?.Control?.DirectXProvider?.DirectXPaint, null), moreButton, availableBounds);
			MoreButtonPainter painter = ViewInfo.Painter.MoreButtonPainter;
			int fullWidth = Math.Max(MoreButtonSize.Width, contentSize.Width + ContentPadding.Width);
			int fullHeight = Math.Max(MoreButtonSize.Height, contentSize.Height + ContentPadding.Height);
			Point offset = moreButton.HasContent ? painter.Offset : Point.Empty;
			// Placed one pixel in from the right edge and two pixels below the top, with the skin
			// offset applied upward.
			int left = availableBounds.Right - fullWidth - 1 + offset.X;
			int top = availableBounds.Top + 2 - offset.Y;
			Rectangle calcBounds = new Rectangle(left, top, fullWidth, fullHeight);
			Rectangle contentBounds = new Rectangle(left + ContentPadding.Left, top + ContentPadding.Top, calcBounds.Width - ContentPadding.Width, calcBounds.Height - ContentPadding.Height);
			// Bounds are computed in the available area's frame and then passed through the view's
			// coordinate converter together with that area.
			moreButton.Bounds = CoordConverter.Transform(availableBounds, calcBounds);
			moreButton.ContentBounds = CoordConverter.Transform(availableBounds, contentBounds);
		}
		void CalculateDownMoreButtonLayout(SchedulerViewCellContainer cellContainer, MoreButton moreButton) {
			Rectangle availableBounds = CalculateMoreButtonAvailableBounds(cellContainer);
			Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo?.View?.Control?.DirectXProvider?.DirectXPaint, null), moreButton, availableBounds);
			MoreButtonPainter painter = ViewInfo.Painter.MoreButtonPainter;
			int fullWidth = Math.Max(MoreButtonSize.Width, contentSize.Width + ContentPadding.Width);
			int fullHeight = Math.Max(MoreButtonSize.Height, contentSize.Height + ContentPadding.Height);
			Point offset = moreButton.HasContent ? painter.Offset : Point.Empty;
			int left = availableBounds.Right - fullWidth - 1 + offset.X;
			// The down button mirrors the up button, sitting two pixels above the bottom with the
			// skin offset applied downward.
			int top = availableBounds.Bottom - fullHeight - 2 + offset.Y;
			Rectangle calcBounds = new Rectangle(left, top, fullWidth, fullHeight);
			Rectangle contentBounds = new Rectangle(left + ContentPadding.Left, top + ContentPadding.Top, calcBounds.Width - ContentPadding.Width, calcBounds.Height - ContentPadding.Height);
			moreButton.Bounds = CoordConverter.Transform(availableBounds, calcBounds);
			moreButton.ContentBounds = CoordConverter.Transform(availableBounds, contentBounds);
		}
		Rectangle CalculateMoreButtonAvailableBounds(SchedulerViewCellContainer cellContainer) {
			// Chooses between a per-column area and a shared strip by the time ruler.
			if (ViewInfo.View.ShowMoreButtonsOnEachColumn)
				return CalculateMoreButtonBoundsAtColumn(cellContainer);
			return CalculateMoreButtonBoundsAtTimeRuler();
		}
		Rectangle CalculateMoreButtonBoundsAtColumn(SchedulerViewCellContainer cellContainer) {
			Rectangle firstCellBounds = cellContainer.Cells[cellContainer.FirstVisibleIndex].ScrollBounds;
			Rectangle lastCellBounds = cellContainer.Cells[cellContainer.LastVisibleIndex].ScrollBounds;
			Rectangle rowsBounds = ViewInfo.CellsPreliminaryLayoutResult.RowsBounds;
			// Spans the first visible cell's width from the top of the rows area down to the
			// container's bottom.
			return Rectangle.FromLTRB(firstCellBounds.Left, rowsBounds.Top, firstCellBounds.Right, cellContainer.Bounds.Bottom);
		}
		Rectangle CalculateMoreButtonBoundsAtTimeRuler() {
			// The strip is the minimum button width plus 4 pixels wide.
			int timeRulerCornerWidth = 4 + MoreButtonSize.Width;
			Rectangle rowsBounds = ViewInfo.CellsPreliminaryLayoutResult.RowsBounds;
			int gapBetweenTimeRulers = ViewInfo.GapBetweenLeftTimeRulerAndCellsAreaBounds.Width;
			// With no left time ruler, the strip is taken from the left edge of the rows area
			// itself. Otherwise it sits just left of the rows, past the gap to the ruler.
			if (ViewInfo.GetFirstTimeRuler(TimeRulerHorizontalAlignment.Left) == null)
				return CoordConverter.Transform(rowsBounds, RectUtils.GetLeftSideRect(rowsBounds, timeRulerCornerWidth));
			return CoordConverter.Transform(rowsBounds, new Rectangle(rowsBounds.Left - timeRulerCornerWidth - gapBetweenTimeRulers, rowsBounds.Top, timeRulerCornerWidth, rowsBounds.Height));
		}
	}
	#endregion
	#region MoreButtonsCalculator (abstraction)
	/// <summary>
	/// Fixes the generic base to appointment layout infos, which the day view calculator derives
	/// from.
	/// </summary>
	abstract class MoreButtonsCalculator : MoreButtonsCalculatorBase<IAppointmentLayoutInfo> {
		protected MoreButtonsCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
	}
	#endregion
}
