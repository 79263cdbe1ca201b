/*
 * Supplies the month view's parts: each grouping gets its own month-view strategy, a new one on
 * every call. Appointments are placed by a month-view layout strategy bound to the view that is
 * passed in.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewFactoryHelper
	/// <summary>The month view's strategy for each grouping and the strategy that places its appointments.</summary>
	public class MonthViewFactoryHelper : ViewFactoryHelper {
		public override ViewGroupTypeStrategy CreateGroupByNoneStrategy() {
			return new MonthViewGroupByNoneStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByDateStrategy() {
			return new MonthViewGroupByDateStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByResourceStrategy() {
			return new MonthViewGroupByResourceStrategy();
		}
		public override AppointmentsBaseLayoutStrategy CreateAppointmentsLayoutStrategy(SchedulerViewBase view) {
			return new MonthViewAppointmentsLayoutStrategy(view);
		}
	}
	#endregion
}
