/*
 * Final layout for year view appointments. It reads interspacing and stretch settings from the
 * YearView's display options and builds year view appointment infos for the skin painter. It then
 * computes each appointment's rectangle inside its cell range, splitting the bounds of
 * appointments that run past the shown interval into left, center and right areas.
 */
using System;
using DevExpress.PeldaTia.Native;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class YearViewAppointmentFinalLayoutCalculator : MonthViewAppointmentFinalLayoutCalculator {
		public YearViewAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		protected override int AppointmentVerticalInterspacing { get { return YearView.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing; } }
		protected override bool StretchAppointments { get { return YearView.AppointmentDisplayOptions.StretchAppointments; } }
		protected override StretchAppointmentsMode StretchAppointmentsMode { get { return YearView.AppointmentDisplayOptions.StretchAppointmentsMode; } }
		protected YearView YearView { get { return ViewInfo.View as YearView; } }
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			// Only the skin painter gets YearViewAppointmentViewInfo with
			// HighlightLongAppointments copied over. The area split below skips any other info
			// type.
			if (Painter is YearViewAppointmentSkinPainter) {
				YearViewAppointmentViewInfo viewInfo = new YearViewAppointmentViewInfo(appointment, timeZoneHelper);
				viewInfo.HighlightLongAppointments = Painter.HighlightLongAppointments;
				return viewInfo;
			}
			return base.CreateAppointmentViewInfo(appointment, timeZoneHelper);
		}
		protected override void CalculateViewInfoAdditionalBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentViewInfo viewInfo) {
			YearViewAppointmentViewInfo monthViewInfo = viewInfo as YearViewAppointmentViewInfo;
			// The split is needed only when the appointment starts before or ends after its layout
			// interval.
			if (monthViewInfo == null || (appointmentLayoutInfo.Appointment.Start >= appointmentLayoutInfo.Start && appointmentLayoutInfo.Appointment.End <= appointmentLayoutInfo.End))
				return;
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			int leftAreaRight = viewInfo.Bounds.Left;
			int leftAreaTop = viewInfo.Bounds.Top;
			int rightAreaLeft = viewInfo.Bounds.Right;
			int rightAreaBottom = viewInfo.Bounds.Bottom;
			if (appointmentLayoutInfo.Appointment.Start < appointmentLayoutInfo.Start) {
				int startCellIndex = appointmentLayoutInfo.StartCellIndex;
				SchedulerViewCellBase startCell = cellContainer.Cells[startCellIndex];
				SchedulerViewCellBase borderCell = startCell;
				// If there is no cell before the start, the start cell is the border and the area
				// stretches to the next cell when the appointment spans more than one.
				if (appointmentLayoutInfo.StartCellIndex > 0)
					borderCell = cellContainer.Cells[startCellIndex - 1];
				else if (appointmentLayoutInfo.EndCellIndex > appointmentLayoutInfo.StartCellIndex)
					startCell = cellContainer.Cells[startCellIndex + 1];
				int cellOffset = Painter.IsRightToLeft ? borderCell.RightBorderBounds.Width : borderCell.LeftBorderBounds.Width;
				int innerLeftAreaRight = Painter.CoordConverter.Transform(borderCell.ContentBounds, borderCell.ContentBounds.Left + cellOffset + Painter.LeftPadding, leftAreaTop).X;
				int innerLeftAreaLeft = Painter.CoordConverter.Transform(startCell.ContentBounds, startCell.ContentBounds.Right - Painter.RightPadding, rightAreaBottom).X;
				monthViewInfo.LeftAreaBounds = RectUtils.CreateRectangle(innerLeftAreaRight, leftAreaTop, innerLeftAreaLeft, rightAreaBottom);
				// Right to left, the start continuation is drawn on the right and shrinks the
				// center from that side.
				if (Painter.IsRightToLeft)
					rightAreaLeft = monthViewInfo.LeftAreaBounds.Left;
				else
					leftAreaRight = monthViewInfo.LeftAreaBounds.Right;
			}
			if (appointmentLayoutInfo.Appointment.End > appointmentLayoutInfo.End) {
				int endCellIndex = appointmentLayoutInfo.EndCellIndex;
				SchedulerViewCellBase endCell = cellContainer.Cells[endCellIndex];
				SchedulerViewCellBase borderCell = endCell;
				// At the last cell, the end cell becomes the border and the area starts at the
				// cell before it.
				if (endCellIndex < cellContainer.Cells.Count - 1)
					borderCell = cellContainer.Cells[endCellIndex + 1];
				else if (appointmentLayoutInfo.EndCellIndex > appointmentLayoutInfo.StartCellIndex)
					endCell = cellContainer.Cells[endCellIndex - 1];
				int cellOffset = Painter.IsRightToLeft ? endCell.RightBorderBounds.Width : endCell.LeftBorderBounds.Width;
				int innerRightAreaLeft = Painter.CoordConverter.Transform(endCell.ContentBounds, endCell.ContentBounds.Left + cellOffset + Painter.LeftPadding, leftAreaTop).X;
				int innerRightAreaRight = Painter.CoordConverter.Transform(borderCell.ContentBounds, borderCell.ContentBounds.Right - Painter.RightPadding, rightAreaBottom).X;
				monthViewInfo.RightAreaBounds = RectUtils.CreateRectangle(innerRightAreaLeft, leftAreaTop, innerRightAreaRight, rightAreaBottom);
				if (Painter.IsRightToLeft)
					leftAreaRight = monthViewInfo.RightAreaBounds.Right;
				else
					rightAreaLeft = monthViewInfo.RightAreaBounds.Left;
			}
			// The center keeps whatever is left between the areas. With no continuation on one
			// side, that side stays at the original bounds edge.
			monthViewInfo.CenterAreaBounds = Rectangle.FromLTRB(leftAreaRight, leftAreaTop, rightAreaLeft, rightAreaBottom);
		}
		/// <summary>
		/// Horizontally, the rectangle spans from the start cell's content left, plus border width
		/// and left padding, to the end cell's right minus padding. Vertically, it takes the slot
		/// given by the position and span.
		/// </summary>
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			SchedulerViewCellBase startCell = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex];
			int cellOffset = Painter.IsRightToLeft ? startCell.RightBorderBounds.Width : startCell.LeftBorderBounds.Width;
			Rectangle startCellBounds = startCell.ContentBounds;
			Rectangle endCellBounds = cellContainer.Cells[appointmentLayoutInfo.EndCellIndex].ContentBounds;
			int appointmentLeft = Painter.CoordConverter.Transform(startCellBounds, startCellBounds.Left + cellOffset + Painter.LeftPadding, startCellBounds.Top).X;
			int appointmentRight = Painter.CoordConverter.Transform(endCellBounds, endCellBounds.Right - Painter.RightPadding, endCellBounds.Bottom).X;
			Rectangle cellContainerBounds = RectUtils.CreateRectangle(appointmentLeft, startCellBounds.Top + Painter.TopPadding, appointmentRight, endCellBounds.Bottom - Painter.BottomPadding);
			// Default slot pitch is one appointment height plus the offset kept below it.
			double maxAppointmentHeight = (double)AppointmentViewInfoHeight + AppointmentOffset;
			double appointmentSpan = appointmentLayoutInfo.Span;
			if (StretchAppointments) {
				if (this.StretchAppointmentsMode == StretchAppointmentsMode.GrowAndShrink) {
					// In GrowAndShrink mode the container height is shared over
					// MaxAppointmentPosition; for example, 120 px over 4 gives 30 px per slot.
					maxAppointmentHeight = cellContainerBounds.Height / cellContainerLayoutInfo.MaxAppointmentPosition;
				}
				else {
					// The pitch comes from how many appointments fit the start cell, capped by
					// MaxAppointmentPosition. CalculateAppointmentMaxIndex returns int.MaxValue
					// only in GrowAndShrink mode, which takes the other branch, so this +1 stays
					// in range.
					int actualAppointmentCount = CalculateAppointmentMaxIndex(startCellBounds.Height) + 1;
					maxAppointmentHeight = cellContainerBounds.Height / (double)Math.Min(cellContainerLayoutInfo.MaxAppointmentPosition, actualAppointmentCount);
					// An appointment that ends past, or within 0.99 of, the last slot is cut to
					// end there. For example, 4 slots at position 3 with span 2 gives -1, so the
					// span becomes 1.
					if (actualAppointmentCount - (double)appointmentLayoutInfo.Position - appointmentSpan < 0.99)
						appointmentSpan = (double)(actualAppointmentCount - appointmentLayoutInfo.Position);
				}
			}
			// Example: top 100, pitch 20, position 1, span 1 and offset 2 give a top of 120 and a
			// bottom of 138. The bottom is capped at the container bottom.
			int appointmentTop = cellContainerBounds.Top + (int)(appointmentLayoutInfo.Position * maxAppointmentHeight);
			int appointmentBottom = Math.Min(cellContainerBounds.Top + (int)((appointmentLayoutInfo.Position + appointmentSpan) * maxAppointmentHeight) - AppointmentOffset, cellContainerBounds.Bottom);
			// Max keeps the height at zero or more when the capped bottom lies above the top.
			return Rectangle.FromLTRB(cellContainerBounds.Left, appointmentTop, cellContainerBounds.Right, Math.Max(appointmentTop, appointmentBottom));
		}
		protected override int CalculateAppointmentMaxIndex(int cellHeight) {
			// int.MaxValue puts no cap on appointments per cell in GrowAndShrink mode.
			if (StretchAppointments && this.StretchAppointmentsMode == StretchAppointmentsMode.GrowAndShrink)
				return int.MaxValue;
			return base.CalculateAppointmentMaxIndex(cellHeight);
		}
	}
}
