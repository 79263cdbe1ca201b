/*
 * Fixed-height-cell layout strategy for a week view grouped by date. It follows the plain week
 * strategy, but uses month-view content and auto-height calculators and passes a compressed-weeks
 * flag to both layout calculators.
 */
#region Using Directives
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewGroupByDateAppointmentsLayoutStrategy
	public class WeekViewGroupByDateAppointmentsLayoutStrategy : AppointmentsLayoutStrategyFixedHeightCells {
		#region Initialization
		public WeekViewGroupByDateAppointmentsLayoutStrategy(SchedulerViewBase view)
			: base(view) {
		}
		#endregion
		protected internal override VisuallyContinuousCellsInfosCalculator CreateCellsInfosCalculator() {
			return View.FactoryHelper.CreateVisuallyContinuousCellsInfosCalculator(ViewInfo, false);
		}
		protected internal virtual AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new MonthViewAppointmentContentLayoutCalculator(ViewInfo, ViewInfo.Painter.AppointmentPainter);
		}
		protected internal override AppointmentBaseLayoutCalculator CreateAppointmentLayoutCalculator(GraphicsCache cache) {
			AppointmentContentLayoutCalculator contentCalculator = CreateAppointmentContentLayoutCalculator();
			AppointmentPainter painter = ViewInfo.Painter.AppointmentPainter;
			// The cast requires View to be a WeekView, or it throws InvalidCastException. Weeks
			// count as compressed only when the weekend is both compressed and shown; for example,
			// CompressWeekend true with ShowWeekend false gives false.
			WeekView weekView = (WeekView)View;
			bool hasCompressedWeeks = weekView.ViewInfo.CompressWeekend && weekView.ViewInfo.ShowWeekend;
			if (View.AppointmentDisplayOptions.AppointmentAutoHeight)
				return new MonthViewAppointmentAutoHeightLayoutCalculator(ViewInfo, contentCalculator, cache, painter, hasCompressedWeeks);
			else
				return new WeekViewGroupByDateAppointmentFixedHeightLayoutCalculator(ViewInfo, contentCalculator, cache, painter, hasCompressedWeeks);
		}
	}
	#endregion
}
