/*
 * Extension methods that expose a status brush through the IAppointmentStatus interface. Reading
 * checks the concrete AppointmentStatus first and then any IBrushProvider, while writing only
 * works on AppointmentStatus.
 */
using DevExpress.Utils;
using System.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DevExpress.Utils.Serializing;
using System.ComponentModel.Design.Serialization;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia {
	#region AppointmentStatusExtension
	public static class AppointmentStatusExtension {
		public static Brush GetBrush(this IAppointmentStatus status) {
			AppointmentStatus statusImp = status as AppointmentStatus;
			if (statusImp != null)
				return statusImp.Brush;
	
			// A status that is not an AppointmentStatus can still supply a brush by implementing
			// IBrushProvider.
			IBrushProvider provider = status as IBrushProvider;
			if (provider != null)
				return provider.GetBrush();
	   
			// If neither type matches, the caller gets null and must handle a status that has no
			// brush.
			return null;
		}
		public static void SetBrush(this IAppointmentStatus status, Brush brush) {
			// Other implementations ignore the new brush without any error.
			AppointmentStatus statusImp = status as AppointmentStatus;
			if (statusImp != null)
				statusImp.Brush = brush;
		}
	}
	#endregion
}
