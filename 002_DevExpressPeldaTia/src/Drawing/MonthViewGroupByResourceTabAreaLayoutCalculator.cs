/*
 * Lays out month-view headers grouped by resource in tab-area style: resource headers on top, each
 * with its own date headers beneath. CalcLayout runs the base layout, then positions each
 * resource's date headers under its resource header. It then applies the week-day header layout
 * and caches skin element infos with the sub-level painter. The result is appended to
 * ViewInfo.WeekDaysHeaders. The sub-level list is built resource by resource in top-level order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByResourceTabAreaLayoutCalculator
	class MonthViewGroupByResourceTabAreaLayoutCalculator : WeekViewGroupByResourceTabAreasLayoutCalculator {
		public MonthViewGroupByResourceTabAreaLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter, SchedulerHeaderPainter tabAreaPainter)
			: base(cache, viewInfo, painter, tabAreaPainter) {
		}
		/// <summary>
		/// CalculateDateHeaders needs the TopLevelHeaders bounds set by the base layout, and skin
		/// caching needs the week-day layout, so the order is fixed.
		/// </summary>
		public override void CalcLayout(Rectangle bounds) {
			base.CalcLayout(bounds);
			CalculateDateHeaders();
			CalculateWeekDayHeadersLayout(SubLevelHeaders);
			int maxDateHeadersCount = MaxDateHeadersCount;
			// Skins come from SubLevelHeadersPainter; the delegate gives the resource index for
			// each sub-level header.
			CacheHeadersSkinElementInfos(SubLevelHeaders, maxDateHeadersCount, new CalcHeaderResourceIndexDelegate(CalcWeekDayHeaderResourceHeaderIndex), SubLevelHeadersPainter);
			ViewInfo.WeekDaysHeaders.AddRange(SubLevelHeaders);
		}
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders() {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			int count = TopLevelHeaders.Count;
			for (int i = 0; i < count; i++) {
				SchedulerHeader topLevelHeader = TopLevelHeaders[i];
				// The first resource's date headers get no left border and later ones do; all of
				// them get a right border.
				SchedulerContainerBorders borders = (i == 0) ? SchedulerContainerBorders.None : SchedulerContainerBorders.Left;
				borders |= SchedulerContainerBorders.Right;
				SchedulerHeaderCollection dateHeaders = CreateDateHeaders(topLevelHeader.Resource, topLevelHeader.ResourceCategory, borders, true);
				ApplyHeaderSeparators(dateHeaders);
				result.AddRange(dateHeaders);
			}
			// SetLeftAndRightBorders is then given None for the combined collection.
			SetLeftAndRightBorders(result, SchedulerContainerBorders.None);
			return result;
		}
		/// <summary>
		/// Every date header collection built through this override has separators applied.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateDateHeaders(Resource resource, ResourceCategory resourceCategory, SchedulerContainerBorders containerBorders, bool isLastLevel) {
			SchedulerHeaderCollection result = base.CreateDateHeaders(resource, resourceCategory, containerBorders, isLastLevel);
			ApplyHeaderSeparators(result);
			return result;
		}
		/// <summary>
		/// Returns the index in View of the resource owning the sub-level header at
		/// weekDayHeaderIndex.
		/// </summary>
		int CalcWeekDayHeaderResourceHeaderIndex(int weekDayHeaderIndex) {
			return CategoryHeadersLayoutCalculatorHelper.GetResourceIndex(SubLevelHeaders[weekDayHeaderIndex].Resource, View);
		}
		void CalculateDateHeaders() {
			SchedulerHeaderCollection DateHeaders = SubLevelHeaders;
			SchedulerHeaderCollection resourceHeaders = TopLevelHeaders;
			int tabAreaInterval = Painter.VerticalOverlap;
			for (int i = 0; i < resourceHeaders.Count; i++) {
				Rectangle bounds = resourceHeaders[i].Bounds;
				// Raises the top edge by VerticalOverlap from the resource header's bottom,
				// keeping the height; Y 0, height 24, overlap 3 gives Y 21.
				bounds.Y = bounds.Bottom - tabAreaInterval;
				SchedulerHeaderCollection headersForThisParent = new SchedulerHeaderCollection();
				// Only date headers with this resource header's Resource are laid out in this
				// pass.
				headersForThisParent.AddRange(DateHeaders.Where(rh => rh.Resource == resourceHeaders[i].Resource));
				CalculateInitialHeadersBounds(headersForThisParent, bounds);
				// Tells the anchor calculation whether neighbours exist; the first has none to the
				// left and the last none to the right.
				CalculateInitialHeadersAnchorBounds(headersForThisParent, i > 0, i < resourceHeaders.Count - 1);
			}
		}
	}
	#endregion 
}
