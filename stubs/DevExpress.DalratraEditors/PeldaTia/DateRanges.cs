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
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }
	}
	public class DateRangeCollection : Collection<DateRange> {
		public DateRangeCollection(IDateRangeCollectionOwner owner) {
			Owner = owner;
		}
		public IDateRangeCollectionOwner Owner { get; private set; }
		/// <summary>Drops the ranges that hold no time (their end is not after their start).</summary>
		protected virtual void RemoveEmptyItems() {
			for (int i = Count - 1; i >= 0; i--)
				if (this[i].EndDate <= this[i].StartDate)
					RemoveItem(i);
		}
	}
}
