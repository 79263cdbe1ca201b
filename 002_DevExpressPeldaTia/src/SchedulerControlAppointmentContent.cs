using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// The events that let an application change what appointment boxes show: their images, their
	/// text, and the laid-out box itself. A view's content calculator raises them while it lays
	/// its boxes out, between SubscribeAppointmentContentLayoutCalculatorEvents and
	/// UnsubscribeAppointmentContentLayoutCalculatorEvents.
	/// </summary>
	public partial class SchedulerControl {
		public event AppointmentImagesEventHandler InitAppointmentImages;
		public event AppointmentDisplayTextEventHandler InitAppointmentDisplayText;
		public event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
		protected internal virtual void SubscribeAppointmentContentLayoutCalculatorEvents(IAppointmentContentCustomization calculator) {
			calculator.InitAppointmentImages += OnInitAppointmentImages;
			calculator.InitAppointmentDisplayText += OnInitAppointmentDisplayText;
			calculator.AppointmentViewInfoCustomizing += OnAppointmentViewInfoCustomizing;
		}
		protected internal virtual void UnsubscribeAppointmentContentLayoutCalculatorEvents(IAppointmentContentCustomization calculator) {
			calculator.InitAppointmentImages -= OnInitAppointmentImages;
			calculator.InitAppointmentDisplayText -= OnInitAppointmentDisplayText;
			calculator.AppointmentViewInfoCustomizing -= OnAppointmentViewInfoCustomizing;
		}
		void OnInitAppointmentImages(object sender, AppointmentImagesEventArgs e) {
			if (InitAppointmentImages != null)
				InitAppointmentImages(this, e);
		}
		void OnInitAppointmentDisplayText(object sender, AppointmentDisplayTextEventArgs e) {
			if (InitAppointmentDisplayText != null)
				InitAppointmentDisplayText(this, e);
		}
		void OnAppointmentViewInfoCustomizing(object sender, AppointmentViewInfoCustomizingEventArgs e) {
			if (AppointmentViewInfoCustomizing != null)
				AppointmentViewInfoCustomizing(this, e);
		}
	}
	#endregion
}
