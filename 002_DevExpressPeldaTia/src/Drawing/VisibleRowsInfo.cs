/*
 * Holds the top visible row time and the visible row count, which start at TimeSpan.MaxValue and
 * int.MinValue until they are set.
 */
namespace DevExpress.PeldaTia.Drawing {
	using System;
	public class VisibleRowsInfo {
		#region Fields
		TimeSpan topRowTime = TimeSpan.MaxValue;
		int visibleRowCount = int.MinValue;
		#endregion
		#region Properties
		public TimeSpan TopRowTime { get { return topRowTime; } set { topRowTime = value; } }
		public int VisibleRowCount { get { return visibleRowCount; } set { visibleRowCount = value; } }
		#endregion
	}
}
