namespace DevExpress.PeldaTia.Drawing {
	#region DayViewAllDayAppointmentContentLayoutCalculator
	/// <summary>
	/// The content of the all-day area's boxes: their status shows as the view's all-day status
	/// option says, along the box's left side or its top as ShowAllDayAppointmentStatusVertically
	/// says.
	/// </summary>
	public class DayViewAllDayAppointmentContentLayoutCalculator : HorizontalAppointmentContentLayoutCalculator {
		public DayViewAllDayAppointmentContentLayoutCalculator(ISupportAppointments viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
		DayViewAppointmentDisplayOptionsEx Options {
			get {
				SchedulerViewInfoBase viewInfo = ViewInfo as SchedulerViewInfoBase;
				return viewInfo != null ? viewInfo.AppointmentDisplayOptions as DayViewAppointmentDisplayOptionsEx : null;
			}
		}
		protected internal override AppointmentStatusDisplayType StatusDisplayType {
			get { return Options != null ? Options.AllDayAppointmentsStatusDisplayType : base.StatusDisplayType; }
		}
		protected internal override ViewInfoItemAlignment StatusAlignment {
			get { return Options == null || Options.ShowAllDayAppointmentStatusVertically ? ViewInfoItemAlignment.Left : ViewInfoItemAlignment.Top; }
		}
	}
	#endregion
}
