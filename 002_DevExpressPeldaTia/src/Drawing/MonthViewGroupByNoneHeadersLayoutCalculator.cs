/*
 * Lays out month-view date headers with no grouping, building them through the week-view base and
 * then publishing the top-level headers as the view's weekday headers.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByNoneHeadersLayoutCalculator
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public class MonthViewGroupByNoneHeadersLayoutCalculator : WeekViewGroupByNoneHeadersLayoutCalculator {
		public MonthViewGroupByNoneHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		#region Methods
		public override void CalcLayout(Rectangle bounds) {
			CalculateDateHeadersBounds(bounds, false);
			// AddRange appends, so these headers join WeekDaysHeaders only after their bounds were
			// computed by the call above.
			ViewInfo.WeekDaysHeaders.AddRange(TopLevelHeaders);
		}
		protected internal override SchedulerHeaderCollection CreateDateHeaders(Resource resource, ResourceCategory resourceCategory,
			SchedulerContainerBorders containerBorders, bool isLastLevel) {
			// The base headers then get left and right borders from containerBorders, and
			// separators are applied afterwards, before returning.
			SchedulerHeaderCollection result = base.CreateDateHeaders(resource, resourceCategory, containerBorders, isLastLevel);
			SetLeftAndRightBorders(result, containerBorders);
			ApplyHeaderSeparators(result);
			return result;
		}
		#endregion
	}
	#endregion
}
