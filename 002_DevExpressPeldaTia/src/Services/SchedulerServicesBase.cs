namespace DevExpress.PeldaTia.Services {
	#region SchedulerServicesBase
	/// <summary>The services of a scheduler, each read from the inner control that holds them.</summary>
	public class SchedulerServicesBase {
		protected internal SchedulerServicesBase(InnerSchedulerControl control) {
			Control = control;
		}
		protected internal InnerSchedulerControl Control { get; private set; }
	}
	#endregion
}
