/*
 * Supplies the all-day more-button calculator with appointment view geometry. An appointment
 * belongs to a cell when their intervals overlap by more than a shared boundary. Its scroll
 * positions are the top and bottom of its bounds within the scroll container.
 */
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
	class DayViewAllDayAreaMoreButtonsForAppointmentAutoHeightCalculator : DayViewAllDayAreaMoreButtonsCalculatorBase<AppointmentViewInfo> {
		public DayViewAllDayAreaMoreButtonsForAppointmentAutoHeightCalculator(SchedulerViewInfoBase viewInfo)
			: base(viewInfo) {
		}
		protected override bool IsFitToCell(int cellIndex, SchedulerViewCellBase cell, AppointmentViewInfo appointmentView) {
			return appointmentView.Interval.IntersectsWithExcludingBounds(cell.Interval);
		}
		protected override int CalculateAppointmentBottomScrollPosition(AppointmentViewInfo info) {
			return info.GetBoundsInContainer().Bottom;
		}
		protected override int CalculateAppointmentScrollPosition(AppointmentViewInfo info) {
			return info.GetBoundsInContainer().Top;
		}
	}
}
