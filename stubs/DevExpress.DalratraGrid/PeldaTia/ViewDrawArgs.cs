// Stand-in for DevExpress.DalratraGrid (outside assembly): what a grid view is drawn with - the
// graphics cache, the view's layout and the area to draw.
using System.Drawing;
using DevExpress.DalratraGrid.Views.Base;

namespace DevExpress.Utils.Drawing {
	public class ViewDrawArgs {
		public ViewDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo, Rectangle bounds) {
			Cache = cache;
			ViewInfo = viewInfo;
			Bounds = bounds;
		}
		public GraphicsCache Cache { get; private set; }
		public BaseViewInfo ViewInfo { get; private set; }
		public Rectangle Bounds { get; private set; }
	}
}
