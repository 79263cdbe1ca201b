/*
 * A collection of scheduler view cells that can create an empty instance of its own type and
 * exposes its cells to code that indexes object anchors.
 */
namespace DevExpress.PeldaTia.Drawing {
    #region SchedulerViewCellBaseCollection
    public class SchedulerViewCellBaseCollection : SchedulerViewCellBaseCollectionCore<SchedulerViewCellBase>, ISchedulerObjectAnchorCollection {
        public override ITimeIntervalCollection CreateEmptyCollection() {
            return new SchedulerViewCellBaseCollection();
        }
        ISchedulerObjectAnchor ISchedulerObjectAnchorCollection.this[int index] { get { return this[index]; } }
    }
    #endregion
}
