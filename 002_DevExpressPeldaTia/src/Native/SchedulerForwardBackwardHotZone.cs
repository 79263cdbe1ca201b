/*
 * Works out rectangles around the year view's cells, for the date-grouped and resource-grouped
 * layouts, with RTL variants placing each zone on the opposite side. The non-RTL date-grouped
 * classes keep the bounds of their month-view bases, while the RTL ones take the left edge from
 * the last active cell and the right edge from the first. The resource-grouped classes read
 * MonthCount from YearViewInfo to pick cell containers, and stretch each zone from a cell edge out
 * to Int32.MinValue or Int32.MaxValue, so it covers everything past that edge.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Animation;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	public class SchedulerYearViewGroupByDateScrollResourceBackwardHotZone : SchedulerMonthViewGroupByDateScrollResourceBackwardHotZone {
		public SchedulerYearViewGroupByDateScrollResourceBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
	}
	public class SchedulerYearViewGroupByDateScrollResourceBackwardHotZoneRTL : SchedulerYearViewGroupByDateScrollResourceBackwardHotZone {
		public SchedulerYearViewGroupByDateScrollResourceBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			SchedulerViewCellBaseCollection actveCells = GetActiveCells();
			int count = actveCells.Count;
			// With no active cells there is nothing to bound, so an empty rectangle is returned.
			if (count == 0)
				return Rectangle.Empty;
			Rectangle leftMonthCellBounds = actveCells[count - 1].Bounds;
			Rectangle rightMonthCellBounds = actveCells[0].Bounds;
			// The zone runs from far above down to the bottom of the first cell. A top of
			// Int32.MinValue / 4 keeps Bottom minus Top inside the int range for ordinary
			// coordinates.
			return Rectangle.FromLTRB(leftMonthCellBounds.Left, Int32.MinValue / 4, rightMonthCellBounds.Right, rightMonthCellBounds.Bottom);
		}
	}
	public class SchedulerYearViewGroupByDateScrollResourceForwardHotZone : SchedulerMonthViewGroupByDateScrollResourceForwardHotZone {
		public SchedulerYearViewGroupByDateScrollResourceForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
	}
	public class SchedulerYearViewGroupByDateScrollResourceForwardHotZoneRTL : SchedulerYearViewGroupByDateScrollResourceForwardHotZone {
		public SchedulerYearViewGroupByDateScrollResourceForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			SchedulerViewCellBaseCollection actveCells = GetActiveCells();
			int count = actveCells.Count;
			if (count == 0)
				return Rectangle.Empty;
			Rectangle leftMonthCellBounds = actveCells[count - 1].Bounds;
			Rectangle rightMonthCellBounds = actveCells[0].Bounds;
			// The forward zone mirrors the backward one, running downward from the bottom of the
			// last cell to Int32.MaxValue / 4.
			return Rectangle.FromLTRB(leftMonthCellBounds.Left, leftMonthCellBounds.Bottom, rightMonthCellBounds.Right, Int32.MaxValue / 4);
		}
	}
	public class SchedulerYearViewGroupByResourceBackwardHotZone : SchedulerMonthViewGroupByResourceBackwardHotZone {
		public SchedulerYearViewGroupByResourceBackwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			// The cast requires ViewInfo to be a YearViewInfo. With MonthCount 3, the zone runs
			// from the far left to the left edge of container 2's first cell, and vertically from
			// the top of container 0's first cell to the bottom of container 2's first cell.
			int monthCount = ((YearViewInfo)ViewInfo).MonthCount;
			SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			Rectangle firstCellBounds = cellContainers[0].Cells[0].Bounds;
			Rectangle lastCellBounds = cellContainers[monthCount - 1].Cells[0].Bounds;
			return Rectangle.FromLTRB(Int32.MinValue, firstCellBounds.Top, lastCellBounds.Left, lastCellBounds.Bottom);
		}
	}
	public class SchedulerYearViewGroupByResourceBackwardHotZoneRTL : SchedulerYearViewGroupByResourceBackwardHotZone {
		public SchedulerYearViewGroupByResourceBackwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			int monthCount = ((YearViewInfo)ViewInfo).MonthCount;
			SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			int count = cellContainers.Count;
			// It uses the last MonthCount containers: with 12 containers and MonthCount 4, it
			// reads containers 8 and 11, taking the last cell of each.
			SchedulerViewCellBaseCollection firstCellCollection = cellContainers[count - monthCount].Cells;
			Rectangle firstCellBounds = firstCellCollection[firstCellCollection.Count - 1].Bounds;
			SchedulerViewCellBaseCollection lastCellCollection = cellContainers[count - 1].Cells;
			Rectangle lastCellBounds = lastCellCollection[lastCellCollection.Count - 1].Bounds;
			return Rectangle.FromLTRB(Int32.MinValue, firstCellBounds.Top, firstCellBounds.Left, lastCellBounds.Bottom);
		}
	}
	public class SchedulerYearViewGroupByResourceForwardHotZone : SchedulerMonthViewGroupByResourceForwardHotZone {
		public SchedulerYearViewGroupByResourceForwardHotZone(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			int monthCount = ((YearViewInfo)ViewInfo).MonthCount;
			SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			int count = cellContainers.Count;
			SchedulerViewCellBaseCollection firstCellCollection = cellContainers[count - monthCount].Cells;
			Rectangle firstCellBounds = firstCellCollection[0].Bounds;
			SchedulerViewCellBaseCollection lastCellCollection = cellContainers[count - 1].Cells;
			Rectangle lastCellBounds = lastCellCollection[lastCellCollection.Count - 1].Bounds;
			// It spans from the right edge of the last container's last cell out to
			// Int32.MaxValue, over the same container range as the RTL backward zone.
			return Rectangle.FromLTRB(lastCellBounds.Right, firstCellBounds.Top, Int32.MaxValue, lastCellBounds.Bottom);
		}
	}
	public class SchedulerYearViewGroupByResourceForwardHotZoneRTL : SchedulerYearViewGroupByResourceForwardHotZone {
		public SchedulerYearViewGroupByResourceForwardHotZoneRTL(WinFormsSchedulerMouseHandler mouseHandler)
			: base(mouseHandler) {
		}
		protected override Rectangle CalculateHotZoneBounds() {
			int monthCount = ((YearViewInfo)ViewInfo).MonthCount;
			SchedulerViewCellContainerCollection cellContainers = ViewInfo.CellContainers;
			Rectangle firstCellBounds = cellContainers[0].Cells[0].Bounds;
			Rectangle lastCellBounds = cellContainers[monthCount - 1].Cells[0].Bounds;
			// It uses the first MonthCount containers, like the non-RTL backward zone, but extends
			// right from container MonthCount - 1's first cell.
			return Rectangle.FromLTRB(lastCellBounds.Right, firstCellBounds.Top, Int32.MaxValue, lastCellBounds.Bottom);
		}
	}
}
