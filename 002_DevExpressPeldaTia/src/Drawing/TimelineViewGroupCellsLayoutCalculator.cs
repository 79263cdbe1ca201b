using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupCellsLayoutCalculator
	/// <summary>
	/// Lays out the timeline's rows: the preliminary pass makes a Timeline per row (its cells the
	/// view's visible intervals), the final pass gives each row its bounds (CalculateTimelineBounds)
	/// and its cells equal shares of the row's width, and hands the rows to the view info.
	/// </summary>
	public abstract class TimelineViewGroupCellsLayoutCalculator : SchedulerViewCellsLayoutCalculator {
		readonly SchedulerViewCellContainerCollection timelines = new SchedulerViewCellContainerCollection();
		protected TimelineViewGroupCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal new TimelineViewInfo ViewInfo { get { return (TimelineViewInfo)base.ViewInfo; } }
		/// <summary>The rows, top to bottom.</summary>
		protected internal SchedulerViewCellContainerCollection Timelines { get { return timelines; } }
		protected internal abstract void CreateTimelines();
		/// <summary>The bounds of the row at the index, within the bounds of the cells area.</summary>
		protected internal abstract Rectangle CalculateTimelineBounds(Rectangle bounds, int index);
		protected internal override void CalculatePreliminaryLayout() {
			timelines.Clear();
			CreateTimelines();
			ViewInfo.PreliminaryLayoutResult.CellContainers.Clear();
			foreach (SchedulerViewCellContainer timeline in timelines)
				ViewInfo.PreliminaryLayoutResult.CellContainers.Add(timeline);
		}
		public override void CalcLayout(Rectangle bounds) {
			for (int i = 0; i < timelines.Count; i++) {
				SchedulerViewCellContainer timeline = timelines[i];
				Rectangle timelineBounds = CalculateTimelineBounds(bounds, i);
				timeline.Bounds = timelineBounds;
				int count = timeline.Cells.Count;
				for (int j = 0; j < count; j++) {
					int left = timelineBounds.Left + (int)((long)timelineBounds.Width * j / count);
					int right = timelineBounds.Left + (int)((long)timelineBounds.Width * (j + 1) / count);
					timeline.Cells[j].Bounds = Rectangle.FromLTRB(left, timelineBounds.Top, right, timelineBounds.Bottom);
				}
				ViewInfo.CellContainers.Add(timeline);
			}
		}
		/// <summary>A row of the resource over the interval, with a cell for each visible interval.</summary>
		protected internal Timeline CreateTimeline(Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			Timeline timeline = new Timeline(ViewInfo, resource, interval, colorSchema);
			timeline.CreateCells(View.InnerVisibleIntervals);
			return timeline;
		}
		/// <summary>A row of the category (its selected resource) over the interval.</summary>
		protected internal Timeline CreateTimeline(ResourceCategory resourceCategory, TimeInterval interval, SchedulerColorSchema colorSchema) {
			Timeline timeline = new Timeline(ViewInfo, resourceCategory, interval, colorSchema);
			timeline.CreateCells(View.InnerVisibleIntervals);
			return timeline;
		}
		/// <summary>A row kept from the timeline's last preliminary pass for the resource (or category) and interval.</summary>
		protected override SchedulerViewCellContainer GetCellContainerByResourceAndInterval(Resource resource, ResourceCategory resourceCategory, TimeInterval interval) {
			if (resourceCategory != null)
				return ViewInfo.PreliminaryLayoutResult.CellContainers.Find(cc => cc.ResourceCategory == resourceCategory && cc.Interval.Equals(interval));
			return ViewInfo.PreliminaryLayoutResult.CellContainers.Find(cc => (cc.Resource == resource || resource == ResourceBase.Empty) && cc.Interval.Equals(interval));
		}
	}
	#endregion
	#region TimelineViewGroupByNoneCellsLayoutCalculator
	/// <summary>The ungrouped timeline: one row, of no particular resource, over the whole cells area.</summary>
	public class TimelineViewGroupByNoneCellsLayoutCalculator : TimelineViewGroupCellsLayoutCalculator {
		public TimelineViewGroupByNoneCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal override void CreateTimelines() {
			TimeInterval interval = View.InnerVisibleIntervals.Interval;
			Timeline timeline = (Timeline)GetCellContainerByResourceAndInterval(ResourceBase.Empty, null, interval);
			if (timeline == null)
				timeline = CreateTimeline(ResourceBase.Empty, interval, GetColorSchema(ResourceBase.Empty, 0));
			else
				timeline.SetViewInfo(ViewInfo);
			Timelines.Add(timeline);
		}
		protected internal override Rectangle CalculateTimelineBounds(Rectangle bounds, int index) {
			return bounds;
		}
	}
	#endregion
}
