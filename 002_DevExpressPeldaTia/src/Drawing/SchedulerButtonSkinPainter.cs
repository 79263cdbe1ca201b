/*
 * Skin painters for scheduler buttons, which are drawn either in the tab area or in tab headers.
 * Each panel skin painter stores the right-to-left flag and passes it, with its look and feel, to
 * a new button painter returned from GetButtonPainter. The shared abstract base picks the
 * background skin element (the specific one first, then a default) and grows bounds to that
 * element's minimum size. It draws only the background, without a glyph. It builds glyph
 * collections for scheduler buttons by slicing the element's glyph strip or, when that yields
 * nothing, by loading frames from tab, common or editor skins.
 */
using System;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Buttons;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.PeldaTia.Buttons.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerTabAreaButtonPanelPainter
	public class SchedulerTabAreaButtonPanelPainter : BaseButtonsPanelPainter {
	}
	#endregion
	#region SchedulerTabAreaButtonPanelSkinPainter
	public class SchedulerTabAreaButtonPanelSkinPainter : BaseButtonsPanelSkinPainter {
		public SchedulerTabAreaButtonPanelSkinPainter(bool isRightToLeft, UserLookAndFeel provider)
			: base(provider) {
			IsRightToLeft = isRightToLeft;
		}
		/// <summary>
		/// Casts the base Provider back to UserLookAndFeel so it can be handed to each button
		/// painter.
		/// </summary>
		UserLookAndFeel LookAndFeel { get { return (UserLookAndFeel)this.Provider; } }
		internal bool IsRightToLeft { get; private set; }
		/// <summary>
		/// Every call builds a new button painter carrying this panel's direction and look and
		/// feel.
		/// </summary>
		public override BaseButtonPainter GetButtonPainter() {
			return new SchedulerTabAreaButtonSkinPainter(IsRightToLeft, LookAndFeel);
		}
	}
	#endregion
	#region SchedulerTabHeaderButtonPanelPainter
	public class SchedulerTabHeaderButtonPanelPainter : BaseButtonsPanelPainter {
	}
	#endregion
	#region SchedulerTabHeaderButtonPanelSkinPainter
	public class SchedulerTabHeaderButtonPanelSkinPainter : BaseButtonsPanelSkinPainter {
		public SchedulerTabHeaderButtonPanelSkinPainter(bool isRightToLeft, UserLookAndFeel provider)
			: base(provider) {
			IsRightToLeft = isRightToLeft;
		}
		internal bool IsRightToLeft { get; private set; }
		UserLookAndFeel LookAndFeel { get { return (UserLookAndFeel)this.Provider; } }
		public override BaseButtonPainter GetButtonPainter() {
			return new SchedulerTabHeaderButtonSkinPainter(IsRightToLeft, LookAndFeel);
		}
	}
	#endregion
	/// <summary>
	/// Subclasses supply the specific and default skin elements and decide which sliced frames each
	/// button kind keeps; this class combines them for sizing, drawing and glyph loading.
	/// </summary>
	public abstract class SchedulerButtonSkinPainterBase : BaseButtonSkinPainter {
		protected SchedulerButtonSkinPainterBase(bool isRightToLeft, UserLookAndFeel provider)
			: base(provider) {
			LookAndFeel = provider;
			IsRightToLeft = isRightToLeft;
		}
		internal bool IsRightToLeft { get; private set; }
		protected UserLookAndFeel LookAndFeel { get; private set; }
		/// <summary>
		/// Starts from the base bounds and raises width and height to the element's MinSize; with
		/// no element, minSize stays empty and the bounds are unchanged. Example: base 16x16 with
		/// MinSize 20x14 gives 20x16.
		/// </summary>
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			Rectangle res = base.CalcBoundsByClientRectangle(e, client);
			Size minSize = Size.Empty;
			SkinElement element = GetBackground(e);
			if(element != null) {
				minSize = element.Size.MinSize;
			}
			return CheckMinSize(res, minSize);
		}
		/// <summary>
		/// Wraps the button in a temporary BaseButtonInfo only to resolve its background element,
		/// then reads that element's horizontal offset.
		/// </summary>
		internal int GetButtonHorizontalOffset(IBaseButton button) {
			SkinElement element = GetBackground(new BaseButtonInfo(button, false));
			return element.Offset.Offset.X;
		}
		/// <summary>
		/// Sealed so subclasses shape the result only through the abstract getters; the default
		/// element is used only when the specific one is null.
		/// </summary>
		protected sealed override SkinElement GetBackground() {
			return GetButtonSkinElement() ?? GetDefaultButtonSkinElement();
		}
		/// <summary>
		/// The args must be a BaseButtonInfo, because the button is read from it to choose a
		/// per-button element.
		/// </summary>
		protected override SkinElement GetBackground(ObjectInfoArgs e) {
			IBaseButton button = (e as BaseButtonInfo).Button;
			return GetButtonSkinElement(button) ?? GetDefaultButtonSkinElement();
		}
		/// <summary>
		/// Only DefaultSchedulerButton instances get scheduler glyphs; other buttons use the base
		/// result. Any ImageCollection already on the button's Glyphs is disposed, images first,
		/// before a new collection is built.
		/// </summary>
		protected override ImageCollection GetGlyphs(IBaseButton button) {
			if(!(button is DefaultSchedulerButton))
				return base.GetGlyphs(button);
			if(button.Properties.Glyphs != null && button.Properties.Glyphs is ImageCollection) {
				ImageCollection imColGlyphs = button.Properties.Glyphs as ImageCollection;
				foreach(Image img in imColGlyphs.Images) {
					img.Dispose();
				}
				imColGlyphs.Dispose();
			}
			// The sliced collection is disposed when this block exits; a null result (no element
			// or no glyph frames) switches to the default skin images.
			using(ImageCollection res = GetSchedulerSkinButtonImages(button)) {
				if(res == null)
					return GetGlyphsFromDefaultImages(button);
				return GetSkinnedGlyphs(res, button);
			}
		}
		/// <summary>
		/// Draws the background alone: glyph drawing is off and ImageIndex is -1, while state and
		/// direction are copied so the skin picks the matching state and mirroring.
		/// </summary>
		protected override void DrawStandartBackground(GraphicsCache cache, BaseButtonInfo info) {
			SkinElementInfo skinInfo = new SkinElementInfo(GetBackground(info), info.Bounds);
			skinInfo.RightToLeft = IsRightToLeft;
			skinInfo.AllowDrawGlyph = false;
			skinInfo.ImageIndex = -1;
			skinInfo.State = info.State;
			if(info.State != ObjectState.Normal) {
				skinInfo.ImageIndex = -1;
			}
			ObjectPainter.DrawObject(cache, GetBackgroundSkinElementPainter(), skinInfo);
		}
		protected abstract SkinElement GetButtonSkinElement();
		protected abstract SkinElement GetButtonSkinElement(IBaseButton button);
		protected abstract SkinElement GetDefaultButtonSkinElement();
		protected abstract ImageCollection GetSkinnedGlyphs(ImageCollection images, IBaseButton button);
		/// <summary>
		/// Keeps the location and takes the larger of each dimension. Example: client 10x30 with
		/// minSize 16x20 becomes 16x30.
		/// </summary>
		Rectangle CheckMinSize(Rectangle client, Size minSize) {
			Size size = new Size(Math.Max(client.Size.Width, minSize.Width), Math.Max(client.Size.Height, minSize.Height));
			client.Size = size;
			return client;
		}
		/// <summary>
		/// Returns null when the button has no element or its glyph has zero frames. Otherwise the
		/// strip is cut into ImageCount equal frames along its layout, e.g. a horizontal 64x16
		/// strip with 4 frames gives 16x16 images. The glyph is read inside the scope made from
		/// ForcedScaleFactor, which ends with the using block.
		/// </summary>
		ImageCollection GetSchedulerSkinButtonImages(IBaseButton button) {
			SkinElement element = GetButtonSkinElement(button);
			if(element == null)
				return null;
			using(var forcedDpi = SafeForcedSkinElementDpiChange.Create(element, ForcedScaleFactor, false)) {
				SkinGlyph skinGlyph = element.Glyph;
				int imageCount = skinGlyph == null ? 0 : skinGlyph.ImageCount;
				if(imageCount == 0)
					return null;
				ImageCollection imageRes = new ImageCollection();
				bool isVertical = skinGlyph.Layout == SkinImageLayout.Vertical;
				if(isVertical) {
					imageRes.ImageSize = new Size(skinGlyph.Image.Width, skinGlyph.Image.Height / skinGlyph.ImageCount);
					imageRes.Images.AddImageStripVertical(skinGlyph.Image);
				} else {
					imageRes.ImageSize = new Size(skinGlyph.Image.Width / skinGlyph.ImageCount, skinGlyph.Image.Height);
					imageRes.Images.AddImageStrip(skinGlyph.Image);
				}
				return imageRes;
			}
		}
		/// <summary>
		/// Appends imageCount frames starting at startIndex, taken from the element's Glyph or, if
		/// it has none, its Image. It returns false only when the element is null or has neither.
		/// Vertical strips use frame i as row i and horizontal strips as column i; ImageSize is set
		/// to the frame size on each pass. Example: startIndex 7 and imageCount 1 add only frame 7.
		/// </summary>
		bool LoadImages(ImageCollection targetImages, SkinElement skinElement, int startIndex, int imageCount) {
			using(var forcedDpi = SafeForcedSkinElementDpiChange.Create(skinElement, ForcedScaleFactor, false)) {
				SkinImage skinImage = skinElement?.Glyph ?? skinElement?.Image;
				if(skinImage == null)
					return false;
				bool isVertical = skinImage.Layout == SkinImageLayout.Vertical;
				for(int i = startIndex; i < startIndex + imageCount; i++) {
					int width; int height;Image img;
					if(isVertical) {
						width = skinImage.Image.Width;
						height = skinImage.Image.Height / skinImage.ImageCount;
						img = targetImages.Images.GetImageFromCollection(skinImage.Image, width, height, 0, i);
					} else {
						width = skinImage.Image.Width / skinImage.ImageCount;
						height = skinImage.Image.Height;
						img = targetImages.Images.GetImageFromCollection(skinImage.Image, width, height, i, 0);
					}
					targetImages.ImageSize = new Size(width, height);
					targetImages.AddImage(img);
				}
			}
			return true;
		}
		/// <summary>
		/// Close buttons get frames 0 to 3 of the tab page button. Add-resource buttons get frame 7
		/// of the common glyph element, or frame 6 of the navigator element if that fails. Any
		/// other button gets an empty collection.
		/// </summary>
		ImageCollection GetGlyphsFromDefaultImages(IBaseButton button) {
			ImageCollection res = new ImageCollection();
			if(button is CloseResourceSchedulerButton) {
				LoadImages(res, TabSkins.GetSkin(SkinProvider)[TabSkins.SkinTabPageButton], 0, 4);
			}
			if(button is AddResourceSchedulerButton) {
				if(!LoadImages(res, CommonSkins.GetSkin(SkinProvider)[CommonSkins.SkinGlyph], 7, 1))
					if(!LoadImages(res, CommonSkins.GetSkin(SkinProvider)[CommonSkins.SkinGlyph], 7, 1))
						if(!LoadImages(res, EditorsSkins.GetSkin(SkinProvider)[EditorsSkins.SkinNavigator], 6, 1))
							LoadImages(res, EditorsSkins.GetSkin(SkinProvider)[EditorsSkins.SkinNavigator], 6, 1);
				// Repeats the single loaded frame three times so the add button also ends up with
				// four images.
				res.Images.Add(res.Images[0]);
				res.Images.Add(res.Images[0]);
				res.Images.Add(res.Images[0]);
			}
			return res;
		}
	}
	/// <summary>
	/// More-resources buttons use their own skin element and every other button uses the tab-area
	/// element; the editors navigator button is the fallback.
	/// </summary>
	public class SchedulerTabAreaButtonSkinPainter : SchedulerButtonSkinPainterBase {
		public SchedulerTabAreaButtonSkinPainter(bool isRightToLeft, UserLookAndFeel provider)
			: base(isRightToLeft, provider) {
		}
		protected override SkinElement GetDefaultButtonSkinElement() {
			return EditorsSkins.GetSkin(SkinProvider)[EditorsSkins.SkinNavigatorButton];
		}
		protected override SkinElement GetButtonSkinElement() {
			return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinTabAreaButton);
		}
		protected override SkinElement GetButtonSkinElement(IBaseButton button) {
			if(button is MoreResourcesSchedulerButton)
				return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinMoreResourcesButton);
			return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinTabAreaButton);
		}
		/// <summary>
		/// Only add-resource and more-resources buttons keep the first four sliced frames; other
		/// buttons get an empty collection with the same image size.
		/// </summary>
		protected override ImageCollection GetSkinnedGlyphs(ImageCollection images, IBaseButton button) {
			ImageCollection res = new ImageCollection();
			res.ImageSize = images.ImageSize;
			if(button is AddResourceSchedulerButton || button is MoreResourcesSchedulerButton) {
				res.Images.Add(images.Images[0]);
				res.Images.Add(images.Images[1]);
				res.Images.Add(images.Images[2]);
				res.Images.Add(images.Images[3]);
			}
			return res;
		}
	}
	public class SchedulerTabHeaderButtonSkinPainter : SchedulerButtonSkinPainterBase {
		public SchedulerTabHeaderButtonSkinPainter(bool isRightToLeft, UserLookAndFeel provider)
			: base(isRightToLeft, provider) {
		}
		/// <summary>
		/// Reads the text-to-button distance from the tab header button element, or 0 when the skin
		/// has no such property.
		/// </summary>
		internal int GetTextButtonDistance() {
			return SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, SchedulerSkins.SkinTabHeaderButton, SchedulerSkins.OptTabHeaderButtonTextDistance, 0);
		}
		protected override SkinElement GetDefaultButtonSkinElement() {
			return TabSkins.GetSkin(SkinProvider)[TabSkins.SkinTabPageButton];
		}
		protected override SkinElement GetButtonSkinElement() {
			return SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinTabHeaderButton);
		}
		/// <summary>
		/// Every header button uses the same element, whatever its kind.
		/// </summary>
		protected override SkinElement GetButtonSkinElement(IBaseButton button) {
			return GetButtonSkinElement();
		}
		/// <summary>
		/// Only close buttons keep the first four sliced frames; any other button gets an empty
		/// collection.
		/// </summary>
		protected override ImageCollection GetSkinnedGlyphs(ImageCollection images, IBaseButton button) {
			ImageCollection res = new ImageCollection();
			res.ImageSize = images.ImageSize;
			if(button is CloseResourceSchedulerButton) {
				res.Images.Add(images.Images[0]);
				res.Images.Add(images.Images[1]);
				res.Images.Add(images.Images[2]);
				res.Images.Add(images.Images[3]);
			}
			return res;
		}
	}
}
