using System;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	/// <summary>What an appointment flyout shows: the appointment's texts and times, which parts to show, and their appearances.</summary>
	public interface IAppointmentFlyoutData {
		bool ShowLocation { get; set; }
		bool ShowReminder { get; set; }
		bool ShowSubject { get; set; }
		bool ShowStatus { get; set; }
		bool ShowStartDate { get; set; }
		bool ShowEndDate { get; set; }
		string Location { get; set; }
		Reminder Reminder { get; set; }
		string Subject { get; set; }
		DateTime Start { get; set; }
		DateTime End { get; set; }
		AppearanceObject SubjectAppearance { get; }
		AppearanceObject Appearance { get; }
		Appointment Appointment { get; }
	}
}
