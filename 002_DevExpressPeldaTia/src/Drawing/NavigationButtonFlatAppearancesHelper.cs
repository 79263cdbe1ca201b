/*
 * Supplies the default appearances for navigation buttons in the flat style, a normal one and a
 * disabled one, keyed by the names "NavigationButton" and "NavigationButtonDisabled" and built
 * from system colors with default alignment.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
  
namespace DevExpress.PeldaTia.Drawing {
	public sealed class NavigationButtonFlatAppearancesHelper {
		/// <summary>
		/// Private constructor, so the class is used only through its static factories.
		/// </summary>
		NavigationButtonFlatAppearancesHelper() { }
		public static AppearanceDefaultInfo CreateNavigationButtonAppearance() {
			return new AppearanceDefaultInfo("NavigationButton",
						new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, 
						SystemColors.ControlLightLight, SystemColors.Control, HorzAlignment.Default, VertAlignment.Default));
		}
		public static AppearanceDefaultInfo CreateNavigationButtonDisabledAppearance() {
			return new AppearanceDefaultInfo("NavigationButtonDisabled",
						new AppearanceDefault(SystemColors.GrayText, SystemColors.Control, 
						SystemColors.ControlLightLight, SystemColors.Control, HorzAlignment.Default, VertAlignment.Default));
		}
	}
}
