namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewAppointmentsLayoutStrategy
	/// <summary>How the month view places its appointments: its view info lays them across its week rows with its own calculators.</summary>
	public class MonthViewAppointmentsLayoutStrategy : AppointmentsBaseLayoutStrategy {
		public MonthViewAppointmentsLayoutStrategy(SchedulerViewBase view) : base(view) {
		}
	}
	#endregion
}
