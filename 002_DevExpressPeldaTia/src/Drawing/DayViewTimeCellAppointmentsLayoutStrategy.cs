/*
 * Sets up how appointments are laid out in Day view time cells. The View and ViewInfo properties
 * narrow the base objects to the Day view types. CreateAppointmentLayoutCalculator takes the
 * time-cell appointment painter, builds a content calculator through a virtual hook, and combines
 * both with the graphics cache into the Day view time-cell layout calculator.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.VisuallyContinuousCells;
namespace DevExpress.PeldaTia.Drawing {
	public class DayViewTimeCellAppointmentsLayoutStrategy : AppointmentsLayoutStrategyFixedHeightCells {
		public DayViewTimeCellAppointmentsLayoutStrategy(DayView view)
			: base(view) {
		}
		public DayView View {
			get { return (DayView)base.View; }
		}
		public DayViewInfo ViewInfo {
			get { return (DayViewInfo)base.ViewInfo; }
		}
		protected internal override VisuallyContinuousCellsInfosCalculator CreateCellsInfosCalculator() {
			return View.FactoryHelper.CreateVisuallyContinuousCellsInfosCalculator(ViewInfo, false);
		}
		/// <summary>
		/// This is a virtual hook, so a derived strategy can supply its own content calculator
		/// while the outer calculator stays the same.
		/// </summary>
		protected internal virtual AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator(AppointmentPainter painter) {
			return new DayViewTimeCellAppointmentContentLayoutCalculator(View.ViewInfo, painter);
		}
		protected internal override AppointmentBaseLayoutCalculator CreateAppointmentLayoutCalculator(GraphicsCache cache) {
			AppointmentPainter painter = ViewInfo.Painter.TimeCellsAppointmentPainter;
			AppointmentContentLayoutCalculator contentCalculator = CreateAppointmentContentLayoutCalculator(painter);
			return new DayViewTimeCellAppointmentLayoutCalculator(View.ViewInfo, contentCalculator, cache, painter);
		}
	}
}
