/*
 * Supplies fixed appearance defaults for scheduler header captions and selection in the ultra-flat
 * style, with no skin or look-and-feel involved. Most entries use system ControlText on Control
 * with a ControlDarkDark border. The alternate caption entries switch to a vertical gradient
 * between two Office 2003 header colors. The header selection entries build no appearance and only
 * pair their name with "Selection".
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region HeaderAppearanceUltraFlatHelper
	public sealed class HeaderAppearanceUltraFlatHelper {
		/// <summary>
		/// Private, so only the static factories are used.
		/// </summary>
		HeaderAppearanceUltraFlatHelper() {
		}
		/// <summary>
		/// The same system colors serve the plain, additional and resource captions; only the
		/// registered name and hAlign differ.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("HeaderCaption", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control,
					SystemColors.ControlDarkDark, SystemColors.Control, hAlign, VertAlignment.Center));
			return result;
		}
		public static AppearanceDefaultInfo CreateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AdditionalHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control,
					SystemColors.ControlDarkDark, SystemColors.Control, hAlign, VertAlignment.Center));
			return result;
		}
		public static AppearanceDefaultInfo CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign) {
			// The back color runs from the Office 2003 Header color to Header2 in a vertical
			// linear gradient, while fore and border colors match the plain captions.
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AlternateAdditionalHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header],
					SystemColors.ControlDarkDark, Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical,
					 hAlign, VertAlignment.Center));
			return result;
		}
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("HeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control,
					SystemColors.ControlDarkDark, SystemColors.Control));
			return result;
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AlternateHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header],
					SystemColors.ControlDarkDark, Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical,
					 hAlign, VertAlignment.Center));
			return result;
		}
		/// <summary>
		/// Both back colors are Header2, so the line is a solid fill in the end color of the
		/// alternate caption's gradient.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("AlternateHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header2], 
					SystemColors.ControlDarkDark, Office2003Colors.Default[Office2003Color.Header2]));
			return result;
		}
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionAppearance(HorzAlignment hAlign) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("ResourceHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control,
					SystemColors.ControlDarkDark, SystemColors.Control, hAlign, VertAlignment.Center));
			return result;
		}
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionLineAppearance() {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("ResourceHeaderCaptionLine", 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control,
					SystemColors.ControlDarkDark, SystemColors.Control));
			return result;
		}
		/// <summary>
		/// System HighlightText on Highlight, with Highlight as both back colors. hAlign is used as
		/// given, since no skin option can override it here.
		/// </summary>
		public static AppearanceDefaultInfo CreateSelectionAppearance(HorzAlignment hAlign) {
			AppearanceDefaultInfo result = new AppearanceDefaultInfo("Selection", 
				new AppearanceDefault(SystemColors.HighlightText, SystemColors.Highlight,
				SystemColors.ControlDarkDark, SystemColors.Highlight, hAlign, VertAlignment.Center));
			return result;
		}
		/// <summary>
		/// Unlike the skin helper's version, this builds no appearance; only this name and the
		/// "Selection" name reach the result.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderSelectionAppearance(HorzAlignment hAlign) {
			return new ShadowAppearanceDefaultInfo("HeaderSelection", "Selection");
		}
		public static AppearanceDefaultInfo CreateHeaderAlternateSelectionAppearance(HorzAlignment hAlign) {
			return new ShadowAppearanceDefaultInfo("HeaderAlternateSelection", "Selection");
		}
	}
	#endregion
}
