/*
 * Shifts a day column's appointment boxes through the base shifter, created with zero offsets, and
 * moves each box's status strips through Shift the same way.
 */
namespace DevExpress.PeldaTia.Drawing {
    #region DayViewAppointmentViewInfoBoundsShifter
    public class DayViewAppointmentViewInfoBoundsShifter : ViewBaseItemsBoundsShifter {
        public DayViewAppointmentViewInfoBoundsShifter(DayViewColumn viewInfo)
            : base(viewInfo.AppointmentViewInfos, 0, 0) {
        }
        #region Status Items
        protected override void ShiftStatusItemsBounds(AppointmentViewInfo aptViewInfo) {
            foreach (ViewInfoItem innerViewInfo in aptViewInfo.StatusItems)
                innerViewInfo.Bounds = Shift(innerViewInfo.Bounds);
        }
        #endregion
    }
    #endregion
}
