/*
 * Turns appointments into intermediate view infos over a strip of cells. Each info gets a cell
 * range, a clipped time interval, relative start and end offsets, border flags and a row index.
 * Appointments are split into overlap groups, and each group gets a fresh
 * MonthViewAppointmentPositionsCalculator that assigns first-free rows and, on closing, the
 * group's highest row. Appointments whose row exceeds maxIndex are left out. With canBreak set,
 * MaxIndexPositionByCells keeps the highest row each cell received. A cancelled token returns at
 * once, skipping the final group's closing call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewIntermediateViewInfosCalculator
	class MonthViewIntermediateViewInfosCalculator {
		readonly AppointmentSnapToCellsMode snapToCells;
		CancellationToken token;
		AppointmentIntermediateLayoutCalculatorCore calculator;
		public MonthViewIntermediateViewInfosCalculator(AppointmentSnapToCellsMode snapToCells, double appointmentMinHeight, double cellHeight, AppointmentIntermediateLayoutCalculatorCore calculator, CancellationToken token) {
			this.token = token;
			this.snapToCells = snapToCells;
			this.calculator = calculator;
			AppointmentMinHeight = appointmentMinHeight;
			CellHeight = cellHeight;
		}
		protected double CellHeight { get; private set; }
		protected double AppointmentMinHeight { get; private set; }
		/// <summary>
		/// Sized by the count of IntervalResources but indexed by cell index; -1 marks a cell no
		/// appointment reached. It is filled only when canBreak is true.
		/// </summary>
		public double[] MaxIndexPositionByCells { get; private set; }
		AppointmentSnapToCellsMode SnapToCells { get { return snapToCells; } }
		public void CalculateAppointmentIntermediateViewInfos(Func<IntervalResource, AppointmentBaseCollection> getAppointments, IVisuallyContinuousCellsInfo cellsInfo, AppointmentIntermediateViewInfoCollection intermediateResult, int maxIndex, bool canBreak) {
			// Latest end among appointments added so far; a start past it cannot overlap the open
			// group.
			DateTime minAppointmentStart = DateTime.MinValue;
			int minIndexInGroup = 0;
			MonthViewAppointmentPositionsCalculator appointmentPositionCalculator = CreateAppointmentIndexesCalculator();
			// End of the previous resource interval; it rejects appointments already covered
			// there.
			DateTime minResourceStart = DateTime.MinValue;
			// Carries the previous appointment's first cell as the lower bound of the next cell
			// search.
			int firstCellIndex = 0;
			IList resources = cellsInfo.IntervalResources;
			MaxIndexPositionByCells = Enumerable.Repeat(-1.0, resources.Count).ToArray();
			foreach (IntervalResource res in resources) {
				if (token.IsCancellationRequested)
					return;
				AppointmentBaseCollection appointments = getAppointments(res);
				foreach (Appointment appointment in appointments) {
					if (token.IsCancellationRequested)
						return;
					AppointmentIntermediateViewInfo viewInfo = CalculateIntermediateViewInfo(appointment, cellsInfo, firstCellIndex);
					// Appointments starting (in client time, as the cells are) before the end of
					// the previous resource interval are skipped here.
					if (viewInfo.AppointmentInterval.Start < minResourceStart)
						continue;
					TimeInterval appointmentInterval = viewInfo.Interval;
					firstCellIndex = viewInfo.FirstCellIndex;
					// If the open group ends at 11:00, an 11:00–12:00 appointment closes it and
					// opens a new one. A zero-length appointment at 11:00, or one at 10:00, stays
					// in the current group.
					if (minAppointmentStart < appointmentInterval.Start || (minAppointmentStart == appointmentInterval.Start && appointmentInterval.Start != appointmentInterval.End)) {
						if (intermediateResult.Count != 0) {
							// Closes the group covering items from minIndexInGroup to the current
							// end; the next group starts with empty rows.
							int lastItemIndex = intermediateResult.Count;
							appointmentPositionCalculator.CalculateFinalAppointmentsIndexes(intermediateResult, minIndexInGroup, lastItemIndex);
							appointmentPositionCalculator = CreateAppointmentIndexesCalculator();
							minIndexInGroup = lastItemIndex;
						}
					}
					appointmentPositionCalculator.CalculatePreliminaryAppointmentIndexes(viewInfo, maxIndex, token);
					// Recorded before the maxIndex check, so rows of appointments about to be
					// dropped are also noted.
					if (canBreak) {
						for (int i = viewInfo.FirstCellIndex; i <= viewInfo.LastCellIndex; i++) {
							MaxIndexPositionByCells[i] = Math.Max(MaxIndexPositionByCells[i], viewInfo.FirstIndexPosition);
						}
					}
					// When snapping is Always and canBreak is set, the first appointment without a
					// row ends this resource's loop; otherwise only that appointment is skipped.
					if (viewInfo.FirstIndexPosition > maxIndex) {
						if (canBreak && SnapToCells == AppointmentSnapToCellsMode.Always)
							break;
						continue;
					}
					minAppointmentStart = DateTimeHelper.Max(appointmentInterval.End, minAppointmentStart);
					intermediateResult.Add(viewInfo);
				}
				minResourceStart = res.Interval.End;
			}
			// Closes the last group, which no later appointment ended.
			appointmentPositionCalculator.CalculateFinalAppointmentsIndexes(intermediateResult, minIndexInGroup, intermediateResult.Count);
		}
		protected virtual MonthViewAppointmentPositionsCalculator CreateAppointmentIndexesCalculator() {
			return new MonthViewAppointmentPositionsCalculator();
		}
		/// <summary>
		/// Cell indexes are searched from minFirstCellIndex. The interval and offsets come from
		/// CalculateViewInfoInterval, and the border flags show whether the appointment's own start
		/// and end lie within the computed interval.
		/// </summary>
		AppointmentIntermediateViewInfo CalculateIntermediateViewInfo(Appointment appointment, IVisuallyContinuousCellsInfo cellsInfo, int minFirstCellIndex) {
			AppointmentIntermediateViewInfo result = calculator.CreateAppointmentIntermediateViewInfo(appointment, cellsInfo) as AppointmentIntermediateViewInfo;
			TimeInterval appointmentInterval = result.AppointmentInterval;
			result.CellIndexes = cellsInfo.CalculateCellIndexes(appointmentInterval.Start, appointmentInterval.End, minFirstCellIndex);
			double startOffset, endOffset;
			TimeInterval interval = CalculateViewInfoInterval(result, cellsInfo, out startOffset, out endOffset);
			result.Interval.Start = interval.Start;
			result.Interval.End = interval.End;
			result.StartRelativeOffset = (float)startOffset;
			// Stored as distance from the last cell's end: an endOffset of 0.75 is saved as 0.25.
			result.EndRelativeOffset = (float)(1.0 - endOffset);
			result.HasStartBorder = appointmentInterval.Start >= interval.Start;
			result.HasEndBorder = appointmentInterval.End <= interval.End;
			return result;
		}
		/// <summary>
		/// Offsets are fractions of the first and last cell. Snapped appointments keep 0 and 1 and
		/// cover whole cells; others are clipped to the cells' span.
		/// </summary>
		TimeInterval CalculateViewInfoInterval(AppointmentIntermediateViewInfo intermediateViewInfo, IVisuallyContinuousCellsInfo cellsInfo, out double startOffset, out double endOffset) {
			startOffset = 0;
			endOffset = 1;
			TimeInterval firstInterval = cellsInfo.GetIntervalByIndex(intermediateViewInfo.FirstCellIndex);
			TimeInterval lastInterval = cellsInfo.GetIntervalByIndex(intermediateViewInfo.LastCellIndex);
			TimeInterval cellsInterval = new TimeInterval(firstInterval.Start, lastInterval.End);
			if (ShouldSnapToCells(intermediateViewInfo))
				return cellsInterval;
			TimeInterval initialInterval = intermediateViewInfo.AppointmentInterval.Clone();
			TimeInterval resultInterval = initialInterval.Intersect(cellsInterval);
			startOffset = CalculateOffset(resultInterval.Start, firstInterval);
			endOffset = CalculateOffset(resultInterval.End, lastInterval);
			// Stretches short appointments to the minimum height when not snapped. With cell 20
			// and minimum 10, minRange is 0.5. Offsets 0.8 to 0.9 in one cell give a range of 0.1,
			// so endOffset becomes 1.3. The excess 0.3 is taken from the start, giving 0.5 to 1.0.
			if (CellHeight > 0.0 && AppointmentMinHeight > 0.0) {
				double minRange = Math.Min(1.0, AppointmentMinHeight / CellHeight);
				double currentRange = intermediateViewInfo.LastCellIndex + endOffset - intermediateViewInfo.FirstCellIndex - startOffset;
				if (currentRange < minRange) {
					endOffset = endOffset + minRange - currentRange;
					if (endOffset > 1) {
						startOffset -= endOffset - 1;
						resultInterval.Start = CalculateDateTimeFromOffset(startOffset, firstInterval);
					}
					endOffset = Math.Min(1, endOffset);
					resultInterval.End = CalculateDateTimeFromOffset(endOffset, lastInterval);
				}
			}
			return resultInterval;
		}
		/// <summary>
		/// Inverse of CalculateOffset; 0.5 of a 24-hour cell gives its start plus 12 hours,
		/// truncated to whole ticks.
		/// </summary>
		DateTime CalculateDateTimeFromOffset(double offset, TimeInterval interval) {
			DateTime start = interval.Start;
			if (offset == 0)
				return start;
			long duration = interval.Duration.Ticks;
			return start.AddTicks((long)(duration * offset));
		}
		/// <summary>
		/// A zero-length cell gives 0, and times before the cell clamp to 0; no upper clamp is
		/// applied.
		/// </summary>
		double CalculateOffset(DateTime start, TimeInterval interval) {
			long duration = interval.Duration.Ticks;
			if (duration == 0)
				return 0;
			double result = (double)(start.Ticks - interval.Start.Ticks) / duration;
			return Math.Max(0, result);
		}
		/// <summary>
		/// Auto snaps only appointments spanning one or two cells (index difference below 2).
		/// </summary>
		bool ShouldSnapToCells(AppointmentIntermediateViewInfo info) {
			return SnapToCells == AppointmentSnapToCellsMode.Always ||
				SnapToCells == AppointmentSnapToCellsMode.Auto && info.LastCellIndex - info.FirstCellIndex < 2;
		}
	}
	#endregion
}
