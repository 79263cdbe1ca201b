using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	/// <summary>An appointment box keeps the object that shows the control's context buttons over it.</summary>
	public partial class AppointmentViewInfo : ISchedulerSupportContextItems {
		SupportContextItemObject ISchedulerSupportContextItems.SupportContextItemObject { get; set; }
	}
}
