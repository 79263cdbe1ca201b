/*
 * Lays out appointment content in full-week time cells by reusing the day-view calculator
 * unchanged, taking a FullWeekViewInfo.
 */
namespace DevExpress.PeldaTia.Drawing {
    #region FullWeekViewTimeCellAppointmentContentLayoutCalculator
    public class FullWeekViewTimeCellAppointmentContentLayoutCalculator : DayViewTimeCellAppointmentContentLayoutCalculator {
        public FullWeekViewTimeCellAppointmentContentLayoutCalculator(FullWeekViewInfo viewInfo, AppointmentPainter painter)
            : base(viewInfo, painter) {
        }
    }
    #endregion
}
