using System.Collections.Generic;
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByNoneVisuallyContinuousCellsInfosCalculator
	/// <summary>A week row of the month view looks continuous from its first day to its last; every row belongs to the one (empty) resource.</summary>
	public class MonthViewGroupByNoneVisuallyContinuousCellsInfosCalculator : VisuallyContinuousCellsInfosCalculator {
		protected internal override VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
			return new WeekVisuallyContinuousCellsCalculatorHelper((ISupportWeekCells)viewInfo).CreateHorizontalWeekContinuousCells(container);
		}
		protected internal override SchedulerViewCellContainerCollection FilterCellContainers(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex) {
			SchedulerViewCellContainerCollection result = new SchedulerViewCellContainerCollection();
			result.AddRange(sourceCellContainers);
			return result;
		}
		protected internal override ResourceVisuallyContinuousCellsInfosCollection PrepareResult(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource) {
			ResourceVisuallyContinuousCellsInfosCollection result = new ResourceVisuallyContinuousCellsInfosCollection();
			result.Add(new VisuallyContinuousCellsInfoCollection());
			return result;
		}
	}
	#endregion
	#region MonthViewGroupByNoneCompressWeekendVisuallyContinuousCellsInfosCalculator
	/// <summary>As the plain one, where Saturday and Sunday share a cell.</summary>
	public class MonthViewGroupByNoneCompressWeekendVisuallyContinuousCellsInfosCalculator : MonthViewGroupByNoneVisuallyContinuousCellsInfosCalculator {
		protected internal override VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
			return new WeekVisuallyContinuousCellsCalculatorHelper((ISupportWeekCells)viewInfo).CreateHorizontalWeekCompressWeekendContinuousCells(container);
		}
	}
	#endregion
	#region MonthViewGroupByResourceVisuallyContinuousCellsInfosCalculator
	/// <summary>
	/// Grouped by resource: the weeks are made resource by resource (or category by category),
	/// so the rows of the resource at an index are the index-th equal block of the containers;
	/// the result holds a collection per category shown, or per resource.
	/// </summary>
	public class MonthViewGroupByResourceVisuallyContinuousCellsInfosCalculator : MonthViewGroupByNoneVisuallyContinuousCellsInfosCalculator {
		protected internal override SchedulerViewCellContainerCollection FilterCellContainers(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex) {
			SchedulerViewCellContainerCollection result = new SchedulerViewCellContainerCollection();
			int weekCount = sourceCellContainers.Count / System.Math.Max(1, resourceCount);
			for (int i = resourceIndex * weekCount; i < (resourceIndex + 1) * weekCount && i < sourceCellContainers.Count; i++)
				result.Add(sourceCellContainers[i]);
			return result;
		}
		protected internal override ResourceVisuallyContinuousCellsInfosCollection PrepareResult(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource) {
			ResourceVisuallyContinuousCellsInfosCollection result = new ResourceVisuallyContinuousCellsInfosCollection();
			int count = groups != null && groups.Count > 0 ? groups.Count : (showOnlySelectedResource ? System.Math.Min(1, resources.Count) : resources.Count);
			for (int i = 0; i < count; i++)
				result.Add(new VisuallyContinuousCellsInfoCollection());
			return result;
		}
	}
	#endregion
	#region MonthViewGroupByResourceCompressWeekendVisuallyContinuousCellsInfosCalculator
	/// <summary>As the plain one, where Saturday and Sunday share a cell.</summary>
	public class MonthViewGroupByResourceCompressWeekendVisuallyContinuousCellsInfosCalculator : MonthViewGroupByResourceVisuallyContinuousCellsInfosCalculator {
		protected internal override VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
			return new WeekVisuallyContinuousCellsCalculatorHelper((ISupportWeekCells)viewInfo).CreateHorizontalWeekCompressWeekendContinuousCells(container);
		}
	}
	#endregion
	#region MonthViewGroupByDateVisuallyContinuousCellsInfosCalculator
	/// <summary>Grouped by date the weeks are made resource by resource too, each resource's beside its header.</summary>
	public class MonthViewGroupByDateVisuallyContinuousCellsInfosCalculator : MonthViewGroupByResourceVisuallyContinuousCellsInfosCalculator {
	}
	#endregion
	#region MonthViewGroupByDateCompressWeekendVisuallyContinuousCellsInfosCalculator
	/// <summary>As the plain one, where Saturday and Sunday share a cell.</summary>
	public class MonthViewGroupByDateCompressWeekendVisuallyContinuousCellsInfosCalculator : MonthViewGroupByDateVisuallyContinuousCellsInfosCalculator {
		protected internal override VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
			return new WeekVisuallyContinuousCellsCalculatorHelper((ISupportWeekCells)viewInfo).CreateHorizontalWeekCompressWeekendContinuousCells(container);
		}
	}
	#endregion
}
