/*
 * Wraps one AppointmentViewInfo for a customizing event. A null view info goes to
 * Exceptions.ThrowArgumentException, and handlers change the object itself, since ViewInfo has no
 * setter.
 */
using System;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	public class AppointmentViewInfoCustomizingEventArgs : EventArgs {
		#region Fields
		AppointmentViewInfo viewInfo;
		#endregion
		public AppointmentViewInfoCustomizingEventArgs(AppointmentViewInfo viewInfo) {
			if (viewInfo == null)
				Exceptions.ThrowArgumentException("viewInfo", viewInfo);
			this.viewInfo = viewInfo;
		}
		#region Properties
		public AppointmentViewInfo ViewInfo { get { return viewInfo; } }
		#endregion
	}
}
