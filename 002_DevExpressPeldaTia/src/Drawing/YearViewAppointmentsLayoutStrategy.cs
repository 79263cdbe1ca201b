/*
 * Year view appointment layout that reuses the month view strategy unchanged.
 */
namespace DevExpress.PeldaTia.Drawing {
	public class YearViewAppointmentsLayoutStrategy : MonthViewAppointmentsLayoutStrategy {
		public YearViewAppointmentsLayoutStrategy(SchedulerViewBase view) : base(view) { }
	}
}
