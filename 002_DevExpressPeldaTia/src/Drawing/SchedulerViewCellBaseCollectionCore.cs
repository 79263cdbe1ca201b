using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia {
	/// <summary>A list of items that each cover a time interval.</summary>
	public interface ITimeIntervalCollection {
		int Count { get; }
	}
}
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewCellBaseCollectionCore
	/// <summary>
	/// The cells of a container, in time order: binary searches find the cell that holds a start
	/// or an end time.
	/// </summary>
	public abstract class SchedulerViewCellBaseCollectionCore<T> : List<T>, ITimeIntervalCollection where T : SchedulerViewCellBase {
		public abstract ITimeIntervalCollection CreateEmptyCollection();
		/// <summary>The index of the cell whose interval holds date (start included), or -1.</summary>
		public int BinarySearchStartDate(DateTime date) {
			return Search(date, cell => cell.Interval.Start <= date, cell => date < cell.Interval.End);
		}
		/// <summary>The index of the cell whose interval holds date as its end (end included, start excluded), or -1.</summary>
		public int BinarySearchEndDate(DateTime date) {
			return Search(date, cell => cell.Interval.Start < date, cell => date <= cell.Interval.End);
		}
		int Search(DateTime date, Func<T, bool> startsBefore, Func<T, bool> endsAfter) {
			int low = 0, high = Count - 1;
			while (low <= high) {
				int middle = low + (high - low) / 2;
				T cell = this[middle];
				if (!startsBefore(cell))
					high = middle - 1;
				else if (!endsAfter(cell))
					low = middle + 1;
				else
					return middle;
			}
			return -1;
		}
	}
	#endregion
}
