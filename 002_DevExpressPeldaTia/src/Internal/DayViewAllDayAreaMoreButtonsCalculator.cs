/*
 * Adapts the base all-day more-buttons calculator to AppointmentLayoutInfo items. An item fits a
 * cell when the cell index lies within its start and end cell range. Scroll positions come from
 * the final layout calculator's top and bottom row formulas, and fall back to the raw row Position
 * when no calculator is set.
 */
namespace DevExpress.PeldaTia.Internal {
	#region DayViewAllDayAreaMoreButtonsCalculator
	internal class DayViewAllDayAreaMoreButtonsCalculator : DayViewAllDayAreaMoreButtonsCalculatorBase<IAppointmentLayoutInfo> {
		public DayViewAllDayAreaMoreButtonsCalculator(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfo, DayViewAllDayAppointmentFinalLayoutCalculator positionCalculator)
			: base(viewInfo) {
			this.PositionCalculator = positionCalculator;
		}
		#region Properties
		DayViewAllDayAppointmentFinalLayoutCalculator PositionCalculator { get; set; }
		#endregion
		#region MoreButtonsCalculatorBase implementation
		protected override bool IsFitToCell(int cellIndex, DevExpress.PeldaTia.Drawing.SchedulerViewCellBase cell, IAppointmentLayoutInfo appointmentView) {
			// Items must be AppointmentLayoutInfo, or the cast throws.
			var info = (AppointmentLayoutInfo)appointmentView;
			// The range is inclusive: a span of cells 2 to 4 fits cells 2, 3 and 4.
			return info.StartCellIndex <= cellIndex && cellIndex <= info.EndCellIndex;
		}
		protected override int CalculateAppointmentBottomScrollPosition(IAppointmentLayoutInfo info) {
			AppointmentLayoutInfo scrollInfo = (AppointmentLayoutInfo)info;
			// The pixel bottom is truncated to int; with no calculator, the row number itself is
			// returned.
			return (int)(PositionCalculator?.CalculateBottomPosition(scrollInfo) ?? scrollInfo.Position);
		}
		protected override int CalculateAppointmentScrollPosition(IAppointmentLayoutInfo info) {
			AppointmentLayoutInfo scrollInfo = (AppointmentLayoutInfo)info;
			return (int)(PositionCalculator?.CalculateTopPosition(scrollInfo) ?? scrollInfo.Position);
		}
		#endregion
	}
	#endregion
}
