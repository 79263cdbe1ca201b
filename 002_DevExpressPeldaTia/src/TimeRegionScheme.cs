/*
 * Holds the color, brush type and offset used to paint time regions, plus a default set of
 * schemes.
 */
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.PeldaTia {
	public class TimeRegionScheme {
		/// <summary>
		/// Appends two semi-transparent solid schemes with alpha 150 of 255 and does not clear the
		/// list; Offset stays 0.
		/// </summary>
		public static void LoadDefault(IList<TimeRegionScheme> timeRegionSchemes) {
			timeRegionSchemes.Add(new TimeRegionScheme() {
				Color = Color.FromArgb(150, Color.DeepPink),
				BrushType = TimeRegionBrushType.Solid
			});
			timeRegionSchemes.Add(new TimeRegionScheme() {
				Color = Color.FromArgb(150, Color.DarkOrange),
				BrushType = TimeRegionBrushType.Solid
			});
		}
		public Color Color { get; set; }
		public TimeRegionBrushType BrushType { get; set; }
		public int Offset { get; set; }
	}
}
