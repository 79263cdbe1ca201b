using System;
namespace DevExpress.PeldaTia.Drawing {
	#region VerticalAppointmentIntermediateLayoutCalculatorCore
	/// <summary>
	/// The intermediate layout of appointments laid down a column of time cells of a fixed scale
	/// (the day view's): makes each appointment's intermediate view info and the collections they
	/// are gathered in.
	/// </summary>
	public abstract class VerticalAppointmentIntermediateLayoutCalculatorCore : AppointmentIntermediateLayoutCalculatorCore {
		protected VerticalAppointmentIntermediateLayoutCalculatorCore(TimeScaleFixedInterval scale, AppointmentSnapToCellsMode appointmentsSnapToCells, TimeZoneHelper timeZoneHelper)
			: base(timeZoneHelper) {
			Scale = scale;
			AppointmentsSnapToCells = appointmentsSnapToCells;
		}
		public TimeScaleFixedInterval Scale { get; private set; }
		public AppointmentSnapToCellsMode AppointmentsSnapToCells { get; private set; }
		protected internal abstract IAppointmentIntermediateViewInfoCoreCollection CreateIntermediateViewInfoCollection();
		public abstract IAppointmentIntermediateViewInfoCoreCollection CreateIntermediateViewInfoCollection(Resource resource, TimeInterval interval);
	}
	#endregion
	#region VerticalAppointmentViewInfo
	/// <summary>An appointment box laid down a column of time cells; a side without a border shows the appointment goes on past the cells in sight.</summary>
	public class VerticalAppointmentViewInfo : AppointmentViewInfo {
		public VerticalAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper)
			: base(appointment, timeZoneHelper) {
		}
	}
	#endregion
}
