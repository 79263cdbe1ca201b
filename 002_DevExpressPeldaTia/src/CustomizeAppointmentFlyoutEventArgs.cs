/*
 * Flyout content settings for one appointment. The constructor starts with every section hidden,
 * empty texts and no reminder or appearances. Fill then copies subject, location, reminder,
 * appearances and the converted time span from an appointment and switches the sections on.
 * Afterwards a handler can change the show flags, texts, reminder and times, while the appearances
 * and appointment stay as Fill left them.
 */
#region Using Directives
using System;
using DevExpress.Utils;
#endregion Using Directives
namespace DevExpress.PeldaTia {
	public class CustomizeAppointmentFlyoutEventArgs : EventArgs, IAppointmentFlyoutData {
		#region Fields
		bool showStartDate;
		bool showEndDate;
		bool showLocation;
		bool showReminder;
		bool showSubject;
		bool showStatus;
		string location;
		Reminder reminder;
		string subject;
		DateTime start;
		DateTime end;
		AppearanceObject subjectAppearance;
		AppearanceObject appearance;
		Appointment appointment;
		#endregion
		public CustomizeAppointmentFlyoutEventArgs() {
			showStartDate = false;
			showEndDate = false;
			showLocation = false;
			showReminder = false;
			showSubject = false;
			showStatus = false;
			location = String.Empty;
			reminder = null;
			subject = String.Empty;
			// Both times start at DateTime.MinValue until Fill or a handler sets them.
			start = DateTime.MinValue;
			end = DateTime.MinValue;
			subjectAppearance = null;
			appearance = null;
			appointment = null;
		}
		internal void Fill(Appointment appointment, AppearanceObject appearance, AppearanceObject subjectAppearance, TimeZoneHelper timeZoneHelper) {
			// A null appointment returns at once and leaves the constructor defaults, so every
			// Show flag stays false.
			if (appointment == null)
				return;
			subject = appointment != null ? appointment.Subject : null;
			location = appointment != null ? appointment.Location : null;
			reminder = appointment != null ? appointment.Reminder : null;
			// Location is shown only when it has text: for a null or empty location ShowLocation
			// is false, while the other five sections are switched on unconditionally here.
			showLocation = !String.IsNullOrEmpty(Location); 
			showReminder = true;
			showSubject = true;
			showStatus = true;
			showEndDate = true;
			showStartDate = true;
			this.subjectAppearance = subjectAppearance;
			this.appearance = appearance;
			// Start and End come from the appointment. With a TimeZoneHelper, AllDay is copied
			// onto the interval before ToClientTime so the conversion sees it; without one, the
			// stored times are used unchanged.
			TimeInterval interval = new TimeInterval(appointment==null? DateTime.MinValue: appointment.Start, appointment == null ? DateTime.MaxValue : appointment.End);
			if (timeZoneHelper != null) {
				interval.AllDay = appointment == null ? false : appointment.AllDay;
				interval = timeZoneHelper.ToClientTime(interval, true);
			}
			start = interval.Start;
			end = interval.End;
			// The appointment is stored last, so Appointment stays null when Fill returned early.
			this.appointment = appointment;
		}
		#region Properties
		public bool ShowLocation { get { return showLocation; } set { showLocation = value; } }
		public bool ShowReminder { get { return showReminder; } set { showReminder = value; } }
		public bool ShowSubject { get { return showSubject; } set { showSubject = value; } }
		public bool ShowStatus { get { return showStatus; } set { showStatus = value; } }
		public bool ShowStartDate { get { return showStartDate; } set { showStartDate = value; } }
		public bool ShowEndDate { get { return showEndDate; } set { showEndDate = value; } }
		public string Location { get { return location; } set { location = value; } }
		public Reminder Reminder { get { return reminder; } set { reminder = value; } }
		public string Subject { get { return subject; } set { subject = value; } }
		public DateTime Start {
			get {
				return start;
			}
			set {
				start = value;
			}
		}
		public DateTime End {
			get {
				return end;
			}
			set {
				end = value;
			}
		}
		public AppearanceObject SubjectAppearance { get { return subjectAppearance; } }
		public AppearanceObject Appearance { get { return appearance; } }
		public Appointment Appointment { get { return appointment; } }
		#endregion
	}
}
