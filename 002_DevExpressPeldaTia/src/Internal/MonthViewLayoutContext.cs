/*
 * A month view layout context built on the week view context. It takes the interval resources that
 * the preliminary layout already stored on each week, and it orders appointments with the
 * week-view comparer.
 */
using System.Collections.Generic;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Internal {
    #region MonthViewLayoutContext
    public class MonthViewLayoutContext : WeekViewLayoutContext {
        MonthView monthView;
        public MonthViewLayoutContext(MonthView view) : base(view) {
            this.monthView = view;
        }
        /// <summary>
        /// Flattens each week's IntervalResources into one list, in week order.
        /// </summary>
        protected override IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
            List<IntervalObject> objs = new List<IntervalObject>();
            foreach (SingleWeekViewInfo week in ViewInfo.PreliminaryLayoutResult.CellContainers) {
                foreach (IntervalObject obj in week.IntervalResources) {
                    objs.Add(obj);
                }
            }
            return objs;
        }
        /// <summary>
        /// endIndex is exclusive: the interval runs from the start of cell startIndex to the end of
        /// cell endIndex - 1 and carries the week's resource.
        /// </summary>
        protected virtual IntervalResource CreateIntervalResource(SingleWeekViewInfo week, int startIndex, int endIndex) {
            return new IntervalResource(new TimeInterval(week.Cells[startIndex].Interval.Start, week.Cells[endIndex - 1].Interval.End), week.Resource);
        }
        /// <summary>
        /// Without ViewInfo, the default comparer is used. Otherwise the provider's week-view
        /// comparer is used, which AppointmentItemComparerProvider builds from an external comparer
        /// or from storage order.
        /// </summary>
        protected override internal AppointmentBaseComparer CreateAppointmentComparer() {
            ISupportAppointmentsBase owner = ViewInfo;
            if (owner == null)
                return AppointmentComparerProvider.CreateDefaultAppointmentComparer();
            return owner.AppointmentComparerProvider.CreateWeekViewAppointmentComparer();
        }
    }
    #endregion
}
