/*
 * Year view tab-area layout calculator that adds nothing to the resource-grouped calculator it
 * derives from.
 */
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	internal class YearViewGroupByResourceTabAreaCellsLayoutCalculator : YearViewGroupByResourceCellsLayoutCalculator {
		public YearViewGroupByResourceTabAreaCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
	}
}
