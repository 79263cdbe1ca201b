using DevExpress.Utils;
namespace DevExpress.PeldaTia.UI {
	/// <summary>A context button the control itself puts over appointments; it does its own work when clicked.</summary>
	public abstract class DefaultAppointmentContextButton : SchedulerContextButton {
		/// <summary>Does the button's work for the appointment it was clicked over (e.DataItem).</summary>
		protected internal abstract void OnContextButtonClick(SchedulerControl control, ContextItemClickEventArgs e);
	}
}
