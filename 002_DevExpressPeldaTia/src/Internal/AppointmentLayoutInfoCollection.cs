/*
 * Holds the layout records of one interval and resource, together with the column count that the
 * position calculators write back. Also supplies a tab-order comparer for appointment views: by
 * start date, multi-day appointments first, then start time, then later end first, with row
 * handles and recurrence patterns breaking ties.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DevExpress.PeldaTia.Drawing;
using System.Collections;
using System.Threading;
using DevExpress.Utils;

#endregion

namespace DevExpress.PeldaTia.Internal {
    public class AppointmentLayoutInfoCollection : DevExpress.Utils.DXCollection<IAppointmentLayoutInfo> {
        /// <summary>
        /// Only this constructor sets Interval, Resource and ResourceCategory; the other two leave
        /// them at their defaults.
        /// </summary>
        public AppointmentLayoutInfoCollection(TimeInterval interval, Resource resource, IResourceCategory resourceCategory)
            : base(DXCollectionUniquenessProviderType.None) {
            Interval = interval;
            Resource = resource;
            ResourceCategory = resourceCategory;
        }
        public AppointmentLayoutInfoCollection()
            : base(DXCollectionUniquenessProviderType.None) {
        }
        public AppointmentLayoutInfoCollection(IEnumerable<IAppointmentLayoutInfo> collection)
            : base(collection) {
        }

        public Resource Resource { get; }

        public IResourceCategory ResourceCategory { get; }

        public TimeInterval Interval { get; }

        /// <summary>
        /// Written by the position calculators; CalculateLayout adds it to the first column of the
        /// next group.
        /// </summary>
        internal int MaxPosition { get; set; }

        internal void Replace(int index, IAppointmentLayoutInfo value) {
            SetItem(index, value);
        }

        /// <summary>
        /// Each collection gets its own event, created in the non-signaled state.
        /// </summary>
        public ManualResetEventSlim Signal { get; } = new ManualResetEventSlim();
    }

    #region AppointmentViewTabOrderComparer
    internal class AppointmentViewTabOrderComparer : IComparer<DevExpress.PeldaTia.Drawing.IAppointmentView> {
        public int Compare(DevExpress.PeldaTia.Drawing.IAppointmentView x, DevExpress.PeldaTia.Drawing.IAppointmentView y) {
            Appointment a = x.Appointment;
            Appointment b = y.Appointment;
            int result = Comparer.Default.Compare(a.Start.Date, b.Start.Date);
            if (result != 0)
                return result;
            // Multi-day appointments sort before single-day ones that start on the same date: a
            // long a against a short b gives 0 - 1 = -1.
            result = SeveralDaysAppointmentCore(b) - SeveralDaysAppointmentCore(a);
            if (result != 0)
                return result;
            result = Comparer.Default.Compare(a.Start.TimeOfDay, b.Start.TimeOfDay);
            if (result != 0)
                return result;
            // Negated so that, when starts are equal, the appointment that ends later comes first.
            result = -Comparer.Default.Compare(a.End, b.End);
            if (result != 0)
                return result;
            // Row handles are compared only if at least one is IComparable; otherwise result stays
            // 0.
            if (a.RowHandle is IComparable || b.RowHandle is IComparable)
                result = Comparer.Default.Compare(a.RowHandle, b.RowHandle);
            if (result != 0)
                return result;

            // Falls back to the recurrence patterns. An appointment with a pattern sorts before
            // one without, and two patterns are compared by their row handles.
            a = a.RecurrencePattern;
            b = b.RecurrencePattern;
            if (a == null) {
                if (b != null)
                    return 1;
                return 0;
            }
            if (b == null)
                return -1;
            if (a.RowHandle is IComparable || b.RowHandle is IComparable)
                return Comparer.Default.Compare(a.RowHandle, b.RowHandle);
            return 0;
        }

        protected internal virtual int SeveralDaysAppointmentCore(Appointment apt) {
            if (!apt.LongerThanADay)
                return 0;
            else
                return 1;
        }
    }
    #endregion
}
