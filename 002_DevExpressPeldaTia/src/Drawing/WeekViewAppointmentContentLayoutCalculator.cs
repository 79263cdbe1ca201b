/*
 * Content layout calculator for week-view appointments. It aligns the status to the left when the
 * status is shown vertically, and otherwise keeps the horizontal calculator's status alignment.
 */
#region Using Directives
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewAppointmentContentLayoutCalculator
	public class WeekViewAppointmentContentLayoutCalculator : HorizontalAppointmentContentLayoutCalculator {
		public WeekViewAppointmentContentLayoutCalculator(ISupportAppointments viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
		protected internal override ViewInfoItemAlignment StatusAlignment {
			get {
				if (ShowAppointmentStatusVertically)
					return ViewInfoItemAlignment.Left;
				else
					return base.StatusAlignment;
			}
		}
	}
	#endregion
}
