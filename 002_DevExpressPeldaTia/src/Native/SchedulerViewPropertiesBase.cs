using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region SchedulerControlStateChangedEventHandler
	public delegate void SchedulerControlStateChangedEventHandler(object sender, SchedulerControlStateChangedEventArgs e);
	/// <summary>Tells what changed in a view's settings, so only that is laid out again.</summary>
	public class SchedulerControlStateChangedEventArgs : EventArgs {
		public SchedulerControlStateChangedEventArgs(SchedulerControlChangeType change) {
			Change = change;
		}
		public SchedulerControlChangeType Change { get; private set; }
	}
	#endregion
	#region View property interfaces
	/// <summary>The settings an inner view reads from its view; each reports its changes.</summary>
	public interface ISchedulerViewPropertiesBase {
		bool Enabled { get; set; }
		event SchedulerControlStateChangedEventHandler Changed;
	}
	public interface IDayViewProperties : ISchedulerViewPropertiesBase {
	}
	public interface IWorkWeekViewProperties : IDayViewProperties {
	}
	public interface IFullWeekViewProperties : IDayViewProperties {
	}
	public interface ITimelineViewProperties : ISchedulerViewPropertiesBase {
	}
	public interface IGanttViewProperties : ITimelineViewProperties {
	}
	public interface IWeekViewProperties : ISchedulerViewPropertiesBase {
	}
	public interface IMonthViewProperties : IWeekViewProperties {
	}
	public interface IYearViewProperties : ISchedulerViewPropertiesBase {
	}
	public interface IAgendaViewProperties : ISchedulerViewPropertiesBase {
		int DayCount { get; set; }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	#region SchedulerViewPropertiesBase
	/// <summary>
	/// The settings of a view kept apart from the view: whether it is enabled, with a property
	/// change notification followed by a Changed notification naming what changed.
	/// </summary>
	public class SchedulerViewPropertiesBase : ISchedulerViewPropertiesBase, INotifyPropertyChanged {
		bool enabled = true;
		public bool Enabled {
			get { return enabled; }
			set {
				if (enabled == value)
					return;
				enabled = value;
				RaisePropertyChanged<bool>("Enabled", !value, value);
				RaiseChanged(SchedulerControlChangeType.OptionsView);
			}
		}
		public event SchedulerControlStateChangedEventHandler Changed;
		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged<T>(string propertyName, T oldValue, T newValue) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		protected void RaiseChanged(SchedulerControlChangeType change) {
			if (Changed != null)
				Changed(this, new SchedulerControlStateChangedEventArgs(change));
		}
	}
	#endregion
}
