/*
 * Declares theme resource keys for the Gantt control and for its timescale. The control keys cover
 * rows, the splitter, headers, strip lines, the drag-drop hint and the resource palette. The
 * timescale keys cover ticks, the border and the minimum height.
 */
using System.Windows;

namespace DevExpress.Garsator.Gantt.Themes {
	public enum GanttControlThemeKeys {
		RowSelectedBorderBrush,
		RowBorderThickness,
		RowSelectedBorderThickness,
		RowFadeSelectionBackground,
		RowBackground,
		RowSelectedBackground,
		RowIndent,
		RowIndentWithImage,
		SplitterBorderBrush,
		SplitterBackground,
		HeaderBottomBorderTemplate,
		HeaderBorderThickness,
		DragDropHintDetail,
		StripLineBackground,
		CurrentDateTimeStripLineBackground,
		StripLineHitTestMargin,
		ResourcePalette
	}
}
namespace DevExpress.Garsator.Gantt.Themes {
	public enum TimescaleThemeKeys {
		TickBrush,
		TickWidth,
		TickHeight,
		BorderThickness,
		BorderBrush,
		MinHeight
	}
}
