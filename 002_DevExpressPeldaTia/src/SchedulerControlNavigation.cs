using System;

namespace DevExpress.PeldaTia {
	public partial class SchedulerControl {
		/// <summary>Moves the active view to today.</summary>
		public void GoToToday() {
			GoToDate(DateTime.Today);
		}
		/// <summary>Moves the active view to the date (its view stays as it is).</summary>
		public void GoToDate(DateTime date) {
			Start = date;
		}
	}
}
