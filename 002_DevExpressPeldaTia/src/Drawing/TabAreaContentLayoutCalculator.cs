/*
 * Lays out the scheduler tab area, which is a row of resource tabs followed by a buttons panel.
 * CalcPreliminaryLayout measures the tabs into the TabsPreliminaryResults list on the shared
 * TabAreaPreliminaryLayoutResult and sets the header height. CalcLayout reads those results by tab
 * index, so it has to run afterwards. CalcLayout narrows the content area to leave room for the
 * panel, picks the tabs that fit at the minimum tab width, and sizes each tab from its desired
 * width pulled toward an equal share. It then places the tabs side by side and puts the panel
 * after the last one. Rectangles pass through the tab painter's coordinate converter, and the
 * indent and grow amounts come from the tab area painter.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia.Buttons;
	using DevExpress.PeldaTia.Drawing.Internal;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.PeldaTia.Native;
	using System.Linq;
	#endregion
	public class TabAreaContentLayoutCalculator : SchedulerHeaderContentLayoutCalculator {
		/// <summary>
		/// Unscaled fallback minimum tab width in pixels. CalcLayout scales it for DPI and uses it
		/// when the tab painter is not an ISchedulerHeaderTabPainter or reports a minimum of 0.
		/// </summary>
		const int MinTabWidth = 40;
		public TabAreaContentLayoutCalculator(TabArea tabArea, TabAreaPreliminaryLayoutResult preliminaryResult)
			: base(tabArea, preliminaryResult) {
			TabArea = tabArea;
		}
		TabArea TabArea { get; set; }
		TabAreaPreliminaryLayoutResult TabAreaPreliminaryResult { get { return (TabAreaPreliminaryLayoutResult)PreliminaryResult; } }
		SchedulerHeaderPreliminaryLayoutResultCollection TabsPreliminaryResults { get { return ((TabAreaPreliminaryLayoutResult)PreliminaryResult).TabsPreliminaryResults; } }
		SchedulerHeaderPainter TabPainter { get { return TabAreaPreliminaryResult.TabPainter; } }
		ITabPainterContainer TabAreaPainter { get { return TabAreaPreliminaryResult.TabAreaPainter; } }
		public override void CalcPreliminaryLayout(GraphicsCache cache) {
			// The measured content width becomes the width of TextSize, but only when the height
			// is not fixed.
			int preliminaryContentWidth = CalculatePreliminaryContentWidth(PreliminaryResult);
			CalculatePreliminaryTabs(cache);
			// A FixedHeaderHeight of 0 means the height is derived from content. The text height
			// is the taller of the tallest measured tab and the panel's minimum height, so the
			// buttons are never clipped.
			if (PreliminaryResult.FixedHeaderHeight == 0) {
				int textHeight = TabsPreliminaryResults.Max(x => x.Size.Height);
				int minPanelItemsHeight = TabArea.ButtonsPanel.ViewInfo.CalcMinSize(cache).Height;
				textHeight = Math.Max(minPanelItemsHeight, textHeight);
				int headerHeight = CalculateHeaderHeight(textHeight, PreliminaryResult.Painter, PreliminaryResult);
				PreliminaryResult.Size = new Size(Header.Bounds.Width, headerHeight);
				PreliminaryResult.TextSize = new Size(preliminaryContentWidth, textHeight);
			}
			else
				PreliminaryResult.Size = new Size(Header.Bounds.Width, PreliminaryResult.FixedHeaderHeight);
		}
		/// <summary>
		/// Sizes the buttons panel to its minimum size and centres it vertically in contentBounds.
		/// It starts at x, which CalcLayout passes as the right edge of the last tab, plus a
		/// skin-specific offset.
		/// </summary>
		Rectangle CalcButtonsPanelLayout(GraphicsCache cache, Rectangle contentBounds, int x) {
			Size panelMinSize = this.TabArea.ButtonsPanel.ViewInfo.CalcMinSize(cache);
			Rectangle panelBounds = contentBounds;
			panelBounds.Size = panelMinSize;
			panelBounds.Y = contentBounds.Y + (contentBounds.Height - panelMinSize.Height) / 2;
			var panelPainter = this.TabArea.GetPanelPainter();
			SchedulerButtonSkinPainterBase painter = panelPainter.GetButtonPainter() as SchedulerButtonSkinPainterBase;
			AddResourceSchedulerButton addResourceButton = this.TabArea.ButtonsPanel.Buttons.FindFirst(b => b is AddResourceSchedulerButton) as AddResourceSchedulerButton;
			int buttonOffset = 0;
			MoreResourcesSchedulerButton moreResourcesButton = this.TabArea.ButtonsPanel.Buttons.FindFirst(b => b is MoreResourcesSchedulerButton) as MoreResourcesSchedulerButton;
			// The offset comes from the More button when it is shown, otherwise from the Add
			// button. With no skin button painter the offset is 0.
			if(moreResourcesButton != null && moreResourcesButton.Visible) {
				buttonOffset = painter?.GetButtonHorizontalOffset(moreResourcesButton) ?? 0;
			} else {
				buttonOffset = painter?.GetButtonHorizontalOffset(addResourceButton) ?? 0;
			}			
			panelBounds.X = x + buttonOffset;
			panelBounds = TabAreaPainter.TabPainter.CoordConverter.Transform(contentBounds, panelBounds);
			return panelBounds;
		}
		/// <summary>
		/// Returns the area left for tabs. It cuts the near row indent, then half of the larger
		/// horizontal grow, so an inflated tab stays inside, then the panel's minimum width from
		/// the right.
		/// </summary>
		Rectangle CalcContentBounds(GraphicsCache cache) {
			Rectangle contentBounds = Header.ContentBounds;
			contentBounds = TabPainter.CoordConverter.Transform(contentBounds, RectUtils.CutFromLeft(contentBounds, TabAreaPainter.OptTabRowIndentNear));
			int grow = Math.Max(TabAreaPainter.OptTabSelectedHeaderHGrow, TabAreaPainter.OptTabHeaderHGrow);
			contentBounds = TabPainter.CoordConverter.Transform(contentBounds, RectUtils.CutFromRight(contentBounds, grow / 2));
			Size panelMinSize = this.TabArea.ButtonsPanel.ViewInfo.CalcMinSize(cache);
			int panelXOffset = contentBounds.Width - panelMinSize.Width;
			// When the panel is wider than the remaining space, visible default buttons are hidden
			// one at a time, first match first, and the panel is remeasured after each. The loop
			// stops once the panel fits or none are visible.
			while (panelXOffset < 0 && this.TabArea.ButtonsPanel.Buttons.FindFirst(a => (a as DefaultSchedulerButton).Visible) != null) {
				var button = this.TabArea.ButtonsPanel.Buttons.FindFirst(b => (b as DefaultSchedulerButton).Visible) as DefaultSchedulerButton;
				if(button != null) {
					button.Visible = false;
				}
				panelMinSize = this.TabArea.ButtonsPanel.ViewInfo.CalcMinSize(cache);
				panelXOffset = contentBounds.Width - panelMinSize.Width;
			}			
			contentBounds = TabPainter.CoordConverter.Transform(contentBounds, RectUtils.CutFromRight(contentBounds, panelMinSize.Width));
			return contentBounds;
		}
		/// <summary>
		/// Tab visibility and bounds are rebuilt from scratch on every call. Button visibility is
		/// reset first, so the earlier decisions to show More or hide buttons are recomputed.
		/// </summary>
		public override void CalcLayout(GraphicsCache cache) {
			List<SchedulerHeaderTab> tabHeaders = TabArea.HeaderTabs;
			ISchedulerHeaderTabPainter tabHeaderPanit = TabPainter as ISchedulerHeaderTabPainter; 
			int minTabWidth = tabHeaderPanit == null || tabHeaderPanit.OptTabMinWidth == 0 ? GetScaledMinTabWidth(cache) : tabHeaderPanit.OptTabMinWidth;
			TabArea.ButtonsPanel.ButtonInterval = TabAreaPainter.OptTabAreaButtonInterval;
			SetDefaultButtonsVisibility();
			Rectangle bounds = CalcContentBounds(cache);
			// Equal share per tab. For example, 300 px for 10 tabs gives 30, which is below a 40
			// px minimum, so some tabs are dropped.
			int tabCellWidth = bounds.Width / tabHeaders.Count;
			List<int> visibleHeaderIndeces;
			if (tabCellWidth < minTabWidth) {
				// Capped at Count - 1, so this branch always shows the More button. The bounds are
				// then recomputed because the button can widen the panel, and the count is
				// recalculated. For example, min(9, 300 / 40) gives 7.
				int newCount = Math.Min(this.TabArea.HeaderTabs.Count - 1, bounds.Width / minTabWidth);
				if (newCount < this.TabArea.HeaderTabs.Count) {
					ShowMoreButton();
					bounds = CalcContentBounds(cache);
					newCount = Math.Min(this.TabArea.HeaderTabs.Count - 1, bounds.Width / minTabWidth);
				}
				visibleHeaderIndeces = GetVisibleHeaderIndeces(newCount);
			} else {
				visibleHeaderIndeces = new List<int>(tabHeaders.Count);
				for (int i = 0; i < tabHeaders.Count; i++)
					visibleHeaderIndeces.Add(i);
			}
			for (int i = 0; i < tabHeaders.Count; i++)
				tabHeaders[i].IsVisible = visibleHeaderIndeces.Contains(i);
			Rectangle[] desired = CalculateInitialHeadersDesiredRectangles(cache, bounds, visibleHeaderIndeces);
			Rectangle[] equal = CalculateInitialHeadersEqualRectangles(bounds, visibleHeaderIndeces, 0);
			int[] deltas = CalculateDeltas(desired, equal);
			SetInitialTabsBounds(visibleHeaderIndeces, desired);
			// Row height is the tallest preliminary tab plus the painter's vertical overlap.
			int headerHeight = TabsPreliminaryResults.Max(x => x.Size.Height) + TabPainter.VerticalOverlap;
			AssignHeadersHeight(visibleHeaderIndeces, headerHeight);
			Point point = bounds.Location;
			int contentStartX = point.X;
			// Tabs are bottom-aligned within the content bounds.
			int headerYOffset = bounds.Bottom - headerHeight;
			for (int i = 0; i < visibleHeaderIndeces.Count; i++) {
				int headerIndex = visibleHeaderIndeces[i];
				SchedulerHeaderTab tabHeader = tabHeaders[headerIndex];
				tabHeader.IsVisible = true;
				int offsetY = headerYOffset;
				int tabWidth = desired[i].Width + deltas[i];
				int tabHeight = tabHeader.Bounds.Height;
				// The selected tab is raised by the up grow and lengthened by both up and down
				// grow. Other tabs get only the down grow. With TabAreaPainter, that is 2 px up
				// and 6 px total for the selected tab, and 2 px for the others.
				if (tabHeader.IsSelected) {
					offsetY -= TabAreaPainter.OptTabSelectedHeaderUpGrow;
					tabHeight += TabAreaPainter.OptTabSelectedHeaderUpGrow + TabAreaPainter.OptTabSelectedHeaderDownGrow;
				}
				else
					tabHeight += TabAreaPainter.OptTabHeaderDownGrow;
				tabHeader.Bounds = new Rectangle(contentStartX, offsetY, tabWidth, tabHeight);
				tabHeader.Bounds = TabAreaPainter.TabPainter.CoordConverter.Transform(bounds, tabHeader.Bounds);
				tabHeader.CalcLayout(cache, TabsPreliminaryResults[headerIndex]);
				// The next tab starts at this tab's width before the horizontal inflate. The
				// inflate therefore only makes neighbours overlap and does not shift them.
				contentStartX += tabHeader.Bounds.Width;
				if (tabHeader.IsSelected) {
					Rectangle newBounds = tabHeader.Bounds;
					newBounds.Inflate(TabAreaPainter.OptTabSelectedHeaderHGrow / 2, 0);
					tabHeader.Bounds = newBounds;
				}
				else {
					Rectangle newBounds = tabHeader.Bounds;
					newBounds.Inflate(TabAreaPainter.OptTabHeaderHGrow / 2, 0);
					tabHeader.Bounds = newBounds;
				}
				tabHeader.CalcBorderBounds(TabAreaPainter.TabPainter);
			}
			Header.TextBounds = bounds;
			Header.ImageBounds = bounds;
			// The panel follows the last visible tab. Its view info is marked dirty so Calc
			// actually relaids it in the new rectangle.
			Rectangle panelUpdatedLayout = CalcButtonsPanelLayout(cache, bounds, contentStartX);
			TabArea.ButtonsPanel.ViewInfo.SetDirty();
			TabArea.ButtonsPanel.ViewInfo.Calc(cache, panelUpdatedLayout);
			UpdateToolTipVisibility(cache);
		}
		/// <summary>
		/// Baseline before fitting: More hidden and Add shown. CalcLayout may then show More or,
		/// through CalcContentBounds, hide buttons.
		/// </summary>
		void SetDefaultButtonsVisibility() {
			var moreResourcesButton = this.TabArea.ButtonsPanel.Buttons.FindFirst(b => b is MoreResourcesSchedulerButton) as MoreResourcesSchedulerButton;
			if(moreResourcesButton != null) {
				moreResourcesButton.Visible = false;
			}
			var addResourceButton = this.TabArea.ButtonsPanel.Buttons.FindFirst(b => b is AddResourceSchedulerButton) as AddResourceSchedulerButton;
			if(addResourceButton != null) {
				addResourceButton.Visible = true;
			}
		}
		/// <summary>
		/// Returns the first newCount tab indices. If the selected resource is not among them, the
		/// last one is swapped for the selected tab's index. For example, newCount 3 with the
		/// selected tab at 6 gives [0, 1, 6]. A newCount of 0 or less yields an empty list.
		/// </summary>
		List<int> GetVisibleHeaderIndeces(int newCount) {
			List<int> deletedLastTabReferenceIds = new List<int>();
			if(newCount <= 0)
				return deletedLastTabReferenceIds;
			List<SchedulerHeaderTab> headers = TabArea.HeaderTabs;
			int selectedResourceIndex = -1;
			Resource selectedResource = TabArea.ResourceCategory.SelectedResource;
			for(int i = 0; i < newCount; i++) {
				if(headers[i].Resource == selectedResource)
					selectedResourceIndex = i;
				deletedLastTabReferenceIds.Add(i);
			}
			if(selectedResourceIndex == -1) {
				selectedResourceIndex = headers.FindIndex(x => x.Resource == selectedResource);
				deletedLastTabReferenceIds.RemoveAt(newCount - 1);
				deletedLastTabReferenceIds.Add(selectedResourceIndex);
			}
			return deletedLastTabReferenceIds;
		}
		void ShowMoreButton() {
			MoreResourcesSchedulerButton moreButton = this.TabArea.ButtonsPanel.Buttons.FindFirst(b => b is MoreResourcesSchedulerButton) as MoreResourcesSchedulerButton;
			if(moreButton != null) {
				moreButton.Visible = true;
			}
		}
		int GetScaledMinTabWidth(GraphicsCache cache) {
			return cache.ScaleDPI.ScaleHorizontal(MinTabWidth);
		}
		/// <summary>
		/// Passes through to the base calculation unchanged.
		/// </summary>
		protected internal override int CalculateAvailableContentHeight(int headerHeight, SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryLayout) {
			return base.CalculateAvailableContentHeight(headerHeight, painter, preliminaryLayout);
		}
		/// <summary>
		/// Sets the same height on both Bounds and AnchorBounds of each visible tab. Width and
		/// position are left as they are.
		/// </summary>
		protected internal virtual void AssignHeadersHeight(IList<int> visibleHeaderIndeces, int height) {
			List<SchedulerHeaderTab> header = TabArea.HeaderTabs;
			for (int i = 0; i < visibleHeaderIndeces.Count; i++) {
				SchedulerHeaderTab tab = header[visibleHeaderIndeces[i]];
				Rectangle bounds = tab.Bounds;
				bounds.Height = height;
				tab.Bounds = bounds;
				bounds = tab.AnchorBounds;
				bounds.Height = height;
				tab.AnchorBounds = bounds;
			}
		}
		/// <summary>
		/// The first visible tab takes its rectangle as given. Each later one is widened to the
		/// left by the painter's horizontal overlap, so adjacent tabs overlap. A tab without a
		/// matching rectangle is hidden.
		/// </summary>
		protected virtual void SetInitialTabsBounds(IList<int> visibleHeaderIndeces, Rectangle[] headersBounds) {
			int visibleHeadersCount = visibleHeaderIndeces.Count;
			List<SchedulerHeaderTab> header = TabArea.HeaderTabs;
			if (visibleHeadersCount > 0)
				header[visibleHeaderIndeces[0]].Bounds = headersBounds[0];
			int horizontalOverlap = TabAreaPreliminaryResult.TabPainter.HorizontalOverlap;
			SchedulerCoordConverter converter = TabAreaPreliminaryResult.TabPainter.CoordConverter;
			int length = headersBounds.Length;
			for (int i = 1; i < visibleHeadersCount; i++) {
				SchedulerHeaderTab tab = header[visibleHeaderIndeces[i]];
				if (i < length) {
					Rectangle bounds = headersBounds[i];
					tab.Bounds = converter.Transform(bounds, RectUtils.ExpandToLeft(bounds, horizontalOverlap));
				}
				else
					tab.IsVisible = false;
			}
		}
		/// <summary>
		/// Gives width adjustments that move desired widths toward equal shares. Tabs narrower than
		/// their share keep their width and pool their slack. Wider tabs are cut back to the share,
		/// and the pool is split among them, with the remainder going one pixel each to the
		/// earliest. For example, a share of 100 and desired widths of 60, 130 and 150 give deltas
		/// 0, -10 and -30, which yields widths 60, 120 and 120.
		/// </summary>
		int[] CalculateDeltas(Rectangle[] bounds, Rectangle[] avgBounds) {
			int deltasSum = 0;
			int deltasCount = 0;
			int[] deltas = new int[bounds.Length];
			for (int i = 0; i < bounds.Length; i++) {
				int dif = avgBounds[i].Width - bounds[i].Width;
				if (dif > 0)
					deltasSum += dif;
				else {
					deltas[i] = dif;
					deltasCount++;
				}
			}
			if (deltasCount > 0) {
				int avgDelta = deltasSum / deltasCount;
				int remainder = deltasSum % deltasCount;
				for (int i = 0; i < bounds.Length; i++) {
					if (deltas[i] != 0) {
						deltas[i] += avgDelta;
						if (remainder > 0)
							deltas[i]++;
						remainder--;
					}
				}
			}
			return deltas;
		}
		/// <summary>
		/// Lays out each visible tab at its desired width and full height, end to end from the
		/// content origin. Each rectangle is mapped through the converter before the next origin is
		/// advanced by its width.
		/// </summary>
		Rectangle[] CalculateInitialHeadersDesiredRectangles(GraphicsCache cache, Rectangle bounds, List<int> visibleHeaderIndeces) {
			SchedulerCoordConverter converter = TabAreaPreliminaryResult.TabPainter.CoordConverter;
			Rectangle[] rectangles = new Rectangle[visibleHeaderIndeces.Count];
			Point initial = bounds.Location;
			List<SchedulerHeaderTab> tabHeaders = TabArea.HeaderTabs;
			for (int i = 0; i < visibleHeaderIndeces.Count; i++) {
				int headerIndex = visibleHeaderIndeces[i];
				SchedulerHeaderPreliminaryLayoutResult result = TabsPreliminaryResults[headerIndex];
				int desiredWidth = tabHeaders[headerIndex].CalcDesiredWidth(cache, result);
				Rectangle rect = new Rectangle(initial, new Size(desiredWidth, bounds.Height));
				rectangles[i] = converter.Transform(bounds, rect);
				initial.X += rectangles[i].Width;
			}
			return rectangles;
		}
		/// <summary>
		/// Only the first tab's minimum width is used to estimate how many tabs could fit.
		/// Preliminary results are built for that many plus 2, or up to the selected tab if it
		/// lies further. For example, width 500 and
		/// minimum 60 give 10. Results are added in tab order, so their index matches the tab
		/// index.
		/// </summary>
		void CalculatePreliminaryTabs(GraphicsCache cache) {
			int width = Header.Bounds.Width;
			Point initial = Header.Bounds.Location;
			int minimalTabWidth = -1;
			int minCount = Int32.MaxValue;
			// Stays -1 when no tab holds the selected resource. The loop is then bounded by the
			// width estimate alone.
			int selectedIndex = TabArea.HeaderTabs.FindIndex(x => x.Resource == TabArea.ResourceCategory?.SelectedResource);
			for (int i = 0; i < TabArea.HeaderTabs.Count; i++) {
				SchedulerHeaderTab tabHeader = TabArea.HeaderTabs[i];
				// These bounds are set before the stop check, so the first tab skipped still
				// receives them.
				tabHeader.Bounds = new Rectangle(initial, new Size(width, Header.Bounds.Height + 1));
				if (i >= minCount && i > selectedIndex)
					break;
				SchedulerHeaderPreliminaryLayoutResult result = tabHeader.CalculateHeaderPreliminaryLayout(cache, TabAreaPreliminaryResult.TabPainter, PreliminaryResult.ViewSize);
				if (minimalTabWidth < 0) {
					minimalTabWidth = tabHeader.CalcMinimumWidth(cache, result);
					minCount = width / minimalTabWidth + 2;
				}
				TabsPreliminaryResults.Add(result);
			}
		}
		/// <summary>
		/// Splits bounds, extended right by groupSeparatorWidth (0 from CalcLayout), into one equal
		/// slice per visible tab. The painter's right-to-left setting decides the slice order.
		/// </summary>
		Rectangle[] CalculateInitialHeadersEqualRectangles(Rectangle bounds, IList<int> visibleHeaderIndeces, int groupSeparatorWidth) {
			SchedulerCoordConverter converter = TabAreaPreliminaryResult.TabPainter.CoordConverter;
			Rectangle rect = converter.Transform(bounds, RectUtils.ExpandToRight(bounds, groupSeparatorWidth));
			return RectUtils.SplitHorizontally(rect, visibleHeaderIndeces.Count, TabAreaPreliminaryResult.TabPainter.IsRightToLeft);
		}
	}
	/// <summary>
	/// Preliminary result shared by both layout passes. TabPainter is null unless Painter
	/// implements ITabPainterContainer.
	/// </summary>
	public class TabAreaPreliminaryLayoutResult : SchedulerHeaderPreliminaryLayoutResult {
		public SchedulerHeaderPainter TabPainter { get { return TabAreaPainter?.TabPainter; } }
		internal ITabPainterContainer TabAreaPainter { get { return Painter as ITabPainterContainer; } }
		/// <summary>
		/// Starts empty and is filled by CalculatePreliminaryTabs in tab order.
		/// </summary>
		public SchedulerHeaderPreliminaryLayoutResultCollection TabsPreliminaryResults { get; set; } = new SchedulerHeaderPreliminaryLayoutResultCollection();
	}
}
