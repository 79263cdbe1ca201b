// Stand-in for DevExpress.DalratraEditors (outside assembly): the date ranges a calendar control
// keeps selected, in a collection its owner hands in.
using System;
using System.Collections.ObjectModel;
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>What owns a calendar's date ranges (the calendar control).</summary>
	public interface IDateRangeCollectionOwner {
	}
	public class DateRange {
		public DateRange(DateTime startDate, DateTime endDate) {
			StartDate = startDate;
			EndDate = endDate;
		}
		/// <summary>The one day of date.</summary>
		public DateRange(DateTime date) : this(date.Date, date.Date.AddDays(1)) {
		}
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }
		public bool Contains(DateRange range) {
			return range.StartDate >= StartDate && range.EndDate <= EndDate;
		}
	}
	public class DateRangeCollection : Collection<DateRange> {
		public DateRangeCollection(IDateRangeCollectionOwner owner) {
			Owner = owner;
		}
		public IDateRangeCollectionOwner Owner { get; private set; }
		int updateCount;
		public bool IsUpdateLocked { get { return updateCount > 0; } }
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if (updateCount > 0)
				updateCount--;
		}
		/// <summary>Drops the ranges that hold no time (their end is not after their start).</summary>
		protected virtual void RemoveEmptyItems() {
			for (int i = Count - 1; i >= 0; i--)
				if (this[i].EndDate <= this[i].StartDate)
					RemoveItem(i);
		}
	}
}
