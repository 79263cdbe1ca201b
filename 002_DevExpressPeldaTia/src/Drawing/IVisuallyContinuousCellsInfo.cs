/*
 * Extends IVisuallyContinuousCellsInfoCore with layout data for a continuous run of cells. It
 * gives content bounds by index and total bounds, the scroll container and the more buttons. It
 * also gives the visible cells, the first and last visible cell indexes with their display bounds,
 * and the pairs of intervals and resources. CalculateCellIndexes turns a start and end date, plus
 * a minimum first cell index, into an AppointmentCellIndexes result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region IVisuallyContinuousCellsInfo
	public interface IVisuallyContinuousCellsInfo : IVisuallyContinuousCellsInfoCore {
		Rectangle GetContentBounds(int index);
		Rectangle GetTotalBounds();
		SchedulerViewCellContainer ScrollContainer { get; }
		MoreButton[] MoreButtons { get; }
		Rectangle FirstVisibleCellDisplayBounds { get; }
		Rectangle LastVisibleCellDisplayBounds { get; }
		SchedulerViewCellBaseCollection VisibleCells { get; }
		int FirstVisibleCellIndex { get; }
		int LastVisibleCellIndex { get; }
		List<IntervalResource> IntervalResources { get; }
		AppointmentCellIndexes CalculateCellIndexes(DateTime startDate, DateTime endDate, int minFirstCellIndex);
	}
	#endregion
}
