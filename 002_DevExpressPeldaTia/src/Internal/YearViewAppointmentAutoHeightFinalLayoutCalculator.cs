/*
 * Final auto-height layout for year view appointments, built on the month view calculator with
 * stretching turned off. When the skin painter is in use it creates year view appointment infos.
 * For an appointment running past its layout interval, it splits the appointment's bounds into
 * left, center and right areas.
 */
using System.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class YearViewAppointmentAutoHeightFinalLayoutCalculator : MonthViewAppointmentAutoHeightFinalLayoutCalculator {
		public YearViewAppointmentAutoHeightFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		/// <summary>
		/// Always false here, so appointments keep their computed height instead of being stretched
		/// to fill the cells.
		/// </summary>
		protected override bool StretchAppointments { get { return false; } }
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			// Only the year view skin painter gets YearViewAppointmentViewInfo, which holds the
			// area bounds. Other painters get the base info, and the split below then returns at
			// once.
			if (Painter is YearViewAppointmentSkinPainter) {
				YearViewAppointmentViewInfo viewInfo = new YearViewAppointmentViewInfo(appointment, timeZoneHelper);
				viewInfo.HighlightLongAppointments = Painter.HighlightLongAppointments;
				return viewInfo;
			}
			return base.CreateAppointmentViewInfo(appointment, timeZoneHelper);
		}
		protected override void CalculateViewInfoAdditionalBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentViewInfo viewInfo) {
			YearViewAppointmentViewInfo monthViewInfo = viewInfo as YearViewAppointmentViewInfo;
			// There is nothing to split when the appointment lies fully inside its layout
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
				// The border cell is normally the cell before the start. At index 0 there is none,
				// so the start cell itself is the border, and for a multi-cell appointment the
				// area reaches to the next cell.
				if (appointmentLayoutInfo.StartCellIndex > 0)
					borderCell = cellContainer.Cells[startCellIndex - 1];
				else if (appointmentLayoutInfo.EndCellIndex > appointmentLayoutInfo.StartCellIndex)
					startCell = cellContainer.Cells[startCellIndex + 1];
				int cellOffset = Painter.IsRightToLeft ? borderCell.RightBorderBounds.Width : borderCell.LeftBorderBounds.Width;
				int innerLeftAreaRight = Painter.CoordConverter.Transform(borderCell.ContentBounds, borderCell.ContentBounds.Left + cellOffset + Painter.LeftPadding, leftAreaTop).X;
				int innerLeftAreaLeft = Painter.CoordConverter.Transform(startCell.ContentBounds, startCell.ContentBounds.Right - Painter.RightPadding, rightAreaBottom).X;
				monthViewInfo.LeftAreaBounds = RectUtils.CreateRectangle(innerLeftAreaRight, leftAreaTop, innerLeftAreaLeft, rightAreaBottom);
				// In right-to-left layout the start continuation sits on the right, so it trims
				// the center's right edge instead of its left.
				if (Painter.IsRightToLeft)
					rightAreaLeft = monthViewInfo.LeftAreaBounds.Left;
				else
					leftAreaRight = monthViewInfo.LeftAreaBounds.Right;
			}
			if (appointmentLayoutInfo.Appointment.End > appointmentLayoutInfo.End) {
				int endCellIndex = appointmentLayoutInfo.EndCellIndex;
				SchedulerViewCellBase endCell = cellContainer.Cells[endCellIndex];
				SchedulerViewCellBase borderCell = endCell;
				// Mirrors the start case. The border cell is the one after the end; at the last
				// cell the end cell is the border, and the area begins one cell earlier.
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
			// Example, left to right: bounds 0 to 300, with a left area ending at 40 and a right
			// area starting at 260, give a center of 40 to 260.
			monthViewInfo.CenterAreaBounds = Rectangle.FromLTRB(leftAreaRight, leftAreaTop, rightAreaLeft, rightAreaBottom);
		}
	}
}
