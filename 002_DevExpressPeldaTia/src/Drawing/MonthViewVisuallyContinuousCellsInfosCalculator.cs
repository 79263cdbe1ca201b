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
}
