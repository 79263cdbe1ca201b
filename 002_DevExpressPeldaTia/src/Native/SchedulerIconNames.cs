namespace DevExpress.PeldaTia.Native {
	#region SchedulerIconNames (abstract class)
	/// <summary>
	/// Manifest resource names for icons. Each is ResourceImagePath plus a file name, for example
	/// "DevExpress.PeldaTia.Images.Reminder.ico", and must match an embedded resource exactly.
	/// </summary>
	public static class SchedulerIconNames {
		public const string ResourceImagePath = "DevExpress.PeldaTia.Images";
		public const string Appointment = ResourceImagePath + ".Appointment.ico";
		public const string RecurringAppointment = ResourceImagePath + ".RecurringAppointment.ico";
		public const string GoToDate = ResourceImagePath + ".GoToDate.ico";
		public const string Reminder = ResourceImagePath + ".Reminder.ico";
		public const string Delete = ResourceImagePath + ".Delete.ico";
	}
	#endregion
}
