/*
 * Draws the scheduler's more buttons and measures their minimum size. MoreButtonPainter draws a
 * fixed up or down arrow image into the button bounds and then the text. MoreButtonSkinPainter
 * draws a skin element instead, choosing the content-capable element when the button has text.
 * Both painters draw text through DrawText, which uses the hovered appearance while the button is
 * hot-tracked. The skin painter reads padding, offset and number support from the look and feel
 * once, in its constructor. It reads skin elements only while holding
 * SchedulerSkinManager.GlobalLock.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	public class MoreButtonPainter : ViewPainterBase {
		internal virtual SkinPaddingEdges ContentPadding { get { return SkinPaddingEdges.Empty; } }
		internal virtual Point Offset { get; } = Point.Empty;
		/// <summary>
		/// The base painter leaves this at its default of false.
		/// </summary>
		internal virtual bool IsSupportNumbersInMoreButtons { get; }

		public MoreButtonPainter(bool isRightToLeft) : base(isRightToLeft) {
		}

		public virtual void Draw(GraphicsCache cache, MoreButton moreButton) {
			if(!moreButton.Visible)
				return;
			Image image = moreButton.DirectionUp ? MoreButton.MoreButtonUp : MoreButton.MoreButtonDown;
			cache.DrawImage(image, moreButton.Bounds);
			DrawText(cache, moreButton);
		}

		/// <summary>
		/// Nothing is drawn for null or empty text; the text goes into ContentBounds, not the full
		/// button bounds.
		/// </summary>
		protected void DrawText(GraphicsCache cache, MoreButton moreButton) {
			string text = moreButton.Text;
			if(string.IsNullOrEmpty(text))
				return;
			if(moreButton.HotTracked) {
				moreButton.AppearanceHovered.DrawString(cache, text, moreButton.ContentBounds);
				return;
			}
			moreButton.Appearance.DrawString(cache, text, moreButton.ContentBounds);
		}

		/// <summary>
		/// The flag is ignored here: the size always comes from the up-arrow image.
		/// </summary>
		protected internal virtual Size CalculateObjectMinSize(bool showNumberInMoreButtons) {
			return new Size(MoreButton.MoreButtonUp.Width, MoreButton.MoreButtonUp.Height);
		}
	}

	public class MoreButtonSkinPainter : MoreButtonPainter {
		readonly SkinPaddingEdges contentPadding;
		readonly DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel;
		Point offset;
		bool isSupportNumbersInMoreButtons;

		internal override SkinPaddingEdges ContentPadding { get { return contentPadding; } }
		internal override Point Offset { get { return offset; } }
		internal override bool IsSupportNumbersInMoreButtons { get { return isSupportNumbersInMoreButtons; } }

		public MoreButtonSkinPainter(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) : base(isRightToLeft) {
			this.lookAndFeel = lookAndFeel;
			// Falls back to empty padding when the skin supplies none.
			contentPadding = SkinPainterHelper.GetSkinPaddings(lookAndFeel, DevExpress.Skins.SchedulerSkins.SkinMoreButtonWithContent, ScaleDPI) ?? SkinPaddingEdges.Empty;

			SkinElement skinMoreButtonWithContent = GetSkinElement(lookAndFeel, DevExpress.Skins.SchedulerSkins.SkinMoreButtonWithContent);
			// Offset is read inside the forced DPI scope created for the element and ScaleDPI; a
			// missing element gives Point.Empty.
			using(SafeForcedSkinElementDpiChange.Create(skinMoreButtonWithContent, ScaleDPI, false))
				offset = (skinMoreButtonWithContent?.Offset.Offset) ?? Point.Empty;
			// Numbers are supported only when the skin defines the with-content element.
			isSupportNumbersInMoreButtons = skinMoreButtonWithContent != null;
		}

		public override void Draw(GraphicsCache cache, MoreButton moreButton) {
			if(!moreButton.Visible)
				return;
			var hasText = !string.IsNullOrEmpty(moreButton.Text);
			lock(SchedulerSkinManager.GlobalLock) {
				SkinElementInfo info = null;
				// With text, the with-content element is requested and the plain more-button
				// element name is passed as well.
				if(hasText)
					info = GetSkinElementInfo(lookAndFeel, DevExpress.Skins.SchedulerSkins.SkinMoreButtonWithContent, DevExpress.Skins.SchedulerSkins.SkinMoreButton, moreButton.Bounds);
				else
					info = GetSkinElementInfo(lookAndFeel, DevExpress.Skins.SchedulerSkins.SkinMoreButton, moreButton.Bounds);
				info.ImageIndex = moreButton.CalculateImageIndex();
				// The glyph is drawn only when there is no text, so a button with text shows its
				// text instead of the glyph.
				info.AllowDrawGlyph = !hasText;
				ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
			}
			// Text is drawn after the lock is released, on top of the skin element.
			DrawText(cache, moreButton);
		}

		protected internal override Size CalculateObjectMinSize(bool showNumberInMoreButtons) {
			lock(SchedulerSkinManager.GlobalLock) {
				SkinElementInfo info = null;
				if(showNumberInMoreButtons)
					info = GetSkinElementInfo(lookAndFeel, DevExpress.Skins.SchedulerSkins.SkinMoreButtonWithContent, DevExpress.Skins.SchedulerSkins.SkinMoreButton);
				else
					info = GetSkinElementInfo(lookAndFeel, DevExpress.Skins.SchedulerSkins.SkinMoreButton);
				// Measured with a null cache; only the size of the minimum bounds is used.
				Rectangle minRect = ObjectPainter.CalcObjectMinBounds(null, SkinElementPainter.Default, info);
				return minRect.Size;
			}
		}
	}
}
