/*
 * Forwards mouse-move messages aimed at the agenda view's grid to the scheduler control as well.
 * Before forwarding, the cursor position is rewritten from grid client coordinates into scheduler
 * client coordinates.
 */
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using System.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class SchedulerControlMessageFilter : IMessageFilter {
		#region Fields
		SchedulerControl scheduler;
		#endregion
		public SchedulerControlMessageFilter(SchedulerControl scheduler) {
			this.scheduler = scheduler;
		}
		#region IMessageFilter Members
		public bool PreFilterMessage(ref Message m) {
#pragma warning disable 612, 618
			AgendaView agenda = scheduler.ActiveView as AgendaView;
			if (agenda != null && m.HWnd == agenda.GridControl.Handle && ShouldProcessMessage(m.Msg)) {
				PatchClientAreaMessageLParam(ref m, agenda.GridControl, scheduler);
				scheduler.WndProcInternal(ref m);
			}
#pragma warning restore 612, 618
			// Returning false leaves the message in normal dispatch after the scheduler has
			// handled it.
			return false;
		}
		#endregion
		bool ShouldProcessMessage(int msg) {
			if (msg == NativeMethods.WM_MOUSEMOVE)
				return true;
			return false;
		}
		void PatchClientAreaMessageLParam(ref Message m, Control originalTarget, Control redirectTarget) {
			int msg = m.Msg;
			if (msg == NativeMethods.WM_MOUSEMOVE) {
				// LParam holds signed x in the low word and y in the high word. Example: with the
				// grid at screen (100, 200) and the scheduler at (50, 50), grid point (10, 20)
				// becomes screen (110, 220) and then scheduler point (60, 170).
				Point location = new Point(NativeUtils.SignedLOWORD(m.LParam), NativeUtils.SignedHIWORD(m.LParam));
				Point redirectLoc = redirectTarget.PointToClient(originalTarget.PointToScreen(location));
				m.LParam = NativeUtils.MakeLParam(redirectLoc);
			}
		}
	}
}
