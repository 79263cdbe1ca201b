/*
 * Measures like its base border, but reports zero width, keeping the base height, whenever the
 * available width is infinite.
 */
using System.Windows;
using DevExpress.Garsator.Core;

namespace DevExpress.Garsator.Gantt.Native {
	public class GanttSummaryTaskBracketBorder : DXBorder {
		protected override Size MeasureOverride(Size availableSize) {
			var size = base.MeasureOverride(availableSize);
			if (double.IsInfinity(availableSize.Width))
				return new Size(0, size.Height);
			return size;
		}
	}
}
