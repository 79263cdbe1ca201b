/*
 * Splits a week container's cells into runs that are drawn as one continuous block. Cells the view
 * info marks as hidden are skipped, and they also break a run. The vertical mode makes each
 * visible cell its own run. The horizontal mode joins consecutive visible cells. The
 * compressed-weekend mode also ends a run after Saturday and makes Sunday a run of its own.
 */
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using System;
#region DevExpress.PeldaTia.Desktop.Drawing
namespace DevExpress.PeldaTia.Drawing {
	public class WeekVisuallyContinuousCellsCalculatorHelper {
		ISupportWeekCells viewInfo;
		public WeekVisuallyContinuousCellsCalculatorHelper(ISupportWeekCells viewInfo) {
			// Rejects a null view info at construction, since every hide check goes through it.
			if (viewInfo == null)
				Exceptions.ThrowArgumentNullException("viewInfo");
			this.viewInfo = viewInfo;
		}
		#region Properties
		public ISupportWeekCells ViewInfo { get { return viewInfo; } }
		#endregion
		protected internal virtual VisuallyContinuousCellsInfoCollection CreateVerticalWeekContinuousCells(SchedulerViewCellContainer container) {
			VisuallyContinuousCellsInfoCollection result = new VisuallyContinuousCellsInfoCollection();
			int count = container.Cells.Count;
			for (int i = 0; i < count; i++) {
				SchedulerViewCellBase cell = container.Cells[i];
				if (ShouldHideCellContent(cell))
					continue;
				// Each visible cell gets its own collection, so no run spans more than one cell.
				SchedulerViewCellBaseCollection cells = new SchedulerViewCellBaseCollection();
				cells.Add(cell);
				result.Add(new VisuallyContinuousCellsInfo(cells, container));
			}
			return result;
		}
		protected internal virtual VisuallyContinuousCellsInfoCollection CreateHorizontalWeekContinuousCells(SchedulerViewCellContainer container) {
			VisuallyContinuousCellsInfoCollection result = new VisuallyContinuousCellsInfoCollection();
			int count = container.Cells.Count;
			SchedulerViewCellBaseCollection currentCells = new SchedulerViewCellBaseCollection();
			for (int i = 0; i < count; i++) {
				SchedulerViewCellBase cell = container.Cells[i];
				if (ShouldHideCellContent(cell)) {
					if (currentCells.Count > 0) {
						result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
						// A new collection is started instead of clearing the old one, so later
						// adds never touch the cells already handed to the finished run.
						currentCells = new SchedulerViewCellBaseCollection();
					}
					continue;
				}
				currentCells.Add(cell);
			}
			// Flushes the last run when the container ends on visible cells.
			if (currentCells.Count > 0)
				result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
			return result;
		}
		protected internal virtual VisuallyContinuousCellsInfoCollection CreateHorizontalWeekCompressWeekendContinuousCells(SchedulerViewCellContainer container) {
			VisuallyContinuousCellsInfoCollection result = new VisuallyContinuousCellsInfoCollection();
			int count = container.Cells.Count;
			SchedulerViewCellBaseCollection currentCells = new SchedulerViewCellBaseCollection();
			for (int i = 0; i < count; i++) {
				SchedulerViewCellBase cell = container.Cells[i];
				if (ShouldHideCellContent(cell)) {
					if (currentCells.Count > 0) {
						result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
						currentCells = new SchedulerViewCellBaseCollection();
					}
					continue;				
				}
				DayOfWeek cellDay = cell.Interval.Start.DayOfWeek;
				// Saturday joins the current run and closes it. With Monday to Sunday all visible,
				// this gives Monday–Saturday and then Sunday. If Wednesday is hidden, it gives
				// Monday–Tuesday, Thursday–Saturday and Sunday.
				if (cellDay == DayOfWeek.Saturday) {
					currentCells.Add(cell);
					result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
					currentCells = new SchedulerViewCellBaseCollection();
					continue;
				} else if (cellDay == DayOfWeek.Sunday) {
					// Sunday first closes any open run, then stands alone. A week starting on
					// Sunday therefore gives Sunday and then Monday–Saturday.
					if (currentCells.Count > 0) {
						result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
						currentCells = new SchedulerViewCellBaseCollection();
					}
					currentCells.Add(cell);
					result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
					currentCells = new SchedulerViewCellBaseCollection();
					continue;
				}
				currentCells.Add(cell);
			}
			if (currentCells.Count > 0)
				result.Add(new VisuallyContinuousCellsInfo(currentCells, container));
			return result;
		}
		/// <summary>
		/// Virtual, so derived helpers can change which cells count as hidden. By default it defers
		/// to the view info.
		/// </summary>
		protected internal virtual bool ShouldHideCellContent(SchedulerViewCellBase cell) {
			return ViewInfo.ShouldHideCellContent(cell);
		}
	}
}
#endregion
