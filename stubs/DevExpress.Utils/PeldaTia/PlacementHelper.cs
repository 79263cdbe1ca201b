// Stand-in for DevExpress.Utils.PlacementHelper (outside assembly): places a size inside a rectangle by a content alignment.
using System.Drawing;
namespace DevExpress.Utils {
	public static class PlacementHelper {
		/// <summary>The rectangle of size within bounds, aligned as alignment says (left/center/right, top/middle/bottom).</summary>
		public static Rectangle Arrange(Size size, Rectangle bounds, ContentAlignment alignment) {
			int x = bounds.X, y = bounds.Y;
			switch(alignment) {
				case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
					x += (bounds.Width - size.Width) / 2; break;
				case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
					x += bounds.Width - size.Width; break;
			}
			switch(alignment) {
				case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
					y += (bounds.Height - size.Height) / 2; break;
				case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
					y += bounds.Height - size.Height; break;
			}
			return new Rectangle(new Point(x, y), size);
		}
	}
}
