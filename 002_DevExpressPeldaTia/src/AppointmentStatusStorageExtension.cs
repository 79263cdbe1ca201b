/*
 * Obsolete extension that adds a color-based status through the interface when the storage is a
 * PersistentAppointmentStatusCollection.
 */
using System;
using System.Drawing;

namespace DevExpress.PeldaTia {
	#region AppointmentStatusStorageExtension
	public static class AppointmentStatusStorageExtension {
		[Obsolete("Use the AppointmentStatusCollection.Add method instead")]
		public static int Add(this IAppointmentStatusStorage statuses, Color color, string displayName, string menuCaption) {
			PersistentAppointmentStatusCollection innerStatuses = statuses as PersistentAppointmentStatusCollection;
			if (innerStatuses != null)
				return innerStatuses.Add(color, displayName, menuCaption);
			// -1 tells the caller that nothing was added because the storage was of another type.
			return -1;
		}
	}
	#endregion
}
