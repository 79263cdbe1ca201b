/*
 * Draws a connector preview with square corners. Its screen points are not computed here but
 * supplied from outside through UpdatePoints.
 */
using DevExpress.Mvvm.UI.Native;
using System.Windows;
namespace DevExpress.Garsator.Gantt {
	public class GanttConnectorEditPreview : GanttConnectorBase {
		Point[] points;
		static GanttConnectorEditPreview() {
			DependencyPropertyRegistrator<GanttConnectorEditPreview>.New()
				.OverrideDefaultStyleKey();
		}
		internal override int GetCornerRadius() {
			return 0;
		}
		internal override Point[] GetScreenPoints() {
			return points;
		}
		internal void UpdatePoints(Point[] value) {
			// Compares by reference, so only a different array triggers a redraw. Changing
			// elements of the same array in place does not.
			if(points != value) {
				points = value;
				InvalidateVisual();
			}
		}
	}
}
