/*
 * Has one draw method for each kind of view info item: text, vertical text, image and horizontal
 * line. Each method renders into the GraphicsCache it is given, so the caller chooses the method
 * that matches the item's type.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	public interface IViewInfoItemPainter {
		void DrawTextItem(GraphicsCache cache, ViewInfoTextItem item);
		void DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item);
		void DrawImageItem(GraphicsCache cache, ViewInfoImageItem item);
		void DrawHorizontalLineItem(GraphicsCache cache, ViewInfoHorizontalLineItem item);
	}
}
