/*
 * Performs the final layout pass for the day view's all-day area, turning positioned all-day
 * layout infos into appointment view infos with pixel bounds and borders. It works on one
 * container, the all-day area scroll container, and keeps only the layout collections whose
 * interval is all-day. Horizontal edges come from the header anchor bounds matched by cell index,
 * and vertical placement comes from each appointment's row Position. Results go into the container
 * and into the view info's shared status and more-button lists, each replaced under a lock.
 * Cancellation is checked during the pass, and partial view infos are disposed and dropped when it
 * is requested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
	#region DayViewAllDayAppointmentFinalLayoutCalculator
	internal class DayViewAllDayAppointmentFinalLayoutCalculator : AppointmentFinalLayoutCalculator {
		#region Fields
		/// <summary>
		/// Cached once at construction from the display option and the painter flag, so this
		/// instance does not see later changes to either.
		/// </summary>
		readonly bool showShadow;
		#endregion
		public DayViewAllDayAppointmentFinalLayoutCalculator(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfo, DevExpress.Utils.Drawing.GraphicsCache cache)
			: base(viewInfo, cache) {
			showShadow = AppointmentDisplayOptions.ShowShadows && Painter.ShowAppointmentShadow;
			// Headers must line up with the container cells by index, because
			// CalculateViewInfoBounds indexes them with StartCellIndex and EndCellIndex; resource
			// grouping uses the resource headers, and every other group type uses the date
			// headers.
			if (viewInfo.View.ActualGroupType == SchedulerGroupType.Resource)
				Headers = DayView.ViewInfo.PreliminaryLayoutResult.ResourceHeaders;
			else
				Headers = DayView.ViewInfo.PreliminaryLayoutResult.DateHeaders;
		}
		#region Properties
		protected override DevExpress.PeldaTia.Drawing.AppointmentPainter Painter { get { return DayView.ViewInfo.Painter.AllDayAppointmentPainter; } }
		/// <summary>
		/// Gap between stacked rows; the row pitch is AppointmentViewInfoHeight plus this value,
		/// and it is subtracted once so that the last row has no trailing gap.
		/// </summary>
		protected override int AppointmentOffset { get { return Painter.VerticalInterspacing; } }
		protected override AppointmentStatusDisplayType StatusDisplayType { get { return AppointmentDisplayOptions.AllDayAppointmentsStatusDisplayType; } }
		/// <summary>
		/// The as-cast yields null for any other view type, and the members below dereference it
		/// without a check, so this calculator requires a DayView.
		/// </summary>
		protected DayView DayView { get { return ViewInfo.View as DayView; } }
		DayViewAppointmentDisplayOptions AppointmentDisplayOptions { get { return DayView.AppointmentDisplayOptions; } }
		bool ShowShadow { get { return showShadow; } }
		DevExpress.PeldaTia.Drawing.SchedulerHeaderCollection Headers { get; }
		#endregion
		#region Overrides
		protected override DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection GetCellContainers() {
			DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection containers = new DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection();
			containers.Add(DayView.ViewInfo.PreliminaryLayoutResult.AllDayAreaScrollContainer);
			return containers;
		}
		protected override IList<AppointmentLayoutInfoCollection> GetAppointmentLayoutInfoCollections() {
			return base.GetAppointmentLayoutInfoCollections().Where(x => x.Interval.AllDay).ToList();
		}
		/// <summary>
		/// The old view infos are disposed and replaced inside a lock on the container's own
		/// collection; the statuses are then rebuilt from the new view infos across all of the
		/// view's cell containers, and the shared status list is swapped under its own lock.
		/// </summary>
		internal override void CopyCalculatedAppointmentViewInfosToCellContainer(DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection appointmentViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			lock (cellContainer.AppointmentViewInfos) {
				cellContainer.AppointmentViewInfos.ForEach(x => x.Dispose());
				cellContainer.AppointmentViewInfos.Clear();
				cellContainer.AppointmentViewInfos.AddRange(appointmentViewInfos);
			}
			DayViewAllDayAppointmentStatusesCalculator calculator = new DayViewAllDayAppointmentStatusesCalculator(this.DayView.ViewInfo);
			DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection newValue = calculator.CreateAllDayAppointmentStatuses(appointmentViewInfos, this.DayView.ViewInfo.CellContainers);
			lock (this.DayView.ViewInfo.AllDayAppointmentsStatuses) {
				this.DayView.ViewInfo.AllDayAppointmentsStatuses.Clear();
				this.DayView.ViewInfo.AllDayAppointmentsStatuses.AddRange(newValue);
			}
		}
		/// <summary>
		/// Sets the flag that ShouldCalculatedLayout reads back, and copies the control's
		/// right-to-left mode onto the container.
		/// </summary>
		internal override void AfterCalculated(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			cellContainer.IsCalculated = true;
			cellContainer.IsRightToLeft = this.DayView.Control.IsRightToLeft;
		}
		protected override DevExpress.PeldaTia.Drawing.AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new DevExpress.PeldaTia.Drawing.DayViewAllDayAppointmentContentLayoutCalculator(ViewInfo, Painter);
		}
		internal override bool ShouldCalculatedLayout(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			return cellContainer.IsCalculated;
		}
		/// <summary>
		/// Returns an empty collection for empty input or on cancellation; otherwise returns one
		/// view info per row that fits, or per row when the all-day scroll bar is visible.
		/// </summary>
		protected override DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection calcVIs = new DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection();
			if (appointmentLayoutInfoCollection.Count == 0)
				return calcVIs;
			// One slot per cell, and -1 marks a cell with no appointment bottom recorded yet.
			cellContainer.MaxAppointmentPositionByCells = Enumerable.Repeat(-1d, cellContainer.Cells.Count).ToArray();
			if (this.ViewInfo.ShowNumbersInMoreButtons)
				cellContainer.InvisibleAppointmentCountByCells = new int[cellContainer.Cells.Count];
			// The number of rows that fit is judged from the first visible cell's content height
			// only.
			int calculatedMaxPosition = CalculateAppointmentMaxIndex(cellContainer.Cells[cellContainer.FirstVisibleIndex].ContentBounds.Height);
			CellContainerLayoutInfo containerInfo = new CellContainerLayoutInfo(cellContainer);
			// The stretch branch of CalculateViewInfoBounds divides the available height by this
			// value.
			containerInfo.MaxAppointmentPosition = appointmentLayoutInfoCollection.MaxPosition;
			foreach (AppointmentLayoutInfo info in appointmentLayoutInfoCollection) {
				if (this.ViewInfo.CancellationToken.IsCancellationRequested) {
					calcVIs.ForEach(x => x.Dispose());
					return new DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection();
				}
				// The row's bottom pixel is recorded before the visibility check below, so hidden
				// rows still count. For example, Position 2, height 20 and offset 2 give 3*22-2 =
				// 64.
				CalculatedMaxAppointmentPositionByCells(cellContainer, info, (info.Position + 1) * (AppointmentViewInfoHeight + AppointmentOffset) - AppointmentOffset);
				// Rows past the last fitting index are not built unless the all-day area can
				// scroll to show them.
				if ((info.Position > calculatedMaxPosition) && !DayView.AllDayAreaScrollBarVisible)
					continue;
				DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfo = CreateAppointmentViewInfo(info, containerInfo);
				calcVIs.Add(viewInfo);
			}
			// Cancellation is checked again after the loop, so a request made during the last item
			// still discards the result.
			if (this.ViewInfo.CancellationToken.IsCancellationRequested) {
				calcVIs.ForEach(x => x.Dispose());
				return new DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection();
			}
			return calcVIs;
		}
		/// <summary>
		/// Top of row n, n*(h+o)-o, which equals the bottom of row n-1; with h=20 and o=2, row 1
		/// starts at 20 and row 0 at -2.
		/// </summary>
		internal virtual double CalculateTopPosition(AppointmentLayoutInfo appointmentLayoutInfo) {
			return appointmentLayoutInfo.Position * (AppointmentViewInfoHeight + AppointmentOffset) - AppointmentOffset;
		}
		internal virtual double CalculateBottomPosition(AppointmentLayoutInfo appointmentLayoutInfo) {
			return (appointmentLayoutInfo.Position + 1) * (AppointmentViewInfoHeight + AppointmentOffset) - AppointmentOffset;
		}
		/// <summary>
		/// Passes this calculator so that the more-buttons calculator can use CalculateTopPosition
		/// and CalculateBottomPosition.
		/// </summary>
		internal override DevExpress.PeldaTia.Drawing.MoreButtonCollection CreateMoreButtons(DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection appointmentViewInfos, AppointmentLayoutInfoCollection intermediateViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			DayViewAllDayAreaMoreButtonsCalculator calculator = new DayViewAllDayAreaMoreButtonsCalculator(ViewInfo, this);
			return calculator.CreateMoreButtons(intermediateViewInfos, cellContainer);
		}
		/// <summary>
		/// The view holds a single ScrollMoreButtons list, which is replaced wholesale rather than
		/// per container.
		/// </summary>
		internal override void CopyCalculatedMoreButtonsToCellContainer(DevExpress.PeldaTia.Drawing.MoreButtonCollection moreButtons, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			lock (DayView.ViewInfo.ScrollMoreButtons) {
				DayView.ViewInfo.ScrollMoreButtons.Clear();
				DayView.ViewInfo.ScrollMoreButtons.AddRange(moreButtons);
			}
		}
		protected override DevExpress.PeldaTia.Drawing.AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			var res = new DevExpress.PeldaTia.Drawing.AllDayAppointmentViewInfo(appointment, timeZoneHelper);
			res.HighlightLongAppointments = Painter.HighlightLongAppointments;
			return res;
		}
		/// <summary>
		/// Left and right come from the start and end header anchors, mapped through CoordConverter
		/// and inset by the cell border (the sides are swapped in right-to-left mode) and by
		/// padding. The vertical band runs from the start cell's content top plus top padding to
		/// the end cell's content bottom minus bottom padding, clamped at zero.
		/// </summary>
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer container = cellContainerLayoutInfo.CellContainer;
			DevExpress.PeldaTia.Drawing.SchedulerViewCellBase startCell = container.Cells[appointmentLayoutInfo.StartCellIndex];
			DevExpress.PeldaTia.Drawing.SchedulerViewCellBase endCell = container.Cells[appointmentLayoutInfo.EndCellIndex];
			int startBorderWidth = Painter.IsRightToLeft ? startCell.RightBorderBounds.Width : startCell.LeftBorderBounds.Width;
			int endBorderWidth = Painter.IsRightToLeft ? endCell.LeftBorderBounds.Width : endCell.RightBorderBounds.Width;
			Rectangle cellContentBounds = startCell.ContentBounds;
			Rectangle endCellContentBounds = endCell.ContentBounds;
			Rectangle startHeaderBounds = Headers[appointmentLayoutInfo.StartCellIndex].AnchorBounds;
			Rectangle endHeaderBounds = Headers[appointmentLayoutInfo.EndCellIndex].AnchorBounds;
			int left = Painter.CoordConverter.Transform(startHeaderBounds, startHeaderBounds.Left + startBorderWidth + Painter.LeftPadding, startHeaderBounds.Top).X;
			int right = Painter.CoordConverter.Transform(endHeaderBounds, endHeaderBounds.Right - endBorderWidth - Painter.RightPadding, endHeaderBounds.Bottom).X;
			Rectangle preliminaryBounds = RectUtils.CreateRectangle(left, cellContentBounds.Top + Painter.TopPadding,
				right, Math.Max(0, endCellContentBounds.Bottom - Painter.BottomPadding));
			double height = AppointmentViewInfoHeight + AppointmentOffset;
			double span = appointmentLayoutInfo.Span;
			if (StretchAppointments) {
				// Example: cell height 100, top and bottom padding 2, offset 2 and height 20 give
				// (98/22)-1 = 3, so maxPosition is 4 rows.
				int maxPosition = CalculateAppointmentMaxIndex(cellContentBounds.Height) + 1;
				// In stretch mode, the band height is shared among the smaller of the used row
				// count and the fitting row count, so the rows fill the cell.
				height = (double)preliminaryBounds.Height / Math.Min(cellContainerLayoutInfo.MaxAppointmentPosition, maxPosition);
				// An appointment that reaches within 0.99 of a row of the last fitting row, or
				// past it, is extended or clipped to end exactly there. With maxPosition 4 and
				// Position 2, a span of 1.5 becomes 2, while a span of 1 stays 1.
				if (maxPosition - appointmentLayoutInfo.Position - span < 0.99)
					span = maxPosition - appointmentLayoutInfo.Position;
			}
			// Example: band top 10, Position 1 and row height 22 give aptTop 32 and aptBottom
			// 10+44-2 = 52; Math.Max keeps the height from going negative.
			int aptTop = preliminaryBounds.Top + (int)(appointmentLayoutInfo.Position * height);
			int aptBottom = preliminaryBounds.Top + (int)((appointmentLayoutInfo.Position + span) * height) - AppointmentOffset;
			return Rectangle.FromLTRB(preliminaryBounds.Left, aptTop, preliminaryBounds.Right, Math.Max(aptTop, aptBottom));
		}
		protected override void CalculateViewInfoBorders(AppointmentLayoutInfo appointmentLayoutInfo, DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfo) {
			bool shouldShowBorders = ShouldShowBorders(viewInfo);
			viewInfo.HasTopBorder = true;
			viewInfo.HasBottomBorder = true;
			// A left border is drawn only when the appointment starts inside the visible interval,
			// and a right border only when it ends inside it, so edges cut off by the view stay
			// open.
			viewInfo.HasLeftBorder = shouldShowBorders && appointmentLayoutInfo.Appointment.Start >= DayView.InnerVisibleIntervals.Start;
			viewInfo.HasRightBorder = shouldShowBorders && appointmentLayoutInfo.Appointment.End <= DayView.InnerVisibleIntervals.End;
		}
		protected override void AfterFinalLayoutCalculation() {
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return;
			// The scroll bar update waits until all running layout threads finish, and it is
			// skipped if the view info has been disposed by then.
			if (ViewInfo.ShouldShowContainerScrollBar())
				DayView.ThreadManager.WhenAllRunningThreadsFinish(vi => {
					if (!vi.IsDisposed)
						vi.UpdateContainerScrollBars();
				}, this.DayView.ViewInfo);
			base.AfterFinalLayoutCalculation();
		}
		#endregion
		bool ShouldShowBorders(DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfo) {
			return true;
		}
		/// <summary>
		/// The offset is added back because the last row has no trailing gap; the result is the
		/// highest row index that fits, or -1 for a non-positive height, a non-positive appointment
		/// height, or a height equal to int.MaxValue.
		/// </summary>
		int CalculateAppointmentMaxIndex(int cellHeight) {
			double height = cellHeight - Painter.TopPadding - Painter.BottomPadding + this.AppointmentOffset;
			if (height == int.MaxValue || height <= 0 || AppointmentViewInfoHeight <= 0)
				return -1;
			return (int)(height / (AppointmentViewInfoHeight + AppointmentOffset)) - 1;
		}
	}
	#endregion
}
