/*
 * Specialises the timeline continuous-cell calculation for grouping by resource. It routes
 * container filtering and result preparation to the base class's group-by-resource variants and
 * leaves everything else to the base.
 */
using DevExpress.PeldaTia;
using System.Collections.Generic;
#region DevExpress.PeldaTia.Desktop.Drawing
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupByResourceVisuallyContinuousCellsInfosCalculator
	public class TimelineViewGroupByResourceVisuallyContinuousCellsInfosCalculator : TimelineViewVisuallyContinuousCellsInfosCalculator {
		/// <summary>
		/// Picks the containers belonging to the resource at resourceIndex under the
		/// group-by-resource layout.
		/// </summary>
		protected internal override SchedulerViewCellContainerCollection FilterCellContainers(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex) {
			return FilterCellContainersGroupByResource(sourceCellContainers, resourceCount, resourceIndex);
		}
		protected internal override ResourceVisuallyContinuousCellsInfosCollection PrepareResult(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource) {
			return PrepareResultGroupByResource(resources, groups, showOnlySelectedResource);
		}
	}
	#endregion    
}
#endregion
