/*
 * Year view layout grouped by date, where each month row sits beside its resource header. Months
 * are created per visible resource using the first visible interval, and every month uses the
 * shared month headers.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Data.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByDateCellsLayoutCalculator : YearViewGroupCellsLayoutCalculator {
		public YearViewGroupByDateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected override DevExpress.PeldaTia.ResourceBaseCollection VisibleResources { get { return ViewInfo.VisibleResources; } }
		protected override SingleMonthViewInfo CreateMonth(Resource resource, SchedulerColorSchema colorSchema) {
			return new YearHorizontalMonthViewInfo(ViewInfo, resource, View.GetVisibleIntervals()[0], colorSchema);
		}
		protected override Rectangle CalcMonthBounds(Rectangle bounds, int monthNumber) {
			Rectangle anchorBounds = ViewInfo.ResourceHeaders[monthNumber].AnchorBounds;
			Rectangle monthBounds;
			// The row spans from the header's far edge to the outer bounds. In right-to-left
			// layout it runs from the bounds' left to the header's left, otherwise from the
			// header's right to the bounds' right, and it keeps the header's vertical extent.
			if (IsRightToLeft)
				monthBounds = Rectangle.FromLTRB(bounds.Left, anchorBounds.Top, anchorBounds.Left, anchorBounds.Bottom);
			else
				monthBounds = Rectangle.FromLTRB(anchorBounds.Right, anchorBounds.Top, bounds.Right, anchorBounds.Bottom);
			// Rows after the first go through a downward vertical adjustment, while the first row
			// keeps its header-aligned bounds.
			if (monthNumber > 0)
				monthBounds = AdjustWeekVerticallyDown(monthBounds.Left, monthBounds.Top, monthBounds.Right, monthBounds.Bottom);
			return monthBounds;
		}
		protected override SchedulerHeaderCollection GetHeadersByMonthNumber(int monthNumber) {
			return ViewInfo.MonthHeaders;
		}
	}
}
