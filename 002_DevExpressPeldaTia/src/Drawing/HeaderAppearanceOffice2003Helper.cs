/*
 * Static factories for the default header appearances of the Office 2003 style. Caption colours
 * are read from Office2003Colors.Default on each call, and Color is a struct, so an entry keeps
 * the values current when it is made. Caption and tab-area entries shade top to bottom from the
 * Header colour to Header2, with a Border-coloured edge and centred vertical text. Caption lines
 * use the Border colour throughout. Selection keeps the system highlight colours, and the
 * header-selection entries are shadows of it.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region HeaderAppearanceOffice2003Helper
	/// <summary>
	/// Header appearances of the Office 2003 style: captions shaded by a vertical gradient between the two Office 2003 header colours.
	/// </summary>
	public sealed class HeaderAppearanceOffice2003Helper {
		/// <summary>
		/// The private constructor leaves only the static members.
		/// </summary>
		HeaderAppearanceOffice2003Helper() {
		}
		/// <summary>
		/// LinearGradientMode.Vertical runs the fill from Header at the top to Header2 at the
		/// bottom; hAlign sets only the horizontal text placement.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("HeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical, hAlign, VertAlignment.Center));
		}
		/// <summary>
		/// Every colour but the text is the Border colour, so the line reads as one solid stroke.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("HeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Border]));
		}
		/// <summary>
		/// Same colours and gradient as HeaderCaption, only under its own name.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("AlternateHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("AlternateHeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Border]));
		}
		/// <summary>
		/// Same shading as the other captions; only the appearance name differs.
		/// </summary>
		public static AppearanceDefaultInfo CreateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("AdditionalHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("AlternateAdditionalHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical, hAlign, VertAlignment.Center));
		}
		/// <summary>
		/// Resource headers get the same gradient as the date headers.
		/// </summary>
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("ResourceHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("ResourceHeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Border]));
		}
		/// <summary>
		/// The system highlight pair, so the selection follows the Windows colour scheme.
		/// </summary>
		public static AppearanceDefaultInfo CreateSelectionAppearance(HorzAlignment hAlign) {
			// Uses system highlight colours, not Office 2003 ones, so the selection matches the
			// other styles.
			return new AppearanceDefaultInfo("Selection",
				new AppearanceDefault(SystemColors.HighlightText, SystemColors.Highlight, SystemColors.Highlight, SystemColors.Highlight, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateHeaderSelectionAppearance(HorzAlignment hAlign) {
			// hAlign is not used; the entry only pairs its own name with "Selection".
			return new ShadowAppearanceDefaultInfo("HeaderSelection", "Selection");
		}
		public static AppearanceDefaultInfo CreateHeaderAlternateSelectionAppearance(HorzAlignment hAlign) {
			return new ShadowAppearanceDefaultInfo("HeaderAlternateSelection", "Selection");
		}
		/// <summary>
		/// The strip under the resource tabs, shaded like the headers.
		/// </summary>
		public static AppearanceDefaultInfo CreateTabAreaAppearance(HorzAlignment hAlign) {
			// Unlike the flat tab header, this takes the caller's horizontal alignment and uses
			// the caption gradient.
			return new AppearanceDefaultInfo("TabArea",
				new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Header], Office2003Colors.Default[Office2003Color.Border], Office2003Colors.Default[Office2003Color.Header2], LinearGradientMode.Vertical, hAlign, VertAlignment.Center));
		}
	}
	#endregion
}
