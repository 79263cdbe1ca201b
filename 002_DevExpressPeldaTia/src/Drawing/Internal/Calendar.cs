/*
 * Helpers for date navigator calendar cells. One sets hot-track state on cells that implement
 * IDateNavigatorCellInfo and ignores all other cells. One finds the first date shown for a month,
 * and one creates a day cell that is bolded when its date has appointments.
 */
using DevExpress.DalratraEditors.Calendar;

namespace DevExpress.PeldaTia.Drawing.Internal {
    static class DateNavigatorCellInfoHelper {
        public static void SetHotTrack(this CalendarCellViewInfo cellInfo, bool hotTrack) {
            IDateNavigatorCellInfo typedCellInfo = cellInfo as IDateNavigatorCellInfo;
            if (typedCellInfo == null)
                return;
            typedCellInfo.HotTrack = hotTrack;
        }
    }

    static class DateNavigatorObjectViewInfoHelper {
        /// <summary>
        /// Steps back from the first of editDate's month by the view's first-day offset, so an
        /// offset of 3 gives the date three days before the 1st. If the tick total would be
        /// negative it returns DateTime.MinValue; any other out-of-range result falls back to
        /// viewInfo.MinValue.
        /// </summary>
        public static System.DateTime CalculateFirstVisibleDate(IDateNavigatorObjectViewInfo viewInfo, System.DateTime editDate) {
            System.DateTime firstDayOfMonth = new System.DateTime(editDate.Year, editDate.Month, 1);
            System.TimeSpan offset = System.TimeSpan.FromDays(-viewInfo.GetFirstDayOffset(firstDayOfMonth));
            if (firstDayOfMonth.Ticks + offset.Ticks < 0)
                return System.DateTime.MinValue;
            try {
                return firstDayOfMonth + offset;
            }
            catch (System.ArgumentOutOfRangeException) {
                return viewInfo.MinValue;
            }
        }

        public static CalendarCellViewInfo CreateBoldedCell(IDateNavigatorObjectViewInfo viewInfo, System.DateTime date) {
            CalendarCellViewInfo cell = viewInfo.CreateDayCell(date);
            // The lookup uses the cell's own Date, not the date argument.
            if (viewInfo.DateNavigator.Controller.AppointmentDatesMap.ContainsKey(cell.Date))
                cell.Appearance.FontStyleDelta = System.Drawing.FontStyle.Bold;
            return cell;
        }
    }

}
