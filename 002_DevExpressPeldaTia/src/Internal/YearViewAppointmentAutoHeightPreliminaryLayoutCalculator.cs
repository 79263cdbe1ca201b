/*
 * Preliminary auto-height layout for year view. It keeps the appointment layouts passed in
 * unchanged and limits each cell container to the cells of a single month.
 */
using System;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
	internal class YearViewAppointmentAutoHeightPreliminaryLayoutCalculator : MonthViewAppointmentAutoHeightPreliminaryLayoutCalculator {
		public YearViewAppointmentAutoHeightPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
		}
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayout(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			// Returns the collection as given and skips the base calculation.
			return appointmentLayoutInfoCollection;
		}
		protected override CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			CellContainerLayoutInfo result = base.CreateCellContainerLayoutInfo(cellContainer);
			// An empty container returns before the middle cell is read.
			if (cellContainer.Cells.Count == 0)
				return result;
			// The month of the middle cell sets the range; for example, with 42 cells, cell 21 is
			// used. Cells from the neighbouring months fall outside FirstCellIndex and
			// LastCellIndex.
			DateTime middleCellStart = cellContainer.Cells[cellContainer.Cells.Count / 2].Interval.Start;
			TimeInterval middleMonthInterval = new TimeInterval(DateTimeHelper.GetBeginOfMonth(middleCellStart), DateTimeHelper.GetBeginOfMonth(middleCellStart.AddMonths(1)));
			AppointmentCellIndexes indexes = result.GetCellIndexes(middleMonthInterval);
			result.FirstCellIndex = indexes.FirstCellIndex;
			result.LastCellIndex = indexes.LastCellIndex;
			return result;
		}
	}
}
