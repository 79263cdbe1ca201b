/*
 * Adds the scheduler view info that was clicked to a hyperlink click event; the clicked text block
 * and mouse arguments go to the base class.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Text.Internal;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region SchedulerHyperlinkClickEventArgs
	public class SchedulerHyperlinkClickEventArgs : HyperlinkClickEventArgs {
		internal SchedulerHyperlinkClickEventArgs(SelectableIntervalViewInfo viewInfo, StringBlock block, MouseEventArgs mouseArgs)
			: base(block, mouseArgs) {
			ViewInfo = viewInfo;
		}
		public SelectableIntervalViewInfo ViewInfo { get; set; }
	}
	#endregion
}
