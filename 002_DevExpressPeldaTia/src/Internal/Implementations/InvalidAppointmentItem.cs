/*
 * Appointment item marked with the InvalidAppointment interface; it adds no members and passes its
 * constructor arguments on to AppointmentItem.
 */
namespace DevExpress.PeldaTia.Internal.Implementations {
	#region InvalidAppointmentItem
	public class InvalidAppointmentItem : AppointmentItem, InvalidAppointment {
		public InvalidAppointmentItem() : base() {
		}
		public InvalidAppointmentItem(AppointmentType type)
			: base(type) {
		}
	}
	#endregion
}
