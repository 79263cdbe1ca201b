/*
 * A read-only view of an appointment item drawn in a Gantt view. It gives the item's bounds, its
 * appointment, visibility, time interval and resource.
 */
using System.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region IGanttAppointmentViewInfo
	public interface IGanttAppointmentViewInfo {
		Rectangle Bounds { get; }
		Appointment Appointment { get; }
		AppointmentViewInfoVisibility Visibility { get; }
		TimeInterval Interval { get; }
		Resource Resource { get; }
	}
	#endregion
}
