/*
 * Maps one cell container's cells onto time for appointment layout, keeping a window of cell
 * indexes (FirstCellIndex..LastCellIndex) that bounds every index search. A layout calculator
 * creates it per container, fills the size limits, snap mode and token, then asks for cell
 * indexes, fractional offsets and the resource each appointment belongs to. With no cells both
 * indexes stay -1.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Threading;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
	#region CellContainerLayoutInfo
	internal class CellContainerLayoutInfo {
		System.Threading.CancellationToken token;
		Rectangle cellContainerBounds;
		int firstCellIndex = -1;
		int lastCellIndex = -1;
		#region Properties
		SchedulerViewCellBaseCollection Cells { get { return CellContainer.Cells; } }
		/// <summary>
		/// Runs from the start of the window's first cell to the end of its last, keeping the
		/// container's all-day flag.
		/// </summary>
		internal TimeInterval Interval {
			get {
				if (Cells.Count == 0 || FirstCellIndex < 0 || LastCellIndex < 0)
					return TimeInterval.Empty;
				TimeInterval interval = new TimeInterval(Cells[FirstCellIndex].Interval.Start, Cells[LastCellIndex].Interval.End);
				interval.AllDay = CellContainer.Interval.AllDay;
				return interval;
			}
		}
		#endregion
		public CellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			this.CellContainer = cellContainer;
			this.Resource = CellContainer.Resource;
			ResourceCategory = CellContainer.ResourceCategory;
			// The top is set to 0, so vertical positions are measured from the container's own
			// top.
			this.cellContainerBounds = new Rectangle(CellContainer.Bounds.X, 0, CellContainer.Bounds.Width, CellContainer.Bounds.Height);
			if (Cells.Count > 0)
				this.firstCellIndex = 0;
			// With no cells this is -1, matching the untouched first index.
			this.lastCellIndex = Cells.Count - 1;
		}
		internal Resource Resource { get; set; }
		internal SchedulerViewCellContainer CellContainer { get; private set; }
		internal IResourceCategory ResourceCategory { get; set; }
	   internal TimeInterval GetCellIntervalByIndex(int index) {
			if (firstCellIndex < 0 || lastCellIndex < 0 || index > Cells.Count - 1 || index < 0)
				return TimeInterval.Empty;
			return Cells[index].Interval;
		}
		internal System.Threading.CancellationToken Token {
			get { return token; }
			set { token = value; }
		}
		internal Rectangle GetCellContainerBounds() {
			return this.cellContainerBounds;
		}
		internal TimeZoneHelper TimeZoneHelper { get; set; }
		internal int FirstCellIndex {
			get { return firstCellIndex; }
			set { firstCellIndex = value; }
		}
		internal int LastCellIndex {
			get { return lastCellIndex; }
			set { lastCellIndex = value; }
		}
		internal AppointmentCellIndexes GetCellIndexes(TimeInterval interval) {
			if (Cells.Count == 0 || firstCellIndex < 0 || lastCellIndex < 0)
				return new AppointmentCellIndexes(-1, -1);
			DateTime start = interval.Start;
			DateTime end = interval.End;
			int startIndex = this.FirstCellIndex;
			// Finds the first cell ending after the interval starts; if none does, the window's
			// last cell is used. With hourly cells 8-9, 9-10, 10-11 and 8:30-10:00, this picks 0.
			for (int i = startIndex; i <= LastCellIndex; i++) {
				startIndex = i;
				DateTime cellEnd = Cells[startIndex].Interval.End;
				if (start < cellEnd) 
					break;
			}
			int endIndex = startIndex;
			// Adds cells while they start before the interval ends: cell 1 (9:00) joins, and cell
			// 2 (10:00) stops the scan, giving (0, 1).
			for (int i = endIndex + 1; i <= LastCellIndex; i++) {
				DateTime cellStart = Cells[i].Interval.Start;
				if (end <= cellStart)
					break;
				endIndex = i;
			}
			return new AppointmentCellIndexes(startIndex, endIndex);
		}
		internal double CalculateCellOffset(DateTime dateTime, int cellIndex) {
			TimeInterval cellInterval = GetCellIntervalByIndex(cellIndex);
			long duration = cellInterval.Duration.Ticks;
			if (duration == 0L)
				return 0.0;
			// The fraction of the cell elapsed, e.g. 9:15 in 9:00-10:00 gives 0.25. Earlier times
			// clamp to 0, and later ones are not capped.
			double result = (dateTime.Ticks - cellInterval.Start.Ticks) / (double)duration;
			return Math.Max(0.0, result);
		}
		internal int AppointmentMinSize { get; set; }
		internal int CellMinSize { get; set; }
		internal int MaxAppointmentPosition { get; set; }
		/// <summary>
		/// Fallback order: the empty resource, then the container's resource when there is no
		/// category or the id matches, then a category lookup by ResourceId, then the first
		/// category resource in ResourceIds, else the container's resource.
		/// </summary>
		internal Resource GetActualResource(Appointment appointment) {
			if (this.Resource == ResourceEmpty.Resource)
				return ResourceEmpty.Resource;
			if (ResourceCategory == null || Resource.Id.Equals(appointment.ResourceId))
				return this.Resource;
			Resource currentCellResource = ResourceCategory.GetResourceById(appointment.ResourceId);
			if (currentCellResource != null)
				return currentCellResource;
			currentCellResource = ResourceCategory.Resources.FirstOrDefault((Resource r) => appointment.ResourceIds.Contains(r.Id));
			if (currentCellResource != null)
				return currentCellResource;
			return this.Resource;
		}
		internal AppointmentSnapToCellsMode AppointmentSnapToCells { get; set; }
	}
	#endregion
}
