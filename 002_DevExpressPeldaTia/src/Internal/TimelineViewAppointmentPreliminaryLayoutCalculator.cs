/*
 * Timeline preliminary appointment layout: it adds an HTML element lookup for horizontal
 * appointments, reuses a container's previous result when its interval is unchanged and it was
 * already calculated, sets minimum appointment and cell sizes, and also waits for all threads when
 * auto-height cells are on.
 */
namespace DevExpress.PeldaTia.Internal {
	using DevExpress.Utils.Html;
	using DevExpress.PeldaTia.Drawing;

	internal class TimelineViewAppointmentPreliminaryLayoutCalculator : AppointmentPreliminaryLayoutCalculator {
		public TimelineViewAppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) { }
		protected override bool StretchAppointments => TimelineView.AppointmentDisplayOptions.StretchAppointments;
		TimelineView TimelineView => ViewInfo.View as TimelineView;
		internal override AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			var calculator = base.CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			calculator.GetAppointmentHtmlElement = ViewInfo.GetHorizontalAppointmentHtmlElement;
			return calculator;
		}
		protected override bool CanReusePrevContainerCalculation(SchedulerViewCellContainer container) {
			// Only TimelineBase containers can be reused; any other container is recalculated.
			if(!(container is TimelineBase timelineBase))
				return false;
			return timelineBase.PrevInterval == timelineBase.Interval && timelineBase.IsCalculated;
		}
		protected override CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			var result = base.CreateCellContainerLayoutInfo(cellContainer);
			AppointmentPainter painter = TimelineView.ViewInfo.Painter.AppointmentPainter;
			int selectedBorderWidth = AppointmentViewInfo.SelectedBorderWidth + 2;
			// minWidthWithoutBorders starts at 0, so it takes the selected border width plus 2,
			// and that is the minimum appointment size.
			int minWidthWithoutBorders = 0;
			if(minWidthWithoutBorders == 0) minWidthWithoutBorders = selectedBorderWidth;
			result.AppointmentMinSize = System.Math.Min(minWidthWithoutBorders, selectedBorderWidth);
			// Cells may not be narrower than the view's base scale width.
			result.CellMinSize = TimelineView.ViewInfo.BaseScale.Width;
			return result;
		}
		protected override bool NeedWaitForAllThreads() {
			return base.NeedWaitForAllThreads() || TimelineView.ViewInfo.IsAutoHeightCellsEnabled();
		}
	}
}
