/*
 * Holds two display settings for a calendar button and reports each real change through
 * PropertyChanged, so bound listeners or a property grid can react; setting a property to its
 * current value raises nothing.
 */
using System.ComponentModel;

namespace DevExpress.PeldaTia {
	#region CalendarButtonOptions
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CalendarButtonOptions : INotifyPropertyChanged {
		bool show;
		bool boldAppointmentDates = true;
		[DefaultValue(false), SchedulerLocalizedDescription("CalendarButtonOptionsShow")]
		public bool Show {
			get { return show; }
			set {
				if (show == value) return;
				show = value;
				RaisePropertyChanged("Show");
			}
		}
		[DefaultValue(true), SchedulerLocalizedDescription("CalendarButtonOptionsBoldAppointmentDates")]
		public bool BoldAppointmentDates {
			get { return boldAppointmentDates; }
			set {
				if (boldAppointmentDates == value) return;
				boldAppointmentDates = value;
				RaisePropertyChanged("BoldAppointmentDates");
			}
		}
		#region INotifyPropertyChanged members
		[Browsable(false)]
		public event PropertyChangedEventHandler PropertyChanged;
		void RaisePropertyChanged(string propertyName) {
			// Returns early when nothing has subscribed; otherwise the sender is this object and
			// the event name is the property's name, for example "Show".
			if (PropertyChanged == null) return;
			PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
			PropertyChanged(this, args);
		}
		#endregion
	}
	#endregion
}
