/*
 * Feeds the timeline scroll container's more-button calculator with appointment layout data. An
 * appointment covers a cell when the cell index lies between its start and end cell indexes,
 * inclusive. Its top and bottom scroll positions come from the final layout calculator, bounded by
 * MaxPosition.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
	class TimelineViewScrollContainerMoreButtonsCalculator : TimelineViewScrollContainerMoreButtonsCalculatorBase<IAppointmentLayoutInfo> {
		public TimelineViewScrollContainerMoreButtonsCalculator(SchedulerViewInfoBase viewInfo, TimelineViewAppointmentFinalLayoutCalculator positionCalculator, int maxPosition) : base(viewInfo) {
			PositionCalculator = positionCalculator;
			MaxPosition = maxPosition;
		}
		TimelineViewAppointmentFinalLayoutCalculator PositionCalculator { get; }
		int MaxPosition { get; }
		protected override bool IsFitToCell(int cellIndex, SchedulerViewCellBase cell, IAppointmentLayoutInfo appointmentView) {
			// The cast requires every item passed in to be an AppointmentLayoutInfo.
			AppointmentLayoutInfo layoutInfo = (AppointmentLayoutInfo)appointmentView;
			return (layoutInfo.StartCellIndex <= cellIndex) && (cellIndex <= layoutInfo.EndCellIndex);
		}
		protected override int CalculateAppointmentBottomScrollPosition(IAppointmentLayoutInfo info, SchedulerViewCellContainer cellContainer) {
			AppointmentLayoutInfo layoutInfo = (AppointmentLayoutInfo)(info);
			// Without a position calculator, both top and bottom fall back to the layout's
			// Position. The result is cast to int.
			return (int)(PositionCalculator?.CalculateBottomPosition(layoutInfo, cellContainer, MaxPosition) ?? layoutInfo.Position);
		}
		protected override int CalculateAppointmentScrollPosition(IAppointmentLayoutInfo info, SchedulerViewCellContainer cellContainer) {
			AppointmentLayoutInfo layoutInfo = (AppointmentLayoutInfo)(info);
			return (int)(PositionCalculator?.CalculateTopPosition(layoutInfo, cellContainer, MaxPosition) ?? layoutInfo.Position);
		}
	}
}
