/*
 * Places appointment bars in timeline cell containers at the final layout stage. With auto-height
 * cells on, it first recomputes container heights, headers, cells and navigation buttons. For each
 * container it turns layout infos (cell indexes, fractional cell offsets, row position and span)
 * into pixel rectangles, sets borders, builds more buttons and swaps the new view infos into the
 * container under a lock. After layout it defers the scroll bar update until running threads
 * finish. ShiftBounds moves already computed bars and more buttons, and containers are flagged as
 * calculated.
 */
namespace DevExpress.PeldaTia.Internal {
	using DevExpress.Utils.Drawing;
	using DevExpress.Utils.Extensions;
	using DevExpress.PeldaTia.Drawing;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Threading;
	using DevExpress.Utils.Html;
	using DevExpress.PeldaTia.Native;

	internal class TimelineViewAppointmentFinalLayoutCalculator : HorizontalAppointmentFinalLayoutCalculator {
		public TimelineViewAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		protected TimelineView TimelineView { get { return ViewInfo.View as TimelineView; } }
		protected override bool StretchAppointments => TimelineView.AppointmentDisplayOptions.StretchAppointments;
		protected override StretchAppointmentsMode StretchAppointmentsMode => TimelineView.AppointmentDisplayOptions.StretchAppointmentsMode;
		protected override int AppointmentVerticalInterspacing => TimelineView.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing;
		/// <summary>
		/// Hidden appointments are counted only when the container shows its own scroll bar.
		/// </summary>
		protected override bool ShouldForceInvisibleAppointmentCalculation =>
			ViewInfo.ShouldShowContainerScrollBar();
		protected override bool ShouldForceMaxAppointmentPositionByCellsCalculation => ViewInfo.ShowNumbersInMoreButtons && ViewInfo.ShouldShowContainerScrollBar();
		protected override void ShiftBounds(SchedulerViewCellContainerCollection cellContainers) {
			// Shifting happens only when UseAsyncMode is 0 and per-pixel scrolling is off; null
			// containers are skipped.
			if (TimelineView.ViewInfo != null && TimelineView.ViewInfo.UseAsyncMode == 0 && !TimelineView.ViewInfo.IsPerPixelScrollActive) {
				foreach(TimelineBase cellContainer in cellContainers) {
					if (cellContainer == null)
						continue;
					var shifter = ViewBaseItemsBoundsShifter.CreateShifter(cellContainer);
					shifter.ShiftAppointmentViewInfoBounds();
					// MoreButtons holds lists per key; they are flattened into a single array for
					// the shifter.
					shifter.ShiftMoreButtonsBounds(
						cellContainer.MoreButtons.SelectMany(entry => entry.Value).ToArray()
					);
					cellContainer.PrevCalculatedBounds = cellContainer.Bounds;
				}
			}
		}
		/// <summary>
		/// Only for auto-height cells. If RecalculateCellContainerHeights returns an empty array,
		/// headers, cells and navigation buttons keep their current layout.
		/// </summary>
		protected override void BeforeFinalLayoutCalculation() {
			TimelineViewInfo viewInfo = TimelineView.ViewInfo;
			if (!viewInfo.IsAutoHeightCellsEnabled())
				return;
			int minAppointmentHeight = CalculateMinAppointmentHeight();
			int[] heightBuffer = viewInfo.RecalculateCellContainerHeights(minAppointmentHeight);
			if (heightBuffer.Count() > 0) {
				GraphicsCache graphicsCache = GetActualGraphicsCache();
				viewInfo.CalculateAutoHeightHeadersAndCells(graphicsCache, heightBuffer);
				viewInfo.ExecuteNavigationButtonsLayoutCalculator(graphicsCache);
			}
		}
		internal override void CopyCalculatedAppointmentViewInfosToCellContainer(AppointmentViewInfoCollection appointmentViewInfos,
			SchedulerViewCellContainer cellContainer) {
			// The lock covers dispose, clear and add, so other code locking this collection never
			// sees it half replaced; old view infos are disposed before they are dropped.
			lock (cellContainer.AppointmentViewInfos) {
				cellContainer.AppointmentViewInfos.ForEach(x => x.Dispose());
				cellContainer.AppointmentViewInfos.Clear();
				cellContainer.AppointmentViewInfos.AddRange(appointmentViewInfos);
			}
		}
		internal override void AfterCalculated(SchedulerViewCellContainer cellContainer) {
			cellContainer.IsCalculated = true;
		}
		protected override AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			// The view info's own: the timeline's, or the Gantt view's that adds the percent-complete bar.
			return ViewInfo.CreateAppointmentContentLayoutCalculator();
		}
		/// <summary>
		/// Returns the flag that AfterCalculated sets.
		/// </summary>
		internal override bool ShouldCalculatedLayout(SchedulerViewCellContainer cellContainer) {
			return cellContainer.IsCalculated;
		}
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			return new TimeLineAppointmentViewInfo(appointment, timeZoneHelper);
		}
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo,
			CellContainerLayoutInfo cellContainerLayoutInfo) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			return CalculateViewInfoBoundsCore(appointmentLayoutInfo, cellContainer, cellContainerLayoutInfo.MaxAppointmentPosition);
		}
		/// <summary>
		/// Passing forceRelative makes the result relative to the start cell's top, whatever the
		/// container's layout mode.
		/// </summary>
		internal double? CalculateTopPosition(AppointmentLayoutInfo layoutInfo, SchedulerViewCellContainer cellContainer, int maxPosition) {
			return CalculateViewInfoBoundsCore(layoutInfo, cellContainer, maxPosition, true).Top;
		}
		internal double? CalculateBottomPosition(AppointmentLayoutInfo layoutInfo, SchedulerViewCellContainer cellContainer, int maxPosition) {
			return CalculateViewInfoBoundsCore(layoutInfo, cellContainer, maxPosition, true).Bottom;
		}
		/// <summary>
		/// Top and bottom borders are always drawn. The left border is dropped when the appointment
		/// starts before the visible interval, and the right one when it ends after it, so a
		/// clipped side shows no border.
		/// </summary>
		protected override void CalculateViewInfoBorders(AppointmentLayoutInfo appointmentLayoutInfo, AppointmentViewInfo viewInfo) {
			bool hasBorders = ShouldShowBorders(viewInfo);
			viewInfo.HasTopBorder = true;
			viewInfo.HasBottomBorder = true;
			viewInfo.HasLeftBorder = hasBorders && appointmentLayoutInfo.Appointment.Start >= TimelineView.InnerVisibleIntervals.Start;
			viewInfo.HasRightBorder = hasBorders && appointmentLayoutInfo.Appointment.End <= TimelineView.InnerVisibleIntervals.End;
		}
		protected override void AfterFinalLayoutCalculation() {
			// A cancelled calculation skips both the scroll bar update and the base step.
			if(ViewInfo.CancellationToken.IsCancellationRequested)
				return;
			if(ViewInfo.ShouldShowContainerScrollBar()) {
				// The scroll bars are updated only after all running layout threads finish, with
				// the view info passed to the callback.
				TimelineView.ThreadManager.WhenAllRunningThreadsFinish(vi => {
					vi.UpdateContainerScrollBars();
				}, TimelineView.ViewInfo);
			}
			base.AfterFinalLayoutCalculation();
		}
		/// <summary>
		/// Numbers in more buttons plus a container scroll bar use the scroll-container calculator
		/// with the layout's max position; numbers without a scroll bar use the stretched one;
		/// otherwise the plain timeline calculator is used. A null result becomes an empty
		/// collection.
		/// </summary>
		internal override MoreButtonCollection CreateMoreButtons(AppointmentViewInfoCollection appointmentViewInfos,
			 AppointmentLayoutInfoCollection intermediateViewInfos, SchedulerViewCellContainer cellContainer) {
			MoreButtonsCalculatorBase<IAppointmentLayoutInfo> moreButtonsCalculator = null;
			if(ViewInfo.ShowNumbersInMoreButtons) {
				if(ViewInfo.ShouldShowContainerScrollBar())
					moreButtonsCalculator = new TimelineViewScrollContainerMoreButtonsCalculator(ViewInfo, this,
						intermediateViewInfos.MaxPosition);
				else
					moreButtonsCalculator = new TimelineViewStretchedMoreButtonsCalculator(ViewInfo);
			}
			if(moreButtonsCalculator == null)
				moreButtonsCalculator = new TimelineViewMoreButtonsCalculator(ViewInfo);
			MoreButtonCollection result = moreButtonsCalculator
				?.CreateMoreButtons(intermediateViewInfos, cellContainer);
			return result ?? new MoreButtonCollection();
		}
		Rectangle CalculateViewInfoBoundsCore(AppointmentLayoutInfo layoutInfo, SchedulerViewCellContainer cellContainer,
			int maxPosition, bool forceRelative = false) {
			SchedulerViewCellBase startCell = cellContainer.Cells[layoutInfo.StartCellIndex];
			SchedulerViewCellBase endCell = cellContainer.Cells[layoutInfo.EndCellIndex];
			// Y starts below the start cell's top border; in Relative mode, or when forced, the
			// cell's own Y is subtracted so the value is relative to the cell.
			int startY = startCell.ContentBounds.Y + startCell.TopBorderBounds.Height;
			if(cellContainer.AppointmentLayoutMode == AppointmentLayoutMode.Relative | forceRelative)
				startY -= startCell.Bounds.Y;
			Rectangle startCellContentBounds = new Rectangle(
				startCell.ContentBounds.X, startY, startCell.ContentBounds.Width, startCell.ContentBounds.Height);
			Rectangle endCellContentBounds = new Rectangle(endCell.ContentBounds.X, startY, endCell.ContentBounds.Width,
				endCell.ContentBounds.Height);
			AppointmentSnapToCellsMode snapToCellsModeCore = ViewInfo.AppointmentDisplayOptions.SnapToCellsMode;
			bool snap = snapToCellsModeCore == AppointmentSnapToCellsMode.Always || snapToCellsModeCore == AppointmentSnapToCellsMode.Auto;
			int leftOffset = 0;
			int rightOffset = 0;
			if(snap) {
				// Padding and border width are added only when the bar starts exactly at a cell
				// start (offset 0) or ends exactly at a cell end (offset 1).
				if(layoutInfo.StartCellOffset == 0)
					leftOffset = Painter.LeftPadding + startCell.LeftBorderBounds.Width;
				if(layoutInfo.EndCellOffset == 1)
					rightOffset = Painter.RightPadding + endCell.RightBorderBounds.Width;
			}
			// Example without snap: start cell Left 100, Width 80, StartCellOffset 0.25 give 120;
			// end cell Left 260, Width 80, EndCellOffset 0.5 give 300.
			int appointmentLeft = startCellContentBounds.Left + leftOffset
				+ (int)Math.Round(startCellContentBounds.Width * layoutInfo.StartCellOffset);
			int appointmentRight = endCellContentBounds.Left - rightOffset
				+ (int)Math.Round(endCellContentBounds.Width * layoutInfo.EndCellOffset);
			appointmentLeft = Painter.CoordConverter.Transform(
				startCellContentBounds, appointmentLeft, startCellContentBounds.Top).X;
			appointmentRight = Painter.CoordConverter.Transform(
				endCellContentBounds, appointmentRight, endCellContentBounds.Bottom).X;
			int appointmentTop = startCellContentBounds.Top + Painter.TopPadding;
			// The bottom is clamped to at least the top, so the bar height is never negative.
			Rectangle barBounds = RectUtils.CreateRectangle(
				appointmentLeft, appointmentTop, appointmentRight,
				Math.Max(appointmentTop, endCellContentBounds.Bottom - Painter.BottomPadding));
			// By default each row is one view info height plus the offset between appointments.
			double appointmentHeight = AppointmentViewInfoHeight + AppointmentOffset;
			double appointmentSpan = layoutInfo.Span;
			int stretchDestination;
			if(StretchAppointments) {
				// GrowAndShrink divides the bar height evenly: bar height 90 and maxPosition 3
				// give rows of 30.
				if(StretchAppointmentsMode == StretchAppointmentsMode.GrowAndShrink)
					appointmentHeight = barBounds.Height / (double)maxPosition;
				else {
					// Rows that fit in the cell; the height is stretched only when all maxPosition
					// rows fit.
					var cellMaxAppointmentsPerHeight = CalculateAppointmentMaxIndex(startCellContentBounds.Height) + 1;
					if(cellMaxAppointmentsPerHeight >= maxPosition)
						appointmentHeight = (barBounds.Height / (double)maxPosition);
					var rowsLeftBelow = (cellMaxAppointmentsPerHeight - layoutInfo.Position - appointmentSpan);
					// A bar ending within 0.99 of the last fitting row is made to end exactly
					// there: with 4 fitting rows, position 2 and span 1.5 become span 2, while
					// position 3 and span 2 are cut to span 1.
					if(rowsLeftBelow < 0.99) {
						appointmentSpan = cellMaxAppointmentsPerHeight - layoutInfo.Position;
					}
				}
			}
			// Example: bar top 10, row height 30, position 1, span 1, offset 2 give top 40 and
			// bottom 68. The bottom is clamped so it is never above the top.
			appointmentTop = barBounds.Top + (int)(layoutInfo.Position * appointmentHeight);
			stretchDestination = barBounds.Top + (int)((layoutInfo.Position + appointmentSpan) * appointmentHeight) - AppointmentOffset;
			return Rectangle.FromLTRB(barBounds.Left, appointmentTop, barBounds.Right, Math.Max(appointmentTop, stretchDestination));
		}
		bool ShouldShowBorders(AppointmentViewInfo viewInfo) {
			return true;
		}
	}
}
