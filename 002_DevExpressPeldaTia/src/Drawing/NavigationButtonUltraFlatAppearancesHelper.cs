/*
 * Supplies the default normal and disabled appearances for navigation buttons in the ultra-flat
 * style. They match the flat style's system colors, except that ControlDarkDark takes the place of
 * ControlLightLight, and the disabled variant draws text in GrayText.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	public sealed class NavigationButtonUltraFlatAppearancesHelper {
		/// <summary>
		/// Private constructor, so only the static factories are used.
		/// </summary>
		NavigationButtonUltraFlatAppearancesHelper() { }
		public static AppearanceDefaultInfo CreateNavigationButtonAppearance() {
			return new AppearanceDefaultInfo("NavigationButton",
						new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, 
						SystemColors.ControlDarkDark, SystemColors.Control, HorzAlignment.Default, VertAlignment.Default));
		}
		public static AppearanceDefaultInfo CreateNavigationButtonDisabledAppearance() {
			return new AppearanceDefaultInfo("NavigationButtonDisabled",
						new AppearanceDefault(SystemColors.GrayText, SystemColors.Control,
						SystemColors.ControlDarkDark, SystemColors.Control, HorzAlignment.Default, VertAlignment.Default));
		}
	}
}
