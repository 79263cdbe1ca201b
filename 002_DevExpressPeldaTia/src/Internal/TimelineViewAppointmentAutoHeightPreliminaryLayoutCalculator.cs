/*
 * Preliminary appointment layout for auto-height timeline cells: it keeps the timeline preliminary
 * steps but returns each container's appointment layout collection as given, with no further
 * calculation.
 */
namespace DevExpress.PeldaTia.Internal {
	using DevExpress.PeldaTia.Drawing;
	using System.Linq.Expressions;

	internal class TimelineViewAppointmentAutoHeightPreliminaryLayoutCalculator : TimelineViewAppointmentPreliminaryLayoutCalculator {
		public TimelineViewAppointmentAutoHeightPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) { }
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayout(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			return appointmentLayoutInfoCollection;
		}
	}
}
