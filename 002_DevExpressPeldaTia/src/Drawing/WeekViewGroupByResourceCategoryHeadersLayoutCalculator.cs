/*
 * Lays out week-view headers grouped by resource category. Each visible category gets one
 * horizontal resource header that shows the category's selected resource. Vertical separators go
 * between adjacent categories. Header indexes are mapped back to resource indexes through the
 * header's resource rather than by position. Collapsed resources are counted so that their hidden
 * children can be accounted for.
 */
using DevExpress.Data.Helpers;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Buttons.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing
{
	internal class WeekViewGroupByResourceCategoryHeadersLayoutCalculator : WeekViewGroupByResourceHeadersLayoutCalculator
	{
		public WeekViewGroupByResourceCategoryHeadersLayoutCalculator(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter)
		{
		}
		/// <summary>
		/// Capped at one resource header per visible category, not one per resource.
		/// </summary>
		protected override int MaxResourceHeadersCount { get { return ViewInfo.VisibleResourceCategories.Count; } }
		protected internal override SchedulerHeaderCollection CreateHorizontalResourceHeaders(TimeInterval interval, bool isLastLevelHeader)
		{
			SchedulerHeaderCollection headers = new SchedulerHeaderCollection();
			SchedulerResourceHeaderOptions headerOptions = View.Control.OptionsView.ResourceHeaders;
			int categoriesCount = ViewInfo.VisibleResourceCategories.Count;
			for (int i = 0; i < categoriesCount; i++)
			{
				ResourceCategory currGroup = ViewInfo.VisibleResourceCategories[i];
				// The header is set up with the category's selected resource first, then the
				// helper adds the category data on top.
				SchedulerHeader header = new HorizontalResourceHeader(ViewInfo.GetHorizontalResourceHeaderAppearance(), headerOptions);
				InitializeResourceHeader(header, currGroup.SelectedResource, interval);
				CategoryHeadersLayoutCalculatorHelper.InitializeResourceHeaderWithCategory(header, currGroup, View);
				// Borders are set only under enhanced border calculation. For 3 categories, header
				// 0 has no left border, and header 2 has no right border. Headers 0 and 1 get a
				// right border only when the view has a vertical separator.
				if (ViewInfo.EnhancedBorderCalculation)
				{
					header.IsLastLevel = isLastLevelHeader;
					header.HasLeftBorder = i != 0;
					header.HasRightBorder = i != categoriesCount - 1 && ViewInfo.HasVerticalSeparator;
				}
				headers.Add(header);
			}
			return headers;
		}
		protected override SchedulerHeaderCollection CreateGroupSeparators()
		{
			// One separator sits between each pair of adjacent categories, so 4 categories give 3
			// separators.
			return CreateVerticalGroupSeparators(ViewInfo.VisibleResourceCategories.Count - 1);
		}
		protected internal override int CalcVisibleResourceIndexByResourceHeaderIndex(int headerIndex)
		{
			// The header's resource is resolved by the helper, so the result need not equal
			// headerIndex.
			return CategoryHeadersLayoutCalculatorHelper.GetResourceIndex(TopLevelHeaders[headerIndex].Resource, View);
		}
		protected override int GetCountOfInnerChildResourcesInCollapsedVisibleResources(int visibleResourceIndex)
		{
			// Sums AllChildResourcesCount over the collapsed resources among the first
			// visibleResourceIndex filtered resources. If indexes 0 to 2 are checked and only
			// resource 1 is collapsed with 4 children, the result is 4. visibleResourceIndex must
			// not exceed the filtered resource count, because resources are indexed directly.
			if (View.FilteredResources.Count == 0 || IgnoreCollapsedVisibleResources)
				return 0;
			int result = 0;
			for (int i = 0; i < visibleResourceIndex; i++)
			{
				Resource res = View.FilteredResources[i];
				IInternalResource resImpl = (IInternalResource)res;
				if (!resImpl.IsExpanded)
					result += resImpl.AllChildResourcesCount;
			}
			return result;
		}
	}
}
