namespace DevExpress.PeldaTia {
	/// <summary>Description ids of the options that time regions and the day view's separators use.</summary>
	public enum TimeRegionStringId { OptionsBehaviorTimeRegionValidationInterval, DayViewAppointmentDisplayOptionsShowSeparator }
}
