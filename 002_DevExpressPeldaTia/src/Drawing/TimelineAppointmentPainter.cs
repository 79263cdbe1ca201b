/*
 * Plain appointment painter for timeline layouts that sets left and right padding to zero.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineAppointmentPainter
	public class TimelineAppointmentPainter : AppointmentPainter {
		public TimelineAppointmentPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public override int LeftPadding { get { return 0; } }
		public override int RightPadding { get { return 0; } }
	}
	#endregion
}
