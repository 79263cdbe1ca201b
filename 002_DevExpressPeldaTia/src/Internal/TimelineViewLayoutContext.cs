/*
 * A timeline layout context whose interval objects come straight from the preliminary layout
 * containers. One step covers the whole view interval.
 */
using System.Collections.Generic;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Internal {
    #region TimelineViewLayoutContext
    public class TimelineViewLayoutContext : IntervalLayoutContextBase {
        TimelineView timelineView;
        public TimelineViewLayoutContext(TimelineView view)
            : base(view) {
            this.timelineView = view;
        }
        /// <summary>
        /// Lazily yields every container's objects in order, so each enumeration reads the current
        /// layout result again.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
            foreach (SchedulerViewCellContainer container in ViewInfo.PreliminaryLayoutResult.CellContainers) {
                foreach (IntervalObject obj in container.IntervalResources) {
                    yield return obj;
                }
            }
        }
        /// <summary>
        /// The step is a clone of the whole view interval, unlike the seven-day step of the week
        /// view.
        /// </summary>
        protected override TimeInterval CalculateStepInterval(TimeInterval viewInterval) {
            return viewInterval.Clone(false);
        }
    }
    #endregion
}
