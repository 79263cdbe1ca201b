namespace DevExpress.PeldaTia.Drawing {
	#region ITimeCell
	/// <summary>A cell of a view as seen by what works on the time it covers.</summary>
	public interface ITimeCell {
		TimeInterval Interval { get; }
	}
	#endregion
	#region DayViewRow
	/// <summary>One row of the day view's time cells: the time of day it covers, the same in every column.</summary>
	public class DayViewRow {
		public DayViewRow(TimeOfDayInterval interval) {
			Interval = interval;
		}
		public TimeOfDayInterval Interval { get; private set; }
	}
	#endregion
}
