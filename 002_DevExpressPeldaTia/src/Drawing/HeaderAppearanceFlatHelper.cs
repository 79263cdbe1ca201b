/*
 * Static factories for the default header appearances of the flat style, each returning a new
 * entry under an appearance name and built only from system colours. The caption entries share one
 * colour set: control text on the control colour, with a dark border. They also take the caller's
 * horizontal alignment and centre vertically. The caption-line entries are dark throughout, and
 * the two header-selection entries are shadows of the "Selection" entry. The Windows XP day
 * painter builds its appearance list from these.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region HeaderAppearanceFlatHelper
	/// <summary>
	/// Header appearances of the flat style: plain control-coloured captions with dark borders.
	/// </summary>
	public sealed class HeaderAppearanceFlatHelper {
		/// <summary>
		/// The private constructor leaves only the static members.
		/// </summary>
		HeaderAppearanceFlatHelper() {
		}
		/// <summary>
		/// Both back colours are Control, so the caption is one flat shade rather than a gradient.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("HeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, SystemColors.Control, hAlign, VertAlignment.Center));
		}
		/// <summary>
		/// Back, border and second back colour are all ControlDark; only the text colour differs.
		/// </summary>
		public static AppearanceDefaultInfo CreateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("HeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.ControlDark, SystemColors.ControlDark, SystemColors.ControlDark));
		}
		/// <summary>
		/// Same colours and alignment as HeaderCaption, only under its own name, so changing one
		/// does not change the other.
		/// </summary>
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("AlternateHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, SystemColors.Control, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateAlternateHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("AlternateHeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.ControlDark, SystemColors.ControlDark, SystemColors.ControlDark));
		}
		public static AppearanceDefaultInfo CreateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("AdditionalHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, SystemColors.Control, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("AlternateAdditionalHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, SystemColors.Control, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionAppearance(HorzAlignment hAlign) {
			return new AppearanceDefaultInfo("ResourceHeaderCaption",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, SystemColors.Control, hAlign, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateResourceHeaderCaptionLineAppearance() {
			return new AppearanceDefaultInfo("ResourceHeaderCaptionLine",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.ControlDark, SystemColors.ControlDark, SystemColors.ControlDark));
		}
		/// <summary>
		/// The system highlight pair, so the selection follows the Windows colour scheme.
		/// </summary>
		public static AppearanceDefaultInfo CreateSelectionAppearance(HorzAlignment hAlign) {
			// The target of the two shadow entries below, so its name must stay in step with their
			// "Selection" strings.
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
		/// A resource tab: the window colour, so the tab stands out of the control-coloured tab area.
		/// </summary>
		public static AppearanceDefaultInfo CreateTabHeaderAppearance() {
			// Takes no alignment and is always centred both ways.
			return new AppearanceDefaultInfo("TabHeader",
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Window, SystemColors.ControlDark, SystemColors.Window, HorzAlignment.Center, VertAlignment.Center));
		}
	}
	#endregion
}
