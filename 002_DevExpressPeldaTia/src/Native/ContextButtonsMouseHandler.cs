/*
 * Routes scheduler mouse events to the context-button handler of whichever appointment is under
 * the pointer. The hovered object is kept in hoverInfo between calls. On each move it is compared
 * with the view's current hover target: the same target only gets a move, while a change sends a
 * leave to the old handler and an enter plus a move to the new one. Down and up are passed on only
 * for the left button while something is hovered.
 */
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Native {
	public class ContextButtonsMouseHandler {
		readonly SchedulerControl control;
		SupportContextItemObject hoverInfo;

		/// <summary>
		/// Derived from hoverInfo, so it names the old object's handler until UpdateHoverInfo runs;
		/// the leave call below relies on that order.
		/// </summary>
		ContextItemCollectionHandler ContextButtonsHandler { get { return hoverInfo != null ? hoverInfo.ContextButtonsHandler : null; } }
		public ContextButtonsMouseHandler(SchedulerControl control) {
			this.control = control;
		}
		public void OnMouseMove(PortableMouseEventArgs e) {
			SchedulerHitInfo hitInfo = control.ActiveView.ViewInfo.ContextItemHoverInfo;
			// Only a hit on appointment content whose view info implements
			// ISchedulerSupportContextItems counts; any other hit yields null, which is treated as
			// leaving.
			ISchedulerSupportContextItems viewInfo = (hitInfo != null &&
				hitInfo.HitTest == SchedulerHitTest.AppointmentContent &&
				hitInfo.ViewInfo != null) ? hitInfo.ViewInfo as ISchedulerSupportContextItems : null;
			SupportContextItemObject newHoverInfo = viewInfo != null ? viewInfo.SupportContextItemObject : null;
			// Nothing was hovered and nothing is now, so there is no enter or leave to send.
			if (hoverInfo == null && newHoverInfo == null)
				return;
			else if(newHoverInfo != null && hoverInfo == newHoverInfo) {
				newHoverInfo.ContextButtonsHandler.OnMouseMove(e.OriginalEventArgs as MouseEventArgs);
				return;
			}
			if (hoverInfo != null)
				ContextButtonsHandler.OnMouseLeave(e);
			if(newHoverInfo != null) {
				ContextItemCollectionHandler newContextButtonsHandler = newHoverInfo.ContextButtonsHandler;
				newContextButtonsHandler.OnMouseEnter(e);
				newContextButtonsHandler.OnMouseMove(e.OriginalEventArgs as MouseEventArgs);
			}
			UpdateHoverInfo(newHoverInfo);
		}
		void UpdateHoverInfo(SupportContextItemObject newHoverInfo) {
			hoverInfo = newHoverInfo;
		}
		public bool OnMouseDown(PortableMouseEventArgs e) {
			return CheckMouseClick(e) ? ContextButtonsHandler.OnMouseDown(e.OriginalEventArgs as MouseEventArgs) : false;
		}
		public bool OnMouseUp(PortableMouseEventArgs e) {
			return CheckMouseClick(e) ? ContextButtonsHandler.OnMouseUp(e.OriginalEventArgs as MouseEventArgs) : false;
		}
		bool CheckMouseClick(PortableMouseEventArgs e) {
			// The OriginalEventArgs check guards the casts to WinForms MouseEventArgs in
			// OnMouseDown and OnMouseUp.
			return(e.Button == MouseButtons.Left && hoverInfo != null && e.OriginalEventArgs is MouseEventArgs);
		}
	}
}
