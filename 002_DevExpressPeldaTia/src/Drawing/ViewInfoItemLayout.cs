using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	/// <summary>
	/// Where a view info item is placed: its bounds, the bounds it was given, and whether it had
	/// to be clipped to fit.
	/// </summary>
	public class ViewInfoItemLayout {
		public ViewInfoItemLayout(Rectangle itemBounds, Rectangle availableBounds, bool wasClipped) {
			ItemBounds = itemBounds;
			AvailableBounds = availableBounds;
			WasClipped = wasClipped;
		}
		public Rectangle ItemBounds { get; private set; }
		public Rectangle AvailableBounds { get; private set; }
		public bool WasClipped { get; private set; }
	}
}
