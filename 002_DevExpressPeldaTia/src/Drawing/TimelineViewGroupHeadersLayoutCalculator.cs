using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupHeadersLayoutCalculator
	/// <summary>
	/// Lays out the timeline's headers: a row of time scale headers per actual scale, coarsest on
	/// top, over the cells area (the top level), and the resource headers the rows lie beside
	/// (the sub level, made in the preliminary pass by CreateVerticalResourceHeaders).
	/// </summary>
	public abstract class TimelineViewGroupHeadersLayoutCalculator : SchedulerViewHeadersLayoutCalculator {
		readonly SchedulerHeaderCollection scaleHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
		protected TimelineViewGroupHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal new TimelineViewInfo ViewInfo { get { return (TimelineViewInfo)base.ViewInfo; } }
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return scaleHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return resourceHeaders; } }
		/// <summary>The most resource headers shown: one per visible resource.</summary>
		protected override int MaxResourceHeadersCount { get { return ViewInfo.VisibleResources.Count; } }
		protected internal override void CalculatePreliminaryLayout() {
			resourceHeaders.Clear();
			resourceHeaders.AddRange(CreateVerticalResourceHeaders());
		}
		protected internal override SchedulerHeaderCollection CreateVerticalResourceHeaders() {
			return new SchedulerHeaderCollection();
		}
		/// <summary>
		/// The bounds are the cells area's columns (lefts: the left of each visible interval and
		/// the right of the last) from the top of the view: a row of the headers of each scale
		/// whose intervals show (in proportion where a scale's interval does not fall on the
		/// cells' edges). Returns the bottom of the last row.
		/// </summary>
		protected internal virtual int CalculateScaleHeadersLayout(int[] lefts, int top, int rowHeight) {
			scaleHeaders.Clear();
			TimeInterval visible = ViewInfo.VisibleIntervals.Interval;
			Resource resource = ViewInfo.VisibleResources.Count > 0 ? ViewInfo.VisibleResources[0] : DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty;
			foreach (TimeScale scale in ((TimelineView)View).ActualScales) {
				for (DateTime start = scale.Floor(visible.Start); start < visible.End; start = scale.GetNextDate(start)) {
					DateTime end = scale.GetNextDate(start);
					int left = ViewInfo.TimeToX(lefts, start), right = ViewInfo.TimeToX(lefts, end);
					if (right <= left || !scale.IsDateVisible(start))
						continue;
					SchedulerHeader header = new TimeScaleHeader(scale, new TimeInterval(start, end), resource);
					header.Bounds = new Rectangle(left, top, right - left, rowHeight);
					scaleHeaders.Add(header);
				}
				top += rowHeight;
			}
			ViewInfo.DateHeaders.AddRange(scaleHeaders);
			return top;
		}
		/// <summary>The resource headers down the bounds (the column at the rows' left), an equal share each; they become the view info's.</summary>
		public override void CalcLayout(Rectangle bounds) {
			int count = resourceHeaders.Count;
			for (int r = 0; r < count; r++) {
				int top = bounds.Top + (int)((long)bounds.Height * r / count);
				int bottom = bounds.Top + (int)((long)bounds.Height * (r + 1) / count);
				resourceHeaders[r].Bounds = Rectangle.FromLTRB(bounds.Left, top, bounds.Right, bottom);
				resourceHeaders[r].AnchorBounds = resourceHeaders[r].Bounds;
			}
			ViewInfo.ResourceHeaders.AddRange(resourceHeaders);
		}
	}
	#endregion
	#region TimelineViewGroupByNoneHeadersLayoutCalculator
	/// <summary>The ungrouped timeline: time scale headers only.</summary>
	public class TimelineViewGroupByNoneHeadersLayoutCalculator : TimelineViewGroupHeadersLayoutCalculator {
		public TimelineViewGroupByNoneHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
	#region TimelineViewGroupByDateHeadersLayoutCalculator
	/// <summary>The timeline grouped by resource: a header per resource at the left of its row, under the time scale headers.</summary>
	public class TimelineViewGroupByDateHeadersLayoutCalculator : TimelineViewGroupHeadersLayoutCalculator {
		public TimelineViewGroupByDateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		/// <summary>A header per visible resource, over the visible intervals; the last closes the column at the bottom.</summary>
		protected internal override SchedulerHeaderCollection CreateVerticalResourceHeaders() {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			ResourceBaseCollection resources = ViewInfo.VisibleResources;
			SchedulerResourceHeaderOptions options = View.Control.OptionsView.ResourceHeaders;
			TimeInterval interval = new TimeInterval(ViewInfo.VisibleIntervals.Start, ViewInfo.VisibleIntervals.End);
			int count = Math.Min(MaxResourceHeadersCount, resources.Count);
			for (int i = 0; i < count; i++) {
				SchedulerHeader header = new VerticalResourceHeader(ViewInfo.GetVerticalResourceHeaderAppearance(), options);
				InitializeResourceHeader(header, resources[i], interval);
				header.HasBottomBorder = true;
				result.Add(header);
			}
			return result;
		}
	}
	#endregion
	#region TimelineViewVisuallyContinuousCellsInfosCalculator
	/// <summary>A timeline row looks continuous end to end: one run of all its cells per row.</summary>
	public abstract class TimelineViewVisuallyContinuousCellsInfosCalculator : VisuallyContinuousCellsInfosCalculator {
		protected internal override VisuallyContinuousCellsInfoCollection CreateContainerVisuallyContinuousCellsInfos(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
			VisuallyContinuousCellsInfoCollection result = new VisuallyContinuousCellsInfoCollection();
			if (container.Cells.Count > 0)
				result.Add(new VisuallyContinuousCellsInfo(container));
			return result;
		}
		/// <summary>Every row belongs to the one (empty) resource.</summary>
		protected SchedulerViewCellContainerCollection FilterCellContainersGroupByNone(SchedulerViewCellContainerCollection sourceCellContainers) {
			SchedulerViewCellContainerCollection result = new SchedulerViewCellContainerCollection();
			result.AddRange(sourceCellContainers);
			return result;
		}
		/// <summary>The rows of the resource at the index: every resourceCount-th row from it.</summary>
		protected SchedulerViewCellContainerCollection FilterCellContainersGroupByResource(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex) {
			SchedulerViewCellContainerCollection result = new SchedulerViewCellContainerCollection();
			for (int i = resourceIndex; i < sourceCellContainers.Count; i += Math.Max(1, resourceCount))
				result.Add(sourceCellContainers[i]);
			return result;
		}
		/// <summary>One collection for all rows.</summary>
		protected ResourceVisuallyContinuousCellsInfosCollection PrepareResultGroupByNone() {
			ResourceVisuallyContinuousCellsInfosCollection result = new ResourceVisuallyContinuousCellsInfosCollection();
			result.Add(new VisuallyContinuousCellsInfoCollection());
			return result;
		}
		/// <summary>A collection per category shown, or per resource (only the first when only the selected resource shows).</summary>
		protected ResourceVisuallyContinuousCellsInfosCollection PrepareResultGroupByResource(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource) {
			ResourceVisuallyContinuousCellsInfosCollection result = new ResourceVisuallyContinuousCellsInfosCollection();
			int count = groups != null && groups.Count > 0 ? groups.Count : (showOnlySelectedResource ? Math.Min(1, resources.Count) : resources.Count);
			for (int i = 0; i < count; i++)
				result.Add(new VisuallyContinuousCellsInfoCollection());
			return result;
		}
	}
	#endregion
	#region TimelineViewGroupByNoneVisuallyContinuousCellsInfosCalculator
	public class TimelineViewGroupByNoneVisuallyContinuousCellsInfosCalculator : TimelineViewVisuallyContinuousCellsInfosCalculator {
		protected internal override SchedulerViewCellContainerCollection FilterCellContainers(SchedulerViewCellContainerCollection sourceCellContainers, int resourceCount, int resourceIndex) {
			return FilterCellContainersGroupByNone(sourceCellContainers);
		}
		protected internal override ResourceVisuallyContinuousCellsInfosCollection PrepareResult(ResourceBaseCollection resources, List<ResourceCategory> groups, bool showOnlySelectedResource) {
			return PrepareResultGroupByNone();
		}
	}
	#endregion
	#region TimelineViewFactoryHelper
	/// <summary>
	/// The timeline's (and Gantt view's) strategies: rows beside resource headers when grouped by
	/// resource or date, one row otherwise. The view info places appointments itself.
	/// </summary>
	public class TimelineViewFactoryHelper : ViewFactoryHelper {
		public override ViewGroupTypeStrategy CreateGroupByDateStrategy() {
			return new TimelineViewGroupByResourceStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByNoneStrategy() {
			return new TimelineViewGroupByNoneStrategy();
		}
		public override ViewGroupTypeStrategy CreateGroupByResourceStrategy() {
			return new TimelineViewGroupByResourceStrategy();
		}
	}
	#endregion
}
