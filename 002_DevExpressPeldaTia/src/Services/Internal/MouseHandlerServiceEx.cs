/*
 * Extends the generic mouse handler service with double-click forwarding and a state reset, both
 * delegated to the scheduler's WinFormsSchedulerMouseHandler; the base Handler is cast to that
 * type on every access.
 */
using DevExpress.Services;
using System.Windows.Forms;
using DevExpress.Services.Implementation;
using DevExpress.PeldaTia.Native;
using DevExpress.Portable.Input;
namespace DevExpress.PeldaTia.Services.Internal {
	#region MouseHandlerServiceEx
	public class MouseHandlerServiceEx : MouseHandlerService, IMouseHandlerServiceEx, IMouseHandlerServiceStateSupport {
		public MouseHandlerServiceEx(WinFormsSchedulerMouseHandler handler)
			: base(handler) {
		}
		WinFormsSchedulerMouseHandler SchedulerMouseHandler { get { return (WinFormsSchedulerMouseHandler)Handler; } }
		public virtual void OnMouseDoubleClick(PortableMouseEventArgs e) {
			this.SchedulerMouseHandler.OnMouseDoubleClick(e);
		}
		/// <summary>
		/// Explicit implementation, reachable only through the IMouseHandlerServiceStateSupport
		/// interface.
		/// </summary>
		void IMouseHandlerServiceStateSupport.ResetMouseHandlerState() {
			SchedulerMouseHandler.SwitchToDefaultState();
		}
	}
	#endregion
}
