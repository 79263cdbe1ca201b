/*
 * Horizontal resource scrolling for a day view whose group columns have varying pixel widths. Each
 * group item (the single ungrouped block, each filtered resource category, or each filtered
 * resource) takes 100 logical scroll units. ResourceScrollOffset therefore holds the item index
 * times 100 plus the fraction scrolled into the current item. The scroll bar metrics are derived
 * from this value by walking real container widths, and CalculatePaintOffset turns it into a pixel
 * shift. BeginResourceScroll, ApplyScrollModifier and EndResourceScroll bracket painting with that
 * shift. Changes through UpdateState and UpdateVisibleResourceIndices run only when the shared
 * locker is free, and DoPixelFirstOperation holds that same locker.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing.Internal {
    class DayViewResourceScrollManagerAutoWidth : IResourceScrollManager, IPerPixelScrollInfo {
        int maximum;
        int largeChange;
        int smallChange;
        /// <summary>
        /// Logical units per item. An offset of 250 means item 2, scrolled halfway in.
        /// </summary>
        const int LogicalDefaultItemWidth = 100;
        /// <summary>
        /// Added to each group separator width in GetGroupSeparatorWidth. It is zero while the view
        /// or its view info is null.
        /// </summary>
        internal int VerticalOverlap => View?.ViewInfo?.Painter.HorizontalHeaderPainter.VerticalOverlap ?? 0;

        /// <summary>
        /// DoPixelFirstOperation holds this locker, and UpdateState and
        /// UpdateVisibleResourceIndices go through DoLockedActionIfNotLocked on it.
        /// </summary>
        public SchedulerLocker SetFirstVisibleResourceIndexLocker { get; set; } = new SchedulerLocker();

        public DayViewResourceScrollManagerAutoWidth(DayView view) {
            View = view;
        }
        public int VisibleResourceCount {
            get {
                // Counts every item that is even partly visible. With First 1.5 and Last 3.2 this
                // gives 4 - 1 + 1 = 4.
                return (int)(Math.Ceiling(LastVisibleIndex) - Math.Floor(FirstVisibleIndex)) + 1;
            }
        }
        public DevExpress.Utils.Drawing.IDxMatrix ScrollMatrix { get; set; }
        public double FirstVisibleIndex { get; private set; }
        public double LastVisibleIndex { get; private set; }
        public int ResourceScrollOffset { get; set; }
        /// <summary>
        /// Maximum, LargeChange and SmallChange are recomputed lazily. Once Valid is cleared, the
        /// next read runs EnsureScrollBarValid without a scroll bar.
        /// </summary>
        public int Maximum {
            get {
                if (!Valid)
                    EnsureScrollBarValid(null);
                return maximum;
            }
            private set { maximum = value; }
        }
        public int LargeChange {
            get {
                if (!Valid)
                    EnsureScrollBarValid(null);
                return largeChange;
            }
            private set { largeChange = value; }
        }
        public int SmallChange {
            get {
                if (!Valid)
                    EnsureScrollBarValid(null);
                return smallChange;
            }
            private set { smallChange = value; }
        }
        bool Valid { get; set; }
        DayView View { get; set; }
        IntersectClipper Clipper { get; set; }
        private Rectangle ViewPortBounds { get; set; }

        public void Initialize() {
            // Starts from the view's whole-item first visible index, so the fractional part of the
            // offset is zero.
            UpdateState(View.FirstVisibleResourceIndex * LogicalDefaultItemWidth);
        }
        public void DoPixelFirstOperation(Action action) {
            SetFirstVisibleResourceIndexLocker.DoLockedAction(action);
        }
        public float CalcExactlyFirstVisibleIndex() {
            return (float)CalcExactlyFirstVisibleIndex(ResourceScrollOffset);
        }
        public double CalcExactlyFirstVisibleIndex(int logicalOffset) {
            // Converts logical units to a fractional item index, so 250 becomes 2.5.
            return logicalOffset / (double)LogicalDefaultItemWidth;
        }
        public int CalcExactlyMaxResourceScrollOffset() {
            var totalCount = GetTotalItemCount();
            var scrollVisibleWidth = CalculateScrollViewportWidthAtRight();
            // The largest offset that still fills the viewport: total logical width minus the
            // logical width of the items that fit at the right end.
            return LogicalDefaultItemWidth * totalCount - scrollVisibleWidth;
        }
        public void UpdateVisibleResourceIndices(Action<int> setFirstVisibleResourceIndex) {
            // Clears Valid so the scroll metrics are rebuilt on the next read. The callback gets
            // the truncated first index, and it is skipped while the locker is held.
            Valid = false;
            UpdateFirstLastVisibleIndices();
            SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => setFirstVisibleResourceIndex((int)FirstVisibleIndex));
        }
        public bool EnsureBoundsVisible(Rectangle bounds) {
            var viewInfo = GetViewInfo();
            if (viewInfo == null)
                return false;

            var scrollArea = viewInfo.CalculateResourceScrollAreaBounds();
            // Shifts the bounds by the current pixel offset so they can be matched against
            // unscrolled container bounds.
            var globalBounds = bounds.WithOffset(CalculatePaintOffset(), 0);
            // Returns false with the offset unchanged when the bounds already lie strictly inside
            // the scroll area.
            if (scrollArea.Left < bounds.Left && bounds.Right < scrollArea.Right)
                return false;

            var container = viewInfo.CellContainers.FirstOrDefault(x => x.Bounds.Contains(globalBounds.Location));
            if (container == null)
                return false;

            var containerIndex = GetIndexByContainer(container);
            if (containerIndex < 0)
                return false;

            // Places the target point at the start of the viewport. For container index 2 at X 400
            // with width 200 and a point at X 450, the result is 200 + 100 * 50 / 200 = 225.
            ResourceScrollOffset = (containerIndex * LogicalDefaultItemWidth) +
                (LogicalDefaultItemWidth * (globalBounds.X - container.Bounds.X)) / container.Bounds.Width;
            return true;
        }
        public void UpdateState(int scrollOffset) {
            SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => UpdateStateCore(scrollOffset));
        }
        /// <summary>
        /// Derives LargeChange, the viewport width in logical units, by walking containers from the
        /// current offset. For example, take offset 250, a 200 px current cell and a 300 px
        /// viewport. The remaining half of that cell is 50 units and 100 px, which leaves 200 px. A
        /// next cell of 150 px fits (150 units, 50 px left). A following 100 px cell adds round(50
        /// / 100 * 100) = 50, so LargeChange is 200.
        /// </summary>
        public void EnsureScrollBarValid(ScrollBarBase scrollBar) {
            var curScrollViewportSize = GetViewPortWidth();
            var curItemIndex = ResourceScrollOffset / LogicalDefaultItemWidth;
            var largeChange = LogicalDefaultItemWidth - (ResourceScrollOffset % LogicalDefaultItemWidth);
            var curCellWidth = GetActualContainerWidth(curItemIndex);
            int curVisibleHeaderWidth = curCellWidth * largeChange / LogicalDefaultItemWidth;
            // If the viewport is narrower than what is left of the current cell, LargeChange is
            // just the part of that cell which fits.
            if (curScrollViewportSize < curVisibleHeaderWidth) {
                largeChange = (int)Math.Round(curScrollViewportSize / (double)curCellWidth * LogicalDefaultItemWidth);
                curScrollViewportSize = 0;
            }
            else {
                curScrollViewportSize -= curVisibleHeaderWidth;
            }
            while (curScrollViewportSize > 0) {
                curItemIndex++;
                if (curItemIndex >= GetTotalItemCount())
                    break;
                curCellWidth = GetActualContainerWidth(curItemIndex);
                // A width of -1 means no container exists for the index, so the walk stops.
                if (curCellWidth == -1)
                    break;
                if (curScrollViewportSize < curCellWidth) {
                    largeChange += (int)Math.Round((double)curScrollViewportSize / curCellWidth * LogicalDefaultItemWidth);
                    curScrollViewportSize = 0;
                    break;
                }
                curScrollViewportSize -= curCellWidth;
                largeChange += LogicalDefaultItemWidth;
            }

            // Viewport width left over means the offset ran past the last item. The offset is then
            // pulled back so the last item ends at the right edge. When even everything fits, the
            // offset becomes 0 and LargeChange covers all items.
            if (curScrollViewportSize > 0) {
                largeChange = CalculateScrollViewportWidthAtRight();
                int maxResourceScrollOffset = LogicalDefaultItemWidth * GetTotalItemCount() - largeChange;
                if (maxResourceScrollOffset >= 0)
                    ResourceScrollOffset = maxResourceScrollOffset;
                else {
                    ResourceScrollOffset = 0;
                    largeChange = LogicalDefaultItemWidth * GetTotalItemCount();
                }
            }
            // The scroll range is 0 to 100 times the item count minus 1, with LargeChange as the
            // thumb size.
            Maximum = LogicalDefaultItemWidth * GetTotalItemCount() - 1;
            SmallChange = 1;
            LargeChange = largeChange;
            UpdateScrollBar(scrollBar);
            Valid = true;
        }
        void UpdateScrollBar(ScrollBarBase scrollBar) {
            if (scrollBar == null)
                return;
            // Both values are set inside BeginUpdate/EndUpdate, and EndUpdate runs even if a
            // setter throws.
            scrollBar.BeginUpdate();
            try {
                scrollBar.LargeChange = LargeChange;
                scrollBar.Value = ResourceScrollOffset;
            }
            finally {
                scrollBar.EndUpdate();
            }
        }
        /// <summary>
        /// Converts the logical offset to pixels. It adds the widths of the items from the view's
        /// actual first visible resource index up to the current item, then the scrolled fraction
        /// of the current item rounded up. If that would show space past the end of all items, or
        /// the last full page is reached, the offset is clamped to total width minus viewport
        /// width. The sign is flipped for right-to-left layouts.
        /// </summary>
        public int CalculatePaintOffset() {
            DayViewInfo viewInfo = GetViewInfo();
            int singleResourceIndex = ResourceScrollOffset / LogicalDefaultItemWidth;
            // Returns 0 when there is no container for the current item index.
            if (GetContainerByIndex(singleResourceIndex) == null)
                return 0;
            var firstVisibleContainer = ResourceScrollOffset / LogicalDefaultItemWidth;
            int result = 0;
            for (int i = View.ActualFirstVisibleResourceIndex; i < firstVisibleContainer; i++) {
                result += GetActualContainerWidth(i, 0);
            }
            int offset = result + (int)Math.Ceiling(GetActualContainerWidth(singleResourceIndex, -1) * CalculateMultiplier());
            if (offset != 0) {
                int normWidth = 0;
                if (View.ActualGroupType != SchedulerGroupType.None) {
                    for (int i = 0; i < View.FilteredResources.Count; i++) {
                        normWidth += GetActualContainerWidth(i, 0);
                    }
                }
                else normWidth += GetActualContainerWidth(0, -1);
                if (offset + GetViewPortWidth() > normWidth || LargeChange + ResourceScrollOffset == LogicalDefaultItemWidth)
                    offset = normWidth - GetViewPortWidth();
            }
            return View.Control.IsRightToLeft ? -offset : offset;
        }
        internal double CalculateMultiplier() {
            // The fraction scrolled into the current item, so 250 gives 0.5.
            return (ResourceScrollOffset % LogicalDefaultItemWidth) / (double)LogicalDefaultItemWidth;
        }
        public void SetFirstVisibleResourceIndex(int firstVisibleResourceIndex) {
            // The argument is not used. State is rebuilt from the view's own
            // FirstVisibleResourceIndex.
            UpdateState(View.FirstVisibleResourceIndex * LogicalDefaultItemWidth);
        }
        public void BeginResourceScroll(GraphicsCache cache) {
            // Translates drawing left by the pixel offset and records the scroll area that
            // ApplyScrollModifier later uses as the viewport.
            ScrollMatrix = cache.CreateMatrix(1, 0, 0, 1, -CalculatePaintOffset(), 0);
            ViewPortBounds = GetViewInfo().CalculateResourceScrollAreaBounds();
        }
        public ScrollContainerModifier ApplyScrollModifier(GraphicsCache cache) {
            return new ScrollContainerModifier(cache, ScrollMatrix, ViewPortBounds);
        }
        /// <summary>
        /// Disposes the matrix created in BeginResourceScroll. The null checks let it run without a
        /// matching Begin.
        /// </summary>
        public void EndResourceScroll() {
            Clipper?.Dispose();
            Clipper = null;
            ScrollMatrix?.Dispose();
            ScrollMatrix = null;
        }
        int GetMinContainerWidth() {
            var viewColumnWidth = View.ColumnWidth;
            // A column width of 0 means "not set", and 20 px is used instead.
            return viewColumnWidth == 0 ? CalculateMinResourceHeadersWidth() : viewColumnWidth;
        }
        int CalculateMinResourceHeadersWidth() {
            return 20;
        }
        void UpdateStateCore(int logicalScrollOffset) {
            // Only SmallChange and Maximum are set here. Clearing Valid leaves LargeChange to be
            // recomputed on its next read.
            ResourceScrollOffset = logicalScrollOffset;
            int totalCount = GetTotalItemCount();
            UpdateFirstLastVisibleIndices();
            SmallChange = 1;
            Maximum = LogicalDefaultItemWidth * totalCount - 1;
            Valid = false;
        }
        /// <summary>
        /// Estimates visible indices from the minimum column width rather than actual widths. For
        /// example, a 300 px client area with 20 px columns allows 15 headers. With 5 items that is
        /// capped to 5, so FirstVisibleIndex is capped at 5 - 5 = 0.
        /// </summary>
        void UpdateFirstLastVisibleIndices(int delta = 0) {
            var singleItemWidth = GetMinContainerWidth();
            int clientWidth = View.Control.ClientBounds.Width;
            int totalCount = GetTotalItemCount();
            var headersVisibleCount = Math.Min(clientWidth / (double)singleItemWidth, totalCount);
            var resourceScrollOffset = ResourceScrollOffset - delta;
            FirstVisibleIndex = Math.Min(resourceScrollOffset / (double)LogicalDefaultItemWidth, totalCount - headersVisibleCount);
            LastVisibleIndex = Math.Min(FirstVisibleIndex + clientWidth / (double)singleItemWidth, totalCount - 1);
        }
        int GetGroupSeparatorWidth() {
            // With grouping, it uses the UI cache's separator width plus the overlap. If the cache
            // is null, the whole sum is null and the view's GroupSeparatorWidth plus the overlap
            // is used instead.
            int width = View.ActualGroupType == SchedulerGroupType.None ? 0 : (View.ViewInfoUICache?.GetVerticalGroupSeparatorWidth(View) + VerticalOverlap)
                ?? View.GroupSeparatorWidth + VerticalOverlap;

            return width;
        }
        /// <summary>
        /// Pixel width of one item: the summed bounds of its cell containers plus a trailing
        /// separator, except on the last item. Ungrouped, it is the sum of all containers for any
        /// index. An index out of range, or an item with no containers, returns defaultWidth, which
        /// is -1 unless a caller passes another value.
        /// </summary>
        int GetActualContainerWidth(int index, int defaultWidth = -1) {
            int actualWidth = defaultWidth;

            DayViewInfo viewInfo = GetViewInfo();
            if (View.ActualGroupType == SchedulerGroupType.None)
                return viewInfo.CellContainers.Sum(x => x.Bounds.Width);
            int separatorWidth =  index == GetTotalItemCount() - 1 ? 0 : GetGroupSeparatorWidth();
            // Categories take priority over resources whenever the filtered category list is
            // non-empty, matching GetTotalItemCount.
            if (View.FilteredResourceCategories?.Count > 0) { 
                ResourceCategory category = index >= 0 && index < View.FilteredResourceCategories.Count
                ? View.FilteredResourceCategories[index]
                : null;
                if (category == null)
                    return actualWidth;

                var containers = viewInfo.CellContainers.Where(x => x.ResourceCategory == category);
                if (containers.Count() > 0)
                    return containers.Sum(x => x.Bounds.Width) + separatorWidth;

                return actualWidth;
            }
            Resource resource = index >= 0 && index < View.FilteredResources.Count
            ? View.FilteredResources[index]
            : null;
            if (resource == null)
                return actualWidth;
            var currentResourceContainers = viewInfo.CellContainers.Where(x => x.Resource == resource);

            if (currentResourceContainers.Count() > 0)
                return currentResourceContainers.Sum(x => x.Bounds.Width) + separatorWidth;

            return actualWidth;
        }
        int GetViewPortWidth() {
            var viewInfo = GetViewInfo();
            if (viewInfo == null)
                return View.Control.ClientBounds.Width;
            return viewInfo.CalculateResourceScrollAreaBounds().Width;
        }
        /// <summary>
        /// Walks backward from the last item and sums the logical units that fit in the viewport. A
        /// partly fitting item adds its rounded percentage. For example, a 250 px viewport with a
        /// 200 px last item and a 100 px previous item gives 100 + 50 = 150.
        /// </summary>
        int CalculateScrollViewportWidthAtRight() {
            var containerIndex = GetTotalItemCount() - 1;
            var scrollViewportWidth = GetViewPortWidth();
            int scrollWidth = 0;
            while (scrollViewportWidth > 0) {
                int containerWidth = GetActualContainerWidth(containerIndex);
                if (containerWidth == -1)
                    break;

                if (scrollViewportWidth < containerWidth) {
                    int percentage = (int)Math.Round(100d * scrollViewportWidth / containerWidth);
                    scrollWidth += percentage;
                    break;
                }

                scrollWidth += LogicalDefaultItemWidth;
                scrollViewportWidth -= containerWidth;
                containerIndex--;
            }
            return Math.Max(0, scrollWidth);
        }
        /// <summary>
        /// One item when ungrouped. Otherwise it is the filtered category count if there are any
        /// categories, else the filtered resource count.
        /// </summary>
        int GetTotalItemCount() {
            return View.ActualGroupType == SchedulerGroupType.None
                ? 1
                : View.FilteredResourceCategories.Count > 0
                    ? View.FilteredResourceCategories.Count
                    : View.FilteredResources.Count;
        }
        DayViewInfo GetViewInfo() {
            return View.ViewInfo;
        }

        #region IPerPixelScrollInfo implementation
        /// <summary>
        /// These conversions add or subtract the same pixel offset that BeginResourceScroll applies
        /// to drawing.
        /// </summary>
        Point IPerPixelScrollInfo.PointToScrollPoint(Point point) {
            return new Point(CalculatePaintOffset() + point.X, point.Y);
        }
        Point IPerPixelScrollInfo.PointFromScrollPoint(Point point) {
            return new Point(-CalculatePaintOffset() + point.X, point.Y);
        }
        Point IPerPixelScrollInfo.GetOffsetPoint() {
            return new Point(-CalculatePaintOffset(), 0);
        }
        #endregion

        /// <summary>
        /// The fractional index is truncated. Ungrouped, the container list is indexed directly.
        /// </summary>
        SchedulerViewCellContainer GetContainerByIndex(double indexFactor)  {
            int index = (int)indexFactor;
            if (View.ActualGroupType == SchedulerGroupType.None)
                return View.ViewInfo.CellContainers[index];

            if (View.FilteredResourceCategories?.Count > 0) {
                ResourceCategory category = index >= 0 && index < View.FilteredResourceCategories.Count
                ? View.FilteredResourceCategories[index]
                : null;
                if (category == null)
                    return null;
                // Categories are matched by Id, and resources by reference.
                return View.ViewInfo.CellContainers.Find(x => x.ResourceCategory?.Id == category.Id);
            }
            else {
                Resource resource = index >= 0 && index < View.FilteredResources.Count
                ? View.FilteredResources[index]
                : null;
                if (resource == null)
                    return null;
                return View.ViewInfo.CellContainers.Find(x => x.Resource == resource);
            }
        }
        /// <summary>
        /// Returns -1 when the container's category or resource is not in the filtered list, and
        /// EnsureBoundsVisible treats that as "not found".
        /// </summary>
        internal int GetIndexByContainer(SchedulerViewCellContainer container) {
            if (View.FilteredResourceCategories?.Count > 0) {
                var category = container.ResourceCategory;
                return View.FilteredResourceCategories.IndexOf(category);
            }
            else {
                var resource = container.Resource;
                return View.FilteredResources.IndexOf(resource);
            }
        }
    }
}
