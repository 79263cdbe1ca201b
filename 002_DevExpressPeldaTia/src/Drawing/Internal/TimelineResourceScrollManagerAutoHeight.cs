/*
 * Per-pixel vertical scrolling of timeline resource rows whose heights vary with content. The
 * scroll position is kept in logical units where every row (a resource, or a category when any
 * exist) counts as 100, and is mapped to pixels by walking the actual container heights from the
 * view info. UpdateState and Initialize set the logical offset and the visible index estimate,
 * EnsureScrollBarValid computes LargeChange and clamps the offset at the bottom, and
 * CalculatePaintOffset gives the pixel shift used by the drawing matrix and the point conversions.
 * Scroll bar metrics are recomputed lazily whenever Valid is cleared.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Extensions;

namespace DevExpress.PeldaTia.Drawing.Internal {
	class TimelineResourceScrollManagerAutoHeight : IResourceScrollManager, IPerPixelScrollInfo {
		/// <summary>
		/// Logical size of one row: offset 250 means row 2 is the first row, scrolled halfway.
		/// </summary>
		const int LogicalDefaultItemHeight = 100;

		int maximum;
		int largeChange;
		int smallChange;
		/// <summary>
		/// The minimum appointment height becomes SmallChange; without view info or UI cache it
		/// falls back to 10 scaled by DPI.
		/// </summary>
		public TimelineResourceScrollManagerAutoHeight(TimelineView view) {
			this.View = view;
			if(View.ViewInfo != null && View.ViewInfoUICache != null) {
				TimelineViewAppointmentFinalLayoutCalculator calculator = new TimelineViewAppointmentFinalLayoutCalculator(View.ViewInfo, View.ViewInfoUICache.Cache);
				this.AppointmentMinHeight = calculator.CalculateMinAppointmentHeight();
			}
			else this.AppointmentMinHeight = View.ScaleDPI.ScaleHorizontal(10);
		}
		internal int VerticalOverlap {
			get { return View?.ViewInfo?.Painter.HorizontalHeaderPainter.VerticalOverlap ?? 0; }
		}
		/// <summary>
		/// Counts rows touched by the fractional visible range, e.g. first 1.5 and last 3.2 give 4
		/// - 1 + 1 = 4.
		/// </summary>
		public int VisibleResourceCount {
			get {
				return (int)(Math.Ceiling(LastVisibleIndex) - Math.Floor(FirstVisibleIndex)) + 1;
			}
		}
		#region IResourceScrollManager
		public IDxMatrix ScrollMatrix { get; set; }
		public double FirstVisibleIndex { get; private set; }
		public double LastVisibleIndex { get; private set; }
		public int ResourceScrollOffset { get; set; }
		/// <summary>
		/// Reading any of these three while Valid is false first runs EnsureScrollBarValid without
		/// a scroll bar, so the values are recomputed before use.
		/// </summary>
		public int Maximum { get { if(!Valid) EnsureScrollBarValid(null); return maximum; } private set { maximum = value; } }
		public int LargeChange { get { if(!Valid) EnsureScrollBarValid(null); return largeChange; } private set { largeChange = value; } }
		public int SmallChange { get { if(!Valid) EnsureScrollBarValid(null); return smallChange; } private set { smallChange = value; } }
		bool Valid { get; set; }
		TimelineView View { get; set; }
		IntersectClipper Clipper { get; set; }
		Rectangle ViewPortBounds { get; set; }
		int AppointmentMinHeight { get; }
		#endregion
		#region Public Methods
		public void Initialize() {
			UpdateState(View.FirstVisibleResourceIndex * LogicalDefaultItemHeight);
		}
		/// <summary>
		/// UpdateState and UpdateVisibleResourceIndices route their work through
		/// DoLockedActionIfNotLocked on this locker, while DoPixelFirstOperation runs its action
		/// through DoLockedAction on it.
		/// </summary>
		public SchedulerLocker SetFirstVisibleResourceIndexLocker { get; set; } = new SchedulerLocker();
		public void DoPixelFirstOperation(Action action) {
			SetFirstVisibleResourceIndexLocker.DoLockedAction(action);
		}
		#endregion
		#region ExactlyFirstVisibleIndex
		public float CalcExactlyFirstVisibleIndex() {
			return (float)CalcExactlyFirstVisibleIndex(ResourceScrollOffset);
		}
		/// <summary>
		/// Offset 250 gives index 2.5; CalcScrollOffset is the rounded inverse.
		/// </summary>
		public double CalcExactlyFirstVisibleIndex(int logicalOffset) {
			return logicalOffset / (double)LogicalDefaultItemHeight;
		}
		public int CalcScrollOffset(double firstVisibleIndex) {
			return (int)Math.Round(LogicalDefaultItemHeight * firstVisibleIndex);
		}
		#endregion
		#region Max Scroll Offset
		/// <summary>
		/// Total logical height minus the logical height that fits the viewport at the bottom, e.g.
		/// 5 rows with 150 fitting give 350.
		/// </summary>
		public int CalcExactlyMaxResourceScrollOffset() {
			int count = GetTotalItemCount();
			int viewPortHeight = CalculateScrollViewportHeightAtBottom();
			return LogicalDefaultItemHeight * count - viewPortHeight;
		}
		#endregion
		/// <summary>
		/// Clears Valid so the next metric read recalculates, then hands the truncated first index
		/// to the caller's setter.
		/// </summary>
		public void UpdateVisibleResourceIndices(Action<int> setFirstVisibleResourceIndex) {
			this.Valid = false;
			UpdateFirstLastVisibleIndices();
			SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => {
				setFirstVisibleResourceIndex((int)FirstVisibleIndex);
			});
		}
		/// <summary>
		/// Returns false when there is no view info, the bounds already lie strictly inside the
		/// scroll area, or no container holds the shifted top-left point. Otherwise scrolls so that
		/// point sits at the top: container index 3 of height 80 with the point 20 px below its top
		/// gives 300 + 100 * 20 / 80 = 325.
		/// </summary>
		public bool EnsureBoundsVisible(Rectangle bounds) {
			TimelineViewInfo viewInfo = GetViewInfo();
			if(viewInfo == null) return false;

			Rectangle resourceScrollBounds = viewInfo.CalculateResourceScrollAreaBounds();
			// Adding the paint offset turns viewport coordinates into unscrolled content
			// coordinates that match the container bounds.
			Rectangle globalBounds = bounds.WithOffset(0, CalculatePaintOffset());
			if(resourceScrollBounds.Top < bounds.Y && bounds.Bottom < resourceScrollBounds.Bottom)
				return false;
			SchedulerViewCellContainer container = viewInfo.CellContainers.FirstOrDefault(x => x.Bounds.Contains(globalBounds.Location));
			if(container == null)
				return false;
			int containerIndex = viewInfo.GetIndexByContainer(container);
			if(containerIndex < 0)
				return false;
			ResourceScrollOffset = containerIndex * LogicalDefaultItemHeight + (LogicalDefaultItemHeight * (globalBounds.Y - container.Bounds.Y) / container.Bounds.Height);
			return true;

		}
		public void UpdateState(int scrollOffset) {
			SetFirstVisibleResourceIndexLocker.DoLockedActionIfNotLocked(() => UpdateStateCore(scrollOffset));
		}
		/// <summary>
		/// Computes LargeChange as the logical height of the viewport by walking rows from the
		/// partly visible first row. Offset 250 with a 100 px viewport and rows 2, 3, 4 of 60, 40
		/// and 60 px: row 2 shows 50 units = 30 px, row 3 adds 100 units for 40 px, and the last 30
		/// px of row 4 add 50, giving 200.
		/// </summary>
		public void EnsureScrollBarValid(ScrollBarBase scrollBar) { 
			int viewPortHeight = GetViewPortHeight();
			int newFirstVisibleIndex = ResourceScrollOffset / LogicalDefaultItemHeight;
			int newFirstVisibleIndexHeight = LogicalDefaultItemHeight - ResourceScrollOffset % LogicalDefaultItemHeight;
			int containerHeight = GetActualContainerHeight(newFirstVisibleIndex);
			int partlyVisibleContainerHeight = (containerHeight * newFirstVisibleIndexHeight / LogicalDefaultItemHeight);
			// The viewport fits inside the visible part of the first row, so LargeChange is just
			// the viewport's share of that row.
			if(viewPortHeight < partlyVisibleContainerHeight) {
				newFirstVisibleIndexHeight = (int)Math.Round(viewPortHeight / ((double)containerHeight) * (LogicalDefaultItemHeight));
				viewPortHeight = 0;
			}
			else viewPortHeight -= partlyVisibleContainerHeight;
			while(viewPortHeight > 0) {
				newFirstVisibleIndex++;
				if(newFirstVisibleIndex >= GetTotalItemCount())
					break;
				containerHeight = GetActualContainerHeight(newFirstVisibleIndex);
				// -1 means no container exists for this index.
				if(containerHeight == -1)
					break;
				if(viewPortHeight < containerHeight) {
					newFirstVisibleIndexHeight += (int)Math.Round(viewPortHeight / ((double)containerHeight) * (LogicalDefaultItemHeight));
					viewPortHeight = 0;
					break;
				}
				else viewPortHeight -= containerHeight;
				newFirstVisibleIndexHeight += LogicalDefaultItemHeight;
			}
			// Pixels left over mean the rows ran out before the viewport filled, so the offset is
			// moved to the bottom; if all rows fit, the offset becomes 0 and LargeChange spans
			// every row.
			if(viewPortHeight > 0) {
				newFirstVisibleIndexHeight = CalculateScrollViewportHeightAtBottom();
				int newScrollOffset = LogicalDefaultItemHeight * GetTotalItemCount() - newFirstVisibleIndexHeight;
                if(newScrollOffset >= 0)
                    ResourceScrollOffset = newScrollOffset;
                else {
                    ResourceScrollOffset = 0;
                    newFirstVisibleIndexHeight = LogicalDefaultItemHeight * GetTotalItemCount();
                }
			}
			Maximum = LogicalDefaultItemHeight * GetTotalItemCount() - 1;
			SmallChange = AppointmentMinHeight;
			LargeChange = newFirstVisibleIndexHeight;
			UpdateScrollBar(scrollBar);
			Valid = true;
		}
		/// <summary>
		/// No-op for a null scroll bar; BeginUpdate and EndUpdate group both assignments.
		/// </summary>
		void UpdateScrollBar(ScrollBarBase scrollBar) {
			if(scrollBar == null) return;
			scrollBar.BeginUpdate();
			try {
				scrollBar.LargeChange = LargeChange;
				scrollBar.Value = ResourceScrollOffset;
			} finally {
				scrollBar.EndUpdate();
			}
		}
		/// <summary>
		/// Pixel shift of the content: full heights of rows from ActualFirstVisibleResourceIndex up
		/// to the partly visible row, plus the scrolled-off share of that row rounded up, clamped
		/// so the last row ends at the viewport bottom. Offset 250, rows 0 and 1 of 60 and 40 px,
		/// row 2 of 80 px: 100 + 40 = 140; with 300 px of rows and a 200 px viewport it clamps to
		/// 100.
		/// </summary>
		public int CalculatePaintOffset() {
			TimelineViewInfo viewInfo = GetViewInfo();
			int firstVisibleIndex = ResourceScrollOffset / LogicalDefaultItemHeight; // partial visible 
			if(viewInfo.GetContainerByIndex(firstVisibleIndex) == null)
				return 0;
			int firstCompletelyVisibleIndex = ResourceScrollOffset / LogicalDefaultItemHeight;

			int topPixelsOffset = 0;
			for(int i = View.ActualFirstVisibleResourceIndex; i < firstCompletelyVisibleIndex; i++) {
				// Missing containers count as 0 here rather than -1.
				topPixelsOffset += GetActualContainerHeight(i, 0);
			}
			
			int deltaWithPartial = topPixelsOffset + (int)Math.Ceiling(GetActualContainerHeight(firstVisibleIndex) * CalculateMultiplier());
		
			if(deltaWithPartial != 0) {
				int containersSectionSize = 0;
				for(int i = 0; i < View.FilteredResources.Count; i++) {
					containersSectionSize += GetActualContainerHeight(i, 0);
				}
				if(deltaWithPartial + GetViewPortHeight() > containersSectionSize) {
					// bottom position for last item
					deltaWithPartial = containersSectionSize - GetViewPortHeight();
				}
			}
			
			return deltaWithPartial;
		}

		/// <summary>
		/// Scrolled-off fraction of the first row: 250 gives 0.5.
		/// </summary>
		internal double CalculateMultiplier() {
			return (double)(ResourceScrollOffset % LogicalDefaultItemHeight) / LogicalDefaultItemHeight;
		}

		/// <summary>
		/// Same calculation as CalculatePaintOffset but returns only the bottom clamp correction,
		/// zero or negative: in the example there, 100 - 140 = -40; 0 when no clamp applies.
		/// </summary>
		internal int CalculateDeltaPaintOffset() {
			TimelineViewInfo viewInfo = GetViewInfo();
			int firstVisibleIndex = ResourceScrollOffset / LogicalDefaultItemHeight; // partial visible 
			if(viewInfo.GetContainerByIndex( firstVisibleIndex) == null)
				return 0;
			int firstCompletelyVisibleIndex = ResourceScrollOffset / LogicalDefaultItemHeight;

			int topPixelsOffset = 0;
			for(int i = View.ActualFirstVisibleResourceIndex; i < firstCompletelyVisibleIndex; i++) {
				topPixelsOffset += GetActualContainerHeight(i, 0);
			}

			int deltaWithPartial = topPixelsOffset + (int)Math.Ceiling(GetActualContainerHeight(firstVisibleIndex) * CalculateMultiplier());

			if(deltaWithPartial != 0) {
				int containersSectionSize = 0;
				for(int i = 0; i < View.FilteredResources.Count; i++) {
					containersSectionSize += GetActualContainerHeight(i, 0);
				}
				if(deltaWithPartial + GetViewPortHeight() > containersSectionSize) {
					// bottom position for last item
					return containersSectionSize - GetViewPortHeight() - deltaWithPartial;
				}
			}
			return 0;
		}

		#region IResourceScrollManager Members
		public void SetFirstVisibleResourceIndex(int firstVisibleResourceIndex) {
			UpdateState(View.FirstVisibleResourceIndex * LogicalDefaultItemHeight);
		}
		#endregion
		#region IResourceScrollManager Members
		/// <summary>
		/// Stores a translation moving content up by the paint offset, plus the scroll area bounds,
		/// for ApplyScrollModifier to use; EndResourceScroll disposes the matrix afterwards.
		/// </summary>
		public void BeginResourceScroll(DevExpress.Utils.Drawing.GraphicsCache cache) {
			int offset = CalculatePaintOffset();
			this.ScrollMatrix = cache.CreateMatrix(1, 0, 0, 1, 0, -offset);
			ViewPortBounds = GetViewInfo().CalculateResourceScrollAreaBounds();
		}
		public ScrollContainerModifier ApplyScrollModifier(DevExpress.Utils.Drawing.GraphicsCache cache) {
			return new ScrollContainerModifier(cache, ScrollMatrix, ViewPortBounds);
		}
		public void EndResourceScroll() {
			if(Clipper != null) {
				Clipper.Dispose();
				Clipper = null;
			}
			if(ScrollMatrix != null) {
				ScrollMatrix.Dispose();
				ScrollMatrix = null;
			}
		}
		/// <summary>
		/// MaxHeight 0 means no limit; MinHeight is capped by MaxHeight, e.g. 50 and 30 give 30,
		/// and 0 falls back to the minimum resource header height, 20 without view info.
		/// </summary>
		int GetMinContainerHeight() {
			int maxHeight = View.CellsAutoHeightOptions.MaxHeight;
			if(maxHeight == 0) maxHeight = int.MaxValue;
			int minHeight = Math.Min(View.CellsAutoHeightOptions.MinHeight, maxHeight);
			if(minHeight != 0) return minHeight;
			return CalculateMinResourceHeadersHeight();
		}
		int CalculateMinResourceHeadersHeight() {
			return View.ViewInfo?.CalculateMinResourceHeadersHeight() ?? 20;
		}
		#endregion
		/// <summary>
		/// Clears Valid last so LargeChange and the bottom clamp are recomputed on the next read.
		/// </summary>
		void UpdateStateCore(int logicalScrollOffset) {
			ResourceScrollOffset = logicalScrollOffset;
			int count = GetTotalItemCount();
			UpdateFirstLastVisibleIndices();
			SmallChange = AppointmentMinHeight;
			Maximum = LogicalDefaultItemHeight * count - 1;
			Valid = false;
		}
		/// <summary>
		/// Estimates the visible range from the minimum row height, so it can count more rows than
		/// actually fit. Client height 300, minimum 50, 10 rows, offset 700: 6 rows fit, first is
		/// min(7, 4) = 4, last is min(10, 9) = 9.
		/// </summary>
		void UpdateFirstLastVisibleIndices(int delta = 0) {
			int minContainerHeight = GetMinContainerHeight();
			int viewPortHeight = View.Control.ClientBounds.Height;
			int itemCount = GetTotalItemCount();
			double visibleResourceCount = Math.Min(viewPortHeight / (double)minContainerHeight, itemCount);
			int scrollOffset = ResourceScrollOffset - delta;
			FirstVisibleIndex = Math.Min((double)scrollOffset / LogicalDefaultItemHeight, itemCount - visibleResourceCount);
			LastVisibleIndex = Math.Min(FirstVisibleIndex + (viewPortHeight / (double)minContainerHeight), itemCount - 1);
		}
		int GetGroupSeparatorWidth() {
			// Separator height plus header overlap; without the UI cache it uses
			// GroupSeparatorWidth.
			return (View.ViewInfoUICache?.GetHorizontalGroupSeparatorHeight(View) + VerticalOverlap) ?? View.GroupSeparatorWidth + VerticalOverlap;
		}
		/// <summary>
		/// Height includes the separator below the row except for the last row; a missing container
		/// returns defaultHeight, -1 unless given.
		/// </summary>
		int GetActualContainerHeight(int index, int defaultHeight = -1) {
			TimelineViewInfo viewInfo = GetViewInfo();
			SchedulerViewCellContainer container = viewInfo.GetContainerByIndex(index);
			int separatorHeight = (index == GetTotalItemCount() - 1) ? 0 : GetGroupSeparatorWidth();
			 
			if(container == null) 
				return defaultHeight;
			return container.Bounds.Height + separatorHeight;
		}
		int GetViewPortHeight() {
			TimelineViewInfo viewInfo = GetViewInfo();
			if(viewInfo == null) return View.Control.ClientBounds.Height;
			return viewInfo.CalculateResourceScrollAreaBounds().Height;
		}
		/// <summary>
		/// Walks up from the last row: each row that fits adds 100, and the row cut at the top adds
		/// its visible share. Viewport 100, last row 60, row above 80: 100 + 40 / 80 * 100 = 150.
		/// </summary>
		int CalculateScrollViewportHeightAtBottom() {
			int currentIndex = GetTotalItemCount() - 1;
			int viewPortHeight = GetViewPortHeight();
			int viewPortOffset = 0;
            while(viewPortHeight > 0) {
                int currentContainerHeight = GetActualContainerHeight(currentIndex);
                if(currentContainerHeight == -1)
                    break;
				if(viewPortHeight < currentContainerHeight) {
					int offset = (int)Math.Round(LogicalDefaultItemHeight * (double)viewPortHeight / currentContainerHeight);
					viewPortOffset += offset;
					break;
				}
				viewPortOffset += LogicalDefaultItemHeight;
				viewPortHeight -= currentContainerHeight;
				currentIndex--;
			}
			return Math.Max(0, viewPortOffset);
		}
		/// <summary>
		/// Categories are the rows when any exist, otherwise resources.
		/// </summary>
		int GetTotalItemCount() {
			return View.FilteredResourceCategories.Count > 0 ? View.FilteredResourceCategories.Count : View.FilteredResources.Count;
		}
		TimelineViewInfo GetViewInfo() {
			return View.ViewInfo;
		}
		#region IPerPixelScrollInfo

		/// <summary>
		/// Viewport to content coordinates by adding the paint offset; PointFromScrollPoint
		/// subtracts it.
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

		/// <summary>
		/// Pixel height of a resource's row plus separator; a resource with no container uses the
		/// minimum container height.
		/// </summary>
		internal int GetContainerHeight(Resource res) {
			SchedulerViewCellContainer container = View.ViewInfo.GetCellContainers().Find(x => x.Resource == res);
			int index = View.ViewInfo.GetCellContainers().IndexOf(container);
			int separatorHeight = (index == GetTotalItemCount() - 1) ? 0 : GetGroupSeparatorWidth();
			return (container != null ? container.Bounds.Height : GetMinContainerHeight()) + separatorHeight;
		}
	}
}
