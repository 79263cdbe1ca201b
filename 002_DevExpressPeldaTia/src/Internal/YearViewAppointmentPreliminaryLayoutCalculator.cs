/*
 * Preliminary layout for year view appointments. It takes the stretch setting from the YearView's
 * display options and gives the layout info calculator the view's horizontal HTML element lookup.
 * It also limits each cell container to the cells of the month around its middle cell.
 */
using System;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
	internal class YearViewAppointmentPreliminaryLayoutCalculator : AppointmentPreliminaryLayoutCalculator {
		public YearViewAppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
		}
		protected override bool StretchAppointments { get { return YearView.AppointmentDisplayOptions.StretchAppointments; } }
		protected YearView YearView { get { return ViewInfo.View as YearView; } }
		internal override AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			AppointmentLayoutInfoCalculator result = base.CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			// Replaces the element lookup on the calculator built by the base class with the
			// view's horizontal one.
			result.GetAppointmentHtmlElement = ViewInfo.GetHorizontalAppointmentHtmlElement;
			return result;
		}
		protected override CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			CellContainerLayoutInfo result = base.CreateCellContainerLayoutInfo(cellContainer);
			// An empty container is returned as built, before any cell is read.
			if (cellContainer.Cells.Count == 0)
				return result;
			// For example, 42 cells use the month of cell 21, and cells of the neighbouring months
			// fall outside FirstCellIndex and LastCellIndex.
			DateTime middleCellStart = cellContainer.Cells[cellContainer.Cells.Count / 2].Interval.Start;
			TimeInterval middleMonthInterval = new TimeInterval(DateTimeHelper.GetBeginOfMonth(middleCellStart), DateTimeHelper.GetBeginOfMonth(middleCellStart.AddMonths(1)));
			AppointmentCellIndexes indexes = result.GetCellIndexes(middleMonthInterval);
			result.FirstCellIndex = indexes.FirstCellIndex;
			result.LastCellIndex = indexes.LastCellIndex;
			return result;
		}
	}
}
