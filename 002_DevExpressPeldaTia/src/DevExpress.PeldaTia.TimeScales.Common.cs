/*
 * Two time scales that hide non-working days and non-working hours when filtering dates. Each
 * reads its settings from the SchedulerControl passed to its constructor. When that control (or,
 * for hours, its TimelineView) is null, a fallback is built that leaves every date visible.
 * Settings are read again on each IsDateVisible call, so later changes on the control apply at
 * once.
 */
using System;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
#pragma warning disable 1591
namespace DevExpress.PeldaTia {
	#region TimeScaleWorkDay
	public class TimeScaleWorkDay : TimeScaleDay {
		SchedulerControl control;
		public TimeScaleWorkDay(SchedulerControl control) {
			this.control = control;
		}
		protected internal override string DefaultDisplayName { get { return SchedulerLocalizer.GetString(SchedulerStringId.TimeScaleWorkDays); } }
		protected internal override string DefaultMenuCaption { get { return SchedulerLocalizer.GetString(SchedulerStringId.TimeScaleWorkDaysMenuCaption); } }
		/// <summary>
		/// When there is no control, a new collection holding WeekDays.EveryDay is built on every
		/// read, so every date counts as a work day.
		/// </summary>
		WorkDaysCollection WorkDays {
			get {
				if (control != null)
					return control.WorkDays;
				else {
					WorkDaysCollection result = new WorkDaysCollection();
					result.Add(WeekDays.EveryDay);
					return result;
				}
			}
		}
		public override bool IsDateVisible(DateTime date) {
			return WorkDays.IsWorkDay(date);
		}
	}
	#endregion
	#region TimeScaleWorkHour
	public class TimeScaleWorkHour : TimeScaleHour {
		SchedulerControl control;
		public TimeScaleWorkHour(SchedulerControl control) {
			this.control = control;
		}
		protected internal override string DefaultDisplayName { get { return SchedulerLocalizer.GetString(SchedulerStringId.TimeScaleWorkHours); } }
		protected internal override string DefaultMenuCaption { get { return SchedulerLocalizer.GetString(SchedulerStringId.TimeScaleWorkHoursMenuCaption); } }
		#region Properties
		/// <summary>
		/// The fallback runs from zero to one day. TimeSpan.FromDays(1).Hours is 0, so StartHour
		/// and EndHour are both 0, and IsDateVisible then shows every hour.
		/// </summary>
		TimeOfDayInterval WorkTime {
			get {
				if (control != null && control.TimelineView != null)
					return control.TimelineView.WorkTime;
				else
					return new TimeOfDayInterval(TimeSpan.Zero, TimeSpan.FromDays(1));
			}
		}
		int StartHour { get { return WorkTime.Start.Hours; } }
		int EndHour { get { return WorkTime.End.Hours; } }
		#endregion
		/// <summary>
		/// Only whole hours are compared, so minutes in WorkTime are dropped. A start at or after
		/// the end means the span wraps past midnight: with 22 to 6, hours 22, 23 and 0 through 5
		/// are visible.
		/// </summary>
		public override bool IsDateVisible(DateTime date) {
			if (StartHour >= EndHour)
				return date.Hour >= StartHour || date.Hour < EndHour;
			else
				return date.Hour >= StartHour && date.Hour < EndHour;
		}
	}
	#endregion
}
