/*
 * Adds optional per-pixel resource scrolling to an inner timeline view. A resource scroll manager
 * is created from the factory only while the view reports per-pixel scrolling, and it is set to
 * null otherwise. Every change to the first visible resource index is passed on to that manager.
 * The class also finds the time under a hit point and shifts the control's Start so that a given
 * date lines up with the cell under a point.
 */
#region Using Directives
using System;
using System.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
#endregion
namespace DevExpress.PeldaTia.Native {
	public class WinInnerTimelineView : InnerTimelineView {
		public WinInnerTimelineView(IInnerSchedulerViewOwner owner, ITimelineViewProperties properties)
			: base(owner, properties) {
		}
		#region Properties
		internal int LastVisibleResourceIndex { get; set; }
		/// <summary>
		/// Stays null until first needed, and whenever per-pixel scrolling is off.
		/// </summary>
		internal IResourceScrollManager ResourcePerPixelScrollManager { get; set; }
		protected override bool IsSupportResourcePerPixelScrolling {
			get {
				return TimelineView.IsPerPixelScroll();
			}
		}
		TimelineView TimelineView { get { return (TimelineView)Owner; } }
		#endregion
		/// <summary>
		/// The base runs first, and the manager is then kept in step with the new index.
		/// </summary>
		protected internal override void SetFirstVisibleResourceIndexCore(int value) {
			base.SetFirstVisibleResourceIndexCore(value);
			if(ResourcePerPixelScrollManager != null)
				ResourcePerPixelScrollManager.SetFirstVisibleResourceIndex(value);
		}
		internal override int ActualResourcesPerPage {
			get {
				if (!TimelineView.IsPerPixelScroll())
					return base.ActualResourcesPerPage;
				// The manager is created on demand, so the next line can read it.
				if (ResourcePerPixelScrollManager == null)
					UpdateResourcePerPixelScrollManager();
				int resourceCount = Owner?.FilteredCategoryCount ?? FilteredResources.Count;
				int visibleResourceCount = ResourcePerPixelScrollManager.VisibleResourceCount;
				// Example: a manager fitting 5 resources with only 3 filtered resources gives 3
				// per page.
				return Math.Min(visibleResourceCount, resourceCount);
			}
		}
		internal void UpdateResourcePerPixelScrollManager() {
			if (!TimelineView.IsPerPixelScroll()) {
				ResourcePerPixelScrollManager = null;
				return;
			}
			ResourcePerPixelScrollManager = ResourceScrollManagerFactory.Create(TimelineView);
		}
		internal override void UpdateResourceScrollManagerVisibleIndexes() {
			if (ResourcePerPixelScrollManager == null)
				UpdateResourcePerPixelScrollManager();
			// The manager reports the index back through SetFirstVisibleResourceIndexCore, so the
			// base index and the manager stay in sync.
			ResourcePerPixelScrollManager?.UpdateVisibleResourceIndices(x => SetFirstVisibleResourceIndexCore(x));
		}
		protected internal override DateTime GetActualDate(ISchedulerHitInfo hitInfo, Point point) {
			SchedulerHitInfo conrolHit = hitInfo as SchedulerHitInfo;
			// A hit that is not a SchedulerHitInfo gets only the start of its layout interval, not
			// the exact time at the point.
			if (conrolHit == null)
				return hitInfo.FindFirstLayoutHitInfo().ViewInfo.Interval.Start;
			TimelineViewInfo viewInfo = TimelineView.ViewInfo;
			return viewInfo.CalculateActualTime(conrolHit.FindFirstLayoutHitInfo().ViewInfo.Bounds, conrolHit.FindFirstLayoutHitInfo().ViewInfo.Interval, point);
		}
		protected internal override void AlignIntervalByDate(DateTime date, Point point) {
			TimeScale scale = InnerVisibleIntervals.Scale;
			DateTime alignedDate = scale.Floor(date);
			int scaleWidth = scale.Width;
			Rectangle cellBounds = TimelineView.ViewInfo.CellContainers[0].Cells[0].Bounds;
			int startInnerCellX = cellBounds.X;
			DateTime moveBackStartDate = alignedDate;
			// Counts whole cells from the first cell's left edge to the point. Example: cell X
			// 100, width 50 and point X 260 give 3. A point to the left of the cell gives zero or
			// less, so Start stays at the floored date.
			int cellShiftCount = (point.X - startInnerCellX) / scaleWidth; 
			for (int i = 0; i < cellShiftCount; i++) {
				// Each shift steps back at least once and keeps going past hidden dates, so only
				// visible cells are counted.
				do {
					moveBackStartDate = scale.GetPrevDate(moveBackStartDate);
				} while (!scale.IsDateVisible(moveBackStartDate));
			}
			((TimelineView)Owner).Control.Start = moveBackStartDate;
		}
		/// <summary>
		/// Same calculator as the Gantt view, built from this view's TimelineView owner.
		/// </summary>
		protected internal override void PopulateVisibleIntervalsCore(DateTime date) {
			TimelineVisibleIntervalCalculator calculator = new TimelineVisibleIntervalCalculator(this.TimelineView, date);
			calculator.PopulateVisibleIntervals(InnerVisibleIntervals);
		}
	}
}
