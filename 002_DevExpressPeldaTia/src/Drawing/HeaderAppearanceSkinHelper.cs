/*
 * Builds the default appearances for scheduler header captions and selection highlights from the
 * current skin. Each caption factory starts from a neutral default: empty fore color, Control back
 * colors, a transparent border and vertical centering. It passes that default, one skin element
 * name and the look-and-feel to SkinPainterHelper.UpdateAppearance, then wraps the result under a
 * fixed appearance name. The selection factories instead resolve a highlight color through
 * SchedulerSkinManager, falling back to the skin's system highlight, and apply the skin's cell
 * alignment and font-size options through the two helpers at the end. For headers, they also layer
 * a selected-header skin element on top. The caption-line factories never consult the skin.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.DPI;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Native;
using System.Drawing;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region HeaderAppearanceSkinHelper
	public sealed class HeaderAppearanceSkinHelper {
		/// <summary>
		/// Private, so the class serves only as a holder for its static factories.
		/// </summary>
		HeaderAppearanceSkinHelper() {
		}
		/// <summary>
		/// The tab header is centered both ways and skinned from the tab header element.
		/// </summary>
		public static AppearanceDefaultInfo CreateTabHeaderAppearance(UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("TabHeader",
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinTabHeader, new AppearanceDefault(Color.Empty,
					SystemColors.Control, Color.Transparent, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center), lookAndFeel));
			return result;
		}
		/// <summary>
		/// hAlign passes straight into the default; unlike the selection factories, the skin's
		/// near-alignment option is not consulted here.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("HeaderCaption",
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeader, new AppearanceDefault(Color.Empty,
					SystemColors.Control, Color.Transparent, SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
			return result;
		}
		/// <summary>
		/// Same defaults as the plain header caption, but skinned from the week cell header element
		/// and registered under the same "HeaderCaption" name.
		/// </summary>
		public static AppearanceDefaultInfo CreateWeekHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("HeaderCaption",
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinWeekCellHeader, new AppearanceDefault(Color.Empty,
					SystemColors.Control, Color.Transparent, SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
			return result;
		}
		public static AppearanceDefaultInfo CreateTabHeaderButtonAppearance(UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("TabHeaderButton",
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinTabHeaderButton, new AppearanceDefault(Color.Empty,
					SystemColors.Control, Color.Transparent, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center), lookAndFeel));
			return result;
		}
		/// <summary>
		/// Skinned from the same header element as the plain caption and differs from it only in
		/// the registered name.
		/// </summary>
		public static AppearanceDefaultInfo CreateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AdditionalHeaderCaption",
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeader, new AppearanceDefault(Color.Empty,
					SystemColors.Control, Color.Transparent, SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
			return result;
		}
		/// <summary>
		/// Uses the alternate header element, the same one as
		/// CreateAlternateHeaderCaptionAppearance.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AlternateAdditionalHeaderCaption",
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderAlternate, new AppearanceDefault(Color.Empty,
					SystemColors.Control, Color.Transparent, SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
			return result;
		}
		/// <summary>
		/// Takes no look-and-feel: the line appearance is system ControlText on Control and no skin
		/// adjusts it.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("HeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
					SystemColors.Control));
			return result;
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AlternateHeaderCaption", 
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderAlternate, new AppearanceDefault(Color.Empty, 
					SystemColors.Control, Color.Transparent, SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
			return result;
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AlternateHeaderCaptionLine",
					new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
						SystemColors.Control));
			return result;
		}
		/// <summary>
		/// Skinned from the resource header element; hAlign is used as given.
		/// </summary>
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("ResourceHeaderCaption", 
				SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderResource, new AppearanceDefault(Color.Empty, 
					SystemColors.Control, Color.Transparent, SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
			return result;
		}
		/// <summary>
		/// Like the other line factories, this one is a fixed system-color appearance with no skin
		/// step.
		/// </summary>
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionLineAppearance() {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("ResourceHeaderCaptionLine",
					new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
						SystemColors.Control));
			return result;
		}
		/// <summary>
		/// Forwards with useSystemForeColor set to false.
		/// </summary>
		public static AppearanceDefaultInfo CreateSelectionAppearance(UserLookAndFeel lookAndFeel, HorzAlignment hAlign) {
			return CreateSelectionAppearance(lookAndFeel, hAlign, false);
		}
		public static AppearanceDefaultInfo CreateSelectionAppearance(UserLookAndFeel lookAndFeel, HorzAlignment hAlign, bool useSystemForeColor) {
			// The loader returns Color.Empty when the skin has no HighlightColor entry, and that
			// empty value is what triggers the fallback below.
			Color skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel,  SchedulerSkins.HighlightColor,
				(Skin skin) => skin.Colors.GetColor(SchedulerSkins.HighlightColor, Color.Empty));
			// This second lookup runs under its own key and takes the skin's mapping of the system
			// Highlight color.
			if (skinHighlightColor == Color.Empty)
				skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, "SystemHighlightColor",
					(Skin skin) => skin.GetSystemColor(SystemColors.Highlight));
			// Example: with hAlign Center and a skin whose near-alignment option is true, the cell
			// alignment becomes Near.
			HorzAlignment cellHorizAlignment = GetCellHorzAlignment(lookAndFeel, hAlign);
			// The highlight color fills both back colors, so the selection paints as a single flat
			// color.
			AppearanceDefault resultAppearance = new AppearanceDefault(Color.Empty, skinHighlightColor, Color.Transparent,
				skinHighlightColor, cellHorizAlignment, VertAlignment.Center);
			// Set unconditionally here. GetCellFontSizeDelta falls back to 0 when the skin gives
			// no value, so an unskinned selection keeps its base font size.
			resultAppearance.FontSizeDelta = GetCellFontSizeDelta(lookAndFeel);
			return new AppearanceDefaultInfo("Selection", resultAppearance);
		}
		/// <summary>
		/// The steps run in order: resolve the highlight color, build the highlight default,
		/// overlay the selected-header skin element, optionally borrow the header's bold setting,
		/// then apply the font-size delta.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderSelectionAppearance(UserLookAndFeel lookAndFeel, HorzAlignment hAlign) {
			Color skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, SchedulerSkins.HighlightColor,
				(Skin skin) => skin.Colors.GetColor(SchedulerSkins.HighlightColor, Color.Empty));
			if (skinHighlightColor == Color.Empty)
				skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, "SystemHighlightColor",
					(Skin skin) => skin.GetSystemColor(SystemColors.Highlight));
			HorzAlignment cellHorizAlignment = GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault resultAppearance = new AppearanceDefault(Color.Empty, skinHighlightColor, Color.Transparent,
				skinHighlightColor, cellHorizAlignment, VertAlignment.Center);
			// The return value is discarded here, so only changes the call makes to
			// resultAppearance itself carry over on top of the highlight defaults.
			SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderSelected, resultAppearance, lookAndFeel);
			// When the skin lacks a selected-header element, the plain header element's bold
			// setting is applied to the appearance instead.
			if(!SkinPainterHelper.HasSkinElement(SchedulerSkins.SkinHeaderSelected, lookAndFeel))
				SkinPainterHelper.UpdateAppearanceFontBold(SchedulerSkins.SkinHeader, resultAppearance, lookAndFeel);
			// Unlike CreateSelectionAppearance, the delta is written only when the skin defines
			// the property; otherwise whatever the skin update left stands. It runs last, so the
			// earlier updates cannot overwrite it.
			if(SkinPainterHelper.HasSkinProperty(SchedulerSkins.OptCellFontSizeDelta, lookAndFeel))
				resultAppearance.FontSizeDelta = GetCellFontSizeDelta(lookAndFeel);
			// Registered as "HeaderSelection" and paired with the "Selection" name.
			return new ShadowAppearanceDefaultInfo("HeaderSelection", "Selection", resultAppearance);
		}
		/// <summary>
		/// Same steps as CreateHeaderSelectionAppearance, but with the alternate selected-header
		/// element.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderAlternateSelectionAppearance(UserLookAndFeel lookAndFeel, HorzAlignment hAlign) {
			Color skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, SchedulerSkins.HighlightColor,
				(Skin skin) => skin.Colors.GetColor(SchedulerSkins.HighlightColor, Color.Empty));
			if (skinHighlightColor == Color.Empty)
				skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, "SystemHighlightColor",
					(Skin skin) => skin.GetSystemColor(SystemColors.Highlight));
			HorzAlignment cellHorizAlignment = GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault resultAppearance = new AppearanceDefault(Color.Empty, skinHighlightColor, Color.Transparent,
				skinHighlightColor, cellHorizAlignment, VertAlignment.Center);
			SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinHeaderAlternateSelected, resultAppearance, lookAndFeel);
			if(!SkinPainterHelper.HasSkinElement(SchedulerSkins.SkinHeaderAlternateSelected, lookAndFeel))
				SkinPainterHelper.UpdateAppearanceFontBold(SchedulerSkins.SkinHeader, resultAppearance, lookAndFeel);
			if(SkinPainterHelper.HasSkinProperty(SchedulerSkins.OptCellFontSizeDelta, lookAndFeel))
				resultAppearance.FontSizeDelta = GetCellFontSizeDelta(lookAndFeel);
			return new ShadowAppearanceDefaultInfo("HeaderAlternateSelection", "Selection", resultAppearance);
		}
		/// <summary>
		/// Month-view variant built from the selected week cell header element. It is registered
		/// under the same names as the non-month header selection, and its bold fallback still
		/// reads the plain header element.
		/// </summary>
		public static AppearanceDefaultInfo CreateMonthViewHeaderSelectionAppearance(UserLookAndFeel lookAndFeel,
			HorzAlignment hAlign, bool useSystemForeColor) {
			Color skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, SchedulerSkins.HighlightColor,
				(Skin skin) => skin.Colors.GetColor(SchedulerSkins.HighlightColor, Color.Empty));
			if (skinHighlightColor == Color.Empty)
				skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, "SystemHighlightColor",
					(Skin skin) => skin.GetSystemColor(SystemColors.Highlight));
			HorzAlignment cellHorizAlignment = GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault resultAppearance = new AppearanceDefault(Color.Empty, skinHighlightColor, Color.Transparent,
				skinHighlightColor, cellHorizAlignment, VertAlignment.Center);
			SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinWeekCellHeaderSelected, resultAppearance, lookAndFeel);
			if (!SkinPainterHelper.HasSkinElement(SchedulerSkins.SkinWeekCellHeaderSelected, lookAndFeel))
				SkinPainterHelper.UpdateAppearanceFontBold(SchedulerSkins.SkinHeader, resultAppearance, lookAndFeel);
			if (SkinPainterHelper.HasSkinProperty(SchedulerSkins.OptCellFontSizeDelta, lookAndFeel))
				resultAppearance.FontSizeDelta = GetCellFontSizeDelta(lookAndFeel);
			return new ShadowAppearanceDefaultInfo("HeaderSelection", "Selection", resultAppearance);
		}
		/// <summary>
		/// Unlike the other selection variants, the bold fallback here reads the alternate header
		/// element rather than the plain one.
		/// </summary>
		public static AppearanceDefaultInfo CreateMonthViewHeaderAlternateSelectionAppearance(UserLookAndFeel lookAndFeel,
			HorzAlignment hAlign, bool useSystemForeColor) {
			Color skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, SchedulerSkins.HighlightColor,
				(Skin skin) => skin.Colors.GetColor(SchedulerSkins.HighlightColor, Color.Empty));
			if (skinHighlightColor == Color.Empty)
				skinHighlightColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, "SystemHighlightColor",
					(Skin skin) => skin.GetSystemColor(SystemColors.Highlight));
			HorzAlignment cellHorizAlignment = GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault resultAppearance = new AppearanceDefault(Color.Empty, skinHighlightColor, Color.Transparent,
				skinHighlightColor, cellHorizAlignment, VertAlignment.Center);
			SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinWeekCellHeaderAlternateSelected, resultAppearance, lookAndFeel);
			if (!SkinPainterHelper.HasSkinElement(SchedulerSkins.SkinWeekCellHeaderAlternateSelected, lookAndFeel))
				SkinPainterHelper.UpdateAppearanceFontBold(SchedulerSkins.SkinHeaderAlternate, resultAppearance, lookAndFeel);
			if (SkinPainterHelper.HasSkinProperty(SchedulerSkins.OptCellFontSizeDelta, lookAndFeel))
				resultAppearance.FontSizeDelta = GetCellFontSizeDelta(lookAndFeel);
			return new ShadowAppearanceDefaultInfo("HeaderAlternateSelection", "Selection", resultAppearance);
		}
		/// <summary>
		/// A null look-and-feel gives 0 without touching the skin. Otherwise the skin's cell
		/// font-size delta is read as a scaled, rounded integer with 0 as the fallback.
		/// </summary>
		public static int GetCellFontSizeDelta(UserLookAndFeel lookAndFeel) {
			if (lookAndFeel == null)
				return 0;
			return SkinPainterHelper.GetSkinRoundScaledIntegerProperty(lookAndFeel, SchedulerSkins.OptCellFontSizeDelta, 0, null);
		}
		/// <summary>
		/// Returns Near only when the skin's near-cell-alignment option is true. A null
		/// look-and-feel, or a skin without the option (loader default false), returns defaultValue
		/// unchanged.
		/// </summary>
		public static HorzAlignment GetCellHorzAlignment(UserLookAndFeel lookAndFeel, HorzAlignment defaultValue) {
			if (lookAndFeel == null)
				return defaultValue;
			bool useNearAlignment = SchedulerSkinManager.GetOrLoadSkinValue<bool>(lookAndFeel, SchedulerSkins.OptUseNearCellAlignment,
				(Skin skin) => skin.Properties.GetBoolean(SchedulerSkins.OptUseNearCellAlignment, false));
			if (useNearAlignment)
				return DevExpress.Utils.HorzAlignment.Near;
			return defaultValue;
		}
	}
	#endregion
}
