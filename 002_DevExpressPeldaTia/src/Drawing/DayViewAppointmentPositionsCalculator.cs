/*
 * Computes, for each day-view appointment in a range, the last busy-interval row it can stretch
 * across, on top of the month-view calculator. CalculateFinalAppointmentsIndexes walks the infos
 * in order, pairing each with its successor, and sets MaxIndexInGroup and LastIndexPosition from
 * the shared BusyIntervals rows. An appointment stops just before its successor's row when that
 * row is adjacent to its own; otherwise it extends until a later row has an overlapping busy
 * interval.
 */
namespace DevExpress.PeldaTia.Drawing {
    #region DayViewAppointmentPositionsCalculator
    internal class DayViewAppointmentPositionsCalculator : MonthViewAppointmentPositionsCalculator {
        public DayViewAppointmentPositionsCalculator() {
        }
        /// <summary>
        /// End is exclusive; the loop treats each info except the last one in range as firsrInfo.
        /// MaxIndexInGroup is set before FindLastIndexPosition runs, because the single-argument
        /// overload reads it as the scan limit.
        /// </summary>
        public override void CalculateFinalAppointmentsIndexes(AppointmentIntermediateViewInfoCollection viewInfos, int start, int end) {
            if (viewInfos.Count <= start)
                return;
            int maxGroupIndex = this.BusyIntervals.Count - 1;
            AppointmentIntermediateViewInfo firsrInfo = viewInfos[start];
            for (int i = start + 1; i < end; i++) {
                AppointmentIntermediateViewInfo secondInfo = viewInfos[i];
                firsrInfo.MaxIndexInGroup = maxGroupIndex;
                firsrInfo.LastIndexPosition = FindLastIndexPosition(firsrInfo, secondInfo);
                firsrInfo = secondInfo;
            }
            firsrInfo.MaxIndexInGroup = maxGroupIndex;
            firsrInfo.LastIndexPosition = FindLastIndexPosition(firsrInfo);
        }
        private int FindLastIndexPosition(AppointmentIntermediateViewInfo viewInfo, AppointmentIntermediateViewInfo nextViewInfo) {
            int nextFirstIndexPosition = nextViewInfo.FirstIndexPosition;
            int viewInfoFirstIndexPosition = viewInfo.FirstIndexPosition;
            // Example: positions 2 and 3 give 2, so the appointment keeps only its own row.
            if (nextFirstIndexPosition - viewInfoFirstIndexPosition == 1)
                return viewInfoFirstIndexPosition;
            else
                return FindLastIndexPosition(viewInfo);
        }
        private int FindLastIndexPosition(AppointmentIntermediateViewInfo viewInfo) {
            int maxGroupIndex = viewInfo.MaxIndexInGroup;
            TimeInterval interval = viewInfo.Interval;
            int firstIndexPosition = viewInfo.FirstIndexPosition;
            // Example: first position 1 and max 3; if row 2 overlaps the interval the result is 1,
            // and with no overlap it is 3.
            for (int i = firstIndexPosition + 1; i <= maxGroupIndex; i++) {
                System.Collections.Generic.IList<TimeInterval> list = BusyIntervals[i];
                if (IntersectsWithBusyIntervals(list, interval))
                    return i - 1;
            }
            return maxGroupIndex;
        }
        private bool IntersectsWithBusyIntervals(System.Collections.Generic.IList<TimeInterval> busyIntervalCollection, TimeInterval timeInterval) {
            // Early exit when the interval starts at or after the end of the row's last busy
            // interval.
            if (timeInterval.Start >= System.Linq.Enumerable.Last(busyIntervalCollection).End)
                return false;
            for (int i = 0; i < busyIntervalCollection.Count; i++) {
                TimeInterval busyInterval = busyIntervalCollection[i];
                // This stop assumes the row's intervals are ascending. Example: interval 10–12
                // against rows 8–9 and 11–13 passes 8–9 and hits 11–13, because 10 < 13.
                if (timeInterval.End <= busyInterval.Start)
                    return false;
                if (timeInterval.Start < busyInterval.End)
                    return true;
            }
            return false;
        }
    }
    #endregion
}
