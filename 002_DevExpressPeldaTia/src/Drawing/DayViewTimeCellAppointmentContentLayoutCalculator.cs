namespace DevExpress.PeldaTia.Drawing {
	#region DayViewTimeCellAppointmentContentLayoutCalculator
	/// <summary>
	/// The content of boxes laid down a column of time cells: the status strip runs along the
	/// box's left side, the text wraps in the rest.
	/// </summary>
	public class DayViewTimeCellAppointmentContentLayoutCalculator : AppointmentContentLayoutCalculator {
		public DayViewTimeCellAppointmentContentLayoutCalculator(ISupportAppointments viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
	}
	#endregion
}
