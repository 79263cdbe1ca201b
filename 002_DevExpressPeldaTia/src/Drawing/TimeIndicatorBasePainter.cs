/*
 * Defines the shared base for current-time indicator items and the vertical indicator, plus two
 * painter variants. Drawing an item always goes through a TimeIndicatorPainter, which draws the
 * item itself. The vertical item is a column spanning the available height, centred horizontally
 * on a pixel position. Its width comes from the skin element or falls back to 3 pixels. The flat
 * painter reports a border width of 1 on the left and top; the Office 2003 painter overrides only
 * the top width.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using System.ComponentModel.Design;

namespace DevExpress.PeldaTia.Drawing {
	#region TimeIndicatorBaseItem
	public abstract class TimeIndicatorBaseItem : ViewInfoItem {
		public abstract int ImageIndex { get; }
		public string SkinElementName { get { return SchedulerSkins.SkinTimeIndicator; } }
		internal override Color ForeColor { get; set; }
		public override void Draw(GraphicsCache cache, IViewInfoItemPainter painter) {
			// The painter must be a TimeIndicatorPainter, or this cast throws
			// InvalidCastException.
			TimeIndicatorPainter tiPainter = (TimeIndicatorPainter)painter;
			tiPainter.DrawCurrentTimeItem(cache, this);
		}
		/// <summary>
		/// The position is the pixel coordinate the indicator is centred on, along the axis each
		/// subclass handles.
		/// </summary>
		public abstract Rectangle CalculateBounds(Rectangle availableBounds, int position, GraphicsCache cache);
	}
	#endregion
	#region VerticalTimeIndicatorItem
	public class VerticalTimeIndicatorItem : TimeIndicatorBaseItem {
		public override int ImageIndex {
			get {
				return 1;
			}
		}
		public override Rectangle CalculateBounds(Rectangle availableBounds, int position, GraphicsCache cache) {
			Size size = CalcContentSize(cache, availableBounds);
			// With position 200 and width 3, integer division gives an offset of 1, so the column
			// starts at x = 199.
			Point pt = new Point(position - size.Width / 2, availableBounds.Y);
			return new Rectangle(pt, size);
		}
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			if (cache != null) {
				// Unlike the horizontal item, this uses the cache directly as the skin provider,
				// with no fallback to the default look and feel.
				SkinElement element = SchedulerSkins.GetSkin(cache)[SkinElementName];
				if (element != null && element.Info.Size.MinSize != new Size(10, 10)) {
					using (SafeForcedSkinElementDpiChange.Create(element, cache.ScaleFactor)) {
						Size minSize = element.Size.MinSize;
						return new Size(minSize.Width, availableBounds.Height);
					}
				}
			}
			// Reached when the cache is null, the skin element is missing, or its minimum size is
			// 10×10.
			return new Size(3, availableBounds.Height);
		}
	}
	#endregion
	#region TimeIndicatorFlatPainter
	public class TimeIndicatorFlatPainter : TimeIndicatorPainter {
		public TimeIndicatorFlatPainter(bool isRightToLeft) : base(isRightToLeft) { }
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
	}
	#endregion
	#region TimeIndicatorOffice2003Painter
	public class TimeIndicatorOffice2003Painter : TimeIndicatorPainter {
		public TimeIndicatorOffice2003Painter(bool isRightToLeft) : base(isRightToLeft) { }
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
	}
	#endregion
}
