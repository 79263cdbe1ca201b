/*
 * Month-view hot zones for the auto-scroller that scroll through the resources while the mouse
 * stays in them. Each zone reads its bounds from the cell containers of the month view info it
 * captured when it was made. The base class lets only every third PerformAutoScroll call reach
 * Execute. Each subclass places its zone beyond the first or last resource's cells, depending on
 * whether resources are grouped by date (stacked) or by resource (side by side).
 */
using System;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Native {
	#region SchedulerMonthViewAutoScrollerHotZone
	/// <summary>
	/// A hot zone of the month view (and the year view, whose zones build on these): it scrolls
	/// the resources on every third call, as the day view's zones do.
	/// </summary>
	public abstract class SchedulerMonthViewAutoScrollerHotZone : SchedulerAutoScrollerHotZone {
		/// <summary>
		/// Calls since the zone last scrolled; it goes back to zero each time Execute runs.
		/// </summary>
		int idleCounter;
		protected SchedulerMonthViewAutoScrollerHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
			// The view info is read once, so the zone keeps the layout current when it was made;
			// the cast throws if the active view info is not a MonthViewInfo.
			ViewInfo = (MonthViewInfo)mouseHandler.WinControl.ActiveView.ViewInfo;
		}
		public MonthViewInfo ViewInfo { get; private set; }
		/// <summary>The cells the zone lies beside: those of the first week shown.</summary>
		protected internal virtual SchedulerViewCellBaseCollection GetActiveCells() {
			// An empty collection rather than null, so callers only need to check Count.
			if (ViewInfo.CellContainers.Count <= 0)
				return new SchedulerViewCellBaseCollection();
			return ViewInfo.CellContainers[0].Cells;
		}
		public sealed override void PerformAutoScroll() {
			// Calls 1 and 2 return early; call 3 resets the counter and scrolls, so one call in
			// three moves the resources.
			idleCounter++;
			if (idleCounter < 3)
				return;
			idleCounter = 0;
			try {
				Execute();
			}
			finally {
				// This runs even when Execute throws.
				ViewInfo.View.Control.InnerControl.ForceQueryAppointments = true;
			}
		}
		protected abstract void Execute();
		protected void ScrollResourceBackward() {
			// The arguments carry no button and no position; the handler runs its navigation
			// command without reading them.
			MouseHandler.ScrollResourceBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
		protected void ScrollResourceForward() {
			MouseHandler.ScrollResourceForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region SchedulerMonthViewGroupByDateScrollResourceBackwardHotZone
	/// <summary>Grouped by date (resources one under another): above the first resource's cells, it scrolls to earlier resources.</summary>
	public class SchedulerMonthViewGroupByDateScrollResourceBackwardHotZone : SchedulerMonthViewAutoScrollerHotZone {
		public SchedulerMonthViewGroupByDateScrollResourceBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			// Example: cells spanning x 10..300 with a first-row bottom of 120 give a zone 10..300
			// wide, from int.MinValue / 4 down to y 120. Using a quarter of the range keeps Height
			// (bottom minus top) within int.
			return Rectangle.FromLTRB(cells[0].Bounds.Left, int.MinValue / 4, cells[count - 1].Bounds.Right, cells[0].Bounds.Bottom);
		}
		protected override void Execute() {
			ScrollResourceBackward();
		}
	}
	#endregion
	#region SchedulerMonthViewGroupByDateScrollResourceForwardHotZone
	/// <summary>Grouped by date: below the last resource's cells, it scrolls to later resources.</summary>
	public class SchedulerMonthViewGroupByDateScrollResourceForwardHotZone : SchedulerMonthViewAutoScrollerHotZone {
		public SchedulerMonthViewGroupByDateScrollResourceForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		/// <summary>The cells of the last week shown.</summary>
		protected internal override SchedulerViewCellBaseCollection GetActiveCells() {
			int count = ViewInfo.CellContainers.Count;
			if (count <= 0)
				return new SchedulerViewCellBaseCollection();
			// Grouped by date, the last container holds the last resource's cells.
			return ViewInfo.CellContainers[count - 1].Cells;
		}
		protected override Rectangle CalculateHotZoneBounds() {
			SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			// The zone starts at the last cell's bottom and extends down to int.MaxValue / 4.
			return Rectangle.FromLTRB(cells[0].Bounds.Left, cells[count - 1].Bounds.Bottom, cells[count - 1].Bounds.Right, int.MaxValue / 4);
		}
		protected override void Execute() {
			ScrollResourceForward();
		}
	}
	#endregion
	#region SchedulerMonthViewGroupByResourceBackwardHotZone
	/// <summary>Grouped by resource (side by side): left of the first resource's weeks, it scrolls to earlier resources.</summary>
	public class SchedulerMonthViewGroupByResourceBackwardHotZone : SchedulerMonthViewAutoScrollerHotZone {
		public SchedulerMonthViewGroupByResourceBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			int weekCount = ViewInfo.WeekCount;
			SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			// The containers run resource by resource, each with weekCount weeks, so the first
			// resource needs at least weekCount containers.
			if (cellContainers.Count < weekCount || weekCount <= 0)
				return Rectangle.Empty;
			Rectangle firstCellBounds = cellContainers[0].Cells[0].Bounds;
			// Week weekCount - 1 is still the first resource's last week, so the zone spans that
			// resource's full height.
			Rectangle lastCellBounds = cellContainers[weekCount - 1].Cells[0].Bounds;
			return Rectangle.FromLTRB(int.MinValue, firstCellBounds.Top, firstCellBounds.Left, lastCellBounds.Bottom);
		}
		public override bool CanActivate(Point mousePosition) {
			if (!base.CanActivate(mousePosition))
				return false;
			// The zone also requires X to be left of its right edge, which is the first cell's
			// left.
			return mousePosition.X < Bounds.Right;
		}
		protected override void Execute() {
			ScrollResourceBackward();
		}
	}
	#endregion
	#region SchedulerMonthViewGroupByResourceForwardHotZone
	/// <summary>Grouped by resource: right of the last resource's weeks, it scrolls to later resources.</summary>
	public class SchedulerMonthViewGroupByResourceForwardHotZone : SchedulerMonthViewAutoScrollerHotZone {
		public SchedulerMonthViewGroupByResourceForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			int weekCount = ViewInfo.WeekCount;
			SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			int count = cellContainers.Count;
			if (count < weekCount || weekCount <= 0)
				return Rectangle.Empty;
			// Example: 3 resources with 5 weeks each give 15 containers; the last resource owns
			// containers 10 to 14.
			SchedulerViewCellBaseCollection firstWeekCells = cellContainers[count - weekCount].Cells;
			SchedulerViewCellBaseCollection lastWeekCells = cellContainers[count - 1].Cells;
			Rectangle firstBounds = firstWeekCells[firstWeekCells.Count - 1].Bounds;
			Rectangle lastBounds = lastWeekCells[lastWeekCells.Count - 1].Bounds;
			return Rectangle.FromLTRB(firstBounds.Right, firstBounds.Top, int.MaxValue, lastBounds.Bottom);
		}
		public override bool CanActivate(Point mousePosition) {
			if (!base.CanActivate(mousePosition))
				return false;
			// The zone also requires X to be at or right of its left edge, which is the right edge
			// of the last resource's cells.
			return mousePosition.X >= Bounds.Left;
		}
		protected override void Execute() {
			ScrollResourceForward();
		}
	}
	#endregion
}
