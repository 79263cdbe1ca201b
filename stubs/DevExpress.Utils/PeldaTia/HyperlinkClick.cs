// Stand-in for DevExpress.Utils (outside assembly): what a click on a hyperlink of formatted text tells.
using System;
using System.Windows.Forms;
using DevExpress.Utils.Text.Internal;
namespace DevExpress.Utils {
	public class HyperlinkClickEventArgs : EventArgs {
		public HyperlinkClickEventArgs(StringBlock block, MouseEventArgs mouseArgs) {
			Block = block;
			MouseArgs = mouseArgs;
		}
		public StringBlock Block { get; private set; }
		public MouseEventArgs MouseArgs { get; private set; }
	}
}
