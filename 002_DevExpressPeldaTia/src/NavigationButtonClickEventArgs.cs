/*
 * Navigation button click data built from a non-null interval; a handler may set Handled or
 * replace AppointmentInterval.
 */
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	public class NavigationButtonClickEventArgs : HandledEventArgs {
		internal NavigationButtonClickEventArgs(TimeInterval interval) {
			Guard.ArgumentNotNull(interval, "interval");
			this.AppointmentInterval = interval;
		}
		public TimeInterval AppointmentInterval { get; set; }
	}
}
