/*
 * Data raised before an appointment flyout appears: a handler may set Control to supply content or
 * set Cancel. Control and Cancel start as null and false, and FlyoutData is fixed at construction.
 */
using System;
using System.Windows.Forms;
namespace DevExpress.PeldaTia {
	public class AppointmentFlyoutShowingEventArgs : EventArgs {
		#region Fields
		Control control;
		bool cancel;
		readonly IAppointmentFlyoutData flyoutData;
		#endregion
		public AppointmentFlyoutShowingEventArgs(IAppointmentFlyoutData flyoutData) {
			control = null;
			cancel = false;
			this.flyoutData= flyoutData;
		}
		#region Properties
		public Control Control { get { return control; } set { control = value; } }
		public bool Cancel { get { return cancel; } set { cancel = value; } }
		public IAppointmentFlyoutData FlyoutData{ get { return flyoutData; } }
		#endregion
	}
}
