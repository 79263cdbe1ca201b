using System.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region ViewLogicalGrid
	/// <summary>
	/// A view seen as a grid of logical steps that a pixel offset (a drag or pan) scrolls by: the
	/// grid of each view turns the offset into whole steps; a step along the view's time axis
	/// (weeks down the week view, base-scale cells across the timeline) moves the start date (the
	/// day view's time rows move its top row time instead), a
	/// step along the other axis moves the first visible resource. Views without a grid get none.
	/// </summary>
	public abstract class ViewLogicalGrid {
		readonly SchedulerViewBase viewBase;
		protected ViewLogicalGrid(SchedulerViewBase view) {
			this.viewBase = view;
		}
		protected SchedulerViewBase ViewBase { get { return viewBase; } }
		/// <summary>Where the drag started, in control coordinates.</summary>
		protected Point StartPoint { get; private set; }
		public static ViewLogicalGrid Create(SchedulerViewBase view) {
			SchedulerGroupType groupType = view.Control.GroupType;
			TimelineView timelineView = view as TimelineView;
			if (timelineView != null)
				return groupType == SchedulerGroupType.Date ? new TimelineViewGroupByDateGrid(timelineView) : new TimelineViewGrid(timelineView);
			DayView dayView = view as DayView;
			if (dayView != null) {
				if (groupType == SchedulerGroupType.Resource)
					return new DayViewGroupByResourceGrid(dayView);
				if (groupType == SchedulerGroupType.Date)
					return new DayViewGroupByDateGrid(dayView);
				return new DayViewGrid(dayView);
			}
			WeekView weekView = view as WeekView;
			if (weekView == null)
				return null;
			if (groupType == SchedulerGroupType.Resource)
				return new WeekViewGroupByResourceGrid(weekView);
			if (groupType == SchedulerGroupType.Date)
				return new WeekViewGroupByDateGrid(weekView);
			return new WeekViewGrid(weekView);
		}
		public void Initialize(Point startPoint) {
			StartPoint = startPoint;
		}
		/// <summary>Scrolls by the whole steps in the offset; returns the pixels they stand for.</summary>
		public int ScrollVertical(int physicalOffset) {
			ScrollDeltaInfo delta = CalculateVerticalDelta(physicalOffset);
			ScrollLogical(delta.LogicalDelta, !(ViewBase is TimelineView));
			return delta.PhysicalDelta;
		}
		public int ScrollHorizontal(int physicalOffset) {
			ScrollDeltaInfo delta = CalculateHorizontalDelta(physicalOffset);
			ScrollLogical(delta.LogicalDelta, ViewBase is TimelineView);
			return delta.PhysicalDelta;
		}
		protected abstract ScrollDeltaInfo CalculateVerticalDelta(int physicalOffset);
		protected abstract ScrollDeltaInfo CalculateHorizontalDelta(int physicalOffset);
		void ScrollLogical(int logicalDelta, bool alongTime) {
			if (logicalDelta == 0)
				return;
			if (!alongTime) {
				ViewBase.FirstVisibleResourceIndex += logicalDelta;
				return;
			}
			ScrollAlongTime(logicalDelta);
		}
		/// <summary>Moves the view's dates by whole steps: weeks, or the timeline's base-scale cells.</summary>
		protected virtual void ScrollAlongTime(int logicalDelta) {
			TimelineView timelineView = ViewBase as TimelineView;
			if (timelineView == null) {
				ViewBase.Control.Start = ViewBase.Control.Start.AddDays(7 * logicalDelta);
				return;
			}
			TimeScale scale = timelineView.InnerView.BaseScale;
			System.DateTime start = scale.Floor(ViewBase.Control.Start);
			for (int i = 0; i < logicalDelta; i++)
				start = scale.GetNextDate(start);
			for (int i = 0; i > logicalDelta; i--)
				start = scale.GetPrevDate(start);
			ViewBase.Control.Start = start;
		}
	}
	#endregion
}
