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
		/// <summary>A view's navigation button was clicked; a handler may change the interval to go to, or handle the click itself.</summary>
		public event EventHandler<NavigationButtonClickEventArgs> NavigationButtonClick;
		/// <summary>Raises NavigationButtonClick; unless a handler handles it, the view goes to the date of the button's appointment interval and shows it from its start, as a more button does.</summary>
		protected internal virtual void OnNavigationButtonClick(DevExpress.PeldaTia.Drawing.NavigationButton button) {
			NavigationButtonClickEventArgs e = new NavigationButtonClickEventArgs(button.Interval);
			NavigationButtonClick?.Invoke(this, e);
			if (e.Handled || e.AppointmentInterval == null)
				return;
			GoToDate(e.AppointmentInterval.Start.Date);
			ActiveView.CreateNavigateMoreButtonCommand(e.AppointmentInterval, button.Resource, e.AppointmentInterval.Start).Execute();
		}
	}
}
