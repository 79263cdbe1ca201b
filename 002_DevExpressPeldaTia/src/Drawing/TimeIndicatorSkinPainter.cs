/*
 * Draws the current-time indicator from skin elements of the look-and-feel given at construction.
 * Both draw methods look up the item's skin element and return without drawing when the skin has
 * none. If the element defines PropBaseColor, they tint it with a color matrix from transparent to
 * that color. The line item is drawn over its ScrollBounds with the item's image index. The circle
 * item is drawn at the size of the element's first image, centered on the ScrollBounds origin.
 */
using System.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Paint;
namespace DevExpress.PeldaTia.Drawing {
	#region TimeIndicatorSkinPainter
	public class TimeIndicatorSkinPainter : TimeIndicatorPainter {
		UserLookAndFeel lookAndFeel;
		public TimeIndicatorSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			this.lookAndFeel = lookAndFeel;
		}
		protected internal override void DrawCurrentTimeItem(GraphicsCache cache, TimeIndicatorBaseItem item) {
			Rectangle itemRect = item.ScrollBounds;
#pragma warning disable 618
			SkinElementInfo info = GetSkinElementInfo(lookAndFeel, item.SkinElementName, itemRect);
#pragma warning restore 618
			SkinElement currentElement = info.Element;
			if (currentElement == null)
				return;
			if (currentElement.Properties.ContainsProperty(SchedulerSkins.PropBaseColor)) {
				Color baseColor = currentElement.Properties.GetColor(SchedulerSkins.PropBaseColor);
				info.ColorMatrix = XPaint.GetColorMatrix(Color.Transparent, baseColor);
			}
			info.ImageIndex = item.ImageIndex;
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
		}
		protected internal override void DrawCurrentTimeCircleItem(GraphicsCache cache, TimeIndicatorCircleBaseItem item) {
			Rectangle itemRect = item.ScrollBounds;
#pragma warning disable 618
			// No rectangle is passed here, because the bounds are computed from the image size
			// below.
			SkinElementInfo info = GetSkinElementInfo(lookAndFeel, item.SkinElementName);
#pragma warning restore 618
			SkinElement currentElement = info.Element;
			if (currentElement == null)
				return;
			SkinImage image = currentElement.Image;
			if (currentElement.Properties.ContainsProperty(SchedulerSkins.PropBaseColor)) {
				Color baseColor = currentElement.Properties.GetColor(SchedulerSkins.PropBaseColor);
				info.ColorMatrix = XPaint.GetColorMatrix(Color.Transparent, baseColor);
			}
			// Uses the first image frame's size, so the circle keeps the image's own size whatever
			// the item's bounds are.
			Size imageSize = image.GetImageBounds(0).Size;
			// Example: a 10x10 image at origin (100, 50) gives bounds (95, 45, 10, 10). With odd
			// sizes, integer division leaves the image half a pixel off center.
			info.Bounds = new Rectangle(new Point(itemRect.X - (imageSize.Width / 2), itemRect.Y - (imageSize.Height / 2)), imageSize);
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
		}
	}
	#endregion
}
