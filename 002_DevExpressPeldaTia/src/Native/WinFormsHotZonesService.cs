/*
 * Right-to-left hot zones that scroll resources or time intervals in the day, month and timeline
 * views. Each zone computes its bounds from the view's cell containers or active cells and pushes
 * its outer side to a very large coordinate, so the zone reaches well past the view. Most zones
 * return Rectangle.Empty on an empty collection. Several act against their names: a forward zone
 * calls the handler's backward scroll and the reverse, passing mouse arguments with no button and
 * zero values.
 */
using System;
using System.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region SchedulerDayViewScrollResourceForwardHotZoneRTL
	public class SchedulerDayViewScrollResourceForwardHotZoneRTL : SchedulerDayViewScrollResourceForwardHotZone {
		public SchedulerDayViewScrollResourceForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		#region CalculateHotZoneBounds
		/// <summary>
		/// The zone starts at the right edge of the first cell container and runs far to the right,
		/// keeping that container's top and bottom.
		/// </summary>
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			if (cellContainers.Count <= 0)
				return Rectangle.Empty;
			Rectangle dayBounds = cellContainers[0].Bounds;
			return Rectangle.FromLTRB(dayBounds.Right, dayBounds.Top, int.MaxValue / 4, dayBounds.Bottom);
		}
		#endregion
		protected override void Execute() {
			WinFormsSchedulerMouseHandler p = MouseHandler;
			// Despite the forward name, this scrolls resources backward.
			p.ScrollResourceBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region SchedulerDayViewScrollResourceBackwardHotZoneRTL
	public class SchedulerDayViewScrollResourceBackwardHotZoneRTL : SchedulerDayViewScrollResourceBackwardHotZone {
		public SchedulerDayViewScrollResourceBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			if (cellContainers.Count <= 0)
				return Rectangle.Empty;
			// The last container is used here. The zone reaches 10 units past its left edge, so it
			// overlaps that container slightly, and to the left it is effectively unbounded.
			Rectangle dayBounds = cellContainers[cellContainers.Count - 1].Bounds;
			return Rectangle.FromLTRB(int.MinValue / 4, dayBounds.Top, dayBounds.Left + 10, dayBounds.Bottom);
		}
		#endregion
		protected override void Execute() {
			WinFormsSchedulerMouseHandler p = MouseHandler;
			// Scrolls resources forward, the reverse of the class name.
			p.ScrollResourceForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region SchedulerMonthViewGroupByDateScrollResourceBackwardHotZoneRTL
	public class SchedulerMonthViewGroupByDateScrollResourceBackwardHotZoneRTL : SchedulerMonthViewGroupByDateScrollResourceBackwardHotZone {
		public SchedulerMonthViewGroupByDateScrollResourceBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			// Horizontally the zone spans from the last cell's left edge to the first cell's right
			// edge. Vertically it runs from far above down to the first cell's bottom, so it
			// includes that cell's height.
			Rectangle lastResourceBounds = cells[count - 1].Bounds;
			Rectangle firstResourceBounds = cells[0].Bounds;
			return Rectangle.FromLTRB(lastResourceBounds.Left, int.MinValue / 4, firstResourceBounds.Right, firstResourceBounds.Bottom);
		}
		#endregion
	}
	#endregion
	#region SchedulerMonthViewGroupByDateScrollResourceForwardHotZoneRTL
	public class SchedulerMonthViewGroupByDateScrollResourceForwardHotZoneRTL : SchedulerMonthViewGroupByDateScrollResourceForwardHotZone {
		public SchedulerMonthViewGroupByDateScrollResourceForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			Rectangle lastResourceBounds = cells[count - 1].Bounds;
			Rectangle firstResourceBounds = cells[0].Bounds;
			// The horizontal span matches the backward zone, but this zone starts at the last
			// cell's bottom and runs far down.
			return Rectangle.FromLTRB(lastResourceBounds.Left, lastResourceBounds.Bottom, firstResourceBounds.Right, int.MaxValue / 4);
		}
		#endregion
	}
	#endregion
	#region SchedulerMonthViewGroupByResourceForwardHotZoneRTL
	public class SchedulerMonthViewGroupByResourceForwardHotZoneRTL : SchedulerMonthViewGroupByResourceForwardHotZone {
		public SchedulerMonthViewGroupByResourceForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			int weekCount = ViewInfo.WeekCount;
			Drawing.SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			// Requires at least weekCount containers, each with a cell. The first container's
			// first cell gives the top, and container weekCount-1 gives the bottom and the left
			// edge. The zone runs right to int.MaxValue with no empty check.
			Rectangle firstCellBounds = cellContainers[0].Cells[0].Bounds;
			Rectangle lastCellBounds = cellContainers[weekCount - 1].Cells[0].Bounds;
			return Rectangle.FromLTRB(lastCellBounds.Right, firstCellBounds.Top, int.MaxValue, lastCellBounds.Bottom);
		}
		#endregion
		protected override void Execute() {
			WinFormsSchedulerMouseHandler mouseHandler = MouseHandler;
			// Scrolls resources backward, the reverse of the class name.
			mouseHandler.ScrollResourceBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region SchedulerMonthViewGroupByResourceBackwardHotZoneRTL
	public class SchedulerMonthViewGroupByResourceBackwardHotZoneRTL : SchedulerMonthViewGroupByResourceBackwardHotZone {
		public SchedulerMonthViewGroupByResourceBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			int weekCount = ViewInfo.WeekCount;
			Drawing.SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			int cellContainersCount = cellContainers.Count;
			// Reads the last weekCount containers. With 12 containers and weekCount 4, container
			// 8's last cell sets the top and right limit, and container 11's last cell sets the
			// bottom. The left side runs to int.MinValue.
			Drawing.SchedulerViewCellBaseCollection firstColumnCells = cellContainers[cellContainersCount - weekCount].Cells;
			Rectangle firstColumnBounds = firstColumnCells[firstColumnCells.Count - 1].Bounds;
			Drawing.SchedulerViewCellBaseCollection lastColumnCells = cellContainers[cellContainersCount - 1].Cells;
			Rectangle lastColumnBounds = lastColumnCells[lastColumnCells.Count - 1].Bounds;
			return Rectangle.FromLTRB(int.MinValue, firstColumnBounds.Top, firstColumnBounds.Left, lastColumnBounds.Bottom);
		}
		#endregion
		public override bool CanActivate(Point mousePosition) {
			if (!base.CanActivate(mousePosition))
				return false;
			// Also rejects positions right of the zone's right edge, even where the base check
			// passes.
			return mousePosition.X <= Bounds.Right;
		}
		protected override void Execute() {
			WinFormsSchedulerMouseHandler mouseHandler = MouseHandler;
			// Scrolls resources forward, the reverse of the class name.
			mouseHandler.ScrollResourceForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region ScrollIntervalBackwardRTL
	public class SchedulerTimelineViewScrollBackwardHotZoneRTL : SchedulerTimelineViewScrollBackwardHotZone {
		public SchedulerTimelineViewScrollBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellBaseCollection cells = GetActiveCells();
			int count = cells.Count;
			if (count == 0)
				return Rectangle.Empty;
			// The last active cell sets the vertical extent. The zone runs from far left up to
			// that cell's right edge, so it covers the cell.
			Rectangle firstTimeCellBounds = cells[count - 1].Bounds;
			return Rectangle.FromLTRB(int.MinValue / 4, firstTimeCellBounds.Top, firstTimeCellBounds.Right, firstTimeCellBounds.Bottom);
		}
		#endregion
		public override void PerformAutoScroll() {
			// Auto scroll goes forward here, opposite to the class name.
			MouseHandler.ScrollForward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region ScrollIntervalForwardRTL
	public class SchedulerTimelineViewScrollForwardHotZoneRTL : SchedulerTimelineViewScrollForwardHotZone {
		public SchedulerTimelineViewScrollForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellBaseCollection cells = GetActiveCells();
			int lastIndex = cells.Count - 1;
			if (lastIndex < 0)
				return Rectangle.Empty;
			// The first active cell anchors this zone, which covers that cell and runs far to the
			// right.
			Rectangle lastTimeCellBounds = cells[0].Bounds;
			return Rectangle.FromLTRB(lastTimeCellBounds.Left, lastTimeCellBounds.Top, int.MaxValue / 4, lastTimeCellBounds.Bottom);
		}
		#endregion
		public override void PerformAutoScroll() {
			// Auto scroll goes backward here, opposite to the class name.
			MouseHandler.ScrollBackward(new DevExpress.Portable.Input.PortableMouseEventArgs(DevExpress.Portable.Input.PortableMouseButtons.None, 0, 0, 0, 0));
		}
	}
	#endregion
	#region DevExpress.PeldaTia.Native.ScrollTimelineResourcesBackwardRTL
	public class SchedulerTimelineViewScrollResourceBackwardHotZoneRTL : SchedulerTimelineViewScrollResourceBackwardHotZone {
		public SchedulerTimelineViewScrollResourceBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellBaseCollection cells = GetActiveCells();
			int lastIndex = cells.Count - 1;
			if (lastIndex < 0)
				return Rectangle.Empty;
			Rectangle lastResourceBounds = cells[lastIndex].Bounds;
			Rectangle firstResourceBounds = cells[0].Bounds;
			// The zone spans from the last cell's left edge to the first cell's right edge. It
			// runs from far above down to the first cell's top, so it lies above the cells without
			// covering them. Execute is not overridden, so the scroll comes from the base class.
			return Rectangle.FromLTRB(lastResourceBounds.Left, int.MinValue / 4, firstResourceBounds.Right, firstResourceBounds.Top);
		}
		#endregion
	}
	#endregion
	#region DevExpress.PeldaTia.Native.ScrollTimelineResourcesForwardRTL
	public class SchedulerTimelineViewScrollResourceForwardHotZoneRTL : SchedulerTimelineViewScrollResourceForwardHotZone {
		public SchedulerTimelineViewScrollResourceForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) { }
		#region CalculateHotZoneBounds
		protected override Rectangle CalculateHotZoneBounds() {
			Drawing.SchedulerViewCellBaseCollection cells = GetActiveCells();
			int lastIndex = cells.Count - 1;
			if (lastIndex < 0)
				return Rectangle.Empty;
			Rectangle lastResourceBounds = cells[lastIndex].Bounds;
			Rectangle firstResourceBounds = cells[0].Bounds;
			// Same horizontal span as the backward zone, but it begins at the last cell's bottom
			// and runs far downward.
			return Rectangle.FromLTRB(lastResourceBounds.Left, lastResourceBounds.Bottom, firstResourceBounds.Right, int.MaxValue / 4);
		}
		#endregion
	}
	#endregion
}
