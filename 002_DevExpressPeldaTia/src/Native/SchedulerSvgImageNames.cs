namespace DevExpress.PeldaTia.Native {
	#region SchedulerSvgImageNames (abstract class)
	/// <summary>
	/// Manifest resource names for SVG images, built like the icon names, for example
	/// "DevExpress.PeldaTia.SvgImages.GoToDate.svg".
	/// </summary>
	public static class SchedulerSvgImageNames {
		public const string ResourceImagePath = "DevExpress.PeldaTia.SvgImages";
		public const string NewAppointment = ResourceImagePath + ".NewAppointment.svg";
		public const string RecurringAppointment = ResourceImagePath + ".RecurringAppointment.svg";
		public const string NewRecurringAppointment = ResourceImagePath + ".NewRecurringAppointment.svg";
		public const string GoToDate = ResourceImagePath + ".GoToDate.svg";
		public const string Reminder = ResourceImagePath + ".Reminder.svg";
	}
	#endregion
}
