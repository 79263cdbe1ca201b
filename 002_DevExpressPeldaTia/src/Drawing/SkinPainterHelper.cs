/*
 * Reads scheduler skin data and turns it into colors, sizes, paddings and appearance settings for
 * painters. Most lookups go through SchedulerSkinManager.GetOrLoadSkinValue, which takes a key
 * built from the element or property name and a lambda that reads the value from a skin. The
 * fore-color helpers sample the center pixel of a skin image part to estimate the background. They
 * then pick a contrasting text color by comparing grayscale values. The class is static in use:
 * its only constructor is private.
 */
using System.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region SkinPainterHelper
	public sealed class SkinPainterHelper {
		SkinPainterHelper() {
		}
		/// <summary>
		/// Maps the border flags to an image index: both borders or neither-left-but-right cases
		/// are checked in turn. Left only gives 1, neither gives 2, right only gives 3, and both
		/// gives the initial 0.
		/// </summary>
		internal static void UpdateBorderState(Skins.SkinElementInfo el, BorderObjectViewInfo borderObject) {
			int ImageIndex = 0;
			if (borderObject.HasLeftBorder && !borderObject.HasRightBorder) {
				ImageIndex = 1;
			}
			else if (!borderObject.HasLeftBorder && !borderObject.HasRightBorder) {
				ImageIndex = 2;
			}
			else if (!borderObject.HasLeftBorder && borderObject.HasRightBorder) {
				ImageIndex = 3;
			}
			el.ImageIndex = ImageIndex;
		}
		/// <summary>
		/// Returns Color.Empty when the actual image is missing or not a Bitmap. Otherwise the
		/// image is split into ImageCount equal parts along its layout direction, and the pixel at
		/// the center of the part chosen by ImageIndex is read. Example: a horizontal image 120 px
		/// wide with 4 parts and ImageIndex 6 gives index 6 % 4 = 2 and partWidth 30, so x = 2*30 +
		/// 15 = 75 and y is half the height.
		/// </summary>
		internal static Color GetBackgroundColor(Skins.SkinElementInfo backgroundElement) {
			Bitmap image = backgroundElement.GetActualImage() as Bitmap;
			if (image == null)
				return Color.Empty;
			int imageCount = backgroundElement.Element.Image.ImageCount;
			// The modulo wraps an index past the part count back onto an existing part.
			int imageIndex = backgroundElement.ImageIndex % backgroundElement.Element.Image.ImageCount;
			int x = 0, y = 0;
			if (backgroundElement.Element.Image.Layout == Skins.SkinImageLayout.Horizontal) {
				int partWidth = image.Width / imageCount;
				x = imageIndex * partWidth + partWidth / 2;
				y = image.Height / 2;
			}
			else {
				int partHeight = image.Height / imageCount;
				x = image.Width / 2;
				y = imageIndex * partHeight + partHeight / 2;
			}
			return image.GetPixel(x, y);
		}
		/// <summary>
		/// This overload has no image index, so it always samples the center of the first part,
		/// using ImagePartSize and ignoring the layout.
		/// </summary>
		internal static Color GetBackgroundColor(Skins.SkinElement backgroundElement) {
			Bitmap image = backgroundElement.GetActualImage() as Bitmap;
			if (image == null)
				return Color.Empty;
			int x = backgroundElement.Image.ImagePartSize.Width / 2;
			int y = backgroundElement.Image.ImagePartSize.Height / 2;
			return image.GetPixel(x, y);
		}
		/// <summary>
		/// The sampled background is handed to ContrastColor, which chooses a readable fore color
		/// for it.
		/// </summary>
		internal static Color CalculateForeColor(Skins.SkinElementInfo backgroundElement) {
			Color color = GetBackgroundColor(backgroundElement);
			return DevExpress.Utils.Text.ContrastColor.GetContrastForeColor(color);
		}
		internal static Color CalculateForeColor(Skins.SkinElement backgroundElement) {
			Color color = GetBackgroundColor(backgroundElement);
			return DevExpress.Utils.Text.ContrastColor.GetContrastForeColor(color);
		}
		/// <summary>
		/// Returns Color.Empty when no background could be sampled or no alternate color is given,
		/// so the grayscale comparison runs only with real colors.
		/// </summary>
		internal static Color CalculateForeColor(Skins.SkinElement backgroundElement, Color foreColor, Color alternateForeColor, int threshold) {
			Color backColor = GetBackgroundColor(backgroundElement);
			if (backColor.IsEmpty || alternateForeColor.IsEmpty)
				return Color.Empty;
			return CalculateForeColor(backColor, foreColor, alternateForeColor, threshold);
		}
		internal static Color CalculateForeColor(Skins.SkinElementInfo backgroundElement, Color foreColor, Color alternateForeColor, int threshold) {
			Color backColor = GetBackgroundColor(backgroundElement);
			if (backColor.IsEmpty || alternateForeColor.IsEmpty)
				return Color.Empty;
			return CalculateForeColor(backColor, foreColor, alternateForeColor, threshold);
		}
		/// <summary>
		/// Orders the two candidates so the first has the lower grayscale, meaning it is darker. A
		/// background brighter than the threshold gets the darker color, and any other background
		/// gets the lighter one. Example: black fore, white alternate, threshold 128 and a
		/// background of gray 200 give black. If both candidates have equal grayscale, the
		/// alternate color is treated as the first.
		/// </summary>
		internal static Color CalculateForeColor(Color backColor, Color foreColor, Color alternateForeColor, int threshold) {
			bool firstPass = DevExpress.PeldaTia.Native.ColorHelper.ToGrayscale(ref foreColor) < DevExpress.PeldaTia.Native.ColorHelper.ToGrayscale(ref alternateForeColor);
			Color firstElementForeColor = firstPass ? foreColor : alternateForeColor;
			Color secondElementForeColor = firstPass ? alternateForeColor : foreColor;
			int bg = DevExpress.PeldaTia.Native.ColorHelper.ToGrayscale(ref backColor);
			if (bg > threshold)
				return firstElementForeColor;
			return secondElementForeColor;
		}
		internal static Color CalculateForeColor(Skins.SkinElementInfo content, Color foreColor) {
			Color backgroundColor = GetBackgroundColor(content);
			return CalculateForeColor(backgroundColor, foreColor);
		}
		/// <summary>
		/// 127 splits dark from light. When background and fore color fall on the same side, for
		/// example 200 and 220, there is too little contrast. In that case the inverted fore color
		/// is returned, or White if no fore color was given. When they fall on opposite sides, for
		/// example 30 and 220, Color.Empty is returned.
		/// </summary>
		internal static Color CalculateForeColor(Color backgroundColor, Color foreColor) {
			int backGround = DevExpress.PeldaTia.Native.ColorHelper.ToGrayscale(ref backgroundColor);
			int foreGround = DevExpress.PeldaTia.Native.ColorHelper.ToGrayscale(ref foreColor);
			if ((backGround >= 127 && foreGround >= 127) || (backGround < 127 && foreGround < 127)) {
				if (foreColor == Color.Empty)
					return Color.White;
				else
					return DevExpress.PeldaTia.Native.ColorHelper.Invert(ref foreColor);
			}
			return Color.Empty;
		}
		public static Skins.SkinElementInfo UpdateObjectInfoArgs(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName) {
			// With no bounds given, Rectangle.Empty is used.
			return UpdateObjectInfoArgs(lookAndFeel, skinElementName, Rectangle.Empty);
		}
		public static Skins.SkinElementInfo UpdateObjectInfoArgs(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName, Rectangle bounds) {
			Skins.SkinElement element = GetSkinElement(lookAndFeel, skinElementName);
			return new Skins.SkinElementInfo(element, bounds);
		}
		/// <summary>
		/// Tints the element: the color matrix maps the skin's base color, read from the
		/// PropBaseColor property, to the requested color.
		/// </summary>
		public static Skins.SkinElementInfo UpdateObjectInfoArgs(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName, Rectangle bounds, Color color) {
			Skins.SkinElement element = GetSkinElement(lookAndFeel, skinElementName);
			Skins.SkinElementInfo info = new Skins.SkinElementInfo(element, bounds);
			Color baseColor = GetBaseColor(element);
			info.ColorMatrix = Utils.Paint.XPaint.GetColorMatrix(baseColor, color);
			return info;
		}
		static Color GetBaseColor(Skins.SkinElement sourceElement) {
			return sourceElement.Properties.GetColor(Skins.SchedulerSkins.PropBaseColor);
		}
		public static Skins.SkinElement GetSkinElement(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName) {
			// The element name is both the lookup key and the indexer argument. The result can be
			// null, which is why callers below check it.
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, skinElementName, skin => skin[skinElementName]);
		}
		public static Color GetSkinForeColor(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName) {
			Skins.SkinElement element = GetSkinElement(lookAndFeel, skinElementName);
			if (element != null && element.Color != null)
				return element.Color.GetForeColor();
			return Color.Empty;
		}
		/// <summary>
		/// Unlike the other getters, this one reads the skin directly through
		/// SchedulerSkins.GetSkin rather than through SchedulerSkinManager, and falls back to
		/// defaultValue.
		/// </summary>
		internal static Color GetSkinColor(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName, Color defaultValue) {
			Skins.Skin skin = Skins.SchedulerSkins.GetSkin(lookAndFeel);
			return skin.Colors.GetPrimaryColor(skinElementName, defaultValue);
		}
		public static Skins.SkinPaddingEdges GetSkinPaddings(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string skinElementName, DevExpress.Utils.DPI.ScaleHelper scaleDPI) {
			var element = GetSkinElement(lookAndFeel, skinElementName);
			// The element is scaled to scaleDPI only while ContentMargins is read, and the using
			// block ends that change afterwards. A missing element gives null.
			using (Skins.SafeForcedSkinElementDpiChange.Create(element, scaleDPI, false)) {
				return element?.ContentMargins;
			}
		}
		public static DevExpress.Utils.AppearanceDefault UpdateAppearance(string elementName, DevExpress.Utils.AppearanceDefault info, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			return UpdateAppearance(elementName, DevExpress.Utils.Drawing.ObjectState.Normal, info, lookAndFeel);
		}
		/// <summary>
		/// Changes info in place and returns it, or returns it unchanged when the element is
		/// missing. Back colors and the gradient are copied only when the skin defines a non-empty
		/// back color. The fore color depends on state. A non-zero FontSize is cut to an integer
		/// delta, so 1.5 becomes 1.
		/// </summary>
		public static DevExpress.Utils.AppearanceDefault UpdateAppearance(string elementName, DevExpress.Utils.Drawing.ObjectState state, DevExpress.Utils.AppearanceDefault info, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			Skins.SkinElement element = SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, elementName, skin => skin[elementName]);
			if (element == null)
				return info;
			if (element.Color.GetBackColor() != Color.Empty) {
				info.BackColor = element.Color.GetBackColor();
				info.BackColor2 = element.Color.GetBackColor2();
				info.GradientMode = element.Color.GradientMode;
			}
			if (element.Color.FontBold)
				info.Font = new Font(info.Font == null ? DevExpress.Utils.AppearanceObject.DefaultFont : info.Font, FontStyle.Bold);
			Color foreColor = element.GetForeColor(state, true);
			if (foreColor != Color.Empty)
				info.ForeColor = foreColor;
			if (element.Color.FontSize != 0.0)
				info.FontSizeDelta = (int)element.Color.FontSize;
			return info;
		}
		/// <summary>
		/// Falls back to elementNameDefault when the skin lacks elementName. Either branch looks
		/// the element up again inside the inner overload.
		/// </summary>
		public static DevExpress.Utils.AppearanceDefault UpdateAppearance(string elementName, string elementNameDefault, DevExpress.Utils.AppearanceDefault info, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			Skins.SkinElement element = SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, elementName, skin => skin[elementName]);
			if (element == null)
				return UpdateAppearance(elementNameDefault, info, lookAndFeel);
			return UpdateAppearance(elementName, info, lookAndFeel);
		}
		public static bool HasSkinElement(string elementName, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			Skins.SkinElement element = SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, elementName, skin => skin[elementName]);
			return element != null;
		}
		public static bool HasSkinProperty(string propertyName, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			// Only checks whether the property exists; no key is passed because nothing is stored.
			return SchedulerSkinManager.HasSkinValue(lookAndFeel, skin => skin.Properties[propertyName] != null);
		}
		public static DevExpress.Utils.AppearanceDefault UpdateAppearanceFontBold(string elementName, DevExpress.Utils.AppearanceDefault info, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			Skins.SkinElement element = SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, elementName, skin => skin[elementName]);
			if (element == null)
				return info;
			if (element.Color.FontBold)
				info.Font = new Font(info.Font == null ? DevExpress.Utils.AppearanceObject.DefaultFont : info.Font, FontStyle.Bold);
			return info;
		}
		public static int GetViewAndScrollbarVerticalSeparatorWidth(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			// The separator is 1 px when the skin option asks for a horizontal header offset, and
			// 0 otherwise.
			if (SchedulerSkinManager.GetOrLoadSkinValue<bool>(lookAndFeel, Skins.SchedulerSkins.OptHeaderRequireHorzOffset, skin => skin.Properties.GetBoolean(Skins.SchedulerSkins.OptHeaderRequireHorzOffset)))
				return 1;
			return 0;
		}
		public static int GetViewAndScrollbarHorizontalSeparatorHeight(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) {
			if (SchedulerSkinManager.GetOrLoadSkinValue<bool>(lookAndFeel, Skins.SchedulerSkins.OptHeaderRequireVertOffset, skin => skin.Properties.GetBoolean(Skins.SchedulerSkins.OptHeaderRequireVertOffset)))
				return 1;
			return 0;
		}
		public static void DrawViewAndDateTimeSeparator(DevExpress.Utils.Drawing.GraphicsCache cache, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, Rectangle bounds) {
			// The "_ForeColor" suffix keeps this color under a key separate from the plain element
			// name used for element lookups.
			Color borderColor = SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, Skins.SchedulerSkins.SkinBorder + "_ForeColor", skin => skin[Skins.SchedulerSkins.SkinBorder].Color.GetForeColor());
			cache.FillRectangle(borderColor, bounds);
		}
		public static Color GetResourceColorSchemaColor(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string colorPropertyName) {
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, colorPropertyName, skin => skin.Colors.GetColor(colorPropertyName));
		}
		public static int GetSkinIntegerProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name) {
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin => skin.Properties.GetInteger(name));
		}
		public static Color GetSkinColorProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name, Color defaultColor) {
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin => skin.Properties.GetColor(name, defaultColor));
		}
		internal static int GetSkinIntegerProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name, int defaultValue) {
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin => skin.Properties.GetInteger(name, defaultValue));
		}
		internal static int GetSkinIntegerProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string elementName, string propertyName, int defaultValue) {
			// The key joins the element and property names. A missing element or property gives
			// defaultValue.
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, elementName + propertyName, skin => skin[elementName]?.Properties.GetInteger(propertyName, defaultValue) ?? defaultValue);
		}
		internal static int GetSkinRoundScaledIntegerProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name, DevExpress.Utils.DPI.ScaleHelper scaleDPI) {
			// Scaling uses the horizontal factor of scaleDPI, or the skin's own DpiScaleFactor
			// when scaleDPI is null.
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin => skin.Properties.GetRoundScaledInteger(name, scaleDPI?.ScaleFactorHorz ?? skin.DpiScaleFactor));
		}
		internal static int GetSkinRoundScaledIntegerProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name, int defaultValue, DevExpress.Utils.DPI.ScaleHelper scaleDPI = null) {
			// Same scale fallback as above, but defaultValue is used when the property is absent.
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin => skin.Properties.GetRoundScaledIntegerOrDefault(name, defaultValue, scaleDPI?.ScaleFactorHorz ?? skin.DpiScaleFactor));
		}
		/// <summary>
		/// The padding is converted, scaled and wrapped again. In this method the skin's fallback
		/// factor is rounded first. Clone gives each caller its own instance, so changing the
		/// result does not alter the value GetOrLoadSkinValue returned.
		/// </summary>
		internal static Skins.SkinPaddingEdges GetSkinRoundScaledPaddingsProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name, Skins.SkinPaddingEdges defaultValue, DevExpress.Utils.DPI.ScaleHelper scaleDPI) {
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin =>
				new Skins.SkinPaddingEdges(DevExpress.Utils.ScaleUtils.ScalePadding(skin.Properties.GetPadding(name, defaultValue).ToPadding(), scaleDPI?.ScaleFactorHorz ?? DevExpress.Utils.ScaleUtils.Round(skin.DpiScaleFactor)))
			).Clone();
		}
		public static bool GetSkinBooleanProperty(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, string name) {
			return SchedulerSkinManager.GetOrLoadSkinValue(lookAndFeel, name, skin => skin.Properties.GetBoolean(name));
		}
	}
	#endregion
}
