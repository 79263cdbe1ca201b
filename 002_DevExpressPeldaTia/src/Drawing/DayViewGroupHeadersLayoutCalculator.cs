using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewGroupHeadersLayoutCalculator
	/// <summary>
	/// Lays out the day, work-week and full-week views' headers: the preliminary pass makes a day
	/// header per resource and day (the sub level) and, where the grouping shows them, a header
	/// per resource (the top level); the final pass measures them all to one height and gives them
	/// a row each level over the columns, a resource's header over its days.
	/// </summary>
	public abstract class DayViewGroupHeadersLayoutCalculator : SchedulerViewHeadersLayoutCalculator {
		readonly SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection dateHeaders = new SchedulerHeaderCollection();
		protected DayViewGroupHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal new DayViewInfo ViewInfo { get { return (DayViewInfo)base.ViewInfo; } }
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return resourceHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return dateHeaders; } }
		/// <summary>Whether a row of resource headers stands over the day headers.</summary>
		protected virtual bool HasResourceHeaders { get { return false; } }
		protected internal override void CalculatePreliminaryLayout() {
			resourceHeaders.Clear();
			dateHeaders.Clear();
			List<Resource> resources = View.GetVisibleResources();
			List<TimeInterval> days = View.InnerView.GetVisibleDays();
			foreach (Resource resource in resources)
				foreach (TimeInterval day in days)
					dateHeaders.Add(ViewInfo.CreateDayHeader(day, resource));
			if (HasResourceHeaders)
				foreach (Resource resource in resources)
					resourceHeaders.Add(ViewInfo.CreateResourceHeader(resource));
		}
		/// <summary>
		/// The bounds are the columns' area from the top: the resource headers (if any) in a row,
		/// each over its days' columns, then the day headers in a row, a column each; all as high
		/// as the highest caption needs. They become the view info's.
		/// </summary>
		public override void CalcLayout(Rectangle bounds) {
			int height = ViewInfo.CalculateHeadersHeight(Cache, resourceHeaders.Concat(dateHeaders));
			ViewInfo.ActualHeaderHeight = height;
			int columnCount = System.Math.Max(1, dateHeaders.Count);
			int top = bounds.Top;
			if (resourceHeaders.Count > 0) {
				int daysPerResource = dateHeaders.Count / resourceHeaders.Count;
				for (int i = 0; i < resourceHeaders.Count; i++) {
					int left = ColumnLeft(bounds, columnCount, i * daysPerResource);
					int right = ColumnLeft(bounds, columnCount, (i + 1) * daysPerResource);
					ViewInfo.LayoutHeader(Cache, resourceHeaders[i], new Rectangle(left, top, right - left, height));
				}
				top += height;
			}
			DayViewHeaderCaptionCalculator captionCalculator = new DayViewOptimalHeaderCaptionCalculator();
			for (int index = 0; index < dateHeaders.Count; index++) {
				int left = ColumnLeft(bounds, columnCount, index);
				DayHeader header = (DayHeader)dateHeaders[index];
				ViewInfo.LayoutHeader(Cache, header, new Rectangle(left, top, ColumnLeft(bounds, columnCount, index + 1) - left, height));
				captionCalculator.CalculateOptimalHeaderCaption(header, Cache.Graphics, header.TextBounds.Size);
				captionCalculator.CalculateHeaderToolTip(header);
			}
			ViewInfo.ResourceHeaders.AddRange(resourceHeaders);
			ViewInfo.DateHeaders.AddRange(dateHeaders);
		}
		static int ColumnLeft(Rectangle bounds, int count, int index) {
			return bounds.Left + (int)((long)bounds.Width * index / count);
		}
	}
	#endregion
	#region DayViewGroupByNoneHeadersLayoutCalculator
	/// <summary>The ungrouped day view: a header per day.</summary>
	public class DayViewGroupByNoneHeadersLayoutCalculator : DayViewGroupHeadersLayoutCalculator {
		public DayViewGroupByNoneHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
	#region DayViewGroupByDateHeadersLayoutCalculator
	/// <summary>The day view grouped by date: a header per day and resource shown, in the columns' order.</summary>
	public class DayViewGroupByDateHeadersLayoutCalculator : DayViewGroupHeadersLayoutCalculator {
		public DayViewGroupByDateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
	#region DayViewGroupByResourceHeadersLayoutCalculator
	/// <summary>The day view grouped by resource: a resource header over each resource's day headers.</summary>
	public class DayViewGroupByResourceHeadersLayoutCalculator : DayViewGroupHeadersLayoutCalculator {
		public DayViewGroupByResourceHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected override bool HasResourceHeaders { get { return true; } }
	}
	#endregion
}
