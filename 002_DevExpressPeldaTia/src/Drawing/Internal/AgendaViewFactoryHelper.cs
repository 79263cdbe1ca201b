/*
 * Gives the view factory agenda-specific pieces. It supplies the agenda appointment layout
 * strategy and returns a fresh AgendaViewStrategy for grouping by date, by resource and by none,
 * so all three grouping modes lay out the same way.
 */
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewFactoryHelper : ViewFactoryHelper {
        public override AppointmentsBaseLayoutStrategy CreateAppointmentsLayoutStrategy(SchedulerViewBase view) {
            return new AgendaViewAppointmentLayoutStrategy(view);
        }

        public override ViewGroupTypeStrategy CreateGroupByDateStrategy() {
            return new AgendaViewStrategy();
        }

        public override ViewGroupTypeStrategy CreateGroupByNoneStrategy() {
            return new AgendaViewStrategy();
        }

        public override ViewGroupTypeStrategy CreateGroupByResourceStrategy() {
            return new AgendaViewStrategy();
        }
    }
}
