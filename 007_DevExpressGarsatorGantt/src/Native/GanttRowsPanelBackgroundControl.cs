/*
 * Paints each visible Gantt row's background across the chart width and sends mouse hit tests to
 * the row element under the pointer. OnRender rebuilds the list of vertical bands, each paired
 * with its row data, and HitTestCore searches that list, so hit testing relies on a render having
 * run first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Garsator.Grid;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Mvvm.Native;
using System.Collections.Generic;

namespace DevExpress.Garsator.Gantt.Native {
	public class GanttRowsPanelBackgroundControl : Control<GanttRowsPanelBackgroundControl> {
		List<Tuple<Range<double>, GanttRowData>> rows;
		GanttView View { get { return this.View(); } }
		UIElement Child { get { return VisualChildrenCount <= 0 ? null : GetVisualChild(0) as UIElement; } }
		internal bool IsEditing {
			set {
				// Do skips the assignment when there is no visual child. While editing, the child
				// stops taking hit tests.
				Child.Do(x => x.IsHitTestVisible = !value);
			}
		}
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			rows = new List<Tuple<Range<double>, GanttRowData>>();
			LogicalToDisplay viewport = View.Viewport;
			viewport.Rows.ForEach(x => {
				// X plays no part here; only the vertical offset of the row's visible index is
				// needed.
				GanttPointF actualPoint = new GanttPointF(DateTime.MinValue, x.RowData.ControllerVisibleIndex);
				double verticalOffset = viewport.ToDisplayY(actualPoint);
				drawingContext.DrawRectangle(((GanttRowControl)x.RowData.AdditionalElement).Background, null, new Rect(0, verticalOffset, RenderSize.Width, x.Height));
				rows.Add(new Tuple<Range<double>, GanttRowData>(new Range<double>(verticalOffset, verticalOffset + x.Height), x.RowData));
			});
		}
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters) {
			Point hitPoint = hitTestParameters.HitPoint;
			// The first band containing the pointer's Y wins and is reported as a hit on that
			// row's element; a Y outside every band falls back to the base hit test.
			return rows.FirstOrDefault(x => Range.Contains(x.Item1, hitPoint.Y))
				.Return(x => new PointHitTestResult(x.Item2.AdditionalElement, hitPoint), () => base.HitTestCore(hitTestParameters));
		}
	}
}
