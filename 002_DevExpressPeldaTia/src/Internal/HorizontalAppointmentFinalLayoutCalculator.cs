/*
 * Lays out the appointments of a horizontal cell container and decides which are shown and which
 * are hidden behind more buttons. It takes the first visible cell's content height and derives the
 * last appointment row that fits with and without room for a more button. Appointments past the
 * first limit are counted per cell and skipped unless a subclass forces them. Those past the
 * second limit are collected and later hidden if any cell they span has a recorded position. On
 * cancellation, the view infos built so far are disposed and an empty collection is returned.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Portable;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Internal {
	#region HorizontalAppointmentFinalLayoutCalculator
	abstract class HorizontalAppointmentFinalLayoutCalculator : AppointmentFinalLayoutCalculator {
		protected HorizontalAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, DevExpress.Utils.Drawing.GraphicsCache cache)
			: base(viewInfo, cache) {
			// A negative interspacing from the subclass falls back to the painter's vertical
			// interspacing.
			this.AppointmentOffset = AppointmentVerticalInterspacing;
			if(AppointmentOffset < 0)
				this.AppointmentOffset = Painter.VerticalInterspacing;
			// The button height includes one interspacing above and one below the long more
			// button.
			this.MoreButtonHeight = ViewInfo.LongMoreButtonHeight + 2 * Painter.VerticalInterspacing;
		}
		#region Properties
		protected abstract bool ShouldForceInvisibleAppointmentCalculation { get; }
		protected abstract int AppointmentVerticalInterspacing { get; }
		internal int MoreButtonHeight { get; private set; }
		protected override int AppointmentOffset { get; }
		protected virtual bool ShouldForceMaxAppointmentPositionByCellsCalculation {
			get { return false; }
		}
		#endregion
		protected override AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
			AppointmentViewInfoCollection appointments = new AppointmentViewInfoCollection();
			if (appointmentLayoutInfoCollection.Count == 0)
				return appointments;
			int cellCount = cellContainer.Cells.Count;
			// Each cell starts at -1. HideAppointmentsIntersectedWithMoreButtons treats a cell as
			// having a more button only when its value is above zero.
			cellContainer.MaxAppointmentPositionByCells = Enumerable.Repeat(-1d, cellCount).ToArray();
			List<AppointmentViewInfoLayoutInfoPair> mayHideByMoreButtonAppointments = null;
			if (ViewInfo.ShowNumbersInMoreButtons) {
				cellContainer.InvisibleAppointmentCountByCells = new int[cellCount];
				// When invisible appointments are forced, the list stays null, so the hiding pass
				// after the loop does nothing.
				mayHideByMoreButtonAppointments = ShouldForceInvisibleAppointmentCalculation ? null : new List<AppointmentViewInfoLayoutInfoPair>();
			}
			// Both row limits come from the first visible cell's height alone and are applied to
			// every appointment in the container.
			int cellMaxAppointmentIndex = CalculateAppointmentMaxIndex(cellContainer.Cells[cellContainer.FirstVisibleIndex].ContentBounds.Height);
			int cellMaxAppointmentIndexWithMoreButton = CalculateAppointmentMaxIndex(cellContainer.Cells[cellContainer.FirstVisibleIndex].ContentBounds.Height - MoreButtonHeight);
			CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
			cellContainerLayoutInfo.MaxAppointmentPosition = appointmentLayoutInfoCollection.MaxPosition;
			foreach (AppointmentLayoutInfo info in appointmentLayoutInfoCollection) {
				if (ViewInfo.CancellationToken.IsCancellationRequested) {
					appointments.ForEach((x) => x.Dispose());
					return new AppointmentViewInfoCollection();
				}
				if (ShouldForceMaxAppointmentPositionByCellsCalculation)
					CalculatedMaxAppointmentPositionByCells(cellContainer, info, info.Position);
				// In GrowAndShrink mode with stretching on, no row limit applies and every
				// appointment gets a view info.
				if (!(StretchAppointmentsMode == StretchAppointmentsMode.GrowAndShrink && StretchAppointments)) {
					if (info.Position > cellMaxAppointmentIndex) {
						CalculatedInvisibleAppointmentCountByCells(cellContainer, info);
						if (!ShouldForceMaxAppointmentPositionByCellsCalculation)
							CalculatedMaxAppointmentPositionByCells(cellContainer, info, info.Position);
						// Unless invisible appointments are forced, an appointment past the limit
						// gets no view info.
						if (!ShouldForceInvisibleAppointmentCalculation)
							continue;
					}
				}
				AppointmentViewInfo appointmentInfo = CreateAppointmentViewInfo(info, cellContainerLayoutInfo);
				appointments.Add(appointmentInfo);
				if (!(StretchAppointmentsMode == StretchAppointmentsMode.GrowAndShrink && StretchAppointments)) {
					// Rows that fit the cell but would overlap the more button's space become
					// candidates for hiding.
					if ((info.Position > cellMaxAppointmentIndexWithMoreButton) && (mayHideByMoreButtonAppointments != null))
						mayHideByMoreButtonAppointments.Add(new AppointmentViewInfoLayoutInfoPair(appointmentInfo, info));
				}
			}
			// The check repeats after the loop because cancellation can arrive after the last
			// appointment was handled.
			if (ViewInfo.CancellationToken.IsCancellationRequested) {
				appointments.ForEach((x) => x.Dispose());
				return new AppointmentViewInfoCollection();
			}
			HideAppointmentsIntersectedWithMoreButtons(mayHideByMoreButtonAppointments, cellContainerLayoutInfo);
			return appointments;
		}
		protected virtual void HideAppointmentsIntersectedWithMoreButtons(List<AppointmentViewInfoLayoutInfoPair> mayHideByMoreButtonAppointments, CellContainerLayoutInfo cellContainerLayoutInfo) {
			if (mayHideByMoreButtonAppointments == null)
				return;
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			foreach (AppointmentViewInfoLayoutInfoPair layoutPair in mayHideByMoreButtonAppointments) {
				bool invisibleMoreButton = false;
				AppointmentLayoutInfo info = layoutPair.LayoutInfo;
				for (int i = info.StartCellIndex; i <= info.EndCellIndex; i++) {
					// One spanned cell with a positive value is enough to hide the appointment.
					if (cellContainer.MaxAppointmentPositionByCells[i] > 0) {
						invisibleMoreButton = true;
						break;
					}
				}
				if (invisibleMoreButton)
					HideAppointmentIntersectedWithMoreButton(cellContainer, layoutPair);
			}
		}
		protected virtual void HideAppointmentIntersectedWithMoreButton(SchedulerViewCellContainer cellContainer, AppointmentViewInfoLayoutInfoPair layoutPair) {
			AppointmentLayoutInfo info = layoutPair.LayoutInfo;
			AppointmentViewInfo appointmentInfo = layoutPair.ViewInfo;
			CalculatedMaxAppointmentPositionByCells(cellContainer, info, info.Position);
			CalculatedInvisibleAppointmentCountByCells(cellContainer, info);
			appointmentInfo.Visibility.InvisibleMoreButton = true;
		}
		/// <summary>
		/// Returns the zero-based index of the last appointment row that fits, or -1 if none fits.
		/// Rows need n heights plus n-1 offsets, so adding one offset lets a division by height
		/// plus offset count the rows. For example, a cell height of 100, paddings of 2 and 2, and
		/// an offset of 2 give 98. With an appointment height of 20, 98 / 22 = 4 rows, so the
		/// method returns 3.
		/// </summary>
		protected virtual int CalculateAppointmentMaxIndex(int cellHeight) {
			double virtualCellHeight = (cellHeight - this.Painter.TopPadding - this.Painter.BottomPadding) + AppointmentOffset;
			if (virtualCellHeight == int.MaxValue || virtualCellHeight <= 0 || this.AppointmentViewInfoHeight <= 0) return -1;
			return ((int)(virtualCellHeight / (this.AppointmentViewInfoHeight + this.AppointmentOffset))) - 1;
		}
	}
	#endregion
}
