/*
 * Paints navigation buttons from the current skin. Borders have zero width and are not drawn, and
 * paddings and the vertical gap come from the button's skin element. The background and arrow are
 * skin elements drawn with the frame picked by the button's image index, tinted with the resource
 * color through ColoredSkinElementCache when the button colorizes. Text color comes from the skin
 * element and may be remapped toward the resource color by GetReplaceColor.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using System;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Text;

namespace DevExpress.PeldaTia.Drawing {
	public class NavigationButtonSkinPainter : NavigationButtonPainter {
		/// <summary>
		/// Source of every skin lookup in this painter.
		/// </summary>
		DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel;
		public NavigationButtonSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			this.lookAndFeel = lookAndFeel;
		}
		public override bool CanCacheSkinElementInfo {
			// Whether skin element info may be cached follows the skin's
			// OptPaintResourceHeaderWithResourceColor option.
			get { return SkinPainterHelper.GetSkinBooleanProperty(lookAndFeel, SchedulerSkins.OptPaintResourceHeaderWithResourceColor); }
		}
		public virtual bool ShouldPaintHotTrackedWithResourceColor { 
			get { return SkinPainterHelper.GetSkinBooleanProperty(lookAndFeel, SchedulerSkins.OptPaintHotTrackedWithResourceColor); } 
		}
		#region Paddings
		public override int GetContentLeftPadding(NavigationButton button) {
			return GetButtonPaddings(button).Left;
		}
		public override int GetContentRightPadding(NavigationButton button) {
			return GetButtonPaddings(button).Right;
		}
		public override int GetContentTopPadding(NavigationButton button) {
			return GetButtonPaddings(button).Top;
		}
		public override int GetContentBottomPadding(NavigationButton button) {
			return GetButtonPaddings(button).Bottom;
		}
		#endregion
		#region BorderObjectPainting
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		#endregion
		public override SkinElementInfo PrepareCachedSkinElementInfo(string skinElementName, Rectangle bounds, Color color) {
			// The global lock serializes skin element lookup and recoloring with other code
			// holding the same lock.
			lock (SchedulerSkinManager.GlobalLock) {
				SkinElementInfo info = GetSkinElementInfo(lookAndFeel, skinElementName, bounds);
				return SkinElementColorer.PaintElementWithColor(info, color);
			}
		}
		protected virtual SkinPaddingEdges GetButtonPaddings(NavigationButton button) {
			// Padding values are scaled by ScaleDPI.
			return GetSkinContentPaddings(lookAndFeel, button.SkinElementName, ScaleDPI);
		}
		public override int GetContentVerticalGap(NavigationButton button) {
			SkinElement element = SkinPainterHelper.GetSkinElement(lookAndFeel, button.SkinElementName);
			return element.Properties.GetInteger(SchedulerSkins.PropContentVerticalGap);
		}
		protected internal override Color GetDisplayTextForeColor(NavigationButton button) {
			SkinElement element = SkinPainterHelper.GetSkinElement(lookAndFeel, button.SkinElementName);
			// Enabled buttons use the element's fore color, while disabled ones use its
			// PropAlternateColor property. With the skin's text colorization option on, that color
			// is remapped from the ColorResource01 base color to the button's resource color.
			Color foreColor = button.Enabled ? element.Color.GetForeColor() : element.Properties.GetColor(SchedulerSkins.PropAlternateColor);
			if (SkinPainterHelper.GetSkinBooleanProperty(lookAndFeel, SchedulerSkins.OptUseButtonsTextColorization)) {
				Color baseColor = SkinPainterHelper.GetResourceColorSchemaColor(lookAndFeel, SchedulerSkins.ColorResource01);
				return GetReplaceColor(baseColor, foreColor, button.ResourceColor);
			}
			return foreColor;
		}
		/// <summary>
		/// Per channel, coefficient = (255 - new) / (255 - base), and the result is 255 - (255 -
		/// old) * coefficient, truncated to int, clamped to 0..255, keeping old alpha. Example:
		/// base R=55 and new R=155 give 0.5, so old R=55 becomes 255 - 200*0.5 = 155.
		/// </summary>
		public static Color GetReplaceColor(Color baseColor, Color oldColor, Color newColor) {
			float coefficientR = newColor.R / 255.0f - 1f;
			float coefficientG = newColor.G / 255.0f - 1f;
			float coefficientB = newColor.B / 255.0f - 1f;
			coefficientR = coefficientR / (baseColor.R / 255.0f - 1f);
			coefficientG = coefficientG / (baseColor.G / 255.0f - 1f);
			coefficientB = coefficientB / (baseColor.B / 255.0f - 1f);
			int newR = Math.Max(0, Math.Min(255, (int)(255 + ((oldColor.R - 255) * coefficientR))));
			int newG = Math.Max(0, Math.Min(255, (int)(255 + ((oldColor.G - 255) * coefficientG))));
			int newB = Math.Max(0, Math.Min(255, (int)(255 + ((oldColor.B - 255) * coefficientB))));
			return Color.FromArgb(oldColor.A, newR, newG, newB);
		}
		protected override void DrawBackground(DevExpress.Utils.Drawing.GraphicsCache cache, NavigationButton button) {
			SkinElementInfo info;
			// The cached path passes the element name, resource color, look and feel and bounds to
			// the button's cache; otherwise a plain skin element is fetched.
			if (ShouldUseCachedSkinElement(button))
				info = button.ColoredSkinElementCache.GetColoredSkinElementInfo(button.SkinElementName, button.ResourceColor, lookAndFeel, button.Bounds);
			else
				info = GetSkinElementInfo(lookAndFeel, button.SkinElementName, button.Bounds);
			// The same image index goes to the background and the arrow, so both show the same
			// state frame.
			int imageIndex = button.CalculateImageIndex();
			info.ImageIndex = imageIndex;
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
			DrawArrowElement(cache, button, imageIndex);
		}
		protected internal virtual void DrawArrowElement(DevExpress.Utils.Drawing.GraphicsCache cache, NavigationButton button, int index) {
			// Buttons without an image item get no arrow. The arrow is drawn into the image item's
			// bounds here, which is why DrawImageItem in this class draws nothing.
			if (button.ImageItem == null)
				return;
			SkinElementInfo arrowInfo;
			if (button.ImageItem != null && ShouldUseCachedSkinElement(button))
				arrowInfo = button.ColoredSkinElementCache.GetColoredSkinElementInfo(button.SkinArrowElementName, button.ResourceColor, lookAndFeel, button.ImageItem.Bounds);
			else
				arrowInfo = GetSkinElementInfo(lookAndFeel, button.SkinArrowElementName, button.ImageItem.Bounds);
			arrowInfo.ImageIndex = index;
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, arrowInfo);
		}
		protected virtual bool ShouldUseCachedSkinElement(NavigationButton button) {
			// No colorizing or no cache means plain elements. Disabled or non-hot-tracked buttons
			// are colored, and a hot-tracked enabled button is colored only when the skin's
			// OptPaintHotTrackedWithResourceColor option is on.
			if (!button.ShouldColorize || button.ColoredSkinElementCache == null)
				return false;
			if (!button.Enabled || !button.HotTrackedInternal)
				return true;
			return ShouldPaintHotTrackedWithResourceColor;
		}
		protected internal override Image GetButtonImage(NavigationButton button) {
			// Falls back to the base DefaultImage when the skin has no arrow element.
			SkinElement element = SkinPainterHelper.GetSkinElement(lookAndFeel, button.SkinArrowElementName);
			if (element == null)
				return base.GetButtonImage(button);
			return element.Image.Image;
		}
		protected internal override int GetButtonImageCount(NavigationButton button) {
			SkinElement element = SkinPainterHelper.GetSkinElement(lookAndFeel, button.SkinArrowElementName);
			if (element == null)
				return base.GetButtonImageCount(button);
			return element.Image.ImageCount;
		}
		protected internal override Size CalculateObjectMinSize(GraphicsCache cache, NavigationButton button, NavigationButtonPreliminaryLayoutResult preliminaryLayout) {
			SkinElementInfo info = GetSkinElementInfo(lookAndFeel, button.SkinElementName);
			// The minimum size combines, through MathUtils.Max, the skin element's minimum bounds
			// with the preliminary image size.
			return MathUtils.Max(ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, info).Size, preliminaryLayout.ImageSize);
		}
		#region Drawing
		protected internal override void DrawImageItem(GraphicsCache cache, ViewInfoImageItem item) {
		}
		#region Borders
		/// <summary>
		/// Borders report zero width and draw nothing on any side.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		#endregion
		#endregion
	}
}
