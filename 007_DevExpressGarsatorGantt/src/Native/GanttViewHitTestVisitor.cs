/*
 * Records what the Gantt-specific hit test found on the shared GanttViewHitInfo. Tasks,
 * timescales, task content and baselines are stored as a hit-test kind. Connectors, strip lines
 * and resources are stored as the element itself.
 */
using System.Windows.Controls;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt.Native {
    public sealed class GanttViewHitTestVisitor : TreeListViewHitTestVisitorBase {
        /// <summary>
        /// Casts the base hitInfo, so the constructor must receive a GanttViewHitInfo; any other
        /// kind fails with InvalidCastException at the first visit.
        /// </summary>
        GanttViewHitInfo GanttHitInfo { get { return (GanttViewHitInfo)hitInfo; } }
        internal GanttViewHitTestVisitor(GridViewHitInfoBase hitInfo) : base(hitInfo) {
        }
        /// <summary>
        /// Delegates to the base StopHitTesting.
        /// </summary>
        internal override void StopHitTestingCore() {
            base.StopHitTesting();
        }
        public void VisitTask(GanttItemControlBase itemControl) {
            GanttHitInfo.SetGanttHitTest(GanttViewHitTest.Task);
        }
        public void VisitConnector(GanttConnector connectorControl) {
            GanttHitInfo.SetConnector(connectorControl);
        }
        public void VisitTimescale(TimescaleControl timescaleControl) {
            GanttHitInfo.SetGanttHitTest(GanttViewHitTest.Timescale);
        }
        public void VisitTaskContent(ContentPresenter timescaleControl) {
            GanttHitInfo.SetGanttHitTest(GanttViewHitTest.TaskContent);
        }
        public void VisitBaseline(IBaselineControl itemControl) {
            GanttHitInfo.SetGanttHitTest(GanttViewHitTest.Baseline);
        }
        public void VisitStripLine(StripLineControl stripLine) {
            GanttHitInfo.SetStripLine(stripLine);
        }
        public void VisitResource(GanttResourceControl resourceControl) {
            GanttHitInfo.SetResource(resourceControl);
        }
    }
}
