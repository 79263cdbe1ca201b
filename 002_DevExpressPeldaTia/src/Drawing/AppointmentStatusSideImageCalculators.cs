/*
 * Two calculators fit a skin mask to an appointment's status strip image: one for a strip at the
 * side, one for a strip along the top. Each takes the strip's size and the mask's margins, cuts
 * the near and far end pieces, trims the mask's end pieces to the target size, and anchors them at
 * the target's start and end. It then masks the strip's middle between the two placed ends. The
 * side calculator works along heights and Y offsets, the top one along widths and X offsets.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region using
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using DevExpress.Skins;
	using DevExpress.LookAndFeel;
	#endregion
	#region AppointmentStatusAtLeftImageCalculator
	/// <summary>
	/// A vertical status strip along the appointment's left side (right side in right-to-left
	/// layouts): the near end is the strip's top, cut by the mask's top sizing margin, the far end
	/// its bottom; between them the strip's outer edge is cleared.
	/// </summary>
	public class AppointmentStatusAtLeftImageCalculator : AppointmentStatusImageCalculator {
		public AppointmentStatusAtLeftImageCalculator(UserLookAndFeel lookAndFeel, string maskSkinElementName, bool isRightToLeft)
			: base(lookAndFeel, maskSkinElementName, isRightToLeft) {
		}
		protected internal override Rectangle CalculateNearBounds(Size size, SkinPaddingEdges margins) {
			// The height is clamped to the image, so a top margin of 50 on a 5x40 strip gives
			// (0,0,5,40) and never runs past the image.
			return new Rectangle(0, 0, size.Width, Math.Min(margins.Top, size.Height));
		}
		protected internal override Rectangle CalculateFarBounds(Size size, SkinPaddingEdges margins) {
			int height = Math.Min(margins.Bottom, size.Height);
			// This anchors the piece at the bottom: size 5x40 with bottom margin 6 gives
			// (0,34,5,6).
			return new Rectangle(0, size.Height - height, size.Width, height);
		}
		protected internal override Rectangle CalculateActualNearMaskBounds(Rectangle maskBounds, Rectangle targetBounds) {
			// The mask's origin is kept and its size trimmed to the target: a mask 8x10 at (0,0)
			// and a target 5x6 give (0,0,5,6).
			return new Rectangle(maskBounds.X, maskBounds.Y, Math.Min(maskBounds.Width, targetBounds.Width), Math.Min(maskBounds.Height, targetBounds.Height));
		}
		protected internal override Rectangle CalculateActualFarMaskBounds(Rectangle maskBounds, Rectangle targetBounds) {
			int height = Math.Min(maskBounds.Height, targetBounds.Height);
			// The bottom part of the mask is kept, not its top: a mask at Y 20 with height 10 and
			// a target height of 6 give Y 24, height 6.
			return new Rectangle(maskBounds.X, maskBounds.Bottom - height, Math.Min(maskBounds.Width, targetBounds.Width), height);
		}
		protected internal override Rectangle CalculateActualNearTargetBounds(Rectangle maskBounds, Rectangle targetBounds) {
			return new Rectangle(targetBounds.X, targetBounds.Y, maskBounds.Width, maskBounds.Height);
		}
		protected internal override Rectangle CalculateActualFarTargetBounds(Rectangle maskBounds, Rectangle targetBounds) {
			// The piece is aligned to the target's bottom edge, so the far end sits flush with the
			// strip's end.
			return new Rectangle(targetBounds.X, targetBounds.Bottom - maskBounds.Height, maskBounds.Width, maskBounds.Height);
		}
		protected internal override void MaskBorders(BitmapData statusBitmap, Rectangle targetNearBounds, Rectangle targetFarBounds, int maskOffset) {
			// The middle runs from the near piece's bottom to the far piece's top: near (0,0,5,6)
			// and far (0,34,5,6) give (0,6,5,28).
			Rectangle middle = Rectangle.FromLTRB(targetNearBounds.Left, targetNearBounds.Bottom, targetNearBounds.Right, targetFarBounds.Top);
			// When the ends meet or overlap, as on a short strip, there is no middle to mask.
			if (middle.Height <= 0 || middle.Width <= 0)
				return;
			// In right-to-left layouts the strip's outer edge is its right side.
			if (IsRightToLeft)
				MaskRight(statusBitmap, middle, maskOffset);
			else
				MaskLeft(statusBitmap, middle, maskOffset);
		}
	}
	#endregion
	#region AppointmentStatusAtTopImageCalculator
	/// <summary>
	/// A horizontal status strip along the appointment's top: the near end is the strip's left
	/// part, cut by the mask's left sizing margin, the far end its right part; between them the
	/// strip's top edge is cleared.
	/// </summary>
	public class AppointmentStatusAtTopImageCalculator : AppointmentStatusImageCalculator {
		public AppointmentStatusAtTopImageCalculator(UserLookAndFeel lookAndFeel, string maskSkinElementName, bool isRightToLeft)
			: base(lookAndFeel, maskSkinElementName, isRightToLeft) {
		}
		protected internal override Rectangle CalculateNearBounds(Size size, SkinPaddingEdges margins) {
			return new Rectangle(0, 0, Math.Min(margins.Left, size.Width), size.Height);
		}
		protected internal override Rectangle CalculateFarBounds(Size size, SkinPaddingEdges margins) {
			int width = Math.Min(margins.Right, size.Width);
			// A width of 60 with right margin 4 gives X 56, width 4.
			return new Rectangle(size.Width - width, 0, width, size.Height);
		}
		protected internal override Rectangle CalculateActualNearMaskBounds(Rectangle maskBounds, Rectangle targetBounds) {
			return new Rectangle(maskBounds.X, maskBounds.Y, Math.Min(maskBounds.Width, targetBounds.Width), Math.Min(maskBounds.Height, targetBounds.Height));
		}
		protected internal override Rectangle CalculateActualFarMaskBounds(Rectangle maskBounds, Rectangle targetBounds) {
			int width = Math.Min(maskBounds.Width, targetBounds.Width);
			// The mask's right part is kept so that its outer end matches the strip's right end.
			return new Rectangle(maskBounds.Right - width, maskBounds.Y, width, Math.Min(maskBounds.Height, targetBounds.Height));
		}
		protected internal override Rectangle CalculateActualNearTargetBounds(Rectangle maskBounds, Rectangle targetBounds) {
			return new Rectangle(targetBounds.X, targetBounds.Y, maskBounds.Width, maskBounds.Height);
		}
		protected internal override Rectangle CalculateActualFarTargetBounds(Rectangle maskBounds, Rectangle targetBounds) {
			return new Rectangle(targetBounds.Right - maskBounds.Width, targetBounds.Y, maskBounds.Width, maskBounds.Height);
		}
		protected internal override void MaskBorders(BitmapData statusBitmap, Rectangle targetNearBounds, Rectangle targetFarBounds, int maskOffset) {
			// With near ending at X 4 and far starting at X 56, the middle spans X 4 to 56 at the
			// near piece's height.
			Rectangle middle = Rectangle.FromLTRB(targetNearBounds.Right, targetNearBounds.Top, targetFarBounds.Left, targetNearBounds.Bottom);
			if (middle.Height <= 0 || middle.Width <= 0)
				return;
			// A top strip's outer edge is the same in both directions, so right-to-left needs no
			// branch here.
			MaskTop(statusBitmap, middle, maskOffset);
		}
	}
	#endregion
}
