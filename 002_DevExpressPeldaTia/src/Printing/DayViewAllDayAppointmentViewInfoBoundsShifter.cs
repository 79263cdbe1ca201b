/*
 * Moves the appointments of the day view's all-day area, passing zero offsets to the base. For
 * each appointment, it shifts every status item's bounds and that item's foreground bounds with
 * the same Shift, so the two stay aligned.
 */
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Printing {
	#region DayViewAllDayAppointmentViewInfoBoundsShifter
	public class DayViewAllDayAppointmentViewInfoBoundsShifter : ViewBaseItemsBoundsShifter {
		public DayViewAllDayAppointmentViewInfoBoundsShifter(AllDayAreaScrollContainer viewInfo)
			: base(viewInfo.AppointmentViewInfos, 0, 0) { }
		protected override void ShiftStatusItemsBounds(AppointmentViewInfo aptViewInfo) {
			foreach (AppointmentViewInfoStatusItem item in aptViewInfo.StatusItems) {
				item.Bounds = Shift(item.Bounds);
				item.ForegroundViewInfo.Bounds = Shift(item.ForegroundViewInfo.Bounds);
			}
		}
	}
	#endregion
}
