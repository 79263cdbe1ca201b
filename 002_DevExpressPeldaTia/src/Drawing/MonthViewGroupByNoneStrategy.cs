/*
 * Supplies the month-view layout calculators used when appointments are not grouped. The headers
 * and cells calculators are fixed and do not depend on category or resource checks. Only the
 * continuity calculator varies: its compress-weekend variant is picked when the month view info
 * reports compressed weekends.
 */
#region Using Directives

using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using System.ComponentModel;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByNoneStrategy
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MonthViewGroupByNoneStrategy : ViewGroupTypeStrategy {
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			return new MonthViewGroupByNoneHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			return new MonthViewGroupByNoneCellsLayoutCalculator(cache, viewInfo,painter);
		}
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			// The cast requires a MonthViewInfo; any other view info throws InvalidCastException.
			MonthViewInfo actualViewInfo = (MonthViewInfo)viewInfo;
			if (actualViewInfo.CompressWeekend)
				return new MonthViewGroupByNoneCompressWeekendVisuallyContinuousCellsInfosCalculator();
			return new MonthViewGroupByNoneVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
}
