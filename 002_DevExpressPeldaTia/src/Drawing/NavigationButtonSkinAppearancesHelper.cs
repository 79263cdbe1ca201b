/*
 * Supplies skin-based default appearances for navigation buttons. Both start from system-color
 * defaults with a transparent color, centered vertical alignment and the caller's horizontal
 * alignment. SkinPainterHelper.UpdateAppearance then adjusts them from a scheduler skin element
 * for the given look and feel: SkinNavigationButtonPrev for the normal appearance and
 * SkinNavigationButtonNext for the disabled one.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
  
namespace DevExpress.PeldaTia.Drawing {
		public sealed class NavigationButtonSkinAppearancesHelper {
		NavigationButtonSkinAppearancesHelper() { }
		public static AppearanceDefaultInfo CreateNavigationButtonAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			return new AppearanceDefaultInfo("NavigationButton", SkinPainterHelper.UpdateAppearance(
				 SchedulerSkins.SkinNavigationButtonPrev, 
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent, 
				SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
		}
		public static AppearanceDefaultInfo CreateNavigationButtonDisabledAppearance(HorzAlignment hAlign, UserLookAndFeel lookAndFeel) {
			return new AppearanceDefaultInfo("NavigationButtonDisabled", SkinPainterHelper.UpdateAppearance(
				SchedulerSkins.SkinNavigationButtonNext,
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent, 
				SystemColors.Control, hAlign, VertAlignment.Center), lookAndFeel));
		}
	}
}
