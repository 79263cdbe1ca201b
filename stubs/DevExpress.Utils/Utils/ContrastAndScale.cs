// Stand-ins for DevExpress.Utils.Text.ContrastColor (outside assembly): a readable fore colour for a back colour.
using System.Drawing;
namespace DevExpress.Utils.Text {
	public static class ContrastColor {
		/// <summary>Black on light back colours, white on dark ones.</summary>
		public static Color GetContrastForeColor(Color backColor) {
			return (backColor.R * 299 + backColor.G * 587 + backColor.B * 114) / 1000 >= 128 ? Color.Black : Color.White;
		}
	}
}
