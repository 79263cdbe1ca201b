using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Native {
	/// <summary>
	/// Keeps the copies of appointments being edited in the control (dragged or resized) with
	/// the appointments they were made from, so views can show the copies in their place.
	/// </summary>
	public class AppointmentChangeHelper {
		readonly Dictionary<Appointment, Appointment> sourceAppointments = new Dictionary<Appointment, Appointment>();
		/// <summary>The copies being edited; empty when nothing is being edited.</summary>
		public AppointmentBaseCollection GetEditedAppointments() {
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			foreach(Appointment edited in sourceAppointments.Keys)
				result.Add(edited);
			return result;
		}
		/// <summary>The appointment the edited copy was made from, or null when it is no such copy.</summary>
		public Appointment GetSourceAppointment(Appointment editedAppointment) {
			Appointment source;
			return sourceAppointments.TryGetValue(editedAppointment, out source) ? source : null;
		}
	}
}
