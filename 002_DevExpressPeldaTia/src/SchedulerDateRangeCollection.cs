/*
 * Date range collection that keeps a running XOR hash of its items. Insert, remove and replace
 * each XOR the affected items in or out, while clearing and removing empty items rebuild the hash
 * from zero over what remains. An empty collection has hash 0.
 */
using DevExpress.Utils;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.PeldaTia {
	#region SchedulerDateRangeCollection
	public class SchedulerDateRangeCollection : DateRangeCollection {
		#region Fields
		int collectionHash = 0;
		#endregion
		public SchedulerDateRangeCollection(IDateRangeCollectionOwner owner)
			: base(owner) {
		}
		#region Properties
		protected internal int CollectionHash { get { return collectionHash; } }
		#endregion
		/// <summary>
		/// Adds one DateRange per interval, from its start to its end, through Add.
		/// </summary>
		public void AddTimeIntervals(TimeIntervalCollection timeIntervals) {
			foreach (TimeInterval interval in timeIntervals) {
				base.Add(new DateRange(interval.Start, interval.End));
			}
		}
		protected override void ClearItems() {
			base.ClearItems();
			RebuildCollectionHash();
		}
		protected override void RemoveEmptyItems() {
			base.RemoveEmptyItems();
			RebuildCollectionHash();
		}
		protected override void InsertItem(int index, DateRange item) {
			base.InsertItem(index, item);
			ModifyCollectionHash(item);
		}
		protected override void RemoveItem(int index) {
			// The item is read before removal because the index then refers to another item;
			// XOR-ing its hash again undoes its insertion.
			DateRange item = this[index];
			base.RemoveItem(index);
			ModifyCollectionHash(item);
		}
		protected override void SetItem(int index, DateRange item) {
			// The old item's hash is XOR-ed out before the slot is overwritten, then the new
			// item's hash is XOR-ed in.
			ModifyCollectionHash(this[index]);
			base.SetItem(index, item);
			ModifyCollectionHash(item);
		}
		/// <summary>
		/// Reverses the byte order of the start hash before XOR with the end hash, for example
		/// 0x11223344 becomes 0x44332211. A range whose start and end hash alike is therefore not
		/// reduced to zero unless those bytes are symmetric.
		/// </summary>
		protected int CalcItemHash(DateRange item) {
			int start = item.StartDate.GetHashCode();
			int startHashCode = ((start << 24) & unchecked((int)0xFF000000)) | ((start << 8) & 0xFF0000) | ((start >> 8) & 0xFF00) | ((start >> 24) & 0xFF);
			return startHashCode ^ item.EndDate.GetHashCode();
		}
		/// <summary>
		/// XOR is its own inverse, so adding the same range twice returns the hash to its earlier
		/// value.
		/// </summary>
		protected void ModifyCollectionHash(DateRange item) {
			this.collectionHash ^= CalcItemHash(item);
		}
		protected void RebuildCollectionHash() {
			this.collectionHash = 0;
			foreach (DateRange item in this)
				ModifyCollectionHash(item);
		}
	}
	#endregion
}
