/*
 * Moves the appointment view infos of a horizontal year-view month vertically by the difference
 * between the previously calculated top and the current top. Besides the base shift of appointment
 * bounds, it shifts each status item and its foreground view info, and the left, right and center
 * areas of year-view appointments.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	public class YearViewAppointmentViewInfoBoundsShifter : ViewBaseItemsBoundsShifter {
		/// <summary>
		/// The horizontal offset is 0 and the vertical offset is previous top minus current top; a
		/// previous top of 120 and a current top of 100 give 20.
		/// </summary>
		public YearViewAppointmentViewInfoBoundsShifter(YearHorizontalMonthViewInfo viewInfo)
			: base(viewInfo.AppointmentViewInfos, 0, viewInfo.PrevCalculatedBounds.Top - viewInfo.Bounds.Top) {
		}
		protected override void ShiftStatusItemsBounds(AppointmentViewInfo aptViewInfo) {
			foreach (AppointmentViewInfoStatusItem statusItem in aptViewInfo.StatusItems) {
				statusItem.Bounds = Shift(statusItem.Bounds);
				statusItem.ForegroundViewInfo.Bounds = Shift(statusItem.ForegroundViewInfo.Bounds);
			}
		}
		protected override void ShiftAppointmentBounds(AppointmentViewInfo aptViewInfo) {
			base.ShiftAppointmentBounds(aptViewInfo);
			YearViewAppointmentViewInfo yearViewAptViewInfo = aptViewInfo as YearViewAppointmentViewInfo;
			// Other appointment view info types get only the base shift.
			if (yearViewAptViewInfo == null)
				return;
			yearViewAptViewInfo.LeftAreaBounds = Shift(yearViewAptViewInfo.LeftAreaBounds);
			yearViewAptViewInfo.RightAreaBounds = Shift(yearViewAptViewInfo.RightAreaBounds);
			yearViewAptViewInfo.CenterAreaBounds = Shift(yearViewAptViewInfo.CenterAreaBounds);
		}
	}
}
