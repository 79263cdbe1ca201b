/*
 * Moves one week's appointment view infos back to where that week was last laid out.
 */
#region Using Directives
using DevExpress.Utils.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewAppointmentViewInfoBoundsShifter
	public class MonthViewAppointmentViewInfoBoundsShifter : ViewBaseItemsBoundsShifter {		
		/// <summary>
		/// The X offset is 0 and the Y offset is previous top minus current top. For example, 120 -
		/// 100 gives 20.
		/// </summary>
		public MonthViewAppointmentViewInfoBoundsShifter(MonthSingleWeekViewInfo viewInfo)
			: base(viewInfo.AppointmentViewInfos, 0, viewInfo.PrevCalculatedBounds.Top - viewInfo.Bounds.Top) {			
		}
		protected override void ShiftStatusItemsBounds(AppointmentViewInfo aptViewInfo) {
			foreach (AppointmentViewInfoStatusItem item in aptViewInfo.StatusItems) {
				item.Bounds = Shift(item.Bounds);
				item.ForegroundViewInfo.Bounds = Shift(item.ForegroundViewInfo.Bounds);
			}
		}
	}
	#endregion
}
