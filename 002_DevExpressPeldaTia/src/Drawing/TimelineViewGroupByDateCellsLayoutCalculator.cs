/*
 * Builds the timelines for a timeline view grouped by date and computes their bounds. One timeline
 * is made per visible resource category when any exist, otherwise one per visible resource. An
 * existing container found for the resource and the visible interval is reused and rebound to the
 * current view info; otherwise a new timeline is created. A color schema is chosen by resource
 * index. Each timeline's bounds run horizontally from its resource header anchor to the edge of
 * the given bounds and take their rows from that anchor.
 */
#region Using directives

using System.Collections.Generic;
using DevExpress.Utils;
using System.Drawing;
using DevExpress.PeldaTia;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing.Internal;

#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupByDateCellsLayoutCalculator
	public class TimelineViewGroupByDateCellsLayoutCalculator : TimelineViewGroupCellsLayoutCalculator {
		public TimelineViewGroupByDateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) : base(cache, viewInfo, painter) { }
		#region Methods
		protected internal override Rectangle CalculateTimelineBounds(Rectangle bounds, int index) {
			// Empty bounds are returned unchanged, so no anchor lookup is done.
			if (bounds == Rectangle.Empty)
				return bounds;
			Rectangle anchorRect = ViewInfo.ResourceHeaders[index].AnchorBounds;
			// In left-to-right mode the timeline spans from the anchor's right edge to
			// bounds.Right; for example, an anchor at 0..100 and bounds at 0..800 give 100..800.
			// In right-to-left mode it spans from bounds.Left to the anchor's left edge.
			int left = Painter.IsRightToLeft ? bounds.Left : anchorRect.Right;
			int right = Painter.IsRightToLeft ? anchorRect.Left : bounds.Right;
			Rectangle result = AdjustWeekVerticallyDown(left, anchorRect.Top, right, anchorRect.Bottom);
			// The first timeline uses the anchor rows as they are; all others use the result of
			// AdjustWeekVerticallyDown.
			if (index == 0)
				result = Rectangle.FromLTRB(left, anchorRect.Top, right, anchorRect.Bottom);
			return result;
		}
		protected internal override void CreateTimelines() {
			// Categories take priority; when there is at least one, resources are not iterated
			// individually.
			if (ViewInfo.VisibleResourceCategories != null && ViewInfo.VisibleResourceCategories.Count > 0) {
				CreateTimelines(ViewInfo.VisibleResourceCategories);
				return;
			}
			ResourceBaseCollection resources = ViewInfo.VisibleResources;
			int count = resources.Count;
			// Shifts color indexes past the children of collapsed resources; for example, if
			// resource 0 is collapsed with 3 children, resource 1 uses color index 1 + 3 = 4.
			int expandedOffset = 0;
			for (int i = 0; i < count; i++) {
				Resource resource = resources[i];
				Timeline timeline = (Timeline)GetCellContainerByResourceAndInterval(resource, null, View.InnerVisibleIntervals.Interval);
				if (timeline == null) {
					timeline = CreateTimeline(resource, View.InnerVisibleIntervals.Interval, GetColorSchema(resource, i + expandedOffset));
				} else
					timeline.SetViewInfo(ViewInfo);
				IInternalResource internalResource = (IInternalResource)resource;
				if (!internalResource.IsExpanded)
					expandedOffset += internalResource.AllChildResourcesCount;
				Timelines.Add(timeline);
			}
		}
		void CreateTimelines(List<ResourceCategory> resourceCategories) {
			foreach (ResourceCategory category in resourceCategories) {
				// The category's selected resource is used for the lookup and the color, while a
				// new timeline is built from the category itself.
				Resource resource = category.SelectedResource;
				Timeline timeline = (Timeline)GetCellContainerByResourceAndInterval(resource, null, View.InnerVisibleIntervals.Interval);
				if (timeline == null)
					timeline = CreateTimeline(category, View.InnerVisibleIntervals.Interval, GetColorSchema(resource, CategoryHeadersLayoutCalculatorHelper.GetResourceIndex(resource, View)));
				else
					timeline.SetViewInfo(ViewInfo);
				Timelines.Add(timeline);
			}
		}
		#endregion
	}
	#endregion
}
