/*
 * Stacks children vertically. Measure gives every child the full available size and reports the
 * widest child and the summed heights.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Garsator.Gantt.Native {
	public class TimescaleItemsPanel : Panel {
		protected override Size MeasureOverride(Size availableSize) {
			return Children.Cast<UIElement>().Aggregate(new Size(), (size, child) => {
				child.Measure(availableSize);
				return new Size(
					Math.Max(size.Width, child.DesiredSize.Width),
					size.Height + child.DesiredSize.Height);
			});
		}
		protected override Size ArrangeOverride(Size finalSize) {
			double height0 = Children.Cast<UIElement>().Sum(x => x.DesiredSize.Height);
			// Children stretch by a common factor to fill the final height, but never shrink below
			// their summed desired height.
			double height = Math.Max(height0, finalSize.Height);
			// A zero total desired height gives scale 0.
			double scale = height0 > double.Epsilon ? height / height0 : 0.0;
			return new Size(finalSize.Width, Children.Cast<UIElement>().Aggregate(new { Height = 0.0, Index = 0 }, (aggregate, child) => {
				// Heights are rounded to the device pixel grid, and the last child takes what is
				// left so rounding leaves no gap. For example, desired 20 and 30 in 100 give scale
				// 2, so the first child gets 40 and the last 60.
				double childHeight = aggregate.Index == Children.Count - 1 ? height - aggregate.Height : DpiUtils.RoundToDpi(child.DesiredSize.Height * scale, MidpointRounding.ToEven);
				child.Arrange(new Rect(0, aggregate.Height, finalSize.Width, childHeight));
				return new { Height = aggregate.Height + childHeight, Index = aggregate.Index + 1 };
			}).Height);
		}
	}
}
