/*
 * An anchor ties a resource and a time interval to screen bounds, and all three can be set. The
 * collection gives indexed access and a count.
 */
#region Using Directives
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Svg;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region ISchedulerObjectAnchor
	public interface ISchedulerObjectAnchor {
		Resource Resource { get; set; }
		TimeInterval Interval { get; set; }
		Rectangle Bounds { get; set; }
	}
	#endregion

	#region ISchedulerObjectAnchorCollection
	public interface ISchedulerObjectAnchorCollection {
		/// <summary>
		/// The indexer is get-only, so this interface can't replace an anchor, although each
		/// anchor's properties can still be written.
		/// </summary>
		ISchedulerObjectAnchor this[int index] { get; }
		int Count { get; }
	}
	#endregion
}
