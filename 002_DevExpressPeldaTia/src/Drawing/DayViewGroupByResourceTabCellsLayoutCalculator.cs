/*
 * Sets the left and right borders of a grouped day view's columns so that a right border appears
 * only between columns of different resources or resource categories. When enhanced border
 * calculation is off, or the collection is empty, the base rules apply instead.
 */
using DevExpress.Data.Filtering;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class DayViewGroupByResourceTabCellsLayoutCalculator : DayViewGroupByResourceCellsLayoutCalculator {
		public DayViewGroupByResourceTabCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal override void InitializeContainerBorders(SchedulerViewCellContainerCollection columns) {
			int count = columns.Count;
			if (!ViewInfo.EnhancedBorderCalculation || count == 0) {
				base.InitializeContainerBorders(columns);
				return;
			}
			for (int i = 0; i < count; i++) {
				SchedulerViewCellContainer currentColumn = columns[i];
				SchedulerViewCellContainer nextColumn = (i < (count - 1)) ? columns[i + 1] : null;
				ResetContainerBorders(currentColumn);
				// The first column's left border follows whether near time rulers are shown; every
				// later column gets one.
				currentColumn.HasLeftBorder = (i == 0) ? ViewInfo.HasNearTimeRulers : true;
				bool hasRightBorder = false;
				if (nextColumn != null) {
					// The category id is preferred over the resource id, so two adjacent columns
					// in the same category but for different resources compare equal and get no
					// border between them.
					object currentResourceIdValue = currentColumn.ResourceCategory?.Id ?? currentColumn.Resource?.Id;
					object nextResourceIdValue = nextColumn.ResourceCategory?.Id ?? nextColumn.Resource?.Id;
					hasRightBorder = !object.Equals(currentResourceIdValue, nextResourceIdValue);
				}
				currentColumn.HasRightBorder = hasRightBorder;
			}
			// Replaces the loop's false for the last column with the far time ruler flag; count is
			// at least 1 here, so the index is valid.
			columns[count - 1].HasRightBorder = ViewInfo.HasFarTimeRulers;
		}
	}
}
