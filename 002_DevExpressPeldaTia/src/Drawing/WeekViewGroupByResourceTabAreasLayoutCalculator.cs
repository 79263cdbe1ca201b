/*
 * Lays out week-view headers where each visible resource category becomes a tab area. The tab area
 * holds one tab per resource in the category and flags the category's selected resource.
 * CalculatePreliminaryLayout stores top-flagged header-area separators and one corner tab area in
 * the preliminary result. CalcLayout then positions the tab areas across the full bounds and
 * finalizes the group separators. It caches skin info per tab, places the header-area separators
 * beside each tab area, and puts the corners right of the bounds. All results are appended to
 * ViewInfo collections, so ClearViewInfoHeadersLayout has to empty them before the next pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia.Buttons.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing
{
	internal class WeekViewGroupByResourceTabAreasLayoutCalculator : WeekViewGroupHeadersLayoutCalculator
	{
		public WeekViewGroupByResourceTabAreasLayoutCalculator(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter, SchedulerHeaderPainter tabAreaPainter)
			: base(cache, viewInfo, painter)
		{
			// Paints the top-level tab areas. It must also implement ITabPainterContainer, because
			// TabPainter casts it to get the painter for individual tabs.
			this.TabAreaPainter = tabAreaPainter;
		}
		protected override bool IsHorizontalSeparators { get { return false; } }
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.ResourceHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.DateHeaders; } }
		protected override int MaxResourceHeadersCount { get { return ViewInfo.VisibleResourceCategories.Count; } }
		/// <summary>
		/// Allows one run of week days per category, so 7 days and 3 categories give 21.
		/// </summary>
		protected override int MaxDateHeadersCount { get { return CalcWeekDays().Length * MaxResourceHeadersCount; } }
		protected override SchedulerHeaderPainter TopLevelHeadersPainter { get { return TabAreaPainter; } }
		/// <summary>
		/// Requires ViewInfo.Painter to be a WeekViewPainter, since the cast would fail otherwise.
		/// </summary>
		protected override SchedulerHeaderPainter GroupSeparatorPainter { get { return ((WeekViewPainter)ViewInfo.Painter).TabAreaSeparatorPainter; } }
		SchedulerHeaderPainter TabAreaPainter { get; set; }
		SchedulerHeaderPainter TabPainter { get { return ((ITabPainterContainer)TabAreaPainter).TabPainter; } }
		/// <summary>
		/// For each separator i, the height of tab area i is cut from the top of the separator, so
		/// the separator starts below the tab area. Separators are one fewer than tab areas, so
		/// headers[i] exists for every separator.
		/// </summary>
		void CalculateInitialDownGroupSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators)
		{
			SchedulerCoordConverter coordConverter = CoordConverter;
			int overlap = Painter.HorizontalOverlap;
			int count = groupSeparators.Count;
			for (int i = 0; i < count; i++)
			{
				SchedulerHeader header = headers[i];
				SchedulerHeader groupSeparator = groupSeparators[i];
				groupSeparator.Bounds = RectUtils.CutFromTop(groupSeparator.Bounds, header.Bounds.Height);
			}
		}
		public override void CalcLayout(Rectangle bounds)
		{
			SchedulerHeaderCollection groupSeparators = ViewInfo.PreliminaryLayoutResult.GroupSeparators;
			// Tab areas get the full height of the bounds.
			CalculateResourceHeadersBounds(bounds, bounds.Height, false, new int[] { }, TopLevelHeadersPainter);
			SchedulerHeaderPreliminaryLayoutResultCollection groupSeparatorsData = CalculateHeadersPreliminaryLayout(groupSeparators, GroupSeparatorPainter);
			// Group separator bounds are finalized here, so the trimming further down works on
			// final bounds.
			CalcFinalLayout(groupSeparators, groupSeparatorsData);
			CacheResourceHeadersSkinElementInfos(TopLevelHeaders, TopLevelHeadersPainter);
			ViewInfo.ResourceHeaders.AddRange(TopLevelHeaders);
			ViewInfo.GroupSeparators.AddRange(groupSeparators);
			WeekViewPreliminaryLayoutResult data = ViewInfo.PreliminaryLayoutResult;
			SchedulerHeaderCollection headerAreaSeparators = data.GroupHeaderAreaSeparators;
			// Separator width is computed only when header-area separators exist, otherwise 0.
			int groupSeparatorWidth = (headerAreaSeparators.Count > 0) ? CalculateGroupSeparatorSize() : 0;
			// Must run after the tab-area bounds above are set, because both calls read the
			// headers' final bounds.
			CalculateInitialDownGroupSeparatorsBounds(data.ResourceHeaders, groupSeparators);
			CalculateInitialHeaderGroupAreaSeparatorsBounds(data.ResourceHeaders, headerAreaSeparators, groupSeparatorWidth);
			// The preliminary result is stored before CalculateGroupSeparatorsLayout runs on the
			// same separators.
			data.GroupHeaderAreaSeparatorsPreliminaryLayoutResult = CalculateHeadersPreliminaryLayout(headerAreaSeparators, GroupSeparatorPainter);
			CalculateGroupSeparatorsLayout(headerAreaSeparators);
			ViewInfo.GroupHeaderAreaSeparators.AddRange(headerAreaSeparators);
			SchedulerHeaderCollection corners = data.Corners;
			CalculateTabAreaCornersLayout(corners, bounds);
			ViewInfo.Corners.AddRange(corners);
		}
		/// <summary>
		/// Each corner starts at the right edge of the bounds, is as wide as the date-time scroll
		/// bar and as tall as the first tab area. At least one resource header is required, because
		/// First throws on an empty sequence.
		/// </summary>
		void CalculateTabAreaCornersLayout(SchedulerHeaderCollection corners, Rectangle bounds)
		{
			foreach (SchedulerHeader header in corners)
			{
				header.Bounds = new Rectangle(bounds.Right, bounds.Y, ViewInfo.View.Control.DateTimeScrollBar.Width, ViewInfo.PreliminaryLayoutResult.ResourceHeaders.First().Bounds.Height);
			}
		}
		/// <summary>
		/// Runs the base pass first, then adds a second set of separators, separate from the group
		/// separators, for the header area. Their left, right and bottom borders are removed and
		/// they are marked as top separators. The cast relies on each separator being a
		/// TabAreaSeparator, which CreateVerticalGroupSeparator produces.
		/// </summary>
		protected internal override void CalculatePreliminaryLayout()
		{
			base.CalculatePreliminaryLayout();
			WeekViewPreliminaryLayoutResult data = ViewInfo.PreliminaryLayoutResult;
			SchedulerHeaderCollection groupSeparators = CreateGroupSeparators();
			groupSeparators.ForEach(x =>
			{
				x.HasRightBorder = x.HasBottomBorder = x.HasLeftBorder = false;
			});
			groupSeparators.ForEach(x =>
			{
				((TabAreaSeparator)x).IsTop = true;
			});
			data.GroupHeaderAreaSeparators.AddRange(groupSeparators);
			// One corner tab area is added, and CalculateTabAreaCornersLayout later sizes it.
			data.Corners.Add(new TabArea(ViewInfo.GetHeaderTabAreaAppearance(), View));
		}
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders()
		{
			// Tab areas cover the whole visible span, from its start to its end.
			return CreateHorizontalResourceHeaders(new TimeInterval(ViewInfo.VisibleIntervals.Start, ViewInfo.VisibleIntervals.End), true);
		}
		protected internal override void ClearViewInfoHeadersLayout()
		{
			base.ClearViewInfoHeadersLayout();
			// Header-area separators are appended by CalcLayout, so they would pile up across
			// layouts if this collection were not cleared.
			ViewInfo.GroupHeaderAreaSeparators.Clear();
		}
		/// <summary>
		/// Returns one TabArea per category. The tabs are nested inside each area rather than added
		/// to the returned collection, so its count equals the category count. IsFirst is true only
		/// for the first tab of each area. IsSelected compares by reference with the category's
		/// selected resource.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateHorizontalResourceHeaders(TimeInterval interval, bool isLastLevelHeader)
		{
			SchedulerHeaderCollection headers = new SchedulerHeaderCollection();
			List<ResourceCategory> categories = ViewInfo.VisibleResourceCategories;
			BaseHeaderAppearance headerTabAppearance = ViewInfo.GetHeaderTabAppearance();
			ButtonsBuilder buttonBuider = new ButtonsBuilder(View.Control, ViewInfo.HeaderTabAreaButtonAppearance, ViewInfo.HeaderTabButtonAppearance);
			for (int i = 0; i < categories.Count; i++)
			{
				ResourceCategory currGroup = categories[i];
				TabArea resourcesGroupHeader = new TabArea(ViewInfo.GetHeaderTabAreaAppearance(), View);
				InitializeResourcesGroupHeader(resourcesGroupHeader, currGroup, interval);
				buttonBuider.BuildButtons(resourcesGroupHeader);
				headers.Add(resourcesGroupHeader);
				bool isFirst = true;
				foreach (Resource resource in currGroup.Resources)
				{
					SchedulerHeaderTab header = new SchedulerHeaderTab(ViewInfo.GetHeaderTabAppearance(), View.Control.OptionsView.ResourceHeaders, View)
					{
						IsFirst = isFirst,
						ResourceCategory = currGroup,
						IsSelected = ReferenceEquals(resource, currGroup.SelectedResource)
					};
					InitializeHeaderTab(header, resource, interval);
					buttonBuider.BuildButtons(header);
					resourcesGroupHeader.HeaderTabs.Add(header);
					isFirst = false;
				}
			}
			// Left and right borders are applied across the collection as a whole.
			SetLeftAndRightBorders(headers, SchedulerContainerBorders.Left | SchedulerContainerBorders.Right);
			return headers;
		}
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders()
		{
			return new SchedulerHeaderCollection();
		}
		/// <summary>
		/// headerIndex runs continuously across all tabs of all areas. Areas with 2 and 3 tabs give
		/// tab indexes 0 to 1 and 2 to 4. Each tab is cached with TabPainter, not with the passed
		/// painter.
		/// </summary>
		protected internal override void CacheResourceHeadersSkinElementInfos(SchedulerHeaderCollection headers, SchedulerHeaderPainter tabAreaPainter)
		{
			bool shouldCalculateForeColor = ViewInfo.ShouldAdjustForeColor;
			int count = headers.Count;
			int headerIndex = 0;
			foreach (TabArea tabArea in headers)
			{
				foreach (SchedulerHeaderTab tabHeader in tabArea.HeaderTabs)
				{
					CacheHeaderSkinElementInfo(tabHeader, headerIndex, CalcVisibleResourceIndexByResourceHeaderIndex, shouldCalculateForeColor, TabPainter);
					headerIndex++;
				}
			}
		}
		protected internal override int CalcVisibleResourceIndexByResourceHeaderIndex(int headerIndex)
		{
			// Tabs are flattened in the same order as the caching loop, so headerIndex means the
			// same thing here. An index past the last tab is returned unchanged. Otherwise the
			// tab's resource is looked up in the filtered resources.
			List<SchedulerHeaderTab> tabs = TopLevelHeaders.SelectMany(x => ((TabArea)x).HeaderTabs).ToList();
			if (tabs.Count <= headerIndex) return headerIndex;
			return ViewInfo.View.FilteredResources.IndexOf(tabs[headerIndex].Resource);
		}
		protected override SchedulerHeaderCollection CreateGroupSeparators()
		{
			// One separator goes between each pair of adjacent categories.
			return CreateVerticalGroupSeparators(ViewInfo.VisibleResourceCategories.Count - 1);
		}
		protected override GroupSeparator CreateVerticalGroupSeparator()
		{
			// Separators come without a top border so they do not draw across the tab area above
			// them.
			return new TabAreaSeparator(ViewInfo.PaintAppearance) { HasTopBorder = false };
		}
		protected override void CalculateInitialGroupSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth, int groupSeparatorHeight)
		{
			base.CalculateInitialGroupSeparatorsBounds(headers, groupSeparators, groupSeparatorWidth, groupSeparatorHeight);
		}
		protected override int GetCountOfInnerChildResourcesInCollapsedVisibleResources(int visibleResourceIndex)
		{
			// Adds up the child counts of the collapsed resources among the first
			// visibleResourceIndex filtered resources. It returns 0 when there are no filtered
			// resources or when collapsed resources are ignored.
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
		void InitializeResourcesGroupHeader(SchedulerHeader header, ResourceCategory group, TimeInterval interval)
		{
			header.Interval = interval;
			header.ResourceCategory = group;
			// When a category has no selected resource, the tooltip is empty and the header's
			// resource is null.
			header.ToolTipText = group.SelectedResource?.Caption ?? string.Empty;
			header.Resource = group.SelectedResource;
			header.HasTopBorder = false;
		}
		void InitializeHeaderTab(SchedulerHeaderTab header, Resource resource, TimeInterval interval)
		{
			header.Interval = interval;
			// Caption and tooltip both come from the resource caption.
			header.Caption = resource.Caption;
			header.ToolTipText = resource.Caption;
			header.Resource = resource;
			header.HasTopBorder = false;
		}
		void CalculateInitialHeaderGroupAreaSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth)
		{
			SchedulerCoordConverter coordConverter = CoordConverter;
			int overlap = Painter.HorizontalOverlap;
			// The width is widened by the overlap so the separator reaches back over the header's
			// right edge.
			int width = groupSeparatorWidth + overlap;
			int count = groupSeparators.Count;
			for (int i = 0; i < count; i++)
			{
				Rectangle headerBounds = headers[i].Bounds;
				Rectangle anchorBounds = headers[i].AnchorBounds;
				// With a header right edge of 200, overlap 1 and separator width 4, the separator
				// starts at x 199 and is 5 wide. It takes its height from the anchor and is passed
				// through the coordinate converter.
				groupSeparators[i].Bounds = coordConverter.Transform(headerBounds, new Rectangle(headerBounds.Right - overlap, headerBounds.Top, width, anchorBounds.Height));
			}
		}
	}
}
