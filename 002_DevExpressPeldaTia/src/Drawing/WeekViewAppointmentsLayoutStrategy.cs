/*
 * Appointment layout strategy for the week view on fixed-height cells. It takes the cells-info
 * calculator from the view's factory, uses a week-view content calculator, and picks an
 * auto-height or fixed-height layout calculator from AppointmentAutoHeight.
 */
#region Using Directives
using DevExpress.PeldaTia;
using DevExpress.Utils.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewAppointmentsLayoutStrategy
	public class WeekViewAppointmentsLayoutStrategy : AppointmentsLayoutStrategyFixedHeightCells {
		#region Initialization
		public WeekViewAppointmentsLayoutStrategy(SchedulerViewBase view)
			: base(view) {
		}
		#endregion
		protected internal override VisuallyContinuousCellsInfosCalculator CreateCellsInfosCalculator() {
			return View.FactoryHelper.CreateVisuallyContinuousCellsInfosCalculator(ViewInfo, false);
		}
		/// <summary>
		/// The method is virtual, so a subclass can change the content calculator that
		/// CreateAppointmentLayoutCalculator hands to the layout calculator. Each call creates a
		/// new instance.
		/// </summary>
		protected internal virtual AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new WeekViewAppointmentContentLayoutCalculator(ViewInfo, ViewInfo.Painter.AppointmentPainter);
		}
		protected internal override AppointmentBaseLayoutCalculator CreateAppointmentLayoutCalculator(GraphicsCache cache) {
			AppointmentContentLayoutCalculator contentCalculator = CreateAppointmentContentLayoutCalculator();
			AppointmentPainter painter = ViewInfo.Painter.AppointmentPainter;
			if (View.AppointmentDisplayOptions.AppointmentAutoHeight)
				return new WeekViewAppointmentAutoHeightLayoutCalculator(ViewInfo, contentCalculator, cache, painter);
			else
				return new WeekViewAppointmentFixedHeightLayoutCalculator(ViewInfo, contentCalculator, cache, painter);
		}
	}
	#endregion
}
