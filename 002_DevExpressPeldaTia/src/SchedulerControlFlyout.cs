using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services;
namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// Appointment flyouts: resting the mouse on an appointment shows its details beside it (where
	/// the state service allows); resting on no appointment, or the control losing the focus, closes them.
	/// </summary>
	public partial class SchedulerControl {
		FlyoutController flyoutController;
		readonly AppointmentFlyoutOptions optionsFlyout = new AppointmentFlyoutOptions();
		public event EventHandler<CustomizeAppointmentFlyoutEventArgs> CustomizeAppointmentFlyout;
		public event EventHandler<AppointmentFlyoutShowingEventArgs> AppointmentFlyoutShowing;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppointmentFlyoutOptions OptionsFlyout { get { return optionsFlyout; } }
		internal FlyoutController FlyoutController { get { return flyoutController ?? (flyoutController = new FlyoutController(this)); } }
		/// <summary>Closes the appointment flyouts the control shows.</summary>
		public void CloseAllFlyouts(bool animate) {
			if (flyoutController != null)
				flyoutController.CloseAllFlyouts(true);
		}
		/// <summary>Shows the flyout of the appointment at the client point, if one is there and flyouts may show; closes them otherwise.</summary>
		internal void ShowAppointmentFlyout(Point pt) {
			AppointmentViewInfo viewInfo = null;
			if (ActiveView != null) {
				SchedulerHitInfo hitInfo = ActiveView.CalcHitInfo(pt, false);
				if (hitInfo.HitTest == SchedulerHitTest.AppointmentContent)
					viewInfo = hitInfo.ViewInfo as AppointmentViewInfo;
			}
			ISchedulerStateService stateService = GetService<ISchedulerStateService>();
			if (viewInfo == null || (stateService != null && !stateService.IsFlyoutDisplayAllowed)) {
				CloseAllFlyouts(false);
				return;
			}
			FlyoutController.ShowFlyout(viewInfo);
		}
		internal void RaiseCustomizeAppointmentFlyout(CustomizeAppointmentFlyoutEventArgs e) {
			if (CustomizeAppointmentFlyout != null)
				CustomizeAppointmentFlyout(this, e);
		}
		internal void RaiseAppointmentFlyoutShowing(AppointmentFlyoutShowingEventArgs e) {
			if (AppointmentFlyoutShowing != null)
				AppointmentFlyoutShowing(this, e);
		}
		protected override void OnMouseHover(EventArgs e) {
			base.OnMouseHover(e);
			ShowAppointmentFlyout(PointToClient(Control.MousePosition));
			ResetMouseEventArgs();
		}
		/// <summary>Losing the focus closes the flyouts, unless the focus went into one.</summary>
		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			if (flyoutController != null)
				flyoutController.CloseAllFlyoutsOnLostFocus();
		}
	}
	#endregion
}
