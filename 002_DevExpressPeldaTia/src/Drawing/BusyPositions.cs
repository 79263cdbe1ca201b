using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Drawing {
	/// <summary>The sorted start and end times of the appointments laid out together; slices between them hold busy positions.</summary>
	public class DateTimeCollection : DevExpress.Utils.DXCollection<DateTime> {
		/// <summary>The first index of the time; for a time not held, the index of the nearest earlier one (0 if none).</summary>
		public int BinarySearch(DateTime value) {
			int low = 0, high = Count;
			while (low < high) {
				int middle = (low + high) / 2;
				if (this[middle] < value)
					low = middle + 1;
				else
					high = middle;
			}
			if (low < Count && this[low] == value)
				return low;
			return Math.Max(0, low - 1);
		}
	}
	/// <summary>A vertical range, Start to End, taken by an appointment.</summary>
	public class BusyPosition {
		public BusyPosition(int start, int end) {
			Start = start;
			End = end;
		}
		public int Start { get; set; }
		public int End { get; set; }
	}
	/// <summary>The busy positions of one time slice, in Start order, with the slice's group data.</summary>
	public class BusyPositionsCollection : List<BusyPosition> {
		public int MaxPosition { get; set; }
		public bool IsGroupBoundary { get; set; } = true;
		public int GroupIndex { get; set; }
	}
	/// <summary>The first and last cell an appointment covers.</summary>
	public struct AppointmentCellIndexes {
		public AppointmentCellIndexes(int firstCellIndex, int lastCellIndex) {
			FirstCellIndex = firstCellIndex;
			LastCellIndex = lastCellIndex;
		}
		public int FirstCellIndex { get; private set; }
		public int LastCellIndex { get; private set; }
	}
}
