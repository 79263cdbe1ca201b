/*
 * Property classes for scheduler views, each deriving from SchedulerViewPropertiesBase directly or
 * through another class here. WorkWeek and FullWeek build on DayViewProperties, and Month builds
 * on WeekViewProperties. Each class explicitly implements ISchedulerViewPropertiesBase.Changed by
 * forwarding add and remove to the base Changed event. Handlers attached through the interface
 * therefore land on the same event as base.Changed. FullWeek starts disabled, and Agenda adds a
 * validated DayCount.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using System.ComponentModel.Design;
using DevExpress.PeldaTia;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.UI;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region DayViewProperties
	public class DayViewProperties : SchedulerViewPropertiesBase, IDayViewProperties {
#region ISchedulerViewPropertiesBase.Changed
		/// <summary>
		/// Subscribing through the interface just adds to or removes from base.Changed; no separate
		/// handler list is kept.
		/// </summary>
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region WorkWeekViewProperties
	public class WorkWeekViewProperties : DayViewProperties, IWorkWeekViewProperties {
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region TimelineViewProperties
	public class TimelineViewProperties : SchedulerViewPropertiesBase, ITimelineViewProperties {
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region WeekViewProperties
	public class WeekViewProperties : SchedulerViewPropertiesBase, IWeekViewProperties {
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region MonthViewProperties
	public class MonthViewProperties : WeekViewProperties, IMonthViewProperties {
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region YearViewProperties
	public class YearViewProperties : SchedulerViewPropertiesBase, IYearViewProperties {
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region FullWeekViewProperties
	public class FullWeekViewProperties : DayViewProperties, IFullWeekViewProperties {
		public FullWeekViewProperties()
			: base() {
			// Enabled is set after the base constructor has run, so a new instance starts
			// disabled.
			this.Enabled = false;
		}
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
	#region AgendaViewProperties
	public class AgendaViewProperties : SchedulerViewPropertiesBase, IAgendaViewProperties {
		/// <summary>
		/// Starts at 1, the smallest value the setter accepts.
		/// </summary>
		int dayCount = 1;
		public int DayCount {
			get { return this.dayCount; }
			set {
				// Values below 1 are rejected before any state changes. For example, setting 0
				// throws and the count stays as it was.
				if (value < 1)
					Exceptions.ThrowArgumentException("DayCount", value);
				int oldValue = this.dayCount;
				// Assigning the current value returns early, so neither notification fires.
				if (oldValue == value)
					return;
				this.dayCount = value;
				// The property-changed notice carries the old and new values, followed by a
				// Changed raise typed DayCount. For example, going from 1 to 3 reports (1, 3).
				RaisePropertyChanged<int>("DayCount", oldValue, value);
				RaiseChanged(SchedulerControlChangeType.DayCount);
			}
		}
#region ISchedulerViewPropertiesBase.Changed
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
#endregion
	}
	#endregion
} 
