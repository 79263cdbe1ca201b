/*
 * Adapts the shared preliminary appointment layout to the day view. It reads stretching from the
 * view's display options, gives each cell container minimum sizes from the time-cell appointment
 * painter and the minimum row height, and makes appointment calculators use vertical HTML
 * elements.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
	#region DayViewAppointmentPreliminaryLayoutCalculator
	internal class DayViewAppointmentPreliminaryLayoutCalculator : AppointmentPreliminaryLayoutCalculator {
		public DayViewAppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
		}
		#region Properties
		protected override bool StretchAppointments { get { return DayView.AppointmentDisplayOptions.StretchAppointments; } }
		DayView DayView { get { return ViewInfo.View as DayView; } }
		#endregion
		protected override CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			CellContainerLayoutInfo result = base.CreateCellContainerLayoutInfo(cellContainer);
			AppointmentPainter painter = DayView.ViewInfo.Painter.TimeCellsAppointmentPainter;
			// The smallest appointment height is its top and bottom borders plus the
			// selected-border width and 2 pixels.
			result.AppointmentMinSize = painter.GetTopBorderWidth(null) + painter.GetBottomBorderWidth(null) + AppointmentViewInfo.SelectedBorderWidth + 2;
			result.CellMinSize = DayView.ViewInfo.MinRowHeight;
			return result;
		}
		internal override AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			AppointmentLayoutInfoCalculator result = base.CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			result.GetAppointmentHtmlElement = ViewInfo.GetVerticalAppointmentHtmlElement;
			return result;
		}
	}
	#endregion
}
