/*
 * Year view grouped by resource, where each month is laid out under its resource header and uses
 * that resource's own week-day headers. Both the bounds and the headers are looked up by
 * monthNumber in the resource headers, so monthNumber must be a valid index into them.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Data.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Services.Implementation;
namespace DevExpress.PeldaTia.Drawing {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByResourceCellsLayoutCalculator : YearViewGroupCellsLayoutCalculator {
		public YearViewGroupByResourceCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		#region Properties
		protected override DevExpress.PeldaTia.ResourceBaseCollection VisibleResources { get { return ViewInfo.VisibleResources; } }
		#endregion
		protected override SingleMonthViewInfo CreateMonth(Resource resource, SchedulerColorSchema colorSchema) {
			return CreateHorizontalResourceMonth(resource, View.GetVisibleIntervals()[0], colorSchema);
		}
		protected override Rectangle CalcMonthBounds(Rectangle bounds, int monthNumber) {
			SchedulerHeader header = ViewInfo.ResourceHeaders[monthNumber];
			Rectangle headerBounds = header.Bounds;
			// The month spans the header's width from the header's bottom down to the bottom of
			// the available bounds, then goes through an upward vertical adjustment.
			return AdjustWeekVerticallyUp(headerBounds.Left, headerBounds.Bottom, headerBounds.Right, bounds.Bottom);
		}
		protected override SchedulerHeaderCollection GetHeadersByMonthNumber(int monthNumber) {
			SchedulerHeader header = ViewInfo.ResourceHeaders[monthNumber];
			// The headers returned depend on the resource of the header at monthNumber.
			return ViewInfo.GetResourceWeekDaysHeaders(header.Resource);
		}
	}
}
