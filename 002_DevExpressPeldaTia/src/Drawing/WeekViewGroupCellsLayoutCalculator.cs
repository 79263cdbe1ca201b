using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewGroupCellsLayoutCalculator
	/// <summary>
	/// Lays out the week view's cells: the preliminary pass makes a week (its seven day cells) per
	/// visible resource, the final pass gives each week its bounds (CalcWeekBounds) and lays its
	/// days in two columns, the first three down the left, the next two down the right above the
	/// weekend days, which share one slot; the weeks then become the view info's containers.
	/// </summary>
	public abstract class WeekViewGroupCellsLayoutCalculator : SchedulerViewCellsLayoutCalculator {
		readonly SchedulerViewCellContainerCollection weeks = new SchedulerViewCellContainerCollection();
		protected WeekViewGroupCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal new WeekViewInfo ViewInfo { get { return (WeekViewInfo)base.ViewInfo; } }
		/// <summary>The weeks made, resource by resource.</summary>
		protected internal SchedulerViewCellContainerCollection Weeks { get { return weeks; } }
		/// <summary>The resources given weeks of their own.</summary>
		protected virtual ResourceBaseCollection VisibleResources { get { return ViewInfo.VisibleResources; } }
		/// <summary>The bounds of the week (or of a resource's weeks) at the index, within the bounds of the cells area.</summary>
		protected abstract Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber);
		/// <summary>The headers the week at the index lies under.</summary>
		protected abstract SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber);
		protected internal override void CalculatePreliminaryLayout() {
			weeks.Clear();
			CreateWeeks();
			ViewInfo.PreliminaryLayoutResult.CellContainers.Clear();
			foreach (SchedulerViewCellContainer week in weeks)
				ViewInfo.PreliminaryLayoutResult.CellContainers.Add(week);
		}
		/// <summary>A week per visible resource, placed first, in the middle or last among them.</summary>
		public virtual void CreateWeeks() {
			ResourceBaseCollection resources = VisibleResources;
			int count = resources.Count;
			for (int i = 0; i < count; i++) {
				SingleWeekViewInfo week = CreateWeek(resources[i], GetColorSchema(resources[i], i));
				week.Position = ItemLayoutPositionHelper.CalculatePosition(i, count);
				InitializeContainerBorders(week);
				weeks.Add(week);
			}
		}
		protected virtual SingleWeekViewInfo CreateWeek(Resource resource, SchedulerColorSchema colorSchema) {
			return CreateVerticalResourceWeek(resource, View.GetVisibleIntervals()[0], colorSchema);
		}
		protected virtual SingleWeekViewInfo CreateWeek(ResourceCategory resourceCategory, SchedulerColorSchema colorSchema) {
			return CreateVerticalResourceWeek(resourceCategory, View.GetVisibleIntervals()[0], colorSchema);
		}
		/// <summary>The week from the interval's start, of the resource, laid out as two columns of days.</summary>
		protected SingleWeekViewInfo CreateVerticalResourceWeek(Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			SingleWeekViewInfo week = new SingleWeekViewInfo(new TimeInterval(interval.Start, TimeSpan.FromDays(7)), resource) { ColorSchema = colorSchema };
			for (int d = 0; d < 7; d++)
				week.Cells.Add(ViewInfo.CreateWeekCell(true, new TimeInterval(interval.Start.AddDays(d), TimeSpan.FromDays(1)), resource, colorSchema));
			return week;
		}
		/// <summary>The week of the category, its cells those of the category's selected resource.</summary>
		protected SingleWeekViewInfo CreateVerticalResourceWeek(ResourceCategory resourceCategory, TimeInterval interval, SchedulerColorSchema colorSchema) {
			SingleWeekViewInfo week = CreateVerticalResourceWeek(resourceCategory.SelectedResource, interval, colorSchema);
			week.ResourceCategory = resourceCategory;
			return week;
		}
		/// <summary>Each week draws its left and top borders; the last one closes the grid on the right, and every week at the bottom.</summary>
		protected internal virtual void InitializeContainerBorders(SchedulerViewCellContainer container) {
			ResetContainerBorders(container);
			container.HasLeftBorder = true;
			container.HasTopBorder = true;
			container.HasBottomBorder = true;
			SingleWeekViewInfo week = container as SingleWeekViewInfo;
			container.HasRightBorder = week == null || (week.Position & SchedulerItemLayoutPosition.Last) != 0 || VisibleResources.Count == 1;
		}
		public override void CalcLayout(Rectangle bounds) {
			for (int i = 0; i < weeks.Count; i++) {
				SchedulerViewCellContainer week = weeks[i];
				Rectangle weekBounds = CalcWeekBounds(bounds, i);
				week.Bounds = weekBounds;
				int left = weekBounds.Left, right = weekBounds.Right, middle = (left + right) / 2;
				int[] rows = new int[4];
				for (int r = 0; r < 4; r++)
					rows[r] = weekBounds.Top + weekBounds.Height * r / 3;
				int weekendMiddle = (rows[2] + rows[3]) / 2;
				Rectangle[] slots = {
					Rectangle.FromLTRB(left, rows[0], middle, rows[1]), Rectangle.FromLTRB(left, rows[1], middle, rows[2]), Rectangle.FromLTRB(left, rows[2], middle, rows[3]),
					Rectangle.FromLTRB(middle, rows[0], right, rows[1]), Rectangle.FromLTRB(middle, rows[1], right, rows[2]),
					Rectangle.FromLTRB(middle, rows[2], right, weekendMiddle), Rectangle.FromLTRB(middle, weekendMiddle, right, rows[3])
				};
				for (int d = 0; d < week.Cells.Count && d < slots.Length; d++)
					week.Cells[d].Bounds = slots[d];
				ViewInfo.CellContainers.Add(week);
			}
		}
	}
	#endregion
	#region WeekViewGroupByResourceCellsLayoutCalculator
	/// <summary>The week view grouped by resource: a week per resource, in the column under its header.</summary>
	public class WeekViewGroupByResourceCellsLayoutCalculator : WeekViewGroupCellsLayoutCalculator {
		public WeekViewGroupByResourceCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected override Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber) {
			Rectangle anchorBounds = ViewInfo.ResourceHeaders[weekNumber].AnchorBounds;
			return Rectangle.FromLTRB(anchorBounds.Left, bounds.Top, anchorBounds.Right, bounds.Bottom);
		}
		protected override SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			result.Add(ViewInfo.ResourceHeaders[weekNumber]);
			return result;
		}
	}
	#endregion
	#region MonthViewGroupCellsLayoutCalculator
	/// <summary>
	/// Lays out the month view's cells: the preliminary pass makes, per visible resource, a row of
	/// seven day cells for each week the view shows; the final pass splits each resource's bounds
	/// (CalcWeekBounds) into equal rows, one per week, and puts each day under its day-of-week
	/// header (GetHeadersByWeekNumber).
	/// </summary>
	public abstract class MonthViewGroupCellsLayoutCalculator : WeekViewGroupCellsLayoutCalculator {
		protected MonthViewGroupCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		public override void CreateWeeks() {
			CreateWeeksForResources();
		}
		protected internal virtual void CreateWeeksForResources() {
			ResourceBaseCollection resources = VisibleResources;
			int count = resources.Count;
			for (int i = 0; i < count; i++)
				CreateWeeksForResource(resources[i], null, i, ItemLayoutPositionHelper.CalculatePosition(i, count));
		}
		/// <summary>The weeks of one resource (or category), coloured by its index, all placed as the resource is.</summary>
		protected internal void CreateWeeksForResource(Resource resource, ResourceCategory resourceCategory, int resourceIndex, SchedulerItemLayoutPosition position) {
			SchedulerColorSchema colorSchema = GetColorSchema(resource, resourceIndex);
			TimeIntervalCollection days = View.GetVisibleIntervals();
			int weekCount = days.Count / 7;
			for (int w = 0; w < weekCount; w++) {
				MonthSingleWeekViewInfo week = new MonthSingleWeekViewInfo(new TimeInterval(days[w * 7].Start, days[w * 7 + 6].End), resource) { ColorSchema = colorSchema, Position = position, FirstVisible = w == 0 };
				week.ResourceCategory = resourceCategory;
				for (int d = 0; d < 7; d++)
					week.Cells.Add(ViewInfo.CreateWeekCell(false, days[w * 7 + d], resource, colorSchema));
				InitializeContainerBorders(week, w < weekCount - 1);
				Weeks.Add(week);
			}
		}
		protected internal override void InitializeContainerBorders(SchedulerViewCellContainer container) {
			InitializeContainerBorders((MonthSingleWeekViewInfo)container, true);
		}
		/// <summary>Each week draws its left and top borders; the last resource closes the grid on the right, the last week at the bottom.</summary>
		protected internal virtual void InitializeContainerBorders(MonthSingleWeekViewInfo container, bool isNotLastContainer) {
			ResetContainerBorders(container);
			container.HasLeftBorder = true;
			container.HasTopBorder = true;
			container.HasRightBorder = (container.Position & SchedulerItemLayoutPosition.Last) != 0 || VisibleResources.Count == 1;
			container.HasBottomBorder = !isNotLastContainer;
		}
		public override void CalcLayout(Rectangle bounds) {
			CalcWeeksLayout(bounds);
			foreach (SchedulerViewCellContainer week in Weeks)
				ViewInfo.CellContainers.Add(week);
		}
		public virtual void CalcWeeksLayout(Rectangle bounds) {
			for (int i = 0; i < VisibleResources.Count; i++)
				CalcSeveralWeeksLayoutForResource(i, CalcWeekBounds(bounds, i), GetHeadersByWeekNumber(i));
		}
		/// <summary>The weeks of the resource at the index: equal rows of the bounds, each day under its header.</summary>
		protected internal void CalcSeveralWeeksLayoutForResource(int resourceIndex, Rectangle bounds, SchedulerHeaderCollection headers) {
			int weekCount = View.GetVisibleIntervals().Count / 7;
			for (int w = 0; w < weekCount; w++) {
				int index = resourceIndex * weekCount + w;
				if (index >= Weeks.Count)
					return;
				SchedulerViewCellContainer week = Weeks[index];
				int top = bounds.Top + (int)((long)bounds.Height * w / weekCount);
				int bottom = bounds.Top + (int)((long)bounds.Height * (w + 1) / weekCount);
				for (int d = 0; d < week.Cells.Count && d < headers.Count; d++) {
					Rectangle anchorBounds = headers[d].AnchorBounds;
					week.Cells[d].Bounds = Rectangle.FromLTRB(anchorBounds.Left, top, anchorBounds.Right, bottom);
				}
				week.Bounds = Rectangle.FromLTRB(week.Cells[0].Bounds.Left, top, week.Cells[week.Cells.Count - 1].Bounds.Right, bottom);
			}
		}
	}
	#endregion
	#region MonthViewGroupByNoneCellsLayoutCalculator
	/// <summary>The ungrouped month view: the weeks of no particular resource, over the whole cells area, under the day-of-week headers.</summary>
	public class MonthViewGroupByNoneCellsLayoutCalculator : MonthViewGroupCellsLayoutCalculator {
		ResourceBaseCollection visibleResources;
		public MonthViewGroupByNoneCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected override ResourceBaseCollection VisibleResources {
			get {
				if (visibleResources == null) {
					visibleResources = new ResourceBaseCollection();
					visibleResources.Add(ResourceBase.Empty);
				}
				return visibleResources;
			}
		}
		protected override Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber) {
			return bounds;
		}
		protected override SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber) {
			return ViewInfo.WeekDaysHeaders;
		}
	}
	#endregion
	#region MonthSingleWeekViewInfo
	/// <summary>A week row of the month view; FirstVisible marks the top row of its resource.</summary>
	public class MonthSingleWeekViewInfo : SingleWeekViewInfo {
		public MonthSingleWeekViewInfo(TimeInterval interval, Resource resource) : base(interval, resource) {
		}
		public bool FirstVisible { get; set; }
	}
	#endregion
	#region WeekViewGroupByDateCellsLayoutCalculator
	/// <summary>
	/// The week view grouped by date: a week per resource laid out as a row of days beside the
	/// resource's header, each day under its day-of-week header.
	/// </summary>
	public class WeekViewGroupByDateCellsLayoutCalculator : WeekViewGroupCellsLayoutCalculator {
		public WeekViewGroupByDateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		protected override SingleWeekViewInfo CreateWeek(Resource resource, SchedulerColorSchema colorSchema) {
			return new HorizontalSingleWeekViewInfo(ViewInfo, resource, View.GetVisibleIntervals()[0], colorSchema);
		}
		/// <summary>Beside the resource's header, to the right edge of the bounds.</summary>
		protected override Rectangle CalcWeekBounds(Rectangle bounds, int weekNumber) {
			Rectangle anchorBounds = ViewInfo.ResourceHeaders[weekNumber].AnchorBounds;
			return Rectangle.FromLTRB(anchorBounds.Right, anchorBounds.Top, bounds.Right, anchorBounds.Bottom);
		}
		protected override SchedulerHeaderCollection GetHeadersByWeekNumber(int weekNumber) {
			return ViewInfo.WeekDaysHeaders;
		}
		public override void CalcLayout(Rectangle bounds) {
			for (int i = 0; i < Weeks.Count; i++) {
				SchedulerViewCellContainer week = Weeks[i];
				Rectangle weekBounds = CalcWeekBounds(bounds, i);
				SchedulerHeaderCollection headers = GetHeadersByWeekNumber(i);
				for (int d = 0; d < week.Cells.Count && d < headers.Count; d++)
					week.Cells[d].Bounds = Rectangle.FromLTRB(headers[d].AnchorBounds.Left, weekBounds.Top, headers[d].AnchorBounds.Right, weekBounds.Bottom);
				week.Bounds = weekBounds;
				ViewInfo.CellContainers.Add(week);
			}
		}
	}
	#endregion
	#region HorizontalSingleWeekViewInfo
	/// <summary>A week of a resource (or category) laid out as a row of seven day cells.</summary>
	public class HorizontalSingleWeekViewInfo : SingleWeekViewInfo {
		public HorizontalSingleWeekViewInfo(WeekViewInfo viewInfo, Resource resource, TimeInterval firstDay, SchedulerColorSchema colorSchema)
			: base(new TimeInterval(firstDay.Start, TimeSpan.FromDays(7)), resource) {
			ColorSchema = colorSchema;
			for (int d = 0; d < 7; d++)
				Cells.Add(viewInfo.CreateWeekCell(false, new TimeInterval(firstDay.Start.AddDays(d), TimeSpan.FromDays(1)), resource, colorSchema));
		}
		public HorizontalSingleWeekViewInfo(WeekViewInfo viewInfo, ResourceCategory resourceCategory, TimeInterval firstDay, SchedulerColorSchema colorSchema)
			: this(viewInfo, resourceCategory.SelectedResource, firstDay, colorSchema) {
			ResourceCategory = resourceCategory;
		}
	}
	#endregion
}
