/*
 * Keeps a horizontal pixel offset across the resource (or resource category) columns of a day
 * view, and from it derives the scroll bar range and the fractional first and last visible column
 * indices. It also supplies a translation matrix and point conversions for painting and
 * hit-testing. Each column is ColumnWidth times the visible interval count plus one group
 * separator, and the total width drops the last separator. UpdateState clamps the offset and
 * recomputes everything. The Maximum, LargeChange and SmallChange getters recompute lazily once
 * UpdateVisibleResourceIndices clears Valid. BeginResourceScroll must run before
 * ApplyScrollModifier, and EndResourceScroll disposes the matrix it created.
 */
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Native;
using System;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing.Internal {
	#region DayViewResourceScrollManager
	class DayViewResourceScrollManager : IResourceScrollManager, IPerPixelScrollInfo {
		int maximum;
		int largeChange;
		int smallChange;
		/// <summary>
		/// Shared by DoPixelFirstOperation, UpdateState and the first-index callback, so these
		/// calls are coordinated through one lock object.
		/// </summary>
		SchedulerLocker SetFirstVisibleResourceIndexLocker { get; set; } = new SchedulerLocker();
		public DayViewResourceScrollManager(DayView view) {
			this.View = view;
		}
		public IDxMatrix ScrollMatrix { get; set; }
		public double FirstVisibleIndex { get; private set; }
		public double LastVisibleIndex { get; private set; }
		/// <summary>
		/// Counts every column touched, even partly. For example, first 1.69 and last 3.99 give
		/// ceil(3.99) - floor(1.69) = 4 - 1 = 3.
		/// </summary>
		public int VisibleResourceCount { get { return (int)(Math.Ceiling(LastVisibleIndex) - Math.Floor(FirstVisibleIndex)); } }
		/// <summary>
		/// Pixel offset from the left edge of the first column, in unmirrored coordinates.
		/// </summary>
		public int ResourceScrollOffset { get; set; }
		public int Maximum {
			get {
				if (!Valid)
					UpdateState(ResourceScrollOffset);
				return maximum;
			}
			private set { maximum = value; }
		}
		public int LargeChange {
			get {
				if (!Valid)
					UpdateState(ResourceScrollOffset);
				return largeChange;
			}
			private set {
				largeChange = value;
			}
		}
		public int SmallChange {
			get {
				if (!Valid)
					UpdateState(ResourceScrollOffset);
				return smallChange;
			}
			private set { smallChange = value; }
		}
		bool Valid { get; set; }
		DayView View { get; set; }
		IntersectClipper Clipper { get; set; }
		Rectangle ViewPortBounds { get; set; }
		public void EnsureScrollBarValid(ScrollBarBase scrollBar) {
			// Calls UpdateStateCore directly, not through the locker, so the scroll bar always
			// gets freshly clamped values. BeginUpdate and EndUpdate group the three assignments.
			UpdateStateCore(ResourceScrollOffset);
			if(scrollBar != null) {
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
		public void UpdateVisibleResourceIndices(Action<int> setFirstVisibleResourceIndex) {
			// Clearing Valid makes the next Maximum, LargeChange or SmallChange read recompute the
			// range.
			Valid = false;
			UpdateFirstLastVisibleIndices();
			SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => { setFirstVisibleResourceIndex((int)FirstVisibleIndex); });
		}
		public void UpdateState(int scrollOffset) {
			SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => UpdateStateCore(scrollOffset));
		}
		public int CalculatePaintOffset() {
			int firstIndex = (int)FirstVisibleIndex;
			// Gives the pixels scrolled into the first visible column. With a column width of 305,
			// offset 615 and first index 1, the result is 615 - 305 = 310. The value is negated
			// for right-to-left layout.
			int resourcesScrollPixOffset = ResourceScrollOffset - firstIndex * GetDefaultContainerWidth();
			if (!View.Control.IsRightToLeft)
				return resourcesScrollPixOffset;
			return -resourcesScrollPixOffset;
		}
		public void SetFirstVisibleResourceIndex(int firstVisibleResourceIndex) {
			UpdateState(View.FirstVisibleResourceIndex * GetDefaultContainerWidth());
		}
		public void BeginResourceScroll(GraphicsCache cache) {
			// The matrix shifts drawing left by the paint offset, so content laid out at
			// unscrolled positions lands where it is seen.
			ScrollMatrix = cache.CreateMatrix(1, 0, 0, 1, -CalculatePaintOffset(), 0);
			ViewPortBounds = GetViewInfo().CalculateResourceScrollAreaBounds();
		}
		public ScrollContainerModifier ApplyScrollModifier(GraphicsCache cache) {
			return new ScrollContainerModifier(cache, ScrollMatrix, ViewPortBounds);
		}
		public void EndResourceScroll() {
			Clipper?.Dispose();
			Clipper = null;
			ScrollMatrix?.Dispose();
			ScrollMatrix = null;
		}
		public bool EnsureBoundsVisible(Rectangle bounds) {
			int firstIndex = (int)FirstVisibleIndex;
			SchedulerViewCellContainer firstContainer = GetContainerByIndex(firstIndex);
			int containerBoundsLeft = firstContainer?.Bounds.Left ?? 0;
			// Converts the item's view position into scroll coordinates. It measures from the
			// first visible container's left edge (0 if none is found) and adds the pixel start of
			// that column.
			int itemLeft = bounds.Left - containerBoundsLeft + firstIndex * GetDefaultContainerWidth();
			// The right edge leaves out one group separator, so a trailing separator alone never
			// forces a scroll.
			int itemRight = bounds.Right - containerBoundsLeft + firstIndex * GetDefaultContainerWidth() - GetGroupSeparatorWidth();
			int viewPortWidth = GetViewPortWidth();
			// The left edge is checked first, so an item wider than the viewport is aligned by its
			// left side. Only ResourceScrollOffset changes here, and the indices and range stay as
			// they were until UpdateState or EnsureScrollBarValid runs.
			if (itemLeft < ResourceScrollOffset) {
				ResourceScrollOffset = itemLeft;
				return true;
			}
			if (itemRight > ResourceScrollOffset + viewPortWidth) {
				ResourceScrollOffset = itemRight - viewPortWidth;
				return true;
			}
			return false;
		}
		public void Initialize() {
			UpdateState(View.FirstVisibleResourceIndex * GetDefaultContainerWidth());
		}
		public float CalcExactlyFirstVisibleIndex() {
			int viewPortWidth = GetViewPortWidth();
			int containerWidth = GetDefaultContainerWidth();
			int totalWidth = CalculateTotalContainerWidth();
			int res = ResourceScrollOffset;
			// Uses the same clamp as UpdateStateCore, so the result is the first column index that
			// painting will actually use.
			if (res + viewPortWidth > totalWidth)
				res = Math.Max(0, totalWidth - viewPortWidth);
			return (float)res / containerWidth;
		}
		public int CalcExactlyMaxResourceScrollOffset() {
			return CalculateTotalContainerWidth() - GetViewPortWidth();
		}
		/// <summary>
		/// Computes the indices against the control's client width, not the viewport width. delta
		/// moves the start back so the last column is reached at the maximum offset.
		/// </summary>
		void UpdateFirstLastVisibleIndices(int delta = 0) {
			int viewBoundsWidth = View.Control.ClientBounds.Width;
			int containerWidth = GetDefaultContainerWidth();
			int totalWidth = CalculateTotalContainerWidth();
			int res = ResourceScrollOffset - delta;
			// Stops the offset past the last column. When everything fits, the start becomes 0.
			if (res + viewBoundsWidth > totalWidth)
				res = Math.Max(0, totalWidth - viewBoundsWidth);
			double firstInd = (double)res / containerWidth;
			FirstVisibleIndex = firstInd;
			// Clamped to the item count so a partly empty tail does not report columns that do not
			// exist.
			LastVisibleIndex = Math.Min(firstInd + (double)viewBoundsWidth / containerWidth, GetTotalItemCount());
		}
		void UpdateStateCore(int scrollOffset) {
			ResourceScrollOffset = scrollOffset;
			Valid = true;
			int viewPortWidth = GetViewPortWidth();
			int totalItemsWidth = CalculateTotalContainerWidth();
			// Offsets that would show space past the last column are pulled back. For example,
			// with a total of 1215, a viewport of 600 and an offset of 1000, the offset becomes
			// 615.
			if (scrollOffset + viewPortWidth > totalItemsWidth)
				ResourceScrollOffset = scrollOffset = Math.Max(0, totalItemsWidth - viewPortWidth);
			int alterableDelta = 0;
			int controlWidth = View.Control.ClientBounds.Width;
			// Applies when the client area is wider than the viewport. With a total of 1215, a
			// control width of 700 and an offset of 615, delta is 615 - 515 = 100, so the indices
			// start at 515 / 305 ≈ 1.69.
			if (scrollOffset > totalItemsWidth - controlWidth && totalItemsWidth > controlWidth)
				alterableDelta = scrollOffset - (totalItemsWidth - controlWidth);
			UpdateFirstLastVisibleIndices(alterableDelta);
			// The range is 0..total-1, and LargeChange is the viewport width capped to that span.
			Maximum = totalItemsWidth - 1;
			SmallChange = View.ScaleDPI.ScaleHorizontal(10);
			LargeChange = Math.Min(viewPortWidth, Maximum + 1);
			Valid = true;
		}
		int CalculateTotalContainerWidth() {
			// For example, 4 resources with a column width of 305 and a separator of 5 give 4 *
			// 305 - 5 = 1215.
			return GetTotalItemCount() * GetDefaultContainerWidth() - GetGroupSeparatorWidth();
		}
		int GetDefaultContainerWidth() {
			// For example, a ColumnWidth of 100, 3 visible intervals and a separator of 5 give
			// 305.
			return View.ColumnWidth * View.GetVisibleIntervals().Count + GetGroupSeparatorWidth();
		}
		int GetGroupSeparatorWidth() {
			if (View.ActualGroupType == SchedulerGroupType.None)
				return 0;
			// Prefers the cached scaled separator width, and falls back to the view's raw
			// GroupSeparatorWidth when no UI cache exists.
			return View.ViewInfoUICache?.GetVerticalGroupSeparatorWidth(View) ?? View.GroupSeparatorWidth;
		}
		int GetViewPortWidth() {
			DayViewInfo viewInfo = GetViewInfo();
			bool isFinalLayoutValid = viewInfo?.IsFinalLayoutValid ?? false;
			// Until the final layout is valid, the whole view bounds stand in for the resource
			// scroll area.
			if (!isFinalLayoutValid)
				return View.Control.ViewBounds.Width;
			return viewInfo.CalculateResourceScrollAreaBounds().Width;
		}
		int GetTotalItemCount() {
			if (View.ActualGroupType == SchedulerGroupType.None)
				return 1;
			// Without grouping there is one column. Otherwise categories are counted when any
			// exist, else resources.
			return View.FilteredResourceCategories.Count > 0 ? View.FilteredResourceCategories.Count : View.FilteredResources.Count;
		}
		DayViewInfo GetViewInfo() {
			return View.ViewInfo;
		}
		#region IPerPixelScrollInfo Members
		Point IPerPixelScrollInfo.PointToScrollPoint(Point point) {
			return new Point(point.X + CalculatePaintOffset(), point.Y);
		}
		Point IPerPixelScrollInfo.PointFromScrollPoint(Point point) {
			return new Point(point.X - CalculatePaintOffset(), point.Y);
		}
		Point IPerPixelScrollInfo.GetOffsetPoint() {
			return new Point(-CalculatePaintOffset(), 0);
		}
		#endregion
		internal SchedulerViewCellContainer GetContainerByIndex(double indexFactor) {
			// The fractional index is truncated. An out-of-range index, or no matching container,
			// yields null.
			int index = (int)indexFactor;
			if (View.FilteredResourceCategories?.Count > 0) {
				ResourceCategory category = index >= 0 && index < View.FilteredResourceCategories.Count ? View.FilteredResourceCategories[index] : null;
				if (category == null)
					return null;
				// Categories are matched by Id and resources by reference, following the same
				// source that GetTotalItemCount counts.
				return View.ViewInfo.CellContainers.Find(x => x.ResourceCategory?.Id == category.Id);
			}
			Resource resource = index >= 0 && index < View.FilteredResources.Count ? View.FilteredResources[index] : null;
			if (resource == null)
				return null;
			return View.ViewInfo.CellContainers.Find(x => x.Resource == resource);
		}
	}
	#endregion
}
