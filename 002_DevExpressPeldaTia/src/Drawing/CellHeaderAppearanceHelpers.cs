/*
 * Builds the default appearances for cell header captions and their caption lines, in a normal and
 * an alternate ("TodayCellHeader…") form, for four paint styles. Each style is a sealed class with
 * a private constructor and only static factories. Each factory returns an AppearanceDefaultInfo
 * that pairs a fixed name key with a fresh AppearanceDefault. Every style uses the same four name
 * keys, so entries from different styles share names. Only the skin style depends on a
 * look-and-feel, reading colors, alignment and font size from the active skin; the others use
 * system colors and the Office 2003 palette.
 */
#region Using Directives
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing.Internal;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region CellHeaderAppearanceFlatHelper (static class)
	public sealed class CellHeaderAppearanceFlatHelper {
		private CellHeaderAppearanceFlatHelper() {
		}
		/// <summary>
		/// The caption has a flat fill (both back colors are SystemColors.Control), a transparent
		/// border, the given horizontal alignment and vertical centering.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("CellHeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
				SystemColors.Control, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("CellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
				SystemColors.Control));
		}
		/// <summary>
		/// The alternate caption is a vertical gradient from the Office 2003 Selected color to
		/// SelectedDown. The body is the same in the Office 2003 helper; the ultra-flat one differs
		/// only in its border.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("TodayCellHeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Selected], Color.Transparent,
				Office2003Colors.Default[Office2003Color.SelectedDown], System.Drawing.Drawing2D.LinearGradientMode.Vertical, hAlign,
				VertAlignment.Center));
		}
		/// <summary>
		/// The alternate line fills solidly with SelectedDown, the gradient's end color.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("TodayCellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.SelectedDown], Color.Transparent,
				Office2003Colors.Default[Office2003Color.SelectedDown]));
		}
	}
	#endregion
	#region CellHeaderAppearanceOffice2003Helper (static class)
	/// <summary>
	/// In the Office 2003 style, fills are built from palette colors lightened through
	/// ControlPaint, with transparent borders.
	/// </summary>
	public sealed class CellHeaderAppearanceOffice2003Helper {
		private CellHeaderAppearanceOffice2003Helper() {
		}
		/// <summary>
		/// The gradient runs vertically from a very light Pressed color to a very light Checked
		/// color, so both ends are paler than the raw palette entries.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("CellHeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, ControlPaint.LightLight(Office2003Colors.Default[Office2003Color.Pressed]),
				Color.Transparent,
				ControlPaint.LightLight(Office2003Colors.Default[Office2003Color.Checked]), System.Drawing.Drawing2D.LinearGradientMode.Vertical,
				hAlign, VertAlignment.Center));
		}
		/// <summary>
		/// The line uses ControlPaint.Light of Checked for both back colors, which is less
		/// lightened than the caption's gradient end.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("CellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, ControlPaint.Light(Office2003Colors.Default[Office2003Color.Checked]), Color.Transparent,
				ControlPaint.Light(Office2003Colors.Default[Office2003Color.Checked])));
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("TodayCellHeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Selected], Color.Transparent,
				Office2003Colors.Default[Office2003Color.SelectedDown], System.Drawing.Drawing2D.LinearGradientMode.Vertical, hAlign,
				VertAlignment.Center));
		}
		/// <summary>
		/// Unlike the alternate lines of the flat and ultra-flat styles, this one fills with the
		/// palette's Header color instead of SelectedDown.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("TodayCellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Color.Transparent,
				Office2003Colors.Default[Office2003Color.Header]));
		}
	}
	#endregion
	#region CellHeaderAppearanceSkinHelper (static class)
	/// <summary>
	/// In the skin style, caption fore color, alignment and font size follow the given
	/// UserLookAndFeel; the two caption-line factories do not read the skin.
	/// </summary>
	public sealed class CellHeaderAppearanceSkinHelper {
		private CellHeaderAppearanceSkinHelper() {
		}
		/// <summary>
		/// The method builds an appearance from the skin header fore color, the skin-adjusted
		/// alignment and the font size delta. It then passes that appearance to
		/// SkinPainterHelper.UpdateAppearance and returns the result. enhancedBorderCalculation
		/// only picks which skin element that call uses.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel, bool enhancedBorderCalculation) {
			// The fore color is requested under the SkinHeader name plus "_ForeColor", with a
			// delegate that reads it from the skin's header element. It comes from SkinHeader
			// whichever element is chosen below.
			Color foreColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, SchedulerSkins.SkinHeader + "_ForeColor", delegate(DevExpress.Skins.Skin skin) { return skin[SchedulerSkins.SkinHeader].Color.GetForeColor(); });
			HorzAlignment newHAlign = HeaderAppearanceSkinHelper.GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault appearance = new AppearanceDefault(foreColor, SystemColors.Control, Color.Transparent, SystemColors.Control, newHAlign, VertAlignment.Center);
			appearance.FontSizeDelta = HeaderAppearanceSkinHelper.GetCellFontSizeDelta(lookAndFeel);
			appearance = SkinPainterHelper.UpdateAppearance(enhancedBorderCalculation ? SchedulerSkins.SkinWeekCellHeader : SchedulerSkins.SkinHeader, appearance, lookAndFeel);
			return new AppearanceDefaultInfo("CellHeaderCaption", appearance);
		}
		/// <summary>
		/// The month variant starts from ControlText instead of a skin fore color. If the skin
		/// update leaves the fore color empty, it puts ControlText back, so the returned caption
		/// never has Color.Empty as its fore color.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearanceMonth(HorzAlignment hAlign, UserLookAndFeel lookAndFeel, bool enhancedBorderCalculation) {
			Color foreColor = SystemColors.ControlText;
			HorzAlignment newHAlign = HeaderAppearanceSkinHelper.GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault appearance = new AppearanceDefault(foreColor, SystemColors.Control, Color.Transparent, SystemColors.Control, newHAlign, VertAlignment.Center);
			appearance.FontSizeDelta = HeaderAppearanceSkinHelper.GetCellFontSizeDelta(lookAndFeel);
			appearance = SkinPainterHelper.UpdateAppearance(enhancedBorderCalculation ? SchedulerSkins.SkinWeekCellHeader : SchedulerSkins.SkinHeader, appearance, lookAndFeel);
			if (appearance.ForeColor == Color.Empty)
				appearance.ForeColor = foreColor;
			return new AppearanceDefaultInfo("CellHeaderCaption", appearance);
		}
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("CellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
				SystemColors.Control));
		}
		/// <summary>
		/// The steps match CreateHeaderCaptionAppearance but use the alternate elements: the fore
		/// color comes from SkinHeaderAlternate, and the update uses SkinWeekCellHeaderAlternate or
		/// SkinHeaderAlternate.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel, bool enhancedBorderCalculation) {
			Color foreColor = SchedulerSkinManager.GetOrLoadSkinValue<Color>(lookAndFeel, SchedulerSkins.SkinHeaderAlternate + "_ForeColor", delegate(DevExpress.Skins.Skin skin) { return skin[SchedulerSkins.SkinHeaderAlternate].Color.GetForeColor(); });
			HorzAlignment newHAlign = HeaderAppearanceSkinHelper.GetCellHorzAlignment(lookAndFeel, hAlign);
			AppearanceDefault appearance = new AppearanceDefault(foreColor, SystemColors.Control, Color.Transparent, SystemColors.Control, newHAlign, VertAlignment.Center);
			appearance.FontSizeDelta = HeaderAppearanceSkinHelper.GetCellFontSizeDelta(lookAndFeel);
			appearance = SkinPainterHelper.UpdateAppearance(enhancedBorderCalculation ? SchedulerSkins.SkinWeekCellHeaderAlternate : SchedulerSkins.SkinHeaderAlternate, appearance, lookAndFeel);
			return new AppearanceDefaultInfo("TodayCellHeaderCaption", appearance);
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("TodayCellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent,
				SystemColors.Control));
		}
	}
	#endregion
	#region CellHeaderAppearanceUltraFlatHelper (static class)
	/// <summary>
	/// The ultra-flat style has the same fills as the flat style, but every appearance draws a
	/// ControlDarkDark border instead of a transparent one.
	/// </summary>
	public sealed class CellHeaderAppearanceUltraFlatHelper {
		private CellHeaderAppearanceUltraFlatHelper() {
		}
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("CellHeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDarkDark,
				SystemColors.Control, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("CellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDarkDark,
				SystemColors.Control));
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("TodayCellHeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Selected], SystemColors.ControlDarkDark,
				Office2003Colors.Default[Office2003Color.SelectedDown], System.Drawing.Drawing2D.LinearGradientMode.Vertical, hAlign,
				VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("TodayCellHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.SelectedDown], SystemColors.ControlDarkDark,
				Office2003Colors.Default[Office2003Color.SelectedDown]));
		}
	}
	#endregion
}
