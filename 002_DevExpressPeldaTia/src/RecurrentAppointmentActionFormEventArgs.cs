using System;
namespace DevExpress.PeldaTia {
	/// <summary>The form that asks whether an action on a recurring appointment applies to the occurrence or the series; QueryResult holds the answer.</summary>
	public class RecurrentAppointmentActionFormEventArgs : AppointmentFormEventArgs {
		public RecurrentAppointmentActionFormEventArgs(Appointment apt) : base(apt) {
		}
		protected internal RecurrentAppointmentActionFormEventArgs(Appointment apt, DevExpress.Utils.Commands.CommandSourceType commandSourceType, bool readOnly, bool openRecurrenceForm)
			: base(apt, commandSourceType, readOnly, openRecurrenceForm) {
		}
		public RecurrentAppointmentAction QueryResult { get; set; }
	}
}
