/*
 * Builds the default appearances of the scheduler's More button for each paint style: flat, ultra
 * flat, Office 2003 and skin. Each call returns a new AppearanceDefaultInfo named MoreButton or
 * MoreButtonHovered. The hovered variants of the non-skin styles give no colors of their own and
 * only pair the hovered name with MoreButton. The skin variants start from flat-style colors and
 * let SkinPainterHelper.UpdateAppearance apply the SkinMoreButtonWithContent skin element.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using DevExpress.Skins;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.LookAndFeel;
	#endregion
	internal static class MoreButtonAppearanceHelper {
		public static AppearanceDefaultInfo CreateFlatAppearance() {
			return new AppearanceDefaultInfo("MoreButton", new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center));
		}
		public static AppearanceDefaultInfo CreateFlatAppearanceHovered() {
			return new ShadowAppearanceDefaultInfo("MoreButtonHovered", "MoreButton");
		}
		/// <summary>
		/// Uses SystemColors.ControlDarkDark where the flat style uses Transparent, and default
		/// alignment rather than centered.
		/// </summary>
		public static AppearanceDefaultInfo CreateUltraFlatAppearance() {
			return new AppearanceDefaultInfo("MoreButton", new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDarkDark, SystemColors.Control, HorzAlignment.Default, VertAlignment.Default));
		}
		public static AppearanceDefaultInfo CreateUltraFlatAppearanceHovered() {
			return new ShadowAppearanceDefaultInfo("MoreButtonHovered", "MoreButton");
		}
		public static AppearanceDefaultInfo CreateOffice2003Appearance() {
			// Uses Office 2003 palette colors with a horizontal gradient.
			return new AppearanceDefaultInfo("MoreButton", new AppearanceDefault(SystemColors.ControlText, Office2003Colors.Default[Office2003Color.Gray], Office2003Colors.Default[Office2003Color.Light], Office2003Colors.Default[Office2003Color.DarkBorder], LinearGradientMode.Horizontal, HorzAlignment.Default, VertAlignment.Default));
		}
		public static AppearanceDefaultInfo CreateOffice2003AppearanceHovered() {
			return new ShadowAppearanceDefaultInfo("MoreButtonHovered", "MoreButton");
		}
		public static AppearanceDefaultInfo CreateSkinAppearance(UserLookAndFeel lookAndFeel) {
			return new AppearanceDefaultInfo("MoreButton", SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinMoreButtonWithContent, new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center), lookAndFeel));
		}
		public static AppearanceDefaultInfo CreateSkinAppearanceHovered(UserLookAndFeel lookAndFeel) {
			// ObjectState.Hot selects the skin element's hover state.
			return new AppearanceDefaultInfo("MoreButtonHovered", SkinPainterHelper.UpdateAppearance(SchedulerSkins.SkinMoreButtonWithContent, ObjectState.Hot,
				new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, Color.Transparent, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center), lookAndFeel));
		}
	}
}
