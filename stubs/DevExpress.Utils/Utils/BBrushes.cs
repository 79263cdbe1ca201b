// Stand-in for DevExpress.Utils.Drawing.BBrushes (outside assembly): the brushes of a 3D edge (dark, light and face shades) made from one colour.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils.Drawing {
	public class BBrushes {
		public BBrushes(GraphicsCache cache, Color color) {
			if (color.IsEmpty)
				color = SystemColors.Control;
			Face = cache.GetSolidBrush(color);
			Dark = cache.GetSolidBrush(ControlPaint.Dark(color));
			DarkDark = cache.GetSolidBrush(ControlPaint.DarkDark(color));
			Light = cache.GetSolidBrush(ControlPaint.Light(color));
			LightLight = cache.GetSolidBrush(ControlPaint.LightLight(color));
		}
		public Brush Face { get; private set; }
		public Brush Dark { get; private set; }
		public Brush DarkDark { get; private set; }
		public Brush Light { get; private set; }
		public Brush LightLight { get; private set; }
	}
}
