/*
 * Defines the drag auto-scroll zones of the scheduler views and the scroller that hosts them.
 * SchedulerAutoScroller asks the active view info for its hot zones and calls ProcessStopScrolling
 * when the pointer leaves all of them. Timeline zones sit on the first or last active cell and
 * scroll time. A zone whose bounds are fixed while the pointer is already inside starts locked,
 * and it unlocks once the pointer crosses its inner edge. Day-view resource zones extend outward
 * past the outer cell containers and act only on every third tick, with appointments
 * force-queried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Native
{
	public abstract class SchedulerTimelineViewAutoScrollerHotZone : SchedulerAutoScrollerHotZone
	{
		protected internal bool CanScroll { get; set; } = true;

		protected SchedulerTimelineViewAutoScrollerHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
			// The view info and the right-to-left flag are captured once at construction, so a
			// zone reflects the view that was active at that moment.
			this.viewInfo = (TimelineViewInfo)mouseHandler.WinControl.ActiveView.ViewInfo;
			this.isRightToLeft = ViewInfo.Painter.IsRightToLeft;
		}

		Drawing.TimelineViewInfo viewInfo;

		public Drawing.TimelineViewInfo ViewInfo { get { return viewInfo; } }
		bool isRightToLeft;

		protected bool IsRightToLeft { get { return isRightToLeft; } }

		public override bool Initialize(System.Drawing.Point mousePosition)
		{
			return base.Initialize(mousePosition);
		}

		protected internal virtual SchedulerViewCellBaseCollection GetActiveCells()
		{
			// When the selection bar is shown, its cells define the zones; otherwise the first
			// container's cells do. With no containers, an empty collection makes the bounds
			// empty.
			if (ViewInfo.View.SelectionBar.Visible)
				return ViewInfo.SelectionBar.Cells;
			else
			{
				int count = ViewInfo.CellContainers.Count;
				if (count <= 0)
					return new SchedulerViewCellBaseCollection();
				return ViewInfo.CellContainers[0].Cells;
			}
		}
		protected abstract bool CanActivateCore(System.Drawing.Point mousePosition);

		public sealed override bool CanActivate(Point mousePosition)
		{
			// CanScroll is re-evaluated against the current Bounds only while it is false. Once
			// unlocked it stays true until AdjustHotZoneBounds sets it again.
			bool canActivate = base.CanActivate(mousePosition);
			if (canActivate)
				canActivate = CanActivateCore(mousePosition);
			if (!CanScroll)
				CanScroll = CanUnlockHotZone(mousePosition, Bounds);

			return canActivate;
		}

		protected virtual bool CanUnlockHotZone(System.Drawing.Point mousePosition, Rectangle bounds)
		{
			return true;
		}

	}
	public class SchedulerTimelineViewScrollBackwardHotZone : SchedulerTimelineViewAutoScrollerHotZone
	{
		public SchedulerTimelineViewScrollBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}
		public override void PerformAutoScroll()
		{
			if (!CanScroll)
				return;
			MouseHandler.ScrollBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
		protected override Rectangle CalculateHotZoneBounds()
		{
			SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			Rectangle bounds = cells[0].Bounds;
			return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
		}
		protected override Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition)
		{
			// Locks the zone when the pointer is at or left of the first cell's right edge as the
			// bounds are fixed. Example: with Right at 100, a pointer at 80 gives CanScroll false.
			// Moving to 120 unlocks it, and returning to 90 then scrolls backward.
			CanScroll = CanUnlockHotZone(mousePosition, bounds);
			return bounds;
		}
		protected override bool CanActivateCore(System.Drawing.Point mousePosition)
		{
			// Any point at or left of the first cell's right edge counts, including points left of
			// the cell itself.
			return mousePosition.X <= Bounds.Right;
		}
		protected override bool CanUnlockHotZone(System.Drawing.Point mousePosition, Rectangle bounds)
		{
			return mousePosition.X > bounds.Right;
		}
	}


	public class SchedulerTimelineViewScrollForwardHotZone : SchedulerTimelineViewAutoScrollerHotZone
	{
		public SchedulerTimelineViewScrollForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}
		public override void PerformAutoScroll()
		{
			if (!CanScroll)
				return;
			MouseHandler.ScrollForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
		protected override Rectangle CalculateHotZoneBounds()
		{
			SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			Rectangle bounds = cells[count - 1].Bounds;
			return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
		}
		protected override Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition)
		{
			// Mirrors the backward zone: it is locked while the pointer is at or right of the last
			// cell's Left, and unlocks once the pointer moves left of it.
			CanScroll = CanUnlockHotZone(mousePosition, bounds);
			return bounds;
		}
		protected override bool CanActivateCore(System.Drawing.Point mousePosition)
		{
			return mousePosition.X >= Bounds.Left;
		}
		protected override bool CanUnlockHotZone(System.Drawing.Point mousePosition, Rectangle bounds)
		{
			return mousePosition.X < bounds.Left;
		}

	}
	public class SchedulerAutoScroller : DevExpress.Utils.AutoScroller
	{
		public SchedulerAutoScroller(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}
		public WinFormsSchedulerMouseHandler MouseHandler
		{
			get { return (WinFormsSchedulerMouseHandler)base.MouseHandler; }
		}
		/// <summary>The drag has ended: scrolling stops.</summary>
		public void Deactivate()
		{
			Stop();
		}
		protected override void PopulateHotZones()
		{
			SchedulerViewInfoBase viewInfo = MouseHandler.WinControl.ActiveView.ViewInfo;
			HotZones.AddRange(viewInfo.PopulateHotZones());
		}

		bool isInScrollZone;
		protected internal override DevExpress.Utils.AutoScrollerHotZone CalculateActiveHotZone(Point pt)
		{
			DevExpress.Utils.AutoScrollerHotZone zone = base.CalculateActiveHotZone(pt);
			// ProcessStopScrolling fires only on the change from being inside some zone to being
			// in none, not on every tick spent outside.
			bool wasInScrollZone = isInScrollZone;
			isInScrollZone = zone != null;
			if (wasInScrollZone != isInScrollZone && zone == null)
				MouseHandler.ProcessStopScrolling();
			return zone;
		}
	}

	public abstract class SchedulerDayViewSlowAutoScrollerHotZone : SchedulerDayViewAutoScrollerHotZone
	{
		int idleCounter = 0;
		protected SchedulerDayViewSlowAutoScrollerHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}

		public sealed override void PerformAutoScroll()
		{
			// Only every third call scrolls, and the two calls in between do nothing, so resource
			// scrolling runs at a third of the tick rate.
			idleCounter++;
			if (idleCounter < 3)
				return;
			idleCounter = 0;
			bool oldForceQueryAppointments = ViewInfo.View.Control.InnerControl.ForceQueryAppointments;
			ViewInfo.View.Control.InnerControl.ForceQueryAppointments = true;
			try
			{
				Execute();
			}
			finally
			{
				// ForceQueryAppointments gets its old value back after Execute, even when Execute throws.
				ViewInfo.View.Control.InnerControl.ForceQueryAppointments = oldForceQueryAppointments;
			}
		}
		protected abstract void Execute();
	}

	public class SchedulerDayViewScrollResourceBackwardHotZone : SchedulerDayViewSlowAutoScrollerHotZone
	{
		public SchedulerDayViewScrollResourceBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}
		protected override Rectangle CalculateHotZoneBounds()
		{
			SchedulerViewCellContainerCollection containers = ViewInfo.CellContainers;
			if (containers.Count <= 0)
				return Rectangle.Empty;
			Rectangle bounds = containers[0].Bounds;
			// The zone runs from a fixed far-left coordinate to 10 pixels right of the first
			// container's left edge, so any pointer left of the containers falls inside it.
			return Rectangle.FromLTRB(-536870912, bounds.Top, bounds.Left + 10, bounds.Bottom);
		}
		protected override Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition)
		{
			// A pointer at (0,0) leaves the bounds unchanged. Otherwise, with the pointer at or
			// left of Right, the left edge moves to just left of the pointer: Right 60 and a
			// pointer at 40 give a zone from 39 to 60.
			if (mousePosition != Point.Empty)
				if (mousePosition.X <= bounds.Right)
					return Rectangle.FromLTRB(mousePosition.X - 1, bounds.Top, bounds.Right, bounds.Bottom);
			return bounds;
		}
		public override bool CanActivate(Point mousePosition)
		{
			if (!base.CanActivate(mousePosition))
				return false;
			// The right edge is exclusive here, unlike the inclusive checks of the timeline zones.
			return mousePosition.X < Bounds.Right;
		}
		protected override void Execute()
		{
			WinFormsSchedulerMouseHandler mouseHandler = MouseHandler;
			mouseHandler.ScrollResourceBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}

	public class SchedulerDayViewScrollResourceForwardHotZone : SchedulerDayViewSlowAutoScrollerHotZone
	{
		public SchedulerDayViewScrollResourceForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler)
		{
		}
		protected override Rectangle CalculateHotZoneBounds()
		{
			SchedulerViewCellContainerCollection containers = ViewInfo.CellContainers;
			int count = containers.Count;
			if (count <= 0)
				return Rectangle.Empty;
			Rectangle bounds = containers[count - 1].Bounds;
			// Mirrors the backward zone: it runs from the last container's right edge out to a
			// fixed far-right coordinate.
			return Rectangle.FromLTRB(bounds.Right, bounds.Top, 536870911, bounds.Bottom);
		}
		protected override Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition)
		{
			// With the pointer at or right of Left, the right edge moves just past it: Left 500
			// and a pointer at 530 give a zone from 500 to 531.
			if (mousePosition != Point.Empty)
				if (mousePosition.X >= bounds.Left)
					return Rectangle.FromLTRB(bounds.Left, bounds.Top, mousePosition.X + 1, bounds.Bottom);
			return bounds;
		}
		public override bool CanActivate(Point mousePosition)
		{
			if (!base.CanActivate(mousePosition))
				return false;
			return mousePosition.X >= Bounds.Left;
		}
		protected override void Execute()
		{
			WinFormsSchedulerMouseHandler mouseHandler = MouseHandler;
			mouseHandler.ScrollResourceForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
}
