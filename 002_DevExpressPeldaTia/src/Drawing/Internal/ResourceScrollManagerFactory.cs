/*
 * Picks and maintains the manager that scrolls resources pixel by pixel, or returns null when the
 * view's settings call for none. The timeline manager treats the scroll area as a stack of equal
 * containers, each one resource height plus a group separator. From a single pixel offset it
 * derives fractional first and last visible indices, scrollbar metrics, and a translation matrix
 * used for painting. Clearing Valid makes Maximum, LargeChange and SmallChange recompute when they
 * are next read. A locker keeps index callbacks and state updates from running while a pixel-first
 * operation is in progress.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing.Internal {
    internal static class ResourceScrollManagerFactory {
        /// <summary>
        /// In None mode, an existing timeline manager is kept, or a new one is made. In Full mode,
        /// a new auto-height manager is made on every call. Any other mode gets null.
        /// </summary>
        public static IResourceScrollManager Create(TimelineView view) {
            // The as-cast gives null when the inner view holds no manager or one of another type,
            // and a null result is what leads to creation in the None branch.
            IResourceScrollManager resourceScrollManager = view.WinInnerView.ResourcePerPixelScrollManager as TimelineResourceScrollManager;
            var mode = view.CellsAutoHeightOptions.AutoHeightMode;
            if (mode == SchedulerCellAutoHeightMode.None) {
                if (resourceScrollManager == null) {
                    resourceScrollManager = new TimelineResourceScrollManager(view);
                    resourceScrollManager.Initialize();
                }
            } else if (mode == SchedulerCellAutoHeightMode.Full) {
                // This branch does not look at the existing manager, so each call replaces it with
                // a freshly initialized one.
                resourceScrollManager = new TimelineResourceScrollManagerAutoHeight(view);
                resourceScrollManager.Initialize();
            } else {
                resourceScrollManager = null;
            }
            return resourceScrollManager;
        }

        /// <summary>
        /// Per-pixel scrolling applies only to a positive fixed column width, or to a positive
        /// appointment width in AppointmentWidth mode; every other case returns null.
        /// </summary>
        public static IResourceScrollManager Create(DayView view) {
            IResourceScrollManager resourceScrollManager = view.WinInnerView.ResourcePerPixelScrollManager as DayViewResourceScrollManager;
            if (view.ColumnWidth > 0 && view.ColumnWidthMode == ColumnWidthMode.FixedColumnWidth) {
                // When ShouldRaiseCustomDayViewColumnWidth is true, a missing manager is created
                // as the auto-width kind instead of the fixed one.
                if (view.Control.ShouldRaiseCustomDayViewColumnWidth()) {
                    if (resourceScrollManager == null) {
                        resourceScrollManager = new DayViewResourceScrollManagerAutoWidth(view);
                        resourceScrollManager.Initialize();
                    }
                } else if (resourceScrollManager == null) {
                    resourceScrollManager = new DayViewResourceScrollManager(view);
                    resourceScrollManager.Initialize();
                }
            } else if (view.AppointmentDisplayOptions.AppointmentWidth > 0 && view.ColumnWidthMode == ColumnWidthMode.AppointmentWidth) {
                if (resourceScrollManager == null) {
                    resourceScrollManager = new DayViewResourceScrollManagerAutoWidth(view);
                    resourceScrollManager.Initialize();
                }
            } else {
                resourceScrollManager = null;
            }

            return resourceScrollManager;
        }
    }

    internal class TimelineResourceScrollManager : IResourceScrollManager, IPerPixelScrollInfo {
        int maximum;
        int largeChange;
        int smallChange;
        #region fields
        #region SetFirstVisibleResourceIndexLocker
        /// <summary>
        /// Shared by DoPixelFirstOperation, UpdateVisibleResourceIndices and UpdateState. While an
        /// action runs under it, the IfNotLocked paths skip their work, so an index callback and an
        /// offset recompute cannot feed back into each other.
        /// </summary>
        SchedulerLocker SetFirstVisibleResourceIndexLocker { get; set; } = new SchedulerLocker();
        #endregion
        #endregion
        public TimelineResourceScrollManager(TimelineView view) {
            View = view;
            
        }
        internal int VerticalOverlap => View?.ViewInfo?.Painter.HorizontalHeaderPainter.VerticalOverlap ?? 0;

        public IDxMatrix ScrollMatrix { get; set; }
        
        public double FirstVisibleIndex { get; private set; }

        public double LastVisibleIndex { get; private set; }

        /// <summary>
        /// Counts containers that are fully or partly visible; for example, first 1.5 and last 4.2
        /// give ceil 5 minus floor 1, which is 4.
        /// </summary>
        public int VisibleResourceCount {
            get {
                return (int)Math.Ceiling(LastVisibleIndex) - (int)Math.Floor(FirstVisibleIndex);
            }
        }

        public int ResourceScrollOffset { get; set; }
        bool Valid { get; set; }
        TimelineView View { get; set; }
        IntersectClipper Clipper { get; set; }
        Rectangle ViewPortBounds { get; set; }
        /// <summary>
        /// Recomputes from the current offset when Valid is false. Because UpdateState skips its
        /// work while the locker is held, a read made inside a pixel-first operation returns the
        /// last stored value.
        /// </summary>
        public int Maximum {
            get {
                if (!Valid) {
                    UpdateState(this.ResourceScrollOffset);
                }
                return maximum;
            }
            private set { maximum = value; }
        }

        public int LargeChange {
            get {
                if (!Valid) {
                    UpdateState(this.ResourceScrollOffset);
                }
                return largeChange;
            }
            private set { largeChange = value; }
        }

        public int SmallChange {
            get {
                if (!Valid) {
                    UpdateState(this.ResourceScrollOffset);
                }
                return smallChange;
            }
            private set { smallChange = value; }
        }
        #region IResourceScrollManager implementation
        /// <summary>
        /// Calls UpdateStateCore directly rather than UpdateState, so the recompute happens even
        /// while the locker is held. BeginUpdate and EndUpdate group the three scrollbar
        /// assignments into one update.
        /// </summary>
        public void EnsureScrollBarValid(ScrollBarBase scrollBar) {
            UpdateStateCore(this.ResourceScrollOffset);
            if (scrollBar != null) {
                scrollBar.BeginUpdate();
                scrollBar.Maximum = Maximum;
                scrollBar.LargeChange = LargeChange;
                scrollBar.Value = ResourceScrollOffset;
                scrollBar.EndUpdate();
            }
        }

        public void DoPixelFirstOperation(Action action) {
            SetFirstVisibleResourceIndexLocker.DoLockedAction(action);
        }

        /// <summary>
        /// Clears Valid so the next read of a scrollbar metric recomputes it. The truncated first
        /// index is reported only when no pixel-first operation is running.
        /// </summary>
        public void UpdateVisibleResourceIndices(Action<int> setFirstVisibleResourceIndex) {
            Valid = false;
            UpdateFirstLastVisibleIndices();
            SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => {
                setFirstVisibleResourceIndex((int)FirstVisibleIndex);
            });
        }

        public void UpdateState(int scrollOffset) {
            SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => {
                UpdateStateCore(scrollOffset);
            });
        }
        /// <summary>
        /// Gives the pixel offset inside the first visible container; for example, offset 250 with
        /// container height 100 gives index 2, so the result is 250 minus 200, which is 50.
        /// </summary>
        public int CalculatePaintOffset() {
            int currResNum = (int)FirstVisibleIndex;
            return this.ResourceScrollOffset - currResNum * GetDefaultContainerHeight();
        }

        /// <summary>
        /// Converts the view's first visible resource index to a pixel offset; for example, index 3
        /// with container height 100 gives 300.
        /// </summary>
        public void SetFirstVisibleResourceIndex(int firstVisibleResourceIndex) {
            UpdateState(View.FirstVisibleResourceIndex * GetDefaultContainerHeight());
        }

        /// <summary>
        /// Sets up a translation that shifts painting up by the paint offset, and records the
        /// resource area bounds that ApplyScrollModifier uses. Call EndResourceScroll afterwards to
        /// dispose the matrix.
        /// </summary>
        public void BeginResourceScroll(GraphicsCache cache) {
            this.ScrollMatrix = cache.CreateMatrix(1f, 0f, 0f, 1f, 0f, -CalculatePaintOffset());
            ViewPortBounds = GetViewInfo().CalculateResourceScrollAreaBounds();
        }
        public ScrollContainerModifier ApplyScrollModifier(GraphicsCache cache) {
            return new ScrollContainerModifier(cache, ScrollMatrix, ViewPortBounds);
        }
        /// <summary>
        /// The null-conditional calls followed by nulling mean a second call does nothing.
        /// </summary>
        public void EndResourceScroll() {
            Clipper?.Dispose();
            Clipper = null;
            this.ScrollMatrix?.Dispose();
            this.ScrollMatrix = null;
        }

        /// <summary>
        /// Maps bounds into scroll space: the position relative to the first visible container's
        /// top, plus that container's scroll position. For example, first index 2, container height
        /// 100, container top 40 and bounds Y 90 give boundTop 50 plus 200, which is 250. The
        /// offset moves only when the bounds stick out above or below the viewport. It returns
        /// whether the offset changed, and updates neither the indices nor the scrollbar.
        /// </summary>
        public bool EnsureBoundsVisible(Rectangle bounds) {
            int firstVisibleIndex = (int)FirstVisibleIndex;
            TimelineViewInfo vi = GetViewInfo();
            var container = vi.GetContainerByIndex(firstVisibleIndex);
            int containerTop = container?.Bounds.Top ?? 0;
            int boundTop = bounds.Y - containerTop + firstVisibleIndex * GetDefaultContainerHeight();

            // The separator height is subtracted, so a trailing separator below the bounds does
            // not need to be brought into view.
            int boundBottom = bounds.Bottom - containerTop + firstVisibleIndex * GetDefaultContainerHeight() - GetGroupSeparatorWidth();

            int viewPortHeight = GetViewPortHeight();

            if (boundTop < this.ResourceScrollOffset) {
                this.ResourceScrollOffset = boundTop;
                return true;
            } else if (boundBottom > this.ResourceScrollOffset + viewPortHeight) {
                this.ResourceScrollOffset = boundBottom - viewPortHeight;
                return true;
            }
            return false;
        }
        public void Initialize() {
            UpdateState(View.FirstVisibleResourceIndex * GetDefaultContainerHeight());
        }
        #endregion
        /// <summary>
        /// Uses the same end clamp as UpdateFirstLastVisibleIndices but stores nothing; for
        /// example, total 1000, viewport 400, offset 800 and container height 100 clamp to 600,
        /// giving 6.0.
        /// </summary>
        public float CalcExactlyFirstVisibleIndex() {
            int viewPortHeight = GetViewPortHeight();
            int containerHeight = GetDefaultContainerHeight();
            int totalContainerHeight = CalculateTotalContainerHeight();
            int resourceScrollOffset = this.ResourceScrollOffset;
            if (resourceScrollOffset + viewPortHeight > totalContainerHeight) {
                resourceScrollOffset = Math.Max(0, totalContainerHeight - viewPortHeight);
            }
            return (float)resourceScrollOffset / containerHeight;
        }
        /// <summary>
        /// Negative when all containers together are shorter than the viewport.
        /// </summary>
        public int CalcExactlyMaxResourceScrollOffset() {
            return CalculateTotalContainerHeight() - GetViewPortHeight();
        }
        #region private methods & properties


        /// <summary>
        /// Example: offset 250, container height 100, viewport 350 and ten items give a first index
        /// of 2.5 and a last index of min(6.0, 10), which is 6.0.
        /// </summary>
        private void UpdateFirstLastVisibleIndices(int delta = 0) {
            // Before the final layout, the viewport height would come from the whole control's
            // bounds, so the indices are left as they are unless a nonzero delta is passed.
            if (!(GetViewInfo()?.IsFinalLayoutValid ?? false) && delta == 0) {
                return;
            }
            int viewPortHeight = GetViewPortHeight();
            int containerHeight = GetDefaultContainerHeight();
            int totalContainerHeight = CalculateTotalContainerHeight();
            int resourceScrollOffset = this.ResourceScrollOffset - delta;
            if (resourceScrollOffset + viewPortHeight > totalContainerHeight) {
                resourceScrollOffset = Math.Max(0, totalContainerHeight - viewPortHeight);
            }
            double firstVisibleResInd = (double)resourceScrollOffset / containerHeight;
            FirstVisibleIndex = firstVisibleResInd;
            LastVisibleIndex = Math.Min(firstVisibleResInd + (double)viewPortHeight / containerHeight, GetTotalItemCount());
        }

        /// <summary>
        /// Stores the offset, clamps it so the viewport does not run past the last container,
        /// updates the indices, and then sets the scrollbar metrics from the same totals.
        /// </summary>
        private void UpdateStateCore(int scrollOffset) {
            this.ResourceScrollOffset = scrollOffset;
            Valid = true;
            int viewPortHeight = GetViewPortHeight();
            int totalContainerHeight = CalculateTotalContainerHeight();
            if (scrollOffset + viewPortHeight > totalContainerHeight) {
                scrollOffset = Math.Max(0, totalContainerHeight - viewPortHeight);
                this.ResourceScrollOffset = scrollOffset;
            }
            int delta = 0;
            int viewPortSize = viewPortHeight;
            if (scrollOffset > totalContainerHeight - viewPortSize && totalContainerHeight > viewPortSize) {
                delta = scrollOffset - (totalContainerHeight - viewPortSize);
            }
            UpdateFirstLastVisibleIndices(delta);
            // LargeChange is capped at Maximum + 1, which is the total height, so content that
            // fits the viewport fills the whole range; for example, total 1000 and viewport 400
            // give Maximum 999 and LargeChange 400.
            this.Maximum = totalContainerHeight - 1;
            // The small step is 10 pixels, scaled by the view's horizontal DPI factor.
            this.SmallChange = View.ScaleDPI.ScaleHorizontal(10);

            this.LargeChange = Math.Min(viewPortHeight, this.Maximum + 1);
            this.Valid = true;
        }

        /// <summary>
        /// The last container has no separator after it; for example, 5 items, resource height 100
        /// and separator 4 give 5 × 104 − 4, which is 516.
        /// </summary>
        private int CalculateTotalContainerHeight() {
            return GetTotalItemCount() * GetDefaultContainerHeight() - GetGroupSeparatorWidth();
        }
        /// <summary>
        /// The last filtered resource gets its height alone; every other resource also gets the
        /// separator height.
        /// </summary>
        internal int GetActualContainerHeight(Resource resource) {
            int resCount = View.FilteredResources.Count;
            int actualHeiggt = resCount > 0 && ReferenceEquals(View.FilteredResources[resCount - 1], resource) ? 0 : GetGroupSeparatorWidth();
            return View.ResourceHeight + actualHeiggt;
        }
        internal int GetDefaultContainerHeight() {
            return View.ResourceHeight + GetGroupSeparatorWidth();
        }
        private int GetGroupSeparatorWidth() {
            // Uses the UI cache's separator height when a cache exists, and otherwise falls back
            // to GroupSeparatorWidth.
            return View.ViewInfoUICache?.GetHorizontalGroupSeparatorHeight(View) ?? View.GroupSeparatorWidth;
        }
        /// <summary>
        /// Before the final layout is valid, the control's full ViewBounds height stands in for the
        /// scroll area height.
        /// </summary>
        private int GetViewPortHeight() {
            TimelineViewInfo vi = GetViewInfo();
            bool finLay = vi?.IsFinalLayoutValid ?? false;
            if (!finLay) {
                return View.Control.ViewBounds.Height;
            } else {
                return vi.CalculateResourceScrollAreaBounds().Height;
            }
        }

        private int GetTotalItemCount() {
            int count;
            // Categories take precedence: if any filtered category exists, each category counts as
            // one container and individual resources are not counted.
            if (View.FilteredResourceCategories.Count > 0) {
                count = View.FilteredResourceCategories.Count;
            } else {
                count = View.FilteredResources.Count;
            }

            return count;
        }
        private TimelineViewInfo GetViewInfo() {
            return View.ViewInfo;
        }

        #region IPerPixelScrollInfo member
        /// <summary>
        /// Adds the paint offset to Y to turn a client point into a scroll point;
        /// PointFromScrollPoint subtracts it again.
        /// </summary>
        Point IPerPixelScrollInfo.PointToScrollPoint(Point point) {
            return new Point(point.X, CalculatePaintOffset() + point.Y);
        }

        Point IPerPixelScrollInfo.PointFromScrollPoint(Point point) {
            return new Point(point.X, -CalculatePaintOffset() + point.Y);
        }

        Point IPerPixelScrollInfo.GetOffsetPoint() {
            return new Point(0, -CalculatePaintOffset());
        }
        #endregion
        #endregion
    }
}
