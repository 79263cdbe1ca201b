/*
 * Connects HTML template elements drawn by a scheduler view to the scheduler control. Mouse out,
 * down, over, move, up and click are forwarded to the control's matching HtmlElementMouse events,
 * and each is followed by a repaint of the whole control. Double click, blur, focus, load and
 * cursor changes do nothing. Mouse arguments carry an appointment taken from the hit root's
 * client, or else the first selected appointment.
 */
using System.Windows.Forms;
using DevExpress.Utils.Html;
using DevExpress.Utils.Html.Internal;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	public class ViewBaseHtmlContext : DxHtmlContext {
		protected SchedulerViewBase View { get; }
		public ViewBaseHtmlContext(SchedulerViewBase view) {
			View = view;
		}
		SchedulerControl Control { get { return View.Control; } }
		/// <summary>
		/// Handlers receive the view, not the control, as sender.
		/// </summary>
		protected override object SenderCore { get { return View; } }
		protected override object GetContainerCore() {
			return DxHtmlBinderHelper.FindContainer(Control);
		}

		protected override void RaiseMouseOutCore(DxHtmlElementMouseEventArgs e) {
			Control.RaiseHtmlElementMouseOut(e);
			UpdateClient(e.Element);
		}
		protected override void RaiseMouseDownCore(DxHtmlElementMouseEventArgs e) {
			Control.RaiseHtmlElementMouseDown(e);
			UpdateClient(e.Element);
		}
		protected override void RaiseMouseOverCore(DxHtmlElementMouseEventArgs e) {
			Control.RaiseHtmlElementMouseOver(e);
			UpdateClient(e.Element);
		}
		protected override void RaiseMouseMoveCore(DxHtmlElementMouseEventArgs e) {
			Control.RaiseHtmlElementMouseMove(e);
			UpdateClient(e.Element);
		}
		protected override void RaiseMouseUpCore(DxHtmlElementMouseEventArgs e) {
			Control.RaiseHtmlElementMouseUp(e);
			UpdateClient(e.Element);
		}
		protected override void RaiseMouseClickCore(DxHtmlElementMouseEventArgs e) {
			Control.RaiseHtmlElementMouseClick(e);
			UpdateClient(e.Element);
		}
		protected override void RaiseMouseDoubleClickCore(DxHtmlElementMouseEventArgs e) {
		}
		protected override void RaiseBlurCore(DxHtmlElementEventArgs e) {
		}
		protected override void RaiseFocusCore(DxHtmlElementEventArgs e) {
		}
		protected override void RaiseLoadCore(DxHtmlElementEventArgs e) {
		}
		protected override void SetCursor(DxHtmlElementBase element) {
		}
		/// <summary>
		/// Takes the appointment from the root client's AppointmentViewInfo; with no root client,
		/// or no appointment there, the first selected appointment is used; with an empty selection
		/// Appointment is null.
		/// </summary>
		protected override DxHtmlElementMouseEventArgs CreateMouseEventArgs(DxHtmlHitInfo hitInfo, MouseEventArgs e) {
			Appointment appt = null;
			if (hitInfo.Root.Client != null) {
				appt = ((SupportHtmlTemplateImplementation)hitInfo.Root.Client).AppointmentViewInfo.Appointment;
			}
			if (appt == null && Control.SelectedAppointments.Count > 0)
				appt = Control.SelectedAppointments[0];
			return new AppointmentHtmlElementMouseEventArgs(View, hitInfo, e, appt);
		}
		/// <summary>
		/// Ignores the element and invalidates the entire control, so every forwarded mouse event
		/// causes a full repaint.
		/// </summary>
		void UpdateClient(DxHtmlElement element) {
			Control.Invalidate();
		}
	}
}
