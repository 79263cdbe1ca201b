/*
 * Carries the text an appointment box is about to show, which a handler may replace. Also declares
 * the delegate types for the display text, image and view info customizing events.
 */
using System;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region AppointmentDisplayTextEventArgs
	/// <summary>The text an appointment box is about to show; a handler may set another.</summary>
	public class AppointmentDisplayTextEventArgs : EventArgs {
		public AppointmentDisplayTextEventArgs(IAppointmentViewInfo viewInfo, string text) {
			ViewInfo = viewInfo;
			Text = text;
		}
		public IAppointmentViewInfo ViewInfo { get; private set; }
		/// <summary>
		/// Read from ViewInfo on every call rather than stored, so it always follows the view info
		/// passed in.
		/// </summary>
		public Appointment Appointment { get { return ViewInfo.Appointment; } }
		public string Text { get; set; }
	}
	#endregion
	public delegate void AppointmentDisplayTextEventHandler(object sender, AppointmentDisplayTextEventArgs e);
	public delegate void AppointmentImagesEventHandler(object sender, AppointmentImagesEventArgs e);
	public delegate void AppointmentViewInfoCustomizingEventHandler(object sender, AppointmentViewInfoCustomizingEventArgs e);
}
