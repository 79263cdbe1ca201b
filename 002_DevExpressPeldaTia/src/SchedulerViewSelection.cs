namespace DevExpress.PeldaTia {
	/// <summary>The cells selected in a view: the interval they cover and their resource.</summary>
	public class SchedulerViewSelection {
		public TimeInterval Interval { get; set; }
		public Resource Resource { get; set; }
		/// <summary>The cell a keyboard selection was started from; extending the selection grows or shrinks it from there.</summary>
		public TimeInterval FirstSelectedInterval { get; set; }
	}
}
