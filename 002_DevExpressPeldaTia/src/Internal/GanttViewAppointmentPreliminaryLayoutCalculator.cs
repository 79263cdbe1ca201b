/*
 * Contains the preliminary layout calculators for the Gantt view. The auto-height variant returns
 * the appointment layouts unchanged, with no positioning of its own. The base Gantt calculator
 * supplies the HTML element getter for horizontal appointments, and sets per-container minimum
 * sizes.
 */
using System;
using System.Linq;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class GanttViewAppointmentAutoHeightPreliminaryLayoutCalculator : GanttViewAppointmentPreliminaryLayoutCalculator {
		public GanttViewAppointmentAutoHeightPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) { }
		/// <summary>
		/// Layouts are returned as they arrived, so Position and Span stay at whatever earlier
		/// steps set.
		/// </summary>
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayout(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			return appointmentLayoutInfoCollection;
		}
	}
	internal class GanttViewAppointmentPreliminaryLayoutCalculator : AppointmentPreliminaryLayoutCalculator {
		public GanttViewAppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) { }
		protected override bool StretchAppointments { get { return GanttView.AppointmentDisplayOptions.StretchAppointments; } }
		GanttView GanttView { get { return ViewInfo.View as GanttView; } }
		internal override AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			AppointmentLayoutInfoCalculator ret = base.CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			ret.GetAppointmentHtmlElement = ViewInfo.GetHorizontalAppointmentHtmlElement;
			return ret;
		}
		protected override CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			CellContainerLayoutInfo result = base.CreateCellContainerLayoutInfo(cellContainer);
			// As written, the padding starts at 0 and is replaced by minWidth, so
			// AppointmentMinSize equals SelectedBorderWidth + 2.
			int minWidth = AppointmentViewInfo.SelectedBorderWidth + 2;
			int leftRightPadding = 0;
			if (leftRightPadding == 0)
				leftRightPadding = minWidth;
			result.AppointmentMinSize = Math.Min(leftRightPadding, minWidth);
			// The minimum cell size follows the width of the Gantt view's base scale.
			result.CellMinSize = GanttView.ViewInfo.BaseScale.Width;
			return result;
		}
	}
}
