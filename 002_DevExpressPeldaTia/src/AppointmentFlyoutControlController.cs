/*
 * Turns appointment flyout data into display strings and flags for a flyout control. Dates and
 * times are formatted on every read with the current culture's short formats. Show flags, subject,
 * location and appearances pass straight through. Reminder text is built on first read and cached.
 * PropertyChanged is raised only through the protected OnPropertyChanged.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
    public class AppointmentFlyoutControlController : INotifyPropertyChanged {
        readonly IAppointmentFlyoutData flyoutData;
        /// <summary>
        /// Starts empty so that the first ReminderText read loads it.
        /// </summary>
        string reminderText = string.Empty;

        public AppointmentFlyoutControlController(IAppointmentFlyoutData flyoutData) {
            this.flyoutData = flyoutData;
        }

        public string StartDate {
            get { return flyoutData.Start.ToShortDateString(); }
        }
        public string EndDate {
            get { return flyoutData.End.ToShortDateString(); }
        }
        public string StartTime {
            get { return flyoutData.Start.ToShortTimeString(); }
        }
        public string EndTime {
            get { return flyoutData.End.ToShortTimeString(); }
        }
        public string Subject {
            get { return flyoutData.Subject; }
        }
        public AppearanceObject SubjectAppearance {
            get { return flyoutData.SubjectAppearance; }
        }
        public AppearanceObject Appearance {
            get { return flyoutData.Appearance; }
        }
        public bool ShowLocationField {
            get { return flyoutData.ShowLocation; }
        }
        public bool ShowSubjectBand {
            get { return flyoutData.ShowSubject; }
        }
        public bool ShowStatusBand {
            get { return flyoutData.ShowStatus; }
        }
        public bool ShowReminderField {
            get { return flyoutData.ShowReminder; }
        }
        public bool ShowStartDateField {
            get { return flyoutData.ShowStartDate; }
        }
        public bool ShowEndDateField {
            get { return flyoutData.ShowEndDate; }
        }
        public string LocationText {
            get { return flyoutData.Location; }
        }
        public string ReminderText {
            get
            {
                // Because the check is IsNullOrEmpty, a loaded empty string is not cached and is
                // rebuilt on every read. Once the text is non-empty it is never reloaded, even if
                // the reminder changes.
                if (string.IsNullOrEmpty(reminderText))
                    reminderText = LoadReminderText();
                return reminderText;
            }
        }
        string LoadReminderText() {
            if (!IsReminderExists)
                return SchedulerLocalizer.GetString(SchedulerStringId.FlyoutControlReminderNone);
            // With a reminder, the text comes from flyoutData.Reminder's time before start, not
            // from the appointment checked above.
            return HumanReadableTimeSpanHelper.ToString(flyoutData.Reminder.TimeBeforeStart);
        }
        /// <summary>
        /// A null appointment counts as having no reminder.
        /// </summary>
        bool IsReminderExists { get { return flyoutData.Appointment?.HasReminder ?? false; } }
        #region INotifyPropertyChanged implementation
        protected virtual void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
