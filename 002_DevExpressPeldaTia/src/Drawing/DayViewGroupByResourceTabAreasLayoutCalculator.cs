/*
 * Lays out the Day view header area when resources are grouped into tabs. Each visible resource
 * category becomes a TabArea header holding one tab per resource, and date headers sit under each
 * area. Preliminary sizes and header collections live in ViewInfo.PreliminaryLayoutResult, which
 * this class reads and writes through its overridden properties. CalculatePreliminaryLayout
 * creates separators and a corner, CalcLayout then positions them and copies them into ViewInfo,
 * and ClearViewInfoHeadersLayout and UpdatePreliminaryHeadersLayout keep those ViewInfo
 * collections in step across repeated layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.PeldaTia.Drawing {
	#region DayViewGroupByResourceTabAreasLayoutCalculator
	class DayViewGroupByResourceTabAreasLayoutCalculator : DayViewGroupHeadersLayoutCalculator {
		public DayViewGroupByResourceTabAreasLayoutCalculator(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter, SchedulerHeaderPainter tabAreaPainter)
			: base(cache, viewInfo, painter) {
			// Kept apart from the header painter passed to the base class; it draws the tab areas
			// and also supplies the painter for the individual tabs.
			TabAreaPainter = tabAreaPainter;
		}
		private SchedulerHeaderPainter TabAreaPainter { get; set; }
		/// <summary>
		/// Requires the tab area painter to implement ITabPainterContainer. It is used to cache tab
		/// skin infos and to convert corner coordinates.
		/// </summary>
		private SchedulerHeaderPainter TabPainter { get { return ((DevExpress.PeldaTia.Internal.ITabPainterContainer)TabAreaPainter).TabPainter; } }
		/// <summary>
		/// One separator goes between each pair of neighbouring tab areas, e.g. 3 visible
		/// categories give 2 separators.
		/// </summary>
		protected internal override int GroupSeparatorsCount { get { return ViewInfo.VisibleResourceCategories.Count - 1; } }
		protected internal override bool ShowTopLevelHeaders { get { return true; } }
		protected internal override bool ShowSubLevelHeaders { get { return View.ShowDayHeaders; } }
		protected internal override SchedulerHeaderPreliminaryLayoutResultCollection TopLevelHeadersPreliminaryResult {
			get { return ViewInfo.PreliminaryLayoutResult.ResourceHeadersPreliminaryLayoutResult; }
			set { ViewInfo.PreliminaryLayoutResult.ResourceHeadersPreliminaryLayoutResult = value; }
		}
		protected internal override SchedulerHeaderPreliminaryLayoutResultCollection SubLevelHeadersPreliminaryResult {
			get { return ViewInfo.PreliminaryLayoutResult.DateHeadersPreliminaryLayoutResult; }
			set { ViewInfo.PreliminaryLayoutResult.DateHeadersPreliminaryLayoutResult = value; }
		}
		protected internal override int TopLevelHeadersHeight {
			get { return ViewInfo.PreliminaryLayoutResult.ResourceHeadersHeight; }
			set { ViewInfo.PreliminaryLayoutResult.ResourceHeadersHeight = value; }
		}
		protected internal override int SubLevelHeadersHeight {
			get { return ViewInfo.PreliminaryLayoutResult.DateHeadersHeight; }
			set { ViewInfo.PreliminaryLayoutResult.DateHeadersHeight = value; }
		}
		protected override SchedulerHeaderPainter GroupSeparatorPainter { get { return ViewInfo.Painter.TabAreaSeparatorPainter; } }
		protected override SchedulerHeaderPainter TopLevelHeadersPainter { get { return TabAreaPainter; } }
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.ResourceHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.DateHeaders; } }
		/// <summary>
		/// Each resource can carry its own set of date headers, so the base limit is multiplied,
		/// e.g. 4 resources × 7 = 28.
		/// </summary>
		protected override int MaxDateHeadersCount { get { return MaxResourceHeadersCount * base.MaxDateHeadersCount; } }
		#region PreliminaryResults
		/// <summary>
		/// Two passes over the base result: the first finds the tallest tab across all tab areas,
		/// and the second raises every shorter tab to that height, so tab rows line up between
		/// areas. Widths are kept. Items that are not tab areas, areas without tab results, and
		/// null tab entries are skipped. Example: tab heights 18, 22 and 20 all become 22.
		/// </summary>
		protected internal override SchedulerHeaderPreliminaryLayoutResultCollection CalculateHeadersPreliminaryLayout(SchedulerHeaderCollection headers, SchedulerHeaderPainter headerPainter) {
			SchedulerHeaderPreliminaryLayoutResultCollection preliminaryLayout = base.CalculateHeadersPreliminaryLayout(headers, headerPainter);
			int maxHeight = 0;
			foreach (SchedulerHeaderPreliminaryLayoutResult item in preliminaryLayout) {
				TabAreaPreliminaryLayoutResult tabAreaPreliminaryLayoutResult = item as TabAreaPreliminaryLayoutResult;
				if (tabAreaPreliminaryLayoutResult != null && tabAreaPreliminaryLayoutResult.TabsPreliminaryResults != null) {
					foreach (SchedulerHeaderPreliminaryLayoutResult tabPreliminaryLayoutResult in tabAreaPreliminaryLayoutResult.TabsPreliminaryResults) {
						if (tabPreliminaryLayoutResult != null)
							maxHeight = Math.Max(tabPreliminaryLayoutResult.Size.Height, maxHeight);
					}
				}
			}
			foreach (SchedulerHeaderPreliminaryLayoutResult item in preliminaryLayout) {
				TabAreaPreliminaryLayoutResult tabAreaPreliminaryLayoutResult = item as TabAreaPreliminaryLayoutResult;
				if (tabAreaPreliminaryLayoutResult != null && tabAreaPreliminaryLayoutResult.TabsPreliminaryResults != null) {
					foreach (SchedulerHeaderPreliminaryLayoutResult tabPreliminaryLayoutResult in tabAreaPreliminaryLayoutResult.TabsPreliminaryResults) {
						if (tabPreliminaryLayoutResult != null) {
							if (tabPreliminaryLayoutResult.Size.Height < maxHeight)
								tabPreliminaryLayoutResult.Size = new System.Drawing.Size(tabPreliminaryLayoutResult.Size.Width, maxHeight);
						}
					}
				}
			}
			return preliminaryLayout;
		}
		#endregion
		/// <summary>
		/// Runs after the base layout because the separators are placed against the final resource
		/// header bounds. The order matters: initial bounds, then a preliminary layout through the
		/// separator painter, then the final separator layout, and only then are they published to
		/// ViewInfo.
		/// </summary>
		public override void CalcLayout(System.Drawing.Rectangle bounds) {
			base.CalcLayout(bounds);
			DayViewPreliminaryLayoutResult preliminaryLayout = ViewInfo.PreliminaryLayoutResult;
			SchedulerHeaderCollection groupHeaderAreaSeparators = preliminaryLayout.GroupHeaderAreaSeparators;
			// The separator size is measured only when at least one separator exists; otherwise 0
			// is passed.
			int groupSeparatorSize = groupHeaderAreaSeparators.Count > 0 ? CalculateGroupSeparatorSize() : 0;
			CalculateInitialHeaderGroupAreaSeparatorsBounds(preliminaryLayout.ResourceHeaders, groupHeaderAreaSeparators, groupSeparatorSize);
			preliminaryLayout.GroupHeaderAreaSeparatorsPreliminaryLayoutResult = CalculateHeadersPreliminaryLayout(groupHeaderAreaSeparators, GroupSeparatorPainter);
			CalculateGroupSeparatorsLayout(groupHeaderAreaSeparators);
			ViewInfo.GroupHeaderAreaSeparators.AddRange(groupHeaderAreaSeparators);
			// The corner fills the space above the date-time scroll bar, so it is laid out only
			// while that bar is visible.
			if (ViewInfo.DateTimeScrollBarVisible) {
				SchedulerHeaderCollection corners = preliminaryLayout.Corners;
				CalculateTabAreaCornersLayout(corners, bounds);
				ViewInfo.Corners.AddRange(corners);
			}
		}
		/// <summary>
		/// Every corner gets the same rectangle. It sits just past the right edge of
		/// ViewInfo.Bounds, shifted by the horizontal overlap, and is as wide as the scroll bar.
		/// Its height is the resource header height plus the vertical overlap. The rectangle is
		/// then converted through the tab painter's coordinate converter relative to
		/// ViewInfo.Bounds.
		/// </summary>
		private void CalculateTabAreaCornersLayout(SchedulerHeaderCollection corners, System.Drawing.Rectangle bounds) {
			int horizontalOverlap = Painter.HorizontalOverlap;
			int verticalOverlap = Painter.VerticalOverlap;
			foreach (SchedulerHeader header in corners) {
				System.Drawing.Rectangle HeaderRectStart = new System.Drawing.Rectangle(ViewInfo.Bounds.Right + horizontalOverlap,
						bounds.Y,
						ViewInfo.View.Control.DateTimeScrollBar.Width,
						ViewInfo.PreliminaryLayoutResult.ResourceHeadersHeight + verticalOverlap);
				header.Bounds = TabPainter.CoordConverter.Transform(ViewInfo.Bounds, HeaderRectStart);
			}
		}
		#region PreliminaryLayout
		/// <summary>
		/// Builds the objects whose positions CalcLayout computes later: one top-of-area separator
		/// per gap, drawn with only a top border, plus a single TabArea used as the corner.
		/// </summary>
		protected internal override void CalculatePreliminaryLayout() {
			base.CalculatePreliminaryLayout();
			DayViewPreliminaryLayoutResult preliminaryLayout = ViewInfo.PreliminaryLayoutResult;
			SchedulerHeaderCollection groupHeaderAreaSeparators = CreateVerticalGroupSeparators(GroupSeparatorsCount);
			groupHeaderAreaSeparators.ForEach((SchedulerHeader x) => { x.HasLeftBorder = x.HasRightBorder = x.HasBottomBorder = false; });
			groupHeaderAreaSeparators.ForEach((SchedulerHeader x) => { ((TabAreaSeparator)x).IsTop = true; });
			preliminaryLayout.GroupHeaderAreaSeparators.AddRange(groupHeaderAreaSeparators);
			preliminaryLayout.Corners.Add(new TabArea(ViewInfo.GetHeaderTabAreaAppearance(), View));
		}
		/// <summary>
		/// CalcLayout appends to ViewInfo.GroupHeaderAreaSeparators with AddRange, so the list must
		/// be cleared here or separators would pile up across layouts.
		/// </summary>
		protected internal override void ClearViewInfoHeadersLayout() {
			base.ClearViewInfoHeadersLayout();
			ViewInfo.GroupHeaderAreaSeparators.Clear();
		}
		#endregion
		/// <summary>
		/// Top-level headers span the whole visible interval rather than single days. They are also
		/// recorded in the preliminary ResourceHeaders, which CalcLayout later reads to place the
		/// separators.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders() {
			DayViewPreliminaryLayoutResult preliminaryLayout = ViewInfo.PreliminaryLayoutResult;
			TimeInterval interval = new TimeInterval(ViewInfo.VisibleIntervals.Start, ViewInfo.VisibleIntervals.End);
			SchedulerHeaderCollection topLevelHeaders = CreateHorizontalResourceHeaders(interval, true);
#pragma warning disable CS0618 // Type or member is obsolete
			SetLeftAndRightBorders(topLevelHeaders, Internal.SchedulerContainerBorders.Left | Internal.SchedulerContainerBorders.Right);
#pragma warning restore CS0618 // Type or member is obsolete
			preliminaryLayout.ResourceHeaders.AddRange(topLevelHeaders);
			return topLevelHeaders;
		}
		#region CreateLevelHeaders
		/// <summary>
		/// Creates one TabArea per visible category and one tab per resource in that category,
		/// using a single buttons builder for all of them. Only the first tab of each area gets
		/// IsFirst. A tab is selected when its resource is the same object as the category's
		/// SelectedResource.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateHorizontalResourceHeaders(TimeInterval interval, bool isLastLevelHeader) {
			SchedulerHeaderCollection headers = new SchedulerHeaderCollection();
			List<DevExpress.PeldaTia.ResourceCategory> visibleResourceGroups = ViewInfo.VisibleResourceCategories;
			Buttons.Internal.ButtonsBuilder buttonsBuilder = new Buttons.Internal.ButtonsBuilder(View.Control, ViewInfo.HeaderTabAreaButtonAppearance, ViewInfo.HeaderTabButtonAppearance);
			for (int i = 0; i < visibleResourceGroups.Count; i++) {
				DevExpress.PeldaTia.ResourceCategory resourceGroup = visibleResourceGroups[i];
				TabArea tabArea = new TabArea(ViewInfo.GetHeaderTabAreaAppearance(), View);
				InitializeResourcesGroupHeader(tabArea, resourceGroup, interval);
				buttonsBuilder.BuildButtons(tabArea);
				headers.Add(tabArea);
				bool isFirst = true;
				foreach (Resource resource in resourceGroup.Resources) {
					BaseHeaderAppearance baseAppearance = ViewInfo.GetHeaderTabAppearance();
					SchedulerHeaderTab tab = new SchedulerHeaderTab(baseAppearance, View.Control.OptionsView.ResourceHeaders, View) {
						IsFirst = isFirst,
						ResourceCategory = resourceGroup,
						IsSelected = (object)resource == (object)resourceGroup.SelectedResource
					};
					InitializeHeaderTab(tab, resource, interval);
					buttonsBuilder.BuildButtons(tab);
					tabArea.HeaderTabs.Add(tab);
					isFirst = false;
				}
			}
			return headers;
		}
		#endregion
		/// <summary>
		/// Left empty, so tab areas get no fixed captions.
		/// </summary>
		protected internal override void CreateTopLevelHeadersFixedCaptions(SchedulerHeaderCollection headers) {
		}
		protected internal override void CreateSubHeadersFixedCaptions(SchedulerHeaderCollection headers) {
			CreateDateHeadersFixedCaptions(headers);
		}
		/// <summary>
		/// Maps a date header to the position of its resource in FilteredResources, which is used
		/// as the index when caching skin infos.
		/// </summary>
		protected internal virtual int CalcDateHeaderResourceHeaderIndex(int headerIndex) {
			return ViewInfo.View.FilteredResources.IndexOf(SubLevelHeaders[headerIndex].Resource);
		}
		protected internal override void CacheDateHeadersSkinElementInfos(SchedulerHeaderCollection dateHeaders) {
			CacheHeadersSkinElementInfos(dateHeaders, MaxDateHeadersCount, new CalcHeaderResourceIndexDelegate(CalcDateHeaderResourceHeaderIndex), SubLevelHeadersPainter);
		}
		/// <summary>
		/// The counter j advances for every tab, hidden ones included, so the index passed matches
		/// the tab's place in the flattened list used by
		/// CalcVisibleResourceIndexByResourceHeaderIndex. Skin infos are cached with the tab
		/// painter.
		/// </summary>
		protected internal override void CacheResourceHeadersSkinElementInfos(SchedulerHeaderCollection headers, SchedulerHeaderPainter headerPainter) {
			bool shouldAdjustForeColor = ViewInfo.ShouldAdjustForeColor;
			int count = headers.Count;
			int j = 0;
			foreach (TabArea header in headers) {
				foreach (SchedulerHeaderTab tab in header.HeaderTabs) {
					if (tab.IsVisible)
						CacheHeaderSkinElementInfo(tab, j, new CalcHeaderResourceIndexDelegate(CalcVisibleResourceIndexByResourceHeaderIndex), shouldAdjustForeColor, TabPainter);
					j++;
				}
			}
		}
		/// <summary>
		/// Flattens the tabs of all tab areas in order. Example: areas with 2 and 3 tabs, index 3
		/// picks the second tab of the second area and returns its resource's index in
		/// FilteredResources. An index past the last tab is returned unchanged.
		/// </summary>
		protected internal override int CalcVisibleResourceIndexByResourceHeaderIndex(int headerIndex) {
			List<SchedulerHeaderTab> tabs = TopLevelHeaders.SelectMany(x => ((TabArea)x).HeaderTabs).ToList();
			if (tabs.Count <= headerIndex)
				return headerIndex;
			return ViewInfo.View.FilteredResources.IndexOf(tabs[headerIndex].Resource);
		}
		/// <summary>
		/// Copies the laid-out corners back into the preliminary result so that later preliminary
		/// passes still have them.
		/// </summary>
		protected internal override void UpdatePreliminaryHeadersLayout() {
			base.UpdatePreliminaryHeadersLayout();
			ViewInfo.PreliminaryLayoutResult.Corners.AddRange(ViewInfo.Corners);
		}
		#region Group Separators
		protected override GroupSeparator CreateVerticalGroupSeparator() {
			TabAreaSeparator separator = new TabAreaSeparator(ViewInfo.PaintAppearance) { HasTopBorder = false };
			return separator;
		}
		#endregion
		#region DateHeaders
		/// <summary>
		/// Date headers belong to the tab area's resource, which is the category's selected
		/// resource. With enhanced border calculation, the outer edges depend on the time rulers.
		/// Example: a First|Last area with near rulers and no far rulers gets a left border on its
		/// first header and none on the right. Inner edges always keep their borders.
		/// </summary>
		protected override SchedulerHeaderCollection CreateSubHeadersByTopHeader(SchedulerHeader topHeader, Internal.SchedulerItemLayoutPosition position) {
			TabArea tabArea = (TabArea)topHeader;
			SchedulerHeaderCollection headers = CreateDateHeaders(topHeader.Resource, tabArea.ResourceCategory, position, true);
			if (!ViewInfo.EnhancedBorderCalculation || headers.Count <= 0)
				return headers;
			headers[0].HasLeftBorder = (position & Internal.SchedulerItemLayoutPosition.First) != 0 ? ViewInfo.HasNearTimeRulers : true;
			int maxIndex = headers.Count - 1;
			headers[maxIndex].HasRightBorder = (position & Internal.SchedulerItemLayoutPosition.Last) != 0 ? ViewInfo.HasFarTimeRulers : true;
			return headers;
		}
		protected override SchedulerHeaderCollection GetSubHeadersByTopHeader(SchedulerHeader topHeader) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			// Matching is by reference, so only headers that hold the very same Resource object
			// are returned, in a new collection.
			result.AddRange(SubLevelHeaders.Where(h => (object)h.Resource == (object)topHeader.Resource));
			return result;
		}
		#endregion
		#region GroupSeparators
		/// <summary>
		/// Pairs separator i with header i, so headers must hold at least as many entries as there
		/// are separators. Each separator covers the part of the header below its anchor band.
		/// Example: width 6, overlap 1, left padding 1, right padding 2 give width 6+1−2−1=4 at x =
		/// right−1+1. A header with top 10, height 50 and anchor height 20 gives y=30 and height
		/// 30.
		/// </summary>
		protected override void CalculateInitialGroupSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth, int groupSeparatorHeight) {
			DevExpress.PeldaTia.Native.SchedulerCoordConverter converter = CoordConverter;
			int horizontalOverlap = Painter.HorizontalOverlap;
			int overlappedGroupSeparatorWidth = groupSeparatorWidth + horizontalOverlap;
			int count = groupSeparators.Count;
			for (int i = 0; i < count; i++) {
				SchedulerHeader header = headers[i];
				System.Drawing.Rectangle headerBounds = header.Bounds;
				int contentDescenderHeight = header.AnchorBounds.Height;
				SchedulerHeader groupSeparator = groupSeparators[i];
				int leftPadding = GroupSeparatorPainter.GetContentLeftPadding(groupSeparator);
				int controlledGroupSeparatorWidth = overlappedGroupSeparatorWidth - GroupSeparatorPainter.GetContentRightPadding(groupSeparator) - leftPadding;
				groupSeparator.Bounds = converter.Transform(headerBounds, new System.Drawing.Rectangle(headerBounds.Right - horizontalOverlap + leftPadding,
					headerBounds.Top + contentDescenderHeight,
					controlledGroupSeparatorWidth,
					headerBounds.Height - contentDescenderHeight));
			}
		}
		/// <summary>
		/// Fills the band that CalculateInitialGroupSeparatorsBounds leaves out: the top
		/// anchor-height strip of each header. There is no padding, so width 6 with overlap 1 at
		/// header right 200 gives x=199 and width 7.
		/// </summary>
		private void CalculateInitialHeaderGroupAreaSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth) {
			DevExpress.PeldaTia.Native.SchedulerCoordConverter converter = CoordConverter;
			int horizontalOverlap = Painter.HorizontalOverlap;
			int overlappedGroupSeparatorWidth = groupSeparatorWidth + horizontalOverlap;
			int count = groupSeparators.Count;
			for (int i = 0; i < count; i++) {
				System.Drawing.Rectangle headerBounds = headers[i].Bounds;
				System.Drawing.Rectangle ItemBounds = headers[i].AnchorBounds;
				groupSeparators[i].Bounds = converter.Transform(headerBounds, new System.Drawing.Rectangle(headerBounds.Right - horizontalOverlap, headerBounds.Top, overlappedGroupSeparatorWidth, ItemBounds.Height));
			}
		}
		#endregion
		#region ChildResource
		/// <summary>
		/// This class returns true for IgnoreCollapsedVisibleResources, so the result here is 0.
		/// The loop sums AllChildResourcesCount of the collapsed resources that come before the
		/// given index only when that flag is false.
		/// </summary>
		protected override int GetCountOfInnerChildResourcesInCollapsedVisibleResources(int visibleResourceIndex) {
			if (View.FilteredResources.Count == 0 || IgnoreCollapsedVisibleResources)
				return 0;
			int count = 0;
			for (int i = 0; i < visibleResourceIndex; ++i) {
				DevExpress.PeldaTia.Internal.IInternalResource resource = (DevExpress.PeldaTia.Internal.IInternalResource)View.FilteredResources[i];
				if (!resource.IsExpanded)
					count += resource.AllChildResourcesCount;
			}
			return count;
		}
		#endregion
		protected override bool IgnoreCollapsedVisibleResources { get { return true; } }
		/// <summary>
		/// The caption also serves as the tooltip. The top border is removed because the tab area
		/// frames the tabs.
		/// </summary>
		private void InitializeHeaderTab(SchedulerHeaderTab header, Resource resource, TimeInterval interval) {
			header.Interval = interval;
			header.Caption = resource.Caption;
			header.ToolTipText = resource.Caption;
			header.Resource = resource;
			header.HasTopBorder = false;
		}
		private void InitializeResourcesGroupHeader(SchedulerHeader header, ResourceCategory group, TimeInterval interval) {
			header.Interval = interval;
			header.ResourceCategory = group;
			// A category with no selected resource gets an empty tooltip and a null Resource.
			header.ToolTipText = group.SelectedResource?.Caption ?? string.Empty;
			header.Resource = group.SelectedResource;
			header.HasTopBorder = false;
		}
	}
	#endregion
}
