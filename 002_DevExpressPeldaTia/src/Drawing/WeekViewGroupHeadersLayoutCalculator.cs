using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewPreliminaryLayoutResult
	/// <summary>What the preliminary pass of a week or month layout made besides its weeks: the headers, before they get bounds.</summary>
	public class WeekViewPreliminaryLayoutResult : ViewInfoBasePreliminaryLayoutResult {
		readonly SchedulerHeaderCollection dateHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection groupSeparators = new SchedulerHeaderCollection();
		public SchedulerHeaderCollection DateHeaders { get { return dateHeaders; } }
		public SchedulerHeaderCollection ResourceHeaders { get { return resourceHeaders; } }
		public SchedulerHeaderCollection GroupSeparators { get { return groupSeparators; } }
		readonly SchedulerHeaderCollection groupHeaderAreaSeparators = new SchedulerHeaderCollection();
		/// <summary>The separators between the tab areas of resource categories, in the headers' row.</summary>
		public SchedulerHeaderCollection GroupHeaderAreaSeparators { get { return groupHeaderAreaSeparators; } }
		public SchedulerHeaderPreliminaryLayoutResultCollection GroupHeaderAreaSeparatorsPreliminaryLayoutResult { get; set; }
	}
	#endregion
	#region WeekViewGroupHeadersLayoutCalculator
	/// <summary>
	/// Lays out the week and month views' headers: the preliminary pass makes the top-level and
	/// sub-level headers (CreateTopLevelHeaders, CreateSubLevelHeaders) and the separators between
	/// groups; the final pass gives them bounds, a row each level, and makes them the view info's.
	/// </summary>
	public abstract class WeekViewGroupHeadersLayoutCalculator : SchedulerViewHeadersLayoutCalculator {
		protected WeekViewGroupHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal new WeekViewInfo ViewInfo { get { return (WeekViewInfo)base.ViewInfo; } }
		/// <summary>The header painter the calculator was given.</summary>
		protected internal new SchedulerHeaderPainter Painter { get { return (SchedulerHeaderPainter)base.Painter; } }
		/// <summary>The resources given headers of their own.</summary>
		protected ResourceBaseCollection VisibleResources { get { return ViewInfo.VisibleResources; } }
		protected override IList<Resource> HeaderResources { get { return VisibleResources; } }
		/// <summary>The painters the top and sub level headers are measured and drawn with, and the separators between groups: the one given.</summary>
		protected virtual SchedulerHeaderPainter TopLevelHeadersPainter { get { return Painter; } }
		protected virtual SchedulerHeaderPainter SubLevelHeadersPainter { get { return Painter; } }
		protected virtual SchedulerHeaderPainter GroupSeparatorPainter { get { return Painter; } }
		/// <summary>Whether the separators between groups run across, between rows of groups, rather than down between columns.</summary>
		protected virtual bool IsHorizontalSeparators { get { return true; } }
		/// <summary>The most date headers shown: a day-of-week header per day of a week and resource header.</summary>
		protected virtual int MaxDateHeadersCount { get { return CalcWeekDays().Length * Math.Max(1, MaxResourceHeadersCount); } }
		/// <summary>The days of the week the view shows, from its first.</summary>
		protected DayOfWeek[] CalcWeekDays() {
			TimeIntervalCollection days = View.GetVisibleIntervals();
			DayOfWeek[] result = new DayOfWeek[Math.Min(7, days.Count)];
			for (int d = 0; d < result.Length; d++)
				result[d] = days[d].Start.DayOfWeek;
			return result;
		}
		/// <summary>Empties what the view info holds of the headers, to be laid out again.</summary>
		protected internal virtual void ClearViewInfoHeadersLayout() {
			ViewInfo.WeekDaysHeaders.Clear();
			ViewInfo.GroupSeparators.Clear();
			ViewInfo.Corners.Clear();
		}
		protected internal override void CalculatePreliminaryLayout() {
			ClearViewInfoHeadersLayout();
			WeekViewPreliminaryLayoutResult data = ViewInfo.PreliminaryLayoutResult;
			data.DateHeaders.Clear();
			data.ResourceHeaders.Clear();
			data.GroupSeparators.Clear();
			data.GroupHeaderAreaSeparators.Clear();
			data.Corners.Clear();
			TopLevelHeaders.AddRange(CreateTopLevelHeaders());
			SubLevelHeaders.AddRange(CreateSubLevelHeaders());
			data.GroupSeparators.AddRange(CreateGroupSeparators());
		}
		protected internal virtual SchedulerHeaderCollection CreateTopLevelHeaders() {
			return new SchedulerHeaderCollection();
		}
		protected internal virtual SchedulerHeaderCollection CreateSubLevelHeaders() {
			return new SchedulerHeaderCollection();
		}
		protected virtual SchedulerHeaderCollection CreateGroupSeparators() {
			return new SchedulerHeaderCollection();
		}
		/// <summary>
		/// The day-of-week headers of the resource (or category): one per day of the first week
		/// shown, captioned with the day's name; the container's borders say whether the first
		/// and last of them draw their outer borders.
		/// </summary>
		protected internal virtual SchedulerHeaderCollection CreateDateHeaders(Resource resource, ResourceCategory resourceCategory, SchedulerContainerBorders containerBorders, bool isLastLevel) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			TimeIntervalCollection days = View.GetVisibleIntervals();
			for (int d = 0; d < 7 && d < days.Count; d++) {
				DayOfWeek dayOfWeek = days[d].Start.DayOfWeek;
				SchedulerHeader header = new DayOfWeekHeader(null, dayOfWeek) { Interval = days[d], Resource = resource, ResourceCategory = resourceCategory, Caption = View.Control.Culture.DateTimeFormat.GetDayName(dayOfWeek) };
				header.IsLastLevel = isLastLevel;
				result.Add(header);
			}
			SetLeftAndRightBorders(result, containerBorders);
			return result;
		}
		/// <summary>The first header draws its left border and the last its right one where the container has them.</summary>
		protected void SetLeftAndRightBorders(SchedulerHeaderCollection headers, SchedulerContainerBorders containerBorders) {
			if (headers.Count == 0)
				return;
			headers[0].HasLeftBorder = (containerBorders & SchedulerContainerBorders.Left) != 0;
			headers[headers.Count - 1].HasRightBorder = (containerBorders & SchedulerContainerBorders.Right) != 0;
		}
		/// <summary>Each header but the last is separated from the next one.</summary>
		protected void ApplyHeaderSeparators(SchedulerHeaderCollection headers) {
			for (int i = 0; i < headers.Count; i++)
				headers[i].HasSeparator = i < headers.Count - 1;
		}
		/// <summary>
		/// The date headers in a row across the bounds, a column each (below the top-level row when
		/// they are the sub level); they become the view info's date headers.
		/// </summary>
		protected void CalculateDateHeadersBounds(Rectangle bounds, bool belowTopLevelHeaders) {
			SchedulerHeaderCollection headers = ViewInfo.PreliminaryLayoutResult.DateHeaders;
			int top = bounds.Top + (belowTopLevelHeaders ? ViewInfo.HeadersRowHeight : 0);
			LayoutInColumns(headers, Rectangle.FromLTRB(bounds.Left, top, bounds.Right, top + ViewInfo.HeadersRowHeight));
			ViewInfo.DateHeaders.AddRange(headers);
		}
		/// <summary>The resource headers in a row at the top of the bounds, a column each; they become the view info's resource headers.</summary>
		protected void CalculateResourceHeadersBounds(Rectangle bounds) {
			SchedulerHeaderCollection headers = ViewInfo.PreliminaryLayoutResult.ResourceHeaders;
			LayoutInColumns(headers, new Rectangle(bounds.Left, bounds.Top, bounds.Width, ViewInfo.HeadersRowHeight));
			ViewInfo.ResourceHeaders.AddRange(headers);
		}
		/// <summary>
		/// The top level (resource) headers in a row at the top of the bounds, as high as the
		/// highest needs (at most maxHeight): of the widths given, a separator's width apart where
		/// asked, or in equal parts; each anchors the cells under it.
		/// </summary>
		protected void CalculateResourceHeadersBounds(Rectangle bounds, int maxHeight, bool leaveSeparatorsRoom, int[] headerWidths, SchedulerHeaderPainter painter) {
			SchedulerHeaderCollection headers = TopLevelHeaders;
			if (headers.Count == 0)
				return;
			CalculateInitialHeadersBounds(headers, bounds);
			SchedulerHeaderPreliminaryLayoutResultCollection results = CalculateHeadersPreliminaryLayout(headers, painter);
			int height = 0;
			foreach (SchedulerHeaderPreliminaryLayoutResult result in results)
				height = Math.Max(height, result.Size.Height);
			height = Math.Min(maxHeight, height);
			int separatorWidth = leaveSeparatorsRoom ? CalculateGroupSeparatorSize() : 0;
			int left = bounds.Left;
			for (int i = 0; i < headers.Count; i++) {
				Rectangle headerBounds = headers[i].Bounds;
				if (headerWidths.Length == headers.Count) {
					headerBounds = new Rectangle(left, bounds.Top, headerWidths[i], height);
					left += headerWidths[i] + separatorWidth;
				} else
					headerBounds.Height = height;
				headers[i].Bounds = CoordConverter.Transform(bounds, headerBounds);
				headers[i].AnchorBounds = headers[i].Bounds;
			}
			CalcFinalLayout(headers, results);
		}
		protected internal SchedulerHeaderPreliminaryLayoutResultCollection CalculateHeadersPreliminaryLayout(SchedulerHeaderCollection headers, SchedulerHeaderPainter painter) {
			SchedulerHeaderPreliminaryLayoutResultCollection result = new SchedulerHeaderPreliminaryLayoutResultCollection();
			foreach (SchedulerHeader header in headers)
				result.Add(header.CalculateHeaderPreliminaryLayout(Cache, painter));
			return result;
		}
		/// <summary>The final layout of each header in its bounds.</summary>
		protected void CalcFinalLayout(SchedulerHeaderCollection headers, SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults) {
			for (int i = 0; i < headers.Count && i < preliminaryResults.Count; i++)
				headers[i].CalcLayout(Cache, preliminaryResults[i]);
		}
		/// <summary>The headers side by side in the bounds, in equal parts (mirrored right to left).</summary>
		protected void CalculateInitialHeadersBounds(SchedulerHeaderCollection headers, Rectangle bounds) {
			if (headers.Count == 0)
				return;
			Rectangle[] rectangles = RectUtils.SplitHorizontally(bounds, headers.Count, IsRightToLeft);
			for (int i = 0; i < headers.Count && i < rectangles.Length; i++)
				headers[i].Bounds = rectangles[i];
		}
		/// <summary>Each header anchors the cells under it in its own bounds.</summary>
		protected void CalculateInitialHeadersAnchorBounds(SchedulerHeaderCollection headers, bool groupSeparatorBeforeHeaders, bool groupSeparatorAfterHeaders) {
			foreach (SchedulerHeader header in headers)
				header.AnchorBounds = header.Bounds;
		}
		/// <summary>The day-of-week headers measured with the sub level painter, all as high as the highest, and laid out in their bounds; they become the view info's date headers.</summary>
		protected void CalculateWeekDayHeadersLayout(SchedulerHeaderCollection headers) {
			SchedulerHeaderPreliminaryLayoutResultCollection results = CalculateHeadersPreliminaryLayout(headers, SubLevelHeadersPainter);
			int height = 0;
			foreach (SchedulerHeaderPreliminaryLayoutResult result in results)
				height = Math.Max(height, result.Size.Height);
			foreach (SchedulerHeader header in headers) {
				header.Bounds = new Rectangle(header.Bounds.Left, header.Bounds.Top, header.Bounds.Width, height);
				header.AnchorBounds = header.Bounds;
			}
			CalcFinalLayout(headers, results);
			ViewInfo.DateHeaders.AddRange(headers);
		}
		/// <summary>A separator after each header but the last, as high as given.</summary>
		protected virtual void CalculateInitialGroupSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth, int groupSeparatorHeight) {
			for (int i = 0; i < groupSeparators.Count && i < headers.Count - 1; i++) {
				Rectangle bounds = headers[i].Bounds;
				groupSeparators[i].Bounds = IsRightToLeft ? new Rectangle(bounds.Left - groupSeparatorWidth, bounds.Top, groupSeparatorWidth, groupSeparatorHeight) : new Rectangle(bounds.Right, bounds.Top, groupSeparatorWidth, groupSeparatorHeight);
			}
		}
		/// <summary>How thick a separator between groups is: its height where separators run across, else its width.</summary>
		protected int CalculateGroupSeparatorSize() {
			return IsHorizontalSeparators ? GroupSeparatorPainter.GetHorizontalGroupSeparatorHeight(Cache) : GroupSeparatorPainter.GetVerticalGroupSeparatorWidth(Cache);
		}
		/// <summary>The final layout of the separators in their bounds.</summary>
		protected void CalculateGroupSeparatorsLayout(SchedulerHeaderCollection groupSeparators) {
			CalcFinalLayout(groupSeparators, CalculateHeadersPreliminaryLayout(groupSeparators, GroupSeparatorPainter));
		}
		/// <summary>Each resource header is drawn in its resource's colour.</summary>
		protected internal virtual void CacheResourceHeadersSkinElementInfos(SchedulerHeaderCollection headers, SchedulerHeaderPainter painter) {
			for (int i = 0; i < headers.Count; i++)
				CacheHeaderSkinElementInfo(headers[i], i, CalcVisibleResourceIndexByResourceHeaderIndex, ViewInfo.ShouldAdjustForeColor, painter);
		}
		/// <summary>The first maxCount headers are drawn in the colours of the resources the delegate gives for them.</summary>
		protected void CacheHeadersSkinElementInfos(SchedulerHeaderCollection headers, int maxCount, CalcHeaderResourceIndexDelegate calcResourceIndex, SchedulerHeaderPainter painter) {
			for (int i = 0; i < headers.Count && i < maxCount; i++)
				CacheHeaderSkinElementInfo(headers[i], i, calcResourceIndex, ViewInfo.ShouldAdjustForeColor, painter);
		}
		/// <summary>The header takes the skin element of its resource's colour (the colour of the resource's index among those shown, past the children of collapsed ones), and a fore colour that reads on it where asked.</summary>
		protected void CacheHeaderSkinElementInfo(SchedulerHeader header, int headerIndex, CalcHeaderResourceIndexDelegate calcResourceIndex, bool shouldAdjustForeColor, SchedulerHeaderPainter painter) {
			if (header.Resource == null)
				return;
			int visibleResourceIndex = calcResourceIndex(headerIndex);
			int colorIndex = CalculateResourceColorIndex(visibleResourceIndex + GetCountOfInnerChildResourcesInCollapsedVisibleResources(visibleResourceIndex));
			header.CachedSkinElement = painter.PrepareCachedSkinElement(View.Control.ColoredSkinElementCache, header, View.GetResourceColorSchema(header.Resource, colorIndex).Cell);
			if (shouldAdjustForeColor)
				painter.AdjustForeColor(header);
		}
		static void LayoutInColumns(SchedulerHeaderCollection headers, Rectangle row) {
			int count = headers.Count;
			for (int i = 0; i < count; i++) {
				int left = row.Left + (int)((long)row.Width * i / count);
				int right = row.Left + (int)((long)row.Width * (i + 1) / count);
				headers[i].Bounds = Rectangle.FromLTRB(left, row.Top, right, row.Bottom);
				headers[i].AnchorBounds = headers[i].Bounds;
			}
		}
	}
	#endregion
	#region WeekViewGroupByResourceHeadersLayoutCalculator
	/// <summary>The week view grouped by resource: a row of resource headers, one over each resource's week.</summary>
	public class WeekViewGroupByResourceHeadersLayoutCalculator : WeekViewGroupHeadersLayoutCalculator {
		public WeekViewGroupByResourceHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.ResourceHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.DateHeaders; } }
		protected override int MaxResourceHeadersCount { get { return VisibleResources.Count; } }
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders() {
			SchedulerHeaderCollection result = CreateHorizontalResourceHeaders(View.InnerView.GetVisibleInterval(), false);
			ApplyHeaderSeparators(result);
			return result;
		}
		public override void CalcLayout(Rectangle bounds) {
			CalculateResourceHeadersBounds(bounds);
		}
	}
	#endregion
	#region MonthViewGroupByResourceHeadersLayoutCalculator
	/// <summary>The month view grouped by resource: a row of resource headers, each over its resource's row of day-of-week headers.</summary>
	public class MonthViewGroupByResourceHeadersLayoutCalculator : WeekViewGroupByResourceHeadersLayoutCalculator {
		public MonthViewGroupByResourceHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders() {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			ResourceBaseCollection resources = VisibleResources;
			for (int i = 0; i < resources.Count; i++) {
				SchedulerContainerBorders borders = SchedulerContainerBorders.Left | (i == resources.Count - 1 ? SchedulerContainerBorders.Right : SchedulerContainerBorders.None);
				SchedulerHeaderCollection headers = CreateDateHeaders(resources[i], null, borders, true);
				ApplyHeaderSeparators(headers);
				result.AddRange(headers);
			}
			return result;
		}
		public override void CalcLayout(Rectangle bounds) {
			base.CalcLayout(bounds);
			CalculateDateHeadersBounds(bounds, true);
			ViewInfo.WeekDaysHeaders.AddRange(SubLevelHeaders);
		}
	}
	#endregion
	#region WeekViewGroupByDateHeadersLayoutCalculator
	/// <summary>
	/// The week and month views grouped by date: a row of day-of-week headers (the top level) over
	/// the weeks, and a header standing at the left of each resource's weeks (the sub level), the
	/// resources one under another, with a separator between each two.
	/// </summary>
	public class WeekViewGroupByDateHeadersLayoutCalculator : WeekViewGroupHeadersLayoutCalculator {
		public WeekViewGroupByDateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.DateHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.ResourceHeaders; } }
		protected override int MaxResourceHeadersCount { get { return VisibleResources.Count; } }
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders() {
			SchedulerHeaderCollection result = CreateDateHeaders(ResourceBase.Empty, null, SchedulerContainerBorders.Left | SchedulerContainerBorders.Right, true);
			ApplyHeaderSeparators(result);
			return result;
		}
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders() {
			return CreateVerticalResourceHeaders();
		}
		protected override SchedulerHeaderCollection CreateGroupSeparators() {
			return CreateHorizontalGroupSeparators(SubLevelHeaders.Count - 1);
		}
		/// <summary>
		/// The resource headers take a column at the left of the bounds, under the day-of-week
		/// row, an equal share of its height each; the day-of-week headers a column each of the
		/// rest of the row. They become the view info's.
		/// </summary>
		public override void CalcLayout(Rectangle bounds) {
			int width = Math.Min(WeekViewInfo.VerticalResourceHeaderWidth, bounds.Width / 2);
			int rowHeight = ViewInfo.HeadersRowHeight;
			CalculateDateHeadersBounds(Rectangle.FromLTRB(bounds.Left + width, bounds.Top, bounds.Right, bounds.Bottom), false);
			ViewInfo.WeekDaysHeaders.AddRange(TopLevelHeaders);
			SchedulerHeaderCollection resourceHeaders = SubLevelHeaders;
			int top = bounds.Top + rowHeight;
			int height = Math.Max(resourceHeaders.Count, bounds.Bottom - top);
			for (int i = 0; i < resourceHeaders.Count; i++) {
				int headerTop = top + (int)((long)height * i / resourceHeaders.Count);
				int headerBottom = top + (int)((long)height * (i + 1) / resourceHeaders.Count);
				resourceHeaders[i].Bounds = Rectangle.FromLTRB(bounds.Left, headerTop, bounds.Left + width, headerBottom);
				resourceHeaders[i].AnchorBounds = resourceHeaders[i].Bounds;
			}
			ViewInfo.ResourceHeaders.AddRange(resourceHeaders);
		}
	}
	#endregion
}
