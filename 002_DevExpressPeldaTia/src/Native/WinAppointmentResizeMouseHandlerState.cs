/*
 * Adds WinForms handling to appointment resizing: after the base preparation, the active view is
 * forced into synchronous mode before a resize and released from it afterward.
 */
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services;
namespace DevExpress.PeldaTia.Native {
	public class WinAppointmentResizeMouseHandlerState : AppointmentResizeMouseHandlerState {
		public WinAppointmentResizeMouseHandlerState(SchedulerMouseHandler mouseHandler, Appointment appointment, AppointmentResizingEdge appointmentResizingEdge) : base(mouseHandler, appointment, appointmentResizingEdge) { }
		DevExpress.PeldaTia.SchedulerControl PlatformControl { get { return (DevExpress.PeldaTia.SchedulerControl)Control.Owner; } }
		protected override void PrepareControlForResize() {
			base.PrepareControlForResize();
			IViewAsyncSupport platformView = PlatformControl.ActiveView;
			// With no active view there is nothing to switch, so the base preparation alone runs.
			if (platformView == null)
				return;
			platformView.ForceSyncMode(SchedulerAsyncMode.EnableSyncMode);
		}
		protected override void PrepareControlAfterResize() {
			base.PrepareControlAfterResize();
			IViewAsyncSupport platformView = PlatformControl.ActiveView;
			if (platformView == null)
				return;
			platformView.ResetForceSyncMode();
		}
	}
}
