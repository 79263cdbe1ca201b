/*
 * Supplies the agenda view's layout calculators. AgendaViewFactoryHelper returns this strategy for
 * every grouping type. The cells and headers calculators receive the cache, view info and painter
 * unchanged, and navigation buttons get the agenda-specific calculator.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewStrategy : ViewGroupTypeStrategy {
        public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
            return new AgendaViewCellsLayoutCalculator(cache, viewInfo, painter);
        }
        public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter){
            return new AgendaViewHeadersLayoutCalculator(cache, viewInfo, painter);
        }
        /// <summary>
        /// Both viewInfo and alternate are ignored. Each call returns a new calculator whose
        /// overrides yield only empty collections.
        /// </summary>
        public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
            return new AgendaViewVisuallyContinuousCellsInfosCalculator();
        }
        public override NavigationButtonsLayoutCalculator CreateNavigationButtonsLayoutCalculator(PrevNextAppointmentIntervalPairCollection data, GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonPainter painter) {
            return new AgendaNavigationButtonsLayoutCalculator(data, cache, viewInfo, painter, false);
        }
    }
}
