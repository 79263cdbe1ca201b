/*
 * A DayViewGrid subclass whose only member is a constructor that passes the view to the base, so
 * all its behavior comes from DayViewGrid.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Native {
	#region DayViewGroupByResourceGrid
	public class DayViewGroupByResourceGrid : DayViewGrid {
		public DayViewGroupByResourceGrid(DayView view)
			: base(view) {
			}
	}
	#endregion
}
