/*
 * Extends the week view info with month-specific behaviour: week count and highlight mode read
 * from MonthView, auto-scroll hot zones, time regions for each cell container, and a two-pass
 * appointment layout. The preliminary pass appends its results to PreliminaryLayoutResult. The
 * final pass runs through ExecuteAppointmentLayoutCalculatorCore. Both passes pick their
 * calculator from the same flags, AppointmentAutoHeight and CompressWeekend together with
 * ShowWeekend, so they use matching variants. Before a new layout, the clearing methods skip cell
 * containers already marked IsCalculated, so those keep their appointments and more buttons.
 */
#region Using Directives

using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Html;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewInfo
	public class MonthViewInfo : WeekViewInfo {
		public MonthViewInfo(MonthView view)
			: base(view) {
		}
		#region Properties
		/// <summary>
		/// Hides the base View with a cast; the constructor accepts only a MonthView, which is
		/// handed to the base.
		/// </summary>
		public new MonthView View { get { return (MonthView)base.View; } }
		public int WeekCount { get { return View.WeekCount; } }
		internal override TimeCellHighlightMode TimeCellHighlightMode { get { return View.TimeCellHighlightMode; } }
		protected internal override bool ShowHorizontalAppointmentStatusVertically {
			// Falls back to false when no view is set.
			get { return View != null ? View.AppointmentDisplayOptions.ShowAppointmentStatusVertically : false; }
		}
		#endregion
		#region AutoScrollerHotZones
		/// <summary>
		/// Builds a new collection on each call with four hot zones, two for scrolling resources
		/// within date grouping and two for resource grouping; in right-to-left mode the RTL
		/// variants are added in the same order.
		/// </summary>
		protected internal override AutoScrollerHotZoneCollection PopulateHotZones() {
			WinFormsSchedulerMouseHandler mouseHandler = View.Control.MouseHandler;
			AutoScrollerHotZoneCollection result = new AutoScrollerHotZoneCollection();
			if (Painter.IsRightToLeft) {
				result.Add(new SchedulerMonthViewGroupByDateScrollResourceForwardHotZoneRTL(mouseHandler));
				result.Add(new SchedulerMonthViewGroupByDateScrollResourceBackwardHotZoneRTL(mouseHandler));
				result.Add(new SchedulerMonthViewGroupByResourceBackwardHotZoneRTL(mouseHandler));
				result.Add(new SchedulerMonthViewGroupByResourceForwardHotZoneRTL(mouseHandler));
			} else {
				result.Add(new SchedulerMonthViewGroupByDateScrollResourceForwardHotZone(mouseHandler));
				result.Add(new SchedulerMonthViewGroupByDateScrollResourceBackwardHotZone(mouseHandler));
				result.Add(new SchedulerMonthViewGroupByResourceBackwardHotZone(mouseHandler));
				result.Add(new SchedulerMonthViewGroupByResourceForwardHotZone(mouseHandler));
			}
			return result;
		}
		#endregion
		protected internal override void InvalidatePreliminaryLayout() {			
			// Only marks the preliminary result as not calculated; emptying the containers is left
			// to the clear methods below.
			PreliminaryLayoutResult.Calculated = false;
		}
		protected internal override void ExecuteAppointmentLayoutCalculatorCore(GraphicsCache cache) {
			AppointmentFinalLayoutCalculator calculator = CreateAppointmentFinalLayoutCalculator(cache);
			calculator.CalculateLayout();
		}
		protected internal override DxHtmlRootElement GetHorizontalAppointmentHtmlElement(Appointment appointment) {
			return View.Control.HtmlElementController.GetHtmlElement(appointment, View.HtmlTemplatesBase.Appointment);
		}
		protected override void ClearCellContainerMoreButtons() {
			// Containers already calculated keep their more buttons; only the others are emptied.
			foreach (SingleWeekViewInfo info in PreliminaryLayoutResult.CellContainers) {
				if (!info.IsCalculated)
					info.MoreButtons.Clear();
			}
		}
		protected override void CalculateAppointmentsPreliminaryLayout(GraphicsCache cache) {
			AppointmentPreliminaryLayoutCalculator calculator = CreateAppointmentPreliminaryLayoutCalculator();
			// AddRange appends to the existing collections rather than replacing them.
			PreliminaryLayoutResult.AppointmentLayoutInfoCollections.AddRange(calculator.CalculatePreliminaryLayout());
		}
		protected override void ClearCellContainerAppointments() {
			foreach (SingleWeekViewInfo info in PreliminaryLayoutResult.CellContainers) {
				if (info.IsCalculated)
					continue;
				// Each appointment view info is disposed before the list is cleared, so none is
				// dropped while still holding its resources.
				info.AppointmentViewInfos.ForEach(x => x.Dispose());
				info.AppointmentViewInfos.Clear();
			}
		}
		protected override void CalculateAreaLayout(SchedulerViewCellContainer cellContainer) {
			// Cleared first so that only the regions from this calculation remain in the
			// container.
			cellContainer.TimeRegions.Clear();
			MonthViewTimeRegionCalculator timeRegionCalculator = new MonthViewTimeRegionCalculator(cellContainer, View.Control.TimeZoneHelper);
			timeRegionCalculator.CalculateTo(View.Control.TimeRegions, cellContainer.TimeRegions);				
		}
		AppointmentPreliminaryLayoutCalculator CreateAppointmentPreliminaryLayoutCalculator() {
			// The compress-weekend variant needs both flags; for example, CompressWeekend true
			// with ShowWeekend false falls through to the plain calculator.
			if (AppointmentAutoHeight) {
				if (CompressWeekend && ShowWeekend)
					return new MonthViewCompressWeekendAppointmentAutoHeightPreliminaryLayoutCalculator(this);
				return new MonthViewAppointmentAutoHeightPreliminaryLayoutCalculator(this);
			}
			if (CompressWeekend && ShowWeekend)
				return new MonthViewCompressWeekendAppointmentPreliminaryLayoutCalculator(this);
			return new MonthViewAppointmentPreliminaryLayoutCalculator(this);
		}
		AppointmentFinalLayoutCalculator CreateAppointmentFinalLayoutCalculator(GraphicsCache cache) {
			// Uses the same selection as the preliminary pass so that both passes use matching
			// calculator variants.
			if (AppointmentAutoHeight) {
				if (CompressWeekend && ShowWeekend)
					return new MonthViewCompressWeekendAppointmentAutoHeightFinalLayoutCalculator(this, cache);
				return new MonthViewAppointmentAutoHeightFinalLayoutCalculator(this, cache);
			}
			if (CompressWeekend && ShowWeekend)
				return new MonthViewCompressWeekendAppointmentFinalLayoutCalculator(this, cache);
			return new MonthViewAppointmentFinalLayoutCalculator(this, cache);
		}
	}
	#endregion
}
