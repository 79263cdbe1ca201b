/*
 * Auto-height and fixed-height appointment layout calculators for the year view. Each one only
 * forwards the view info, content calculator, graphics cache and appointment painter to its
 * horizontal base class and adds no behaviour of its own.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region YearViewAppointmentAutoHeightLayoutCalculator
	public class YearViewAppointmentAutoHeightLayoutCalculator : HorizontalAppointmentAutoHeightLayoutCalculator {
		public YearViewAppointmentAutoHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, DevExpress.Utils.Drawing.GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
	}
	#endregion
	#region YearViewAppointmentFixedHeightLayoutCalculator
	public class YearViewAppointmentFixedHeightLayoutCalculator : HorizontalAppointmentFixedHeightLayoutCalculator {
		public YearViewAppointmentFixedHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, DevExpress.Utils.Drawing.GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
	}
	#endregion
}
