using System;
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region Reminder
	/// <summary>
	/// An alert due TimeBeforeStart ahead of its appointment's start. It stays quiet while Suspended
	/// (it has already alerted) and after Dismiss, which takes it off its appointment.
	/// </summary>
	public class Reminder {
		static readonly TimeSpan DefaultTimeBeforeStart = TimeSpan.FromMinutes(15);
		TimeSpan timeBeforeStart = DefaultTimeBeforeStart;
		DstBehaviorType dstBehaviorType;
		public Reminder(Appointment appointment, DstBehaviorType dstBehaviorType) {
			Appointment = appointment;
			this.dstBehaviorType = dstBehaviorType;
		}
		public event EventHandler ContentChanged;
		public Appointment Appointment { get; private set; }
		public TimeSpan TimeBeforeStart {
			get { return timeBeforeStart; }
			set {
				if (timeBeforeStart == value)
					return;
				timeBeforeStart = value;
				OnAppointmentChanged();
				RaiseContentChanged();
			}
		}
		public DstBehaviorType DstBehaviorType {
			get { return dstBehaviorType; }
			set { dstBehaviorType = value; }
		}
		public virtual DateTime AlertTime { get { return Appointment.Start - TimeBeforeStart; } }
		public bool Suspended { get; set; }
		public bool IsDismissed { get; private set; }
		public bool AlertTimeExpired(DateTime now) {
			return !Suspended && !IsDismissed && AlertTime <= now;
		}
		/// <summary>A single reminder has one alert time; a recurring one moves on to the latest expired occurrence.</summary>
		public virtual void SwitchToTheLatestExpiredAlertTime(DateTime now) {
		}
		/// <summary>An alert is shown for a live appointment that is not a deleted occurrence.</summary>
		public bool CanAlert(DateTime now, int checkInterval) {
			return !IsDismissed && Appointment != null && !Appointment.IsDisposed && Appointment.Type != AppointmentType.DeletedOccurrence;
		}
		/// <summary>Takes the reminder off its appointment; it will not alert again.</summary>
		public bool Dismiss() {
			IInternalAppointment appointment = Appointment as IInternalAppointment;
			int index = appointment != null ? appointment.BeginDismissReminder(this) : -1;
			IsDismissed = true;
			if (appointment != null)
				appointment.EndDismissReminder(this);
			return index >= 0;
		}
		/// <summary>The appointment moved: the reminder may alert again.</summary>
		public void OnAppointmentChanged() {
			Suspended = false;
		}
		public void UpdateAlertInfo() {
			OnAppointmentChanged();
		}
		void RaiseContentChanged() {
			if (ContentChanged != null)
				ContentChanged(this, EventArgs.Empty);
		}
		public override bool Equals(object obj) {
			Reminder reminder = obj as Reminder;
			return reminder != null && reminder.GetType() == GetType() && ReferenceEquals(reminder.Appointment, Appointment) && reminder.TimeBeforeStart == TimeBeforeStart && reminder.DstBehaviorType == DstBehaviorType;
		}
		public override int GetHashCode() {
			return TimeBeforeStart.GetHashCode();
		}
	}
	/// <summary>The reminder of a series pattern.</summary>
	public class RecurringReminder : Reminder {
		public RecurringReminder(Appointment appointment, DstBehaviorType dstBehaviorType) : base(appointment, dstBehaviorType) { }
	}
	#endregion
	#region Collections
	public class ReminderCollection : NotificationCollection<Reminder> {
		public ReminderCollection() : base(DXCollectionUniquenessProviderType.MaximizePerformance) { }
		public ReminderCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
	}
	/// <summary>An occurrence's view of its pattern's reminders; it refuses changes.</summary>
	public class ReminderReadOnlyCollection : ReminderCollection {
		readonly bool filled;
		public ReminderReadOnlyCollection(Appointment pattern) : base(DXCollectionUniquenessProviderType.None) {
			if (pattern != null)
				foreach (Reminder reminder in pattern.Reminders)
					Add(reminder);
			filled = true;
		}
		protected override bool OnInsert(int index, Reminder value) { return !filled; }
		protected override bool OnRemove(Reminder value) { return false; }
		protected override bool OnClear() { return false; }
	}
	public interface IAppointmentReminders {
		ReminderCollection Reminders { get; }
	}
	#endregion
	#region Alerts
	/// <summary>One due reminder, with the appointment it is due for.</summary>
	public class ReminderAlertNotification {
		public ReminderAlertNotification(Reminder reminder, Appointment actualAppointment) {
			Reminder = reminder;
			ActualAppointment = actualAppointment;
		}
		public Reminder Reminder { get; private set; }
		public Appointment ActualAppointment { get; private set; }
		public bool Handled { get; set; }
		public bool Ignore { get; set; }
	}
	public class ReminderAlertNotificationCollection : List<ReminderAlertNotification> {
	}
	public class ReminderEventArgs : EventArgs {
		public ReminderEventArgs(ReminderAlertNotificationCollection alertNotifications) {
			AlertNotifications = alertNotifications;
		}
		public ReminderAlertNotificationCollection AlertNotifications { get; private set; }
	}
	public delegate void ReminderEventHandler(object sender, ReminderEventArgs e);
	public class ReminderCancelEventArgs : EventArgs {
		public ReminderCancelEventArgs(Reminder reminder) {
			Reminder = reminder;
		}
		public Reminder Reminder { get; private set; }
		public bool Cancel { get; set; }
	}
	#endregion
}
