/*
 * Works out where the horizontal current-time line is drawn: a strip as wide as the available
 * area, centred vertically on a pixel position. Its height comes from the skin element's minimum
 * height when that element is found and its minimum size is not 10×10; otherwise it is the height
 * given to the constructor.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace DevExpress.PeldaTia.Drawing {
	public class HorisontalTimeIndicatorItem : TimeIndicatorBaseItem {
		public HorisontalTimeIndicatorItem(int height) {
			this.Height = height;
		}
		public override int ImageIndex { get { return 0; } }
		int Height { get; }
		public override Rectangle CalculateBounds(Rectangle availableBounds, int position, GraphicsCache cache) {
			Size size = CalcContentSize(cache, availableBounds);
			// Centres the strip on the position: for position 100 and height 6 the top is 100 - 3
			// = 97.
			Point pt = new Point(availableBounds.X, position - size.Height / 2);
			return new Rectangle(pt, size);
		}
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			if (cache != null) {
				// Uses the default look and feel as skin provider when the cache has no active
				// skin name.
				ISkinProvider provider = string.IsNullOrEmpty(cache.ActiveSkinName) ? UserLookAndFeel.Default : cache;
				SkinElement element = SchedulerSkins.GetSkin(provider)[SkinElementName];
				if (element != null && element.Info.Size.MinSize != new Size(10, 10)) {
					// The skin metrics are read while the element is scaled to the cache's DPI
					// factor, and the scaling is undone when the using block ends.
					using (SafeForcedSkinElementDpiChange.Create(element, cache.ScaleFactor)) {
						return new Size(availableBounds.Width, element.Size.MinSize.Height);
					}
				}
			}
			return new Size(availableBounds.Width, Height);
		}
	}
}
