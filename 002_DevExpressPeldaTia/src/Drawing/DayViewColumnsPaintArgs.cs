/*
 * Holds the column, container collection, visible index range, viewport and scroll offset for one
 * column paint pass. Orientation defaults to vertical unless a caller sets it.
 */
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.PeldaTia.Drawing {
	public class DayViewColumnsPaintArgs {
		#region Properties
		public SchedulerViewCellContainerCollection Containers { get; set; }
		public DayViewColumn Column { get; set; }
		public int FirstVisibleIndex { get; set; }
		public int LastVisibleIndex { get; set; }
		public Rectangle ViewPort { get; set; }
		public int ScrollOffset { get; set; }
		public System.Windows.Forms.Orientation Orientation { get; set; }
		#endregion
		public DayViewColumnsPaintArgs() {
			this.Orientation = Orientation.Vertical;
		}
	}
}
