/*
 * Supplies orderings for day view rows and time cells, and a row list that can be searched by
 * time. The two row comparers compare TimeSpan interval starts or ends through Comparer.Default.
 * The collection builds a zero-length template row at the searched time so that List.BinarySearch
 * can apply those comparers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewRowEndDateComparer
	public class DayViewRowEndDateComparer : IComparer<DayViewRow>, IComparer {
		#region IComparer Members
		/// <summary>
		/// The non-generic path casts its arguments, so passing anything but a DayViewRow throws
		/// InvalidCastException.
		/// </summary>
		int IComparer.Compare(object x, object y) {
			DayViewRow rowX = (DayViewRow)x;
			DayViewRow rowY = (DayViewRow)y;
			return CompareCore(rowX, rowY);
		}
		#endregion
		#region IComparer<DayViewRow> Members
		public int Compare(DayViewRow x, DayViewRow y) {
			return CompareCore(x, y);
		}
		#endregion
		private static int CompareCore(DayViewRow rowX, DayViewRow rowY) {
			return Comparer.Default.Compare(rowX.Interval.End, rowY.Interval.End);
		}
	}
	#endregion
	#region DayViewRowStartDateComparer
	public class DayViewRowStartDateComparer : IComparer<DayViewRow>, IComparer {
		#region IComparer Members
		int IComparer.Compare(object x, object y) {
			DayViewRow rowX = (DayViewRow)x;
			DayViewRow rowY = (DayViewRow)y;
			return CompareCore(rowX, rowY);
		}
		#endregion
		#region IComparer<DayViewRow> Members
		public int Compare(DayViewRow x, DayViewRow y) {
			return CompareCore(x, y);
		}
		#endregion
		private static int CompareCore(DayViewRow rowX, DayViewRow rowY) {
			return Comparer.Default.Compare(rowX.Interval.Start, rowY.Interval.Start);
		}
	}
	#endregion
	public class ExtendedCellsComparer : IComparer<ITimeCell> {
		#region IComparer<ITimeCell> Members
		public int Compare(ITimeCell x, ITimeCell y) {
			// Orders by start and breaks ties by end, so 9:00-9:30 sorts before 9:00-10:00.
			int result = Comparer.Default.Compare(x.Interval.Start, y.Interval.Start);
			if (result != 0)
				return result;
			return Comparer.Default.Compare(x.Interval.End, y.Interval.End);
		}
		#endregion
	}
	#region DayViewRowCollection
	public class DayViewRowCollection : List<DayViewRow> {
		#region Static
		/// <summary>
		/// Shared by every collection; the comparers hold no state.
		/// </summary>
		internal static DayViewRowStartDateComparer startComparer = new DayViewRowStartDateComparer();
		internal static DayViewRowEndDateComparer endComparer = new DayViewRowEndDateComparer();
		#endregion
		/// <summary>
		/// Both edge times are zero when the list is empty.
		/// </summary>
		internal TimeSpan StartRowTime { get { return Count > 0 ? this[0].Interval.Start : new TimeSpan(0); } }
		internal TimeSpan EndRowTime { get { int count = Count; return count > 0 ? this[count - 1].Interval.End : new TimeSpan(0); } }
		/// <summary>
		/// Results follow List.BinarySearch. The list must already be sorted by start. A hit
		/// returns its index and a miss returns the complement of the insertion point, so starts
		/// 8:00, 8:30, 9:00 give 1 for 8:30 and -2 for 8:15.
		/// </summary>
		public int BinarySearchStartDate(TimeSpan time) {
			return BinarySearchStartDate(0, Count, time);
		} 
		public int BinarySearchEndDate(TimeSpan time) {
			return BinarySearchEndDate(0, Count, time);
		} 
		public int BinarySearchStartDate(int index, int count, TimeSpan time) {
			DayViewRow template = new DayViewRow(new TimeOfDayInterval(time, time));
			return BinarySearch(index, count, template, startComparer);
		}
		/// <summary>
		/// Same search by interval end; the result holds only if the list is sorted by end.
		/// </summary>
		public int BinarySearchEndDate(int index, int count, TimeSpan time) {
			DayViewRow template = new DayViewRow(new TimeOfDayInterval(time, time));
			return BinarySearch(index, count, template, endComparer);
		}
	}
	#endregion
}
