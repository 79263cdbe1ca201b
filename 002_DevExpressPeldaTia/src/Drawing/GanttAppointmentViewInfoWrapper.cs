using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region GanttAppointmentViewInfoWrapper
	/// <summary>A laid out Gantt bar as the dependency layout sees it: the appointment box it stands for.</summary>
	public class GanttAppointmentViewInfoWrapper : IGanttAppointmentViewInfo {
		public GanttAppointmentViewInfoWrapper(AppointmentViewInfo viewInfo) {
			ViewInfo = viewInfo;
		}
		public AppointmentViewInfo ViewInfo { get; private set; }
		public Rectangle Bounds { get { return ViewInfo.Bounds; } }
		public Appointment Appointment { get { return ViewInfo.Appointment; } }
		public AppointmentViewInfoVisibility Visibility { get { return ViewInfo.Visibility; } }
		public TimeInterval Interval { get { return ViewInfo.Interval; } }
		public Resource Resource { get { return ViewInfo.Resource; } }
	}
	#endregion
	#region GanttAppointmentViewInfoCollection
	public class GanttAppointmentViewInfoCollection : List<GanttAppointmentViewInfoWrapper> {
		public GanttAppointmentViewInfoCollection() {
		}
		public GanttAppointmentViewInfoCollection(IEnumerable<GanttAppointmentViewInfoWrapper> collection)
			: base(collection) {
		}
	}
	#endregion
	#region IntersectionObjectsInfo
	/// <summary>The bars a dependency path must not cross.</summary>
	public class IntersectionObjectsInfo {
		public IntersectionObjectsInfo(GanttAppointmentViewInfoCollection appointments) {
			Appointments = appointments;
		}
		public GanttAppointmentViewInfoCollection Appointments { get; private set; }
		/// <summary>The bounds of the first visible bar, other than the path's owners, that the bounds cross inside; empty where none does.</summary>
		public Rectangle FindIntersection(Rectangle bounds, GanttAppointmentViewInfoCollection pathOwners) {
			foreach (GanttAppointmentViewInfoWrapper appointment in Appointments) {
				if (pathOwners != null && pathOwners.Contains(appointment) || !appointment.Visibility.Visible)
					continue;
				if (appointment.Bounds.IntersectsWith(bounds))
					return appointment.Bounds;
			}
			return Rectangle.Empty;
		}
	}
	#endregion
	#region DependencyViewInfoCorner
	/// <summary>Where connectors meet a bar: the connectors of all the bar's dependencies meet there.</summary>
	public class DependencyViewInfoCorner {
		readonly List<DependencyViewInfo> adjacentDependencyViewInfos = new List<DependencyViewInfo>();
		public DependencyViewInfoCorner(GanttAppointmentViewInfoWrapper appointmentViewInfo) {
			AppointmentViewInfo = appointmentViewInfo;
		}
		public GanttAppointmentViewInfoWrapper AppointmentViewInfo { get; private set; }
		public List<DependencyViewInfo> AdjacentDependencyViewInfos { get { return adjacentDependencyViewInfos; } }
	}
	#endregion
}
