/*
 * Lists the appointments that a drop completed with; the list is checked with
 * Guard.ArgumentNotNull and kept as given.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	public class AppointmentDropCompleteEventArgs : EventArgs {
		internal AppointmentDropCompleteEventArgs(IList<Appointment> appointments) {
			Guard.ArgumentNotNull(appointments, "appointments");
			Appointments = appointments;
		}
		public IList<Appointment> Appointments { get; }
	}
}
