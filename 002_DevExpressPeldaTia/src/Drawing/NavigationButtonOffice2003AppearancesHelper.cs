/*
 * Supplies the default normal and disabled appearances for navigation buttons in the Office 2003
 * style, taking colors from the default Office 2003 palette with a horizontal gradient. The
 * disabled variant uses GrayText for text and lightens the Button2 and Border palette colors with
 * ControlPaint.LightLight, keeping Button1 unchanged.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
  
namespace DevExpress.PeldaTia.Drawing {
	public sealed class NavigationButtonOffice2003AppearancesHelper {
		/// <summary>
		/// Private constructor, so only the static factories are used.
		/// </summary>
		NavigationButtonOffice2003AppearancesHelper() { }
		public static AppearanceDefaultInfo CreateNavigationButtonAppearance() {
			return new AppearanceDefaultInfo("NavigationButton",
						new AppearanceDefault(SystemColors.ControlText, 
						Office2003Colors.Default[Office2003Color.Button2],
						Office2003Colors.Default[Office2003Color.Button1],
						Office2003Colors.Default[Office2003Color.Border], 
						LinearGradientMode.Horizontal,
						HorzAlignment.Default, VertAlignment.Default));
		}
		public static AppearanceDefaultInfo CreateNavigationButtonDisabledAppearance() {
			return new AppearanceDefaultInfo("NavigationButtonDisabled",
						new AppearanceDefault(SystemColors.GrayText, 
						ControlPaint.LightLight(Office2003Colors.Default[Office2003Color.Button2]),
						Office2003Colors.Default[Office2003Color.Button1],
						ControlPaint.LightLight(Office2003Colors.Default[Office2003Color.Border]),
						LinearGradientMode.Horizontal, HorzAlignment.Default, VertAlignment.Default));
		}
	}
}
