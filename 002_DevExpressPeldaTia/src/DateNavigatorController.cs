using System;
using System.Collections.Generic;
using DevExpress.DalratraEditors.Controls;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Native {
	#region DateNavigatorControllerBase
	/// <summary>
	/// What a date navigator keeps of its scheduler: the days shown that hold appointments (the map
	/// is made anew for the days the navigator shows once the scheduler changed or the months moved).
	/// </summary>
	public abstract class DateNavigatorControllerBase {
		readonly Dictionary<DateTime, bool> appointmentDatesMap = new Dictionary<DateTime, bool>();
		TimeInterval mapInterval;
		protected DateNavigatorControllerBase(DateNavigatorBase owner) {
			Owner = owner;
		}
		public DateNavigatorBase Owner { get; private set; }
		public abstract SchedulerControl SchedulerControl { get; set; }
		/// <summary>The client-time days, among those the navigator shows, that hold appointments.</summary>
		public Dictionary<DateTime, bool> AppointmentDatesMap { get { return appointmentDatesMap; } }
		/// <summary>Fills the map anew from the scheduler's appointments on the days the navigator shows.</summary>
		public void UpdateAppointmentDatesMap() {
			appointmentDatesMap.Clear();
			TimeInterval visible = new TimeInterval(Owner.GetFirstVisibleDate(), Owner.GetLastVisibleDate().AddDays(1));
			mapInterval = visible;
			SchedulerControl control = SchedulerControl;
			if (control == null)
				return;
			TimeZoneHelper timeZoneHelper = control.TimeZoneHelper;
			foreach (Appointment appointment in control.InnerControl.GetAppointments(visible)) {
				TimeInterval interval = timeZoneHelper.ToClientTime(new TimeInterval(appointment.Start, appointment.End));
				DateTime day = interval.Start.Date;
				do {
					if (day >= visible.Start && day < visible.End)
						appointmentDatesMap[day] = true;
					day = day.AddDays(1);
				} while (day < interval.End);
			}
		}
		/// <summary>Makes the map anew if the scheduler changed or the navigator shows other days than it was made for.</summary>
		internal void EnsureAppointmentDatesMap() {
			if (mapInterval != null && mapInterval.Start == Owner.GetFirstVisibleDate() && mapInterval.End == Owner.GetLastVisibleDate().AddDays(1))
				return;
			UpdateAppointmentDatesMap();
		}
		protected void InvalidateAppointmentDatesMap() {
			mapInterval = null;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	#region DateNavigatorController
	/// <summary>
	/// Keeps a date navigator and its scheduler in step: the navigator selects the days the
	/// scheduler shows; the days picked in the navigator (or its arrows) move the scheduler.
	/// </summary>
	public class DateNavigatorController : DateNavigatorControllerBase {
		SchedulerControl schedulerControl;
		public DateNavigatorController(DateNavigator owner) : base(owner) {
		}
		public new DateNavigator Owner { get { return (DateNavigator)base.Owner; } }
		public override SchedulerControl SchedulerControl {
			get { return schedulerControl; }
			set {
				if (schedulerControl == value)
					return;
				if (schedulerControl != null) {
					schedulerControl.InnerControl.Changed -= OnSchedulerChanged;
					schedulerControl.Disposed -= OnSchedulerDisposed;
				}
				schedulerControl = value;
				InvalidateAppointmentDatesMap();
				if (schedulerControl == null)
					return;
				schedulerControl.InnerControl.Changed += OnSchedulerChanged;
				schedulerControl.Disposed += OnSchedulerDisposed;
				SyncSelectionWithScheduler();
			}
		}
		void OnSchedulerDisposed(object sender, EventArgs e) {
			Owner.SchedulerControl = null;
		}
		void OnSchedulerChanged(object sender, EventArgs e) {
			InvalidateAppointmentDatesMap();
			if (!Owner.SyncSelectionLocker.IsLocked)
				SyncSelectionWithScheduler();
			Owner.Invalidate();
		}
		/// <summary>
		/// Hands the navigator's selection to the scheduler: it starts on the first day selected and,
		/// in the day view, shows as many days as are selected.
		/// </summary>
		public void SyncSelection() {
			if (schedulerControl == null || Owner.SelectedRanges.Count == 0)
				return;
			DateTime start = Owner.SelectionStart;
			int dayCount = Math.Max(1, (int)(Owner.SelectionEnd - start).TotalDays);
			schedulerControl.BeginUpdate();
			try {
				if (schedulerControl.ActiveViewType == SchedulerViewType.Day)
					schedulerControl.DayView.DayCount = dayCount;
				schedulerControl.Start = start;
			}
			finally {
				schedulerControl.EndUpdate();
			}
		}
		/// <summary>Moves the scheduler to the date (its view stays as it is).</summary>
		public void SyncSelectionWithSelectedDate(DateTime date) {
			if (schedulerControl != null)
				schedulerControl.Start = date;
		}
		/// <summary>Moves the scheduler's dates by the years, months and days given.</summary>
		public void ShiftVisibleIntervals(int yearOffset, int monthOffset, int daysOffset) {
			if (schedulerControl != null)
				schedulerControl.Start = schedulerControl.Start.AddYears(yearOffset).AddMonths(monthOffset).AddDays(daysOffset);
		}
		/// <summary>
		/// Selects in the navigator the days the scheduler's active view shows (adjacent intervals
		/// as one range), makes the scheduler's start the edit date and scrolls the navigator to it.
		/// </summary>
		void SyncSelectionWithScheduler() {
			DateRangeCollection selection = Owner.SelectedRanges;
			selection.BeginUpdate();
			try {
				selection.Clear();
				foreach (TimeInterval interval in schedulerControl.ActiveView.GetVisibleIntervals()) {
					int last = selection.Count - 1;
					if (last >= 0 && selection[last].EndDate == interval.Start)
						selection[last] = new DateRange(selection[last].StartDate, interval.End);
					else
						selection.Add(new DateRange(interval.Start, interval.End));
				}
			}
			finally {
				selection.EndUpdate();
			}
			Owner.DateTime = schedulerControl.Start;
			DateTime start = Owner.SelectionStart;
			int monthCount = Math.Max(1, Owner.CalendarViewInfo.Calendars.Count);
			if (start < Owner.StartDate || start >= Owner.StartDate.AddMonths(monthCount))
				Owner.StartDate = start;
		}
	}
	#endregion
}
