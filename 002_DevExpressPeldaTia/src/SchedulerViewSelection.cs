namespace DevExpress.PeldaTia {
	/// <summary>The cells selected in a view: the interval they cover and their resource.</summary>
	public class SchedulerViewSelection {
		public TimeInterval Interval { get; set; }
		public Resource Resource { get; set; }
	}
}
