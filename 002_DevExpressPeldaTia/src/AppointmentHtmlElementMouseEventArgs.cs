/*
 * Carries an HTML element mouse event together with the appointment it concerns: the base class
 * keeps the hit info and mouse arguments, and this class adds the appointment and holds the view
 * it came from.
 */
using System.Windows.Forms;
using DevExpress.Utils.Html;
using DevExpress.Utils.Text.Internal;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region AppointmentHtmlElementMouseEventArgs
	public class AppointmentHtmlElementMouseEventArgs : DxHtmlElementMouseEventArgs {
		SchedulerViewBase view;
		public AppointmentHtmlElementMouseEventArgs(SchedulerViewBase view, DxHtmlHitInfo hitInfo, MouseEventArgs mouseArgs, Appointment appointment) : base(hitInfo, mouseArgs) {
			this.view = view;
			Appointment = appointment;
		}
		public Appointment Appointment { get; private set; }
	}
	#endregion
}
