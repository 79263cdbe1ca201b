/*
 * Lays out month-view headers grouped by resource with category-style headers: resource headers on
 * top, each with its own date headers beneath. CalcLayout runs the base layout, then places each
 * resource's date headers under that resource's header. It then lays them out as week-day headers,
 * caches their skin element infos and appends them to ViewInfo.WeekDaysHeaders.
 * CreateSubLevelHeaders builds date headers resource by resource in top-level order, so the
 * sub-level list is grouped by resource.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByResourceCategoryHeadersLayoutCalculator
	class MonthViewGroupByResourceCategoryHeadersLayoutCalculator : WeekViewGroupByResourceCategoryHeadersLayoutCalculator {
		public MonthViewGroupByResourceCategoryHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		/// <summary>
		/// CalculateDateHeaders reads TopLevelHeaders bounds, so it must follow base.CalcLayout;
		/// skin caching then uses the week-day layout just computed.
		/// </summary>
		public override void CalcLayout(Rectangle bounds) {
			base.CalcLayout(bounds);
			CalculateDateHeaders();
			CalculateWeekDayHeadersLayout(SubLevelHeaders);
			int maxDateHeadersCount = MaxDateHeadersCount;
			// The delegate maps each sub-level header position to its resource index; the
			// top-level painter supplies the skin elements here.
			CacheHeadersSkinElementInfos(SubLevelHeaders, maxDateHeadersCount, new CalcHeaderResourceIndexDelegate(CalcWeekDayHeaderResourceHeaderIndex), TopLevelHeadersPainter);
			ViewInfo.WeekDaysHeaders.AddRange(SubLevelHeaders);
		}
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders() {
			TimeInterval interval = new TimeInterval(ViewInfo.VisibleIntervals.Start, ViewInfo.VisibleIntervals.End);
			return CreateHorizontalResourceHeaders(interval, false);
		}
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders() {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			int count = TopLevelHeaders.Count;
			for (int i = 0; i < count; i++) {
				SchedulerHeader topLevelHeader = TopLevelHeaders[i];
				// Each resource's date headers get a left container border, and a right one too
				// when the view shows a vertical separator.
				SchedulerContainerBorders borders = SchedulerContainerBorders.Left;
				if (ViewInfo.HasVerticalSeparator)
					borders |= SchedulerContainerBorders.Right;
				SchedulerHeaderCollection dateHeaders = CreateDateHeaders(topLevelHeader.Resource, topLevelHeader.ResourceCategory, borders, true);
				ApplyHeaderSeparators(dateHeaders);
				result.AddRange(dateHeaders);
			}
			// After all resources are added, SetLeftAndRightBorders is given None for the combined
			// collection.
			SetLeftAndRightBorders(result, SchedulerContainerBorders.None);
			return result;
		}
		/// <summary>
		/// Every date header collection built through this override has separators applied before
		/// it is returned.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateDateHeaders(Resource resource, ResourceCategory resourceCategory, SchedulerContainerBorders containerBorders, bool isLastLevel) {
			SchedulerHeaderCollection result = base.CreateDateHeaders(resource, resourceCategory, containerBorders, isLastLevel);
			ApplyHeaderSeparators(result);
			return result;
		}
		/// <summary>
		/// Looks up the resource of the sub-level header at headerIndex and returns that resource's
		/// index in View.
		/// </summary>
		int CalcWeekDayHeaderResourceHeaderIndex(int headerIndex) {
			return CategoryHeadersLayoutCalculatorHelper.GetResourceIndex(SubLevelHeaders[headerIndex].Resource, View);
		}
		void CalculateDateHeaders() {
			SchedulerHeaderCollection dateHeaders = SubLevelHeaders;
			SchedulerHeaderCollection resourceHeaders = TopLevelHeaders;
			int tabAreaInterval = Painter.VerticalOverlap;
			for (int i = 0; i < resourceHeaders.Count; i++) {
				Rectangle bounds = resourceHeaders[i].Bounds;
				// The top edge moves up from the resource header's bottom by the painter's
				// VerticalOverlap, keeping the height. Bounds at Y 0, height 30 with overlap 4
				// become Y 26, height 30, so the date headers overlap the resource header by 4.
				bounds.Y = bounds.Bottom - tabAreaInterval;
				SchedulerHeaderCollection headersForThisParent = new SchedulerHeaderCollection();
				// Selects only the date headers whose Resource equals this resource header's;
				// AddRange runs the query at once, inside this iteration.
				headersForThisParent.AddRange(dateHeaders.Where(rh => rh.Resource == resourceHeaders[i].Resource));
				CalculateInitialHeadersBounds(headersForThisParent, bounds);
				// The flags say whether a resource sits to the left (false for the first) and to
				// the right (false for the last).
				CalculateInitialHeadersAnchorBounds(headersForThisParent, i > 0, i < resourceHeaders.Count - 1);
			}
		}
	}
	#endregion
}
