/*
 * Builds headers for a week view grouped by date when resources are shown through categories. Each
 * visible resource category yields one vertical resource header, which carries the category's
 * selected resource. Header borders depend on the view info's EnhancedBorderCalculation flag, and
 * the first and last headers are adjusted after the loop. Group separators and resource-index
 * lookups follow the category list instead of the plain resource list.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewGroupByDateCategoryHeadersLayoutCalculator
	internal class WeekViewGroupByDateCategoryHeadersLayoutCalculator : WeekViewGroupByDateHeadersLayoutCalculator {
		public WeekViewGroupByDateCategoryHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		/// <summary>
		/// Returns one header per visible category, in category order; with no categories the
		/// collection comes back empty.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateVerticalResourceHeaders() {
			SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
			int count = ViewInfo.VisibleResourceCategories.Count;
			SchedulerResourceHeaderOptions options = View.Control.OptionsView.ResourceHeaders;
			// Every header shares one interval running from VisibleIntervals.Start to
			// VisibleIntervals.End.
			TimeInterval interval = new TimeInterval(ViewInfo.VisibleIntervals.Start, ViewInfo.VisibleIntervals.End);
			BaseHeaderAppearance appearance = ViewInfo.GetVerticalResourceHeaderAppearance();
			foreach (ResourceCategory category in ViewInfo.VisibleResourceCategories) {
				VerticalResourceHeader header = new VerticalResourceHeader(appearance, options);
				InitializeResourceHeader(header, category.SelectedResource, interval);
				CategoryHeadersLayoutCalculatorHelper.InitializeResourceHeaderWithCategory(header, category, View);
				header.HasBottomBorder = true;
				header.HasRightBorder = ViewInfo.HasVerticalSeparator;
				if (ViewInfo.EnhancedBorderCalculation)
					header.HasLeftBorder = true;
				resourceHeaders.Add(header);
			}
			// With enhanced borders the first header then loses its right border and the last
			// loses its left border. Otherwise the last header always draws a right border, even
			// with no vertical separator. With a single category both edits land on the same
			// header.
			if (count > 0) {
				if (ViewInfo.EnhancedBorderCalculation) {
					resourceHeaders[0].HasRightBorder = false;
					resourceHeaders[count - 1].HasLeftBorder = false;
				}
				else
					resourceHeaders[count - 1].HasRightBorder = true;
			}
			return resourceHeaders;
		}
		protected override SchedulerHeaderCollection CreateGroupSeparators() {
			// Places one separator between adjacent categories, so three categories give two
			// separators.
			return CreateHorizontalGroupSeparators(ViewInfo.VisibleResourceCategories.Count - 1);
		}
		protected internal override int CalcVisibleResourceIndexByResourceHeaderIndex(int headerIndex) {
			return CategoryHeadersLayoutCalculatorHelper.GetResourceIndex(SubLevelHeaders[headerIndex].Resource, View);
		}
		protected override int GetCountOfInnerChildResourcesInCollapsedVisibleResources(int visibleResourceIndex) {
			// Adds the full child count of each collapsed filtered resource that comes before
			// visibleResourceIndex; returns 0 when nothing is filtered or collapsed resources are
			// ignored.
			if ((View.FilteredResources.Count == 0) || IgnoreCollapsedVisibleResources)
				return 0;
			int result = 0;
			for (int i = 0; i < visibleResourceIndex; i++) {
				DevExpress.PeldaTia.Internal.IInternalResource resource = (DevExpress.PeldaTia.Internal.IInternalResource)View.FilteredResources[i];
				if (!resource.IsExpanded)
					result += resource.AllChildResourcesCount;
			}
			return result;
		}
	}
	#endregion
}
