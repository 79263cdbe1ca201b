/*
 * Supplies the year view's strategy objects. All three grouping factories return a new
 * YearViewGroupByNoneStrategy, so grouping by date or by resource is laid out the same as no
 * grouping. Appointment layout uses a YearViewAppointmentsLayoutStrategy bound to the given view.
 */
using DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Drawing {
	public class YearViewFactoryHelper : ViewFactoryHelper {
		public YearViewFactoryHelper()
			: base() {
		}
		public override ViewGroupTypeStrategy CreateGroupByNoneStrategy() {
			return new YearViewGroupByNoneStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByDateStrategy() {
			return new YearViewGroupByNoneStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByResourceStrategy() {
			return new YearViewGroupByNoneStrategy();
		}
		public override AppointmentsBaseLayoutStrategy CreateAppointmentsLayoutStrategy(SchedulerViewBase view) {
			return new YearViewAppointmentsLayoutStrategy(view);
		}
	}
}
