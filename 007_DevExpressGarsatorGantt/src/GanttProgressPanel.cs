/*
 * Shows its children only up to a fraction of its width. Each child is arranged at the full panel
 * size but clipped to a rectangle whose width is Progress times the panel width. Because Progress
 * affects arrange, changing it re-clips every child.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
	public class GanttProgressPanel : Panel {
		public static readonly DependencyProperty ProgressProperty;
		static GanttProgressPanel() {
			DependencyPropertyRegistrator<GanttProgressPanel>.New()
				.Register(d => d.Progress, out ProgressProperty, 0.0, FrameworkPropertyMetadataOptions.AffectsArrange);
		}
		protected override Size MeasureOverride(Size availableSize) {
			// Children are measured with unlimited space so each reports its natural size; the
			// size returned comes from the base measure, not from the children.
			Children.Cast<UIElement>().ForEach(x => x.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity)));
			return base.MeasureOverride(availableSize);
		}
		Geometry CalculateChildClip(Size finalSize) {
			// Example: a final width of 200 and Progress 0.25 give a clip 50 wide at full height;
			// the width is rounded by RoundToDpi with ties to even.
			return new RectangleGeometry(new Rect(0, 0, (finalSize.Width * Progress).RoundToDpi(MidpointRounding.ToEven), finalSize.Height));
		}
		protected override Size ArrangeOverride(Size finalSize) {
			Children.Cast<UIElement>().ForEach(x => {
				x.Clip = CalculateChildClip(finalSize);
				x.Arrange(new Rect(new Point(0, 0), finalSize));
			});
			return finalSize;
		}
		public double Progress {
			get { return (double)GetValue(ProgressProperty); }
			set { SetValue(ProgressProperty, value); }
		}
	}
}
