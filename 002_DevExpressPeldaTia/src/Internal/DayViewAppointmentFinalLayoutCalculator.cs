/*
 * Computes the final pixel rectangles and flags for appointments drawn in a day view's vertical
 * time-cell columns. CalculateFinalLayoutForCellInfo takes the preliminary layout infos for one
 * cell container and builds view infos only for appointments that touch the visible cell range and
 * lie outside the range the container already covers. The overrides below supply each view info's
 * bounds, borders and shadow flag, plus the content layout calculator and the more-buttons
 * calculator. Horizontally, an appointment's Position and Span are scaled by a slot width;
 * vertically, its start and end cells are shifted by fractional cell offsets.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class DayViewAppointmentFinalLayoutCalculator: AppointmentFinalLayoutCalculator {
		bool showShadow;
		public DayViewAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
			// The shadow flag is worked out once, here, so every view info this instance produces
			// gets the same value even if the display options change later.
			showShadow = AppointmentDisplayOptions.ShowShadows && Painter.ShowAppointmentShadow;
		}
		protected override AppointmentPainter Painter { get { return DayView.ViewInfo.Painter.TimeCellsAppointmentPainter; } }
		protected override int AppointmentOffset { get { return Painter.HorizontalInterspacing; } }
		DayView DayView { get { return ViewInfo.View as DayView; } }
		DayViewAppointmentDisplayOptionsEx AppointmentDisplayOptions { get { return DayView.AppointmentDisplayOptions; } }
		bool ShowShadow { get { return showShadow; } }
		protected override AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection,
			SchedulerViewCellContainer cellContainer) {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			// When the container already holds as many view infos as there are layout infos,
			// nothing new is built and an empty collection is returned.
			if (cellContainer.AppointmentViewInfos.Count == appointmentLayoutInfoCollection.Count )
				return result;
			int firstVisible = cellContainer.FirstVisibleIndex;
			int lastVisible = cellContainer.LastVisibleIndex;
			int min = cellContainer.MinFirstVisibleIndex;
			int max = cellContainer.MaxLastVisibleIndex;
			// If the visible range lies inside the already covered min..max range, there is
			// nothing new to build.
			if (firstVisible >= min && lastVisible <= max) 
				return result;
			// A value of -1 means no range is covered yet; otherwise the scan is widened to
			// include the covered range, e.g. visible 5..10 with covered 8..20 becomes 5..20.
			if (min != -1 && max != -1) {
				firstVisible = Math.Min(firstVisible, min);
				lastVisible = Math.Max(lastVisible, max);
			}
			CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
			cellContainerLayoutInfo.MaxAppointmentPosition = appointmentLayoutInfoCollection.MaxPosition;
			foreach (AppointmentLayoutInfo layoutInfo in appointmentLayoutInfoCollection) {
				// On cancellation, the view infos built so far are disposed and an empty
				// collection is returned, so no partial layout escapes.
				if (ViewInfo.CancellationToken.IsCancellationRequested) {
					result.ForEach(x => x.Dispose());
					return new AppointmentViewInfoCollection();
				}
				if (layoutInfo.StartCellIndex > lastVisible || layoutInfo.EndCellIndex < firstVisible)
					continue;
				// Only appointments that fall entirely outside the covered range are built;
				// anything overlapping min..max is skipped. When min is -1, every appointment in
				// the scan range is built.
				if (min == -1 || layoutInfo.StartCellIndex > max || layoutInfo.EndCellIndex < min) {
					AppointmentViewInfo viewInfo = CreateAppointmentViewInfo(layoutInfo, cellContainerLayoutInfo);
					result.Add(viewInfo);
				}
			}
			return result;
		}
		protected override AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new DayViewTimeCellAppointmentContentLayoutCalculator(ViewInfo, Painter);
		}
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			VerticalAppointmentViewInfo result = new VerticalAppointmentViewInfo(appointment, timeZoneHelper);
			result.HighlightLongAppointments = Painter.HighlightLongAppointments;
			return result;
		}
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			SchedulerViewCellContainer container = cellContainerLayoutInfo.CellContainer;
			int rightShadowSize = Painter.RightShadowSize;
			// An appointment that does not reach the rightmost slot also gives up
			// AppointmentOffset pixels on its right, which leaves a gap before its neighbour.
			if (appointmentLayoutInfo.Position + appointmentLayoutInfo.Span != cellContainerLayoutInfo.MaxAppointmentPosition)
				rightShadowSize += AppointmentOffset;
			Rectangle containerBounds = container.ContentBounds;
			int leftPadding = Painter.LeftPadding + AppointmentDisplayOptions.ColumnPadding.Left;
			int rightPadding = Painter.RightPadding + AppointmentDisplayOptions.ColumnPadding.Right;
			Rectangle startCellBounds = container.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
			startCellBounds = Rectangle.FromLTRB(containerBounds.Left + leftPadding, startCellBounds.Top,
				containerBounds.Right - rightPadding, startCellBounds.Bottom);
			Rectangle endCellBounds = container.Cells[appointmentLayoutInfo.EndCellIndex].ContentBounds;
			double unitWidth;
			// A positive AppointmentWidth in UserDefined column mode gives a fixed slot width;
			// otherwise the padded column width is split by MaxAppointmentPosition using integer
			// division, e.g. 100 / 3 = 33.
			if (DayView.ColumnWidthMode == ColumnWidthMode.UserDefined && AppointmentDisplayOptions.AppointmentWidth > 0)
				unitWidth = AppointmentDisplayOptions.AppointmentWidth;
			else
				unitWidth = startCellBounds.Width / cellContainerLayoutInfo.MaxAppointmentPosition;
			// Example: with left 0, slot width 33, Position 1 and Span 1, left is 33 and right is
			// 66 minus rightShadowSize.
			int left = startCellBounds.Left + (int)(appointmentLayoutInfo.Position * unitWidth);
			int right = startCellBounds.Left + (int)((appointmentLayoutInfo.Position + appointmentLayoutInfo.Span) * unitWidth) - rightShadowSize;
			int topCellMargin = Painter.TopCellMargin;
			int bottomCellMargin = Painter.BottomCellMargin;
			// An appointment that starts partway into a cell is placed exactly at that offset, so
			// the top cell margin is dropped.
			if (appointmentLayoutInfo.StartCellOffset > 0)
				topCellMargin = 0;
			// The offsets are fractions of a cell height, e.g. an offset of 0.5 in a 40-pixel cell
			// adds 20 pixels. ScrollOffset moves both edges with the container's scroll position.
			int top = startCellBounds.Top + topCellMargin + container.ScrollOffset + (int)Math.Round(startCellBounds.Height * appointmentLayoutInfo.StartCellOffset);
			int bottom = endCellBounds.Top - bottomCellMargin + container.ScrollOffset + (int)Math.Round(endCellBounds.Height * appointmentLayoutInfo.EndCellOffset);
			// This clamp keeps the height from going negative, so the rectangle has zero height at
			// worst.
			if (top > bottom)
				bottom = top;
			// The rectangle is built in column coordinates and then passed through the painter's
			// CoordConverter relative to the container bounds.
			return Painter.CoordConverter.Transform(containerBounds, Rectangle.FromLTRB(left, top, right, bottom));
		}
		internal override MoreButtonCollection CreateMoreButtons(AppointmentViewInfoCollection appointmentViewInfos,
			AppointmentLayoutInfoCollection intermediateViewInfos, SchedulerViewCellContainer cellContainer) {
			DayViewMoreButtonsCalculator calculator = new DayViewMoreButtonsCalculator(ViewInfo);
			return calculator.CreateMoreButtons(intermediateViewInfos, cellContainer);
		}
		protected override void CalculateViewInfoBorders(AppointmentLayoutInfo appointmentLayoutInfo, AppointmentViewInfo viewInfo) {
			viewInfo.HasRightBorder = true;
			viewInfo.HasLeftBorder = true;
			TimeInterval appointmentInterval = ViewInfo.TimeZoneHelper.ToClientTime(new TimeInterval(appointmentLayoutInfo.Appointment.Start,
				appointmentLayoutInfo.Appointment.End));
			// A layout info can cover only part of an appointment. The top and bottom borders are
			// drawn only where the appointment's real client-time start or end falls inside that
			// part.
			viewInfo.HasTopBorder = appointmentInterval.Start >= appointmentLayoutInfo.Start;
			viewInfo.HasBottomBorder = appointmentInterval.End <= appointmentLayoutInfo.End;
		}
		protected override void CalculateViewInfoProperties(AppointmentViewInfo appViewInfo) {
			base.CalculateViewInfoProperties(appViewInfo);
			appViewInfo.ShowShadow = ShowShadow;
		}
	}
}
