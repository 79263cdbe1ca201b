/*
 * Continuous-cells calculator that yields nothing for the agenda view. Each override ignores its
 * arguments and returns a new empty collection, so no container, resource or resource group
 * receives continuous-cell information.
 */
using System.Collections.Generic;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewVisuallyContinuousCellsInfosCalculator : VisuallyContinuousCellsInfosCalculator {
        protected internal override VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
            return new VisuallyContinuousCellsInfoCollection();
        }
        /// <summary>
        /// An empty result for any resourceCount or resourceIndex leaves later steps with no
        /// containers to process.
        /// </summary>
        protected internal override SchedulerViewCellContainerCollection FilterCellContainers(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex) {
            return new SchedulerViewCellContainerCollection(); 
        }
        protected internal override ResourceVisuallyContinuousCellsInfosCollection PrepareResult(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource) {
            return new ResourceVisuallyContinuousCellsInfosCollection();
        }
    }
}
