/*
 * Lays out vertical resource headers for a timeline grouped by resource categories, with one
 * header per visible category instead of per resource. Each header is initialized from the
 * category's selected resource over the span of all visible intervals, then receives the
 * category's data. Border flags are then set per position. The separator count and the mapping
 * from header index to resource index also follow the categories.
 */
#region Using Directives
using DevExpress.Data;
using DevExpress.DalratraEditors;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupByResourceCategoryHeadersLayoutCalculator
	internal class TimelineViewGroupByResourceCategoryHeadersLayoutCalculator : TimelineViewGroupByDateHeadersLayoutCalculator {
		public TimelineViewGroupByResourceCategoryHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected override int MaxResourceHeadersCount { get { return ViewInfo.VisibleResourceCategories.Count; } }
		protected internal override SchedulerHeaderCollection CreateVerticalResourceHeaders() {
			SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
			SchedulerResourceHeaderOptions options = View.Control.OptionsView.ResourceHeaders;
			TimeInterval interval = new TimeInterval(ViewInfo.VisibleIntervals.Start, ViewInfo.VisibleIntervals.End);
			foreach(var category in ViewInfo.VisibleResourceCategories) {
				SchedulerHeader resHeader = new VerticalResourceHeader(ViewInfo.GetVerticalResourceHeaderAppearance(), options);
				InitializeResourceHeader(resHeader, category.SelectedResource, interval);
				resHeader.HasBottomBorder = true;
				resHeader.HasRightBorder = false;
				if (ViewInfo.EnhancedBorderCalculation) {
					resHeader.HasLeftBorder = true;
					resHeader.HasRightBorder = ViewInfo.HasVerticalSeparator;
				}
				CategoryHeadersLayoutCalculatorHelper.InitializeResourceHeaderWithCategory(resHeader, category, View);
				resourceHeaders.Add(resHeader);
			}
			// After the loop, the outer headers are adjusted. With enhanced borders, the first
			// header loses its right border and the last its left. Otherwise only the last header
			// gets a right border, because the loop cleared every right border.
			int count = ViewInfo.VisibleResourceCategories.Count;
			if (count > 0) {
				if (ViewInfo.EnhancedBorderCalculation) {
					resourceHeaders[0].HasRightBorder = false;
					resourceHeaders[count - 1].HasLeftBorder = false;
				}
				else {
					resourceHeaders[count - 1].HasRightBorder = true;
				}
			}
			return resourceHeaders;
		}
		protected internal override SchedulerHeaderCollection CreateHorizontalGroupSeparators(int count) {
			// The count argument is ignored, and separators go between adjacent categories: for
			// example, 4 categories give 3.
			return base.CreateHorizontalGroupSeparators(ViewInfo.VisibleResourceCategories.Count - 1);
		}
		protected internal override int CalcVisibleResourceIndexByResourceHeaderIndex(int headerIndex) {
			return CategoryHeadersLayoutCalculatorHelper.GetResourceIndex(ViewInfo.VisibleResourceCategories[headerIndex].SelectedResource, View);
		}
		/// <summary>
		/// Sums AllChildResourcesCount for collapsed resources among the filtered resources before
		/// visibleResourceIndex. For example, with index 2, resource 0 collapsed with 3 children
		/// and resource 1 expanded, the result is 3. Returns 0 when there are no filtered resources
		/// or collapsed resources are ignored.
		/// </summary>
		protected override int GetCountOfInnerChildResourcesInCollapsedVisibleResources(int visibleResourceIndex) {
			if (View.FilteredResources.Count == 0 || IgnoreCollapsedVisibleResources)
				return 0;
			int result = 0;
			for (int i = 0; i < visibleResourceIndex; i++) {
				IInternalResource resource = (IInternalResource)View.FilteredResources[i];
				if (!resource.IsExpanded)
					result += resource.AllChildResourcesCount;
			}
			return result;
		}
	}
	#endregion
}
