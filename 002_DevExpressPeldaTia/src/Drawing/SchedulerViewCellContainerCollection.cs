/*
 * A reference-unique list of cell containers that can report how many appointment view infos they
 * hold in total.
 */
using DevExpress.Utils;
using System.Linq;

namespace DevExpress.PeldaTia.Drawing {
    public class SchedulerViewCellContainerCollection : DXCollection<SchedulerViewCellContainer> {
        public SchedulerViewCellContainerCollection() : base(DXCollectionUniquenessProviderType.ByReference) { }
        /// <summary>
        /// Sums over every container, locking each container's AppointmentViewInfos while reading
        /// its count; an empty collection gives 0.
        /// </summary>
        public int TotalAppointmentViewInfoCount { get { return this.Sum(c => { lock (c.AppointmentViewInfos) return c.AppointmentViewInfos.Count; }); } }
    }
}
