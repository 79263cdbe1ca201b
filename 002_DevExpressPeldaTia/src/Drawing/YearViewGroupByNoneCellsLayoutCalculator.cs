/*
 * Year view layout with no grouping. Months are created per visible resource and all share color
 * index 0. Each month takes one piece of the bounds split by the preliminary container count, and
 * every month uses the week-day headers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByNoneCellsLayoutCalculator : YearViewGroupCellsLayoutCalculator {
		public YearViewGroupByNoneCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		#region Properties
		protected override DevExpress.PeldaTia.ResourceBaseCollection VisibleResources { get { return ViewInfo.VisibleResources; } }
		#endregion
		protected internal override int CalculateResourceColorIndex(int visibleIndex) {
			// Every resource maps to color index 0, whatever its visible index.
			return 0;
		}
		protected override SingleMonthViewInfo CreateMonth(Resource resource, SchedulerColorSchema colorSchema) {
			return CreateHorizontalResourceMonth(resource, View.GetVisibleIntervals()[0], colorSchema);
		}
		protected override Rectangle CalcMonthBounds(Rectangle bounds, int monthNumber) {
			// Splits the bounds into as many pieces as there are preliminary cell containers and
			// picks the one at monthNumber, so monthNumber must be below that count.
			Rectangle[] monthAnchorBounds = RectUtils.SplitVertically(bounds, ViewInfo.PreliminaryLayoutResult.CellContainers.Count);
			return monthAnchorBounds[monthNumber];
		}
		protected override SchedulerHeaderCollection GetHeadersByMonthNumber(int monthNumber) {
			return ViewInfo.WeekDaysHeaders;
		}
	}
}
