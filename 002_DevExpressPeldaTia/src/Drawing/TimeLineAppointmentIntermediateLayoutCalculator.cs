/*
 * Builds the timeline's intermediate appointment layout. It is a horizontal intermediate
 * calculator that always passes false as the base's last constructor argument, and it wraps each
 * appointment in a TimeLineAppointmentViewInfo before pairing it with its cells.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region TimeLineAppointmentIntermediateLayoutCalculator
	public class TimeLineAppointmentIntermediateLayoutCalculator : HorizontalAppointmentIntermediateLayoutCalculator {
		public TimeLineAppointmentIntermediateLayoutCalculator(TimeScale scale, AppointmentSnapToCellsMode appointmentsSnapToCells, TimeZoneHelper timeZoneEngine)
			: base(scale, appointmentsSnapToCells, timeZoneEngine, false) {
		}
		protected internal override AppointmentIntermediateViewInfoCore CreateAppointmentIntermediateViewInfo(Appointment apt, IVisuallyContinuousCellsInfoCore cellsInfo) {
			TimeLineAppointmentViewInfo appointmentViewInfo = new TimeLineAppointmentViewInfo(apt, TimeZoneHelper);
			// The cast requires the cells info passed in to also implement
			// IVisuallyContinuousCellsInfo, or it throws.
			return new AppointmentIntermediateViewInfo(appointmentViewInfo, (IVisuallyContinuousCellsInfo) cellsInfo);
		}
	}
	#endregion
}
