/*
 * Specializes the core vertical intermediate layout calculator so each appointment view info it
 * builds is a vertical view info carrying the highlight-long-appointments setting, and so the
 * collections it creates are the concrete intermediate collection type.
 */
namespace DevExpress.PeldaTia.Drawing {
	public class VerticalAppointmentIntermediateLayoutCalculator : VerticalAppointmentIntermediateLayoutCalculatorCore {
		public VerticalAppointmentIntermediateLayoutCalculator(TimeScaleFixedInterval scale, AppointmentSnapToCellsMode appointmentsSnapToCells, TimeZoneHelper timeZoneEngine, bool highlightLongAppointments)
			: base(scale, appointmentsSnapToCells, timeZoneEngine) {
			this.HighlightLongAppointments = highlightLongAppointments;
		}
		/// <summary>
		/// Set once in the constructor and copied onto every view info that
		/// CreateAppointmentIntermediateViewInfo builds.
		/// </summary>
		bool HighlightLongAppointments { get; }
		protected internal override AppointmentIntermediateViewInfoCore CreateAppointmentIntermediateViewInfo(Appointment apt, IVisuallyContinuousCellsInfoCore cellsInfo) {
			VerticalAppointmentViewInfo info = new VerticalAppointmentViewInfo(apt, this.TimeZoneHelper);
			info.HighlightLongAppointments = HighlightLongAppointments;
			// The cast requires the cells info passed in to be an IVisuallyContinuousCellsInfo;
			// any other implementation raises InvalidCastException here.
			return new AppointmentIntermediateViewInfo(info, (IVisuallyContinuousCellsInfo)cellsInfo);
		}
		protected internal override IAppointmentIntermediateViewInfoCoreCollection CreateIntermediateViewInfoCollection() {
			return new AppointmentIntermediateViewInfoCollection();
		}
		public override IAppointmentIntermediateViewInfoCoreCollection CreateIntermediateViewInfoCollection(Resource resource, TimeInterval interval) {
			return new AppointmentIntermediateViewInfoCollection(resource, interval);
		}
	}
}
