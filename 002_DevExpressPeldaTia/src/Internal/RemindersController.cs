/*
 * Keeps the reminders of the stored appointments and raises ReminderAlert for those that come due.
 * With the timer enabled, a PortableDispatchedTimer ticks every CheckInterval milliseconds through
 * a LeakSafeTimerTickEventRouter into OnTimerTick, which calls TriggerAlerts with the current
 * operation time. AddAppointment, RemoveAppointment and UpdateAppointment keep Reminders in step
 * with appointment changes. They do nothing while the controller is disabled or the storage does
 * not support reminders. FilterReminder handlers can reject individual reminders as they are
 * added. Dispose stops and releases the timer and sets Reminders to null.
 */
using DevExpress.Portable;
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;

namespace DevExpress.PeldaTia.Internal {
    #region RemindersController
    class RemindersController : ITimerTickHandler, IDisposable {
        /// <summary>
        /// A static constructor runs once, before the type is first used.
        /// </summary>
        static RemindersController() {
            DevExpress.Data.Platform.Compatibility.DesktopBridge.Install();
        }
        /// <summary>
        /// Fifteen seconds, in milliseconds.
        /// </summary>
        internal const int DefaultCheckInterval = 15000; 
        #region Fields
        bool enabled;
        int checkInterval;
        LeakSafeTimerTickEventRouter timerEventRouter;
        #endregion
        /// <summary>
        /// With enableTimer false, no timer is created and checkInterval stays 0, so alerts come
        /// only from explicit TriggerAlerts calls, and CanAlert receives an interval of 0. Enabled
        /// is set after the timer exists, so UpdateTimerEnable can switch the timer on.
        /// </summary>
        public RemindersController(AppointmentDataStorage appointmentStorage, bool enableTimer = true) {
            AppointmentStorage = appointmentStorage;
            Reminders = new List<Reminder>();
            if (enableTimer) {
                Timer = new PortableDispatchedTimer();
                checkInterval = DefaultCheckInterval;
                Timer.Interval = CheckInterval;
                timerEventRouter = new LeakSafeTimerTickEventRouter(this, Timer);
            }
            Enabled = true;
            TriggeredReminders = new List<ReminderAlertNotification>();
        }
        #region Properties
        [System.ComponentModel.DefaultValue(true)]
        public virtual bool Enabled {
            get { return enabled; }
            set {
                enabled = value;
                UpdateTimerEnable();
            }
        }
        /// <summary>
        /// A value of 0 switches the timer off. Any value of 0 or less leaves it disabled after
        /// UpdateTimerEnable, because that method requires a positive interval. Without a timer,
        /// only the field changes.
        /// </summary>
        public int CheckInterval {
            get { return checkInterval; }
            set {
                checkInterval = value;
                if (Timer == null)
                    return;
                if (value == 0)
                    Timer.Enabled = false;
                else
                    Timer.Interval = value;
                UpdateTimerEnable();
            }
        }
        public DateTime LastAlertTime { get; private set; }
        public List<Reminder> Reminders { get; private set; }
        public List<ReminderAlertNotification> TriggeredReminders { get; private set; }
        public PortableDispatchedTimer Timer { get; private set; }
        /// <summary>
        /// If a TimeZoneEngine is present, the local clock time is converted into its operation
        /// time, using the id of its Local zone; otherwise the clock time is returned unchanged.
        /// </summary>
        protected internal virtual DateTime Now {
            get {
                DateTime now = DateTimeHelper.Now;
                if (TimeZoneEngine == null)
                    return now;
                return TimeZoneEngine.ToOperationTime(now, TimeZoneEngine.Local.Id);
            }
        }
        protected TimeZoneEngine TimeZoneEngine { get { return AppointmentStorage.Storage.TimeZoneEngine; } }
        AppointmentDataStorage AppointmentStorage { get; set; }
        #endregion
        #region Events
        public event ReminderEventHandler ReminderAlert;
        public event EventHandler<ReminderCancelEventArgs> FilterReminder;
        #endregion
        #region Public methods
        public void TriggerAlerts() {
            TriggerAlerts(Now);
        }
        /// <summary>
        /// Every reminder whose alert time has expired at now is moved to its latest expired alert
        /// time and suspended. CanAlert, given now and CheckInterval, then decides whether it goes
        /// into the notification batch or onto the expired list. Reminders on the expired list are
        /// dismissed only after the loop over Reminders has finished. TriggeredReminders is not
        /// touched here.
        /// </summary>
        public void TriggerAlerts(DateTime now) {
            LastAlertTime = now;
            ReminderAlertNotificationCollection triggeredReminders = new ReminderAlertNotificationCollection();
            List<Reminder> expiredReminders = new List<Reminder>();
            foreach (Reminder reminder in Reminders) {
                if (reminder.AlertTimeExpired(LastAlertTime)) {
                    reminder.SwitchToTheLatestExpiredAlertTime(now);
                    reminder.Suspended = true;
                    if (reminder.CanAlert(now, CheckInterval))
                        triggeredReminders.Add(new ReminderAlertNotification(reminder, reminder.Appointment));
                    else
                        expiredReminders.Add(reminder);
                }
            }
            expiredReminders.ForEach(x => x.Dismiss());
            // The event fires only when the batch is not empty and a handler is attached.
            RaiseReminderAlert(triggeredReminders);
        }
        public void AddAppointment(Implementations.AppointmentItem appointment) {
            if (!IsRemindersAllowed())
                return;
            // Plain occurrences and deleted occurrences contribute no reminders here.
            if (appointment.Type == AppointmentType.Occurrence || appointment.Type == AppointmentType.DeletedOccurrence)
                return;
            // A cancelled filter result skips only that reminder; later reminders of the same
            // appointment are still added.
            foreach (Reminder reminder in appointment.Reminders) {
                if (!RiseFilterReminder(reminder))
                    continue;
                Reminders.Add(reminder);
            }
            // For a changed occurrence, only the first triggered notification that has a recurring
            // reminder and a non-occurrence actual appointment is removed.
            if (appointment.Type == AppointmentType.ChangedOccurrence || appointment.Type == AppointmentType.DeletedOccurrence) {
                int index = TriggeredReminders.FindIndex(x => x.Reminder is RecurringReminder && x.ActualAppointment.Type != AppointmentType.Occurrence);
                if (index > -1)
                    TriggeredReminders.RemoveAt(index);
            }
        }
        public void RemoveAppointment(Implementations.AppointmentItem appointment) {
            if (!IsRemindersAllowed())
                return;
            // The loop walks backwards, so RemoveAt never shifts entries it has not yet visited.
            // Every reminder whose Appointment == appointment is removed, not just the first.
            for (int i = Reminders.Count - 1; i > -1; i--) {
                if (Reminders[i].Appointment == appointment) {
                    Reminders.RemoveAt(i);
                    StopReminderTimer();
                }
            }
        }
        public void UpdateAppointment(Implementations.AppointmentItem appointment) {
            if (!IsRemindersAllowed())
                return;
            if (appointment.Type == AppointmentType.Occurrence)
                return;
            if (appointment.Type == AppointmentType.DeletedOccurrence) {
                RemoveAppointment(appointment);
                return;
            }
            // The copy starts as the appointment's current reminders; each one already in
            // Reminders is struck off, so whatever remains is new and is appended at the end.
            // Example: if Reminders holds A and B for this appointment and the appointment now has
            // B and C, then A is removed from both lists, B stays (its triggered notification is
            // dropped and it is unsuspended), and C is added.
            List<Reminder> reminders = new List<Reminder>(appointment.Reminders);
            for (int i = Reminders.Count - 1; i > -1; i--) {
                Reminder reminder = Reminders[i];
                if (reminder.Appointment == appointment) {
                    if (reminders.Contains(reminder)) {
                        reminders.Remove(reminder);
                        int idx = TriggeredReminders.FindIndex(x => x.Reminder == reminder);
                        if (idx > -1) {
                            TriggeredReminders[idx].Reminder.Suspended = false;
                            TriggeredReminders.RemoveAt(idx);
                        }
                    }
                    else {
                        Reminders.RemoveAt(i);
                        StopReminderTimer();
                        int idx = TriggeredReminders.FindIndex(x => x.Reminder == reminder);
                        if (idx > -1) {
                            TriggeredReminders.RemoveAt(idx);
                        }
                    }
                }
            }
            Reminders.AddRange(reminders);
            if (reminders.Count > 0)
                StartReminderTimer();
        }
        public void Clear() {
            // Reminders is null after Dispose, so only this method tolerates a disposed
            // controller; the others would throw NullReferenceException on the null list.
            if (Reminders != null)
                Reminders.Clear();
        }
        public void Dispose() {
            Dispose(true);
        }
        #endregion
        /// <summary>
        /// When a timer exists, its Enabled and Interval carry over to the new one, and the old
        /// router is cleaned up and the old timer disposed first. Otherwise the values come from
        /// Enabled and CheckInterval. A new router wires the new timer's ticks to this controller.
        /// </summary>
        internal void RecreateTimer() {
            bool enabled = Enabled;
            int interval = CheckInterval;
            if (Timer != null) {
                enabled = Timer.Enabled;
                interval = Timer.Interval;
                DisposeTimer();
            }
            Timer = new PortableDispatchedTimer();
            Timer.Enabled = enabled;
            Timer.Interval = interval;
            timerEventRouter = new LeakSafeTimerTickEventRouter(this, Timer);
        }
        /// <summary>
        /// Returns false only when a handler sets Cancel; a rejected reminder is not added.
        /// </summary>
        bool RiseFilterReminder(Reminder reminder) {
            ReminderCancelEventArgs e = new ReminderCancelEventArgs(reminder);
            // Raised only when a FilterReminder handler is attached; otherwise nothing is cancelled.
            if (FilterReminder != null)
                FilterReminder(this, e);
            return !e.Cancel;
        }
        #region ITimerTickHandler
        void ITimerTickHandler.OnTimerTick(object sender, EventArgs e) {
            TriggerAlerts(Now);
        }
        #endregion
        void RaiseReminderAlert(ReminderAlertNotificationCollection alerts) {
            int alertCount = alerts.Count;
            if (alertCount <= 0)
                return;
            if (ReminderAlert == null)
                return;
            ReminderEventArgs args = new ReminderEventArgs(alerts);
            ReminderAlert(this, args);
        }
        #region protected members
        /// <summary>
        /// The timer runs only while the interval is positive and the controller is enabled.
        /// </summary>
        void UpdateTimerEnable() {
            if (Timer == null)
                return;
            Timer.Enabled = CheckInterval > 0 ? Enabled : false;
        }
        /// <summary>
        /// Both conditions are needed: the storage must support reminders and Enabled must be true.
        /// </summary>
        bool IsRemindersAllowed() {
            return AppointmentStorage.SupportsReminders && Enabled;
        }
        void StartReminderTimer() {
        }
        void StopReminderTimer() {
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// With disposing false, nothing is released.
        /// </summary>
        void Dispose(bool disposing) {
            if (!disposing) return;
            DisposeTimer();
            timerEventRouter = null;
            Reminders = null;
            Timer = null;
        }
        /// <summary>
        /// The router is cleaned up before the timer is disabled and disposed. The Timer property
        /// itself is cleared by Dispose, or replaced by RecreateTimer.
        /// </summary>
        void DisposeTimer() {
            if (timerEventRouter != null)
                timerEventRouter.CleanUp();
            if (Timer != null) {
                Timer.Enabled = false;
                Timer.Dispose();
            }
        }
        #endregion
    }
    #endregion
}
