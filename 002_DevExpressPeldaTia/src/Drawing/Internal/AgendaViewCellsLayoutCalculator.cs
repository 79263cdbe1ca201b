/*
 * Lays out the agenda view's cells as a single container. CalculatePreliminaryLayout replaces the
 * preliminary containers with one AgendaViewCellContainer. That container spans the visible
 * interval and is colored from the empty resource's scheme at index 0. CalcLayout must run after
 * it: it hands the whole bounds to that container and copies the preliminary containers into the
 * view info.
 */
using System.Collections.Generic;
using System.Drawing;

using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    #region AgendaViewCellsLayoutCalculator
    public class AgendaViewCellsLayoutCalculator : SchedulerViewCellsLayoutCalculator {
        public AgendaViewCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
            : base(cache, viewInfo, painter) {
        }

        /// <summary>
        /// The as-cast yields null for a non-agenda view info, and CalculatePreliminaryLayout would
        /// then throw.
        /// </summary>
        public AgendaViewInfo AgendaViewInfo {
            get { return ViewInfo as AgendaViewInfo; }
        }

        public override void CalcLayout(Rectangle bounds) {
            SchedulerViewCellContainerCollection preliminaryCellContainers = ViewInfo.PreliminaryLayoutResult.CellContainers;
            // Only index 0 gets bounds, so this depends on CalculatePreliminaryLayout having
            // created that container first.
            preliminaryCellContainers[0].Bounds = bounds;
            ViewInfo.CellContainers.AddRange(preliminaryCellContainers);
        }

        protected internal override void CalculatePreliminaryLayout() {
            AgendaViewPreliminaryLayoutResult result = AgendaViewInfo.PreliminaryLayoutResult;
            SchedulerViewCellContainerCollection preliminaryCellContainers = CreatePreliminaryCellContainer();
            // Clearing first keeps repeated calls from accumulating containers.
            result.CellContainers.Clear();
            result.CellContainers.AddRange(preliminaryCellContainers);
        }

        SchedulerViewCellContainerCollection CreatePreliminaryCellContainer() {
            SchedulerViewCellContainerCollection result = new SchedulerViewCellContainerCollection();
            result.Add(new AgendaViewCellContainer(GetColorSchema(ResourceEmpty.Resource, 0), ViewInfo.VisibleIntervals.Interval));
            return result;
        }
    }
    #endregion
}
