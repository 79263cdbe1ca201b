/*
 * Extends external appointment drag-and-drop for the Windows Forms control. It forces the active
 * view into synchronous mode before a drag and restores the mode afterwards. The two overrides
 * work as a pair: the reset undoes the mode forced by the first, after the base handling runs.
 */
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Native {
	public class AppointmentExternalDragAndDropMouseHandlerStateWin : AppointmentExternalDragAndDropMouseHandlerState {
		public AppointmentExternalDragAndDropMouseHandlerStateWin(DragEventArgs dragEventArgs, SchedulerMouseHandler mouseHandler, ISchedulerHitInfo hitInfo)
			: base(dragEventArgs, mouseHandler, hitInfo) {
		}
		#region Properties
		/// <summary>
		/// The cast throws if the shared control's owner is of another type.
		/// </summary>
		SchedulerControl WinControl { get { return (SchedulerControl)Control.Owner; } }
		#endregion
		#region PrepareControlForDrag
		protected override void PrepareControlForDrag() {
			base.PrepareControlForDrag();
			IViewAsyncSupport asyncView = WinControl.ActiveView;
			// With no active view there is nothing to switch, so the drag proceeds with the base
			// preparation only.
			if (asyncView == null)
				return;
			asyncView.ForceSyncMode(SchedulerAsyncMode.DisableAsyncMode);
		}
		#endregion
		#region PrepareControlAfterDrag
		protected override void PrepareControlAfterDrag() {
			base.PrepareControlAfterDrag();
			IViewAsyncSupport asyncView = WinControl.ActiveView;
			if (asyncView == null)
				return;
			asyncView.ResetForceSyncMode();
		}
		#endregion
	}
}
