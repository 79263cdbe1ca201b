/*
 * Lays out month-view appointments with auto height by reusing the week-view calculation while
 * skipping week containers that already hold calculated appointments. CalculateLayout first shifts
 * the more buttons and appointment bounds of those calculated containers, copies their more
 * buttons into the result and records their bounds, then hands over to the base pass.
 * PrepareCellInfoCollection feeds the base only uncalculated weeks.
 * CopyCalculatedAppointmentViewInfosToCellContainer sets the shared IsCalculated flag once a week
 * receives appointments.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentAutoHeightLayoutCalculator
	public class MonthViewAppointmentAutoHeightLayoutCalculator : WeekViewAppointmentAutoHeightLayoutCalculator {
		bool actualCompressWeekEnd;
		public MonthViewAppointmentAutoHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter, bool actualCompressWeekEnd)
			: base(viewInfo, contentCalculator, cache, painter) {
			this.actualCompressWeekEnd = actualCompressWeekEnd;
		}
		#region Properties
		protected override bool UseSmartPrepareAppointments { 
			get { return true; }
		}
		internal bool ActualCompressWeekEnd { 
			get { return actualCompressWeekEnd; } 
		}
		#endregion
		/// <summary>
		/// True only when snapping produced no view infos and weekends are compressed; an empty
		/// result with uncompressed weekends is left as is.
		/// </summary>
		protected internal override bool ShouldRecalcSnapToCells(AppointmentViewInfoCollection snapResult) {
			return snapResult.Count == 0 && ActualCompressWeekEnd;
		}
		public override void CalculateLayout(AppointmentsLayoutResult result, LayoutContextBase layoutContext, AppointmentBaseCollection editedAppointments, 
			ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			// Flattens every resource's cells infos and keeps only those implementing
			// IVisuallyContinuousCellsInfo; the query is lazy and is enumerated again by the next
			// line.
			IEnumerable<IVisuallyContinuousCellsInfo> allCellsInfos = cellsInfos.SelectMany(ci => ci.CellsInfoCollection).OfType<IVisuallyContinuousCellsInfo>();
			// Distinct lets each week container be shifted once even though several cells infos
			// share it; the cast can yield null, which the loop below skips.
			IEnumerable<MonthSingleWeekViewInfo> monthViews = allCellsInfos.Select(ci => ci.ScrollContainer as MonthSingleWeekViewInfo).Distinct();
			foreach (var cellInfo in allCellsInfos) {
				MonthSingleWeekViewInfo monthView = cellInfo.ScrollContainer as MonthSingleWeekViewInfo;
				// Only containers calculated in an earlier pass are handled here, because
				// PrepareCellInfoCollection keeps their cells away from the base calculation, so
				// their more buttons must be shifted and added to the result by hand.
				if (monthView != null && monthView.IsCalculated) {
					ViewBaseItemsBoundsShifter.CreateShifter(monthView).ShiftMoreButtonsBounds(cellInfo.MoreButtons);
					foreach (MoreButton moreButton in cellInfo.MoreButtons) {
						if (moreButton != null)
							result.MoreButtons.Add(moreButton);
					}
				}
			}
			// Runs after the more-button loop, so each calculated container's appointments are
			// shifted after its buttons.
			foreach (MonthSingleWeekViewInfo monthView in monthViews) {
				if (monthView != null && monthView.IsCalculated) {
					ViewBaseItemsBoundsShifter.CreateShifter(monthView).ShiftAppointmentViewInfoBounds();
					// Stores the bounds the shifted appointments now match.
					monthView.PrevCalculatedBounds = monthView.Bounds;
				}
			}
			base.CalculateLayout(result, layoutContext, editedAppointments, cellsInfos);
		}
		protected override VisuallyContinuousCellsInfoCollection PrepareCellInfoCollection(ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			VisuallyContinuousCellsInfoCollection result = new VisuallyContinuousCellsInfoCollection();
			IEnumerable<IVisuallyContinuousCellsInfoCore> cellInfos = cellsInfos.SelectMany(ci => ci.CellsInfoCollection);
			foreach (IVisuallyContinuousCellsInfoCore cellInfo in cellInfos) {
				SingleWeekViewInfo weekViewInfo = cellInfo.ScrollContainer as SingleWeekViewInfo;
				// Containers that are not SingleWeekViewInfo are dropped as well as calculated
				// ones.
				if (weekViewInfo != null && !weekViewInfo.IsCalculated) 
					result.Add(cellInfo);
			}
			return result;
		}
		protected override void CopyCalculatedAppointmentViewInfosToCellContainer(AppointmentViewInfoCollection appointmentViewInfos, IVisuallyContinuousCellsInfo cellsInfo) {
			base.CopyCalculatedAppointmentViewInfosToCellContainer(appointmentViewInfos, cellsInfo);
			SingleWeekViewInfo weekViewInfo = cellsInfo.ScrollContainer as SingleWeekViewInfo;
			// A week that ends with no appointments stays uncalculated, so the next layout pass
			// prepares it again.
			if (weekViewInfo != null && weekViewInfo.AppointmentViewInfos.Count > 0) {
				weekViewInfo.IsCalculated = true;
			}
		}
	}
	#endregion
}
