/*
 * Adds timeline-view zones that scroll through resources vertically: a forward zone under the
 * bottom row of cells and a backward zone above the top row, each open-ended toward the outside.
 * Both reach HotZoneHeight pixels into the cells and share a slow base that acts only on every
 * third auto-scroll tick. Their AdjustHotZoneBounds never sets CanScroll, so these zones stay
 * unlocked.
 */
using DevExpress.PeldaTia.Drawing;
using System.Drawing;

namespace DevExpress.PeldaTia.Native
{
	public class SchedulerTimelineViewScrollResourceForwardHotZone : SchedulerTimelineViewSlowAutoScrollerHotZone
	{
		public SchedulerTimelineViewScrollResourceForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}

		protected internal override SchedulerViewCellBaseCollection GetActiveCells()
		{
			// Uses the last container's cells, not the selection bar or the first container, so
			// the zone follows the bottom resource row.
			int count = ViewInfo.CellContainers.Count;
			if (count <= 0)
				return new SchedulerViewCellBaseCollection();
			return ViewInfo.CellContainers[count - 1].Cells;
		}
		protected override Rectangle CalculateHotZoneBounds()
		{
			SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			Rectangle firstCellBounds = cells[0].Bounds;
			Rectangle lastCellBounds = cells[count - 1].Bounds;
			// The zone spans from the first cell's left edge to the last cell's right edge. It
			// starts HotZoneHeight pixels above the first cell's bottom and reaches a fixed
			// far-down coordinate: a cell bottom of 200 gives a top of 195.
			return Rectangle.FromLTRB(firstCellBounds.Left, firstCellBounds.Bottom - HotZoneHeight, lastCellBounds.Right, 536870911);
		}
		protected override Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition)
		{
			// When the pointer is at or below Top, the top edge moves to one pixel below the
			// pointer: Top 195 and a pointer at 197 give a top of 198.
			if (mousePosition.Y >= bounds.Top)
				return Rectangle.FromLTRB(bounds.Left, mousePosition.Y + 1, bounds.Right, bounds.Bottom);
			return bounds;
		}
		protected override bool CanActivateCore(System.Drawing.Point mousePosition)
		{
			// The Top edge itself counts as inside.
			return mousePosition.Y >= Bounds.Top;
		}

		protected override void Execute()
		{
			WinFormsSchedulerMouseHandler mouseHandler = MouseHandler;
			mouseHandler.ScrollResourceForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}

	public abstract class SchedulerTimelineViewSlowAutoScrollerHotZone : SchedulerTimelineViewAutoScrollerHotZone
	{
		int idleCounter = 0;
		int hotZoneHeight = 5;
		protected SchedulerTimelineViewSlowAutoScrollerHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}
		/// <summary>
		/// Fixed at 5 pixels, the depth by which both resource zones reach into the cells.
		/// </summary>
		protected int HotZoneHeight { get { return hotZoneHeight; } }

		/// <summary>
		/// Called by the scroller; Execute runs on every third call, with ForceQueryAppointments
		/// true; it gets its old value back afterwards, even on an exception.
		/// </summary>
		public sealed override void PerformAutoScroll()
		{
			idleCounter++;
			if (idleCounter < 3)
				return;
			idleCounter = 0;
			bool oldValue = ViewInfo.View.Control.InnerControl.ForceQueryAppointments;
			ViewInfo.View.Control.InnerControl.ForceQueryAppointments = true;
			try
			{
				Execute();
			}
			finally
			{
				ViewInfo.View.Control.InnerControl.ForceQueryAppointments = oldValue;
			}
		}
		protected abstract void Execute();

	}
}
namespace DevExpress.PeldaTia.Native {
	/// <summary>The mirror of the forward zone: a strip at the top of the first row's cells, reaching upward, scrolls to earlier resources.</summary>
	public class SchedulerTimelineViewScrollResourceBackwardHotZone : SchedulerTimelineViewSlowAutoScrollerHotZone {
		public SchedulerTimelineViewScrollResourceBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			Rectangle firstCellBounds = cells[0].Bounds;
			Rectangle lastCellBounds = cells[count - 1].Bounds;
			// Uses the base GetActiveCells, so the zone follows the selection bar's cells when the
			// bar is shown. It runs from a fixed far-up coordinate down to HotZoneHeight pixels
			// below the first cell's top.
			return Rectangle.FromLTRB(firstCellBounds.Left, -536870912, lastCellBounds.Right, firstCellBounds.Top + HotZoneHeight);
		}
		protected override Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition) {
			// When the pointer is at or above Bottom, the bottom edge moves to one pixel above it:
			// Bottom 105 and a pointer at 103 give a bottom of 102.
			if (mousePosition.Y <= bounds.Bottom)
				return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, mousePosition.Y - 1);
			return bounds;
		}
		protected override bool CanActivateCore(Point mousePosition) {
			return mousePosition.Y <= Bounds.Bottom;
		}
		protected override void Execute() {
			MouseHandler.ScrollResourceBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
}
