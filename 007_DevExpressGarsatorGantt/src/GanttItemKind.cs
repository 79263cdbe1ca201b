/*
 * Lists the kinds of Gantt item part, numbered from zero with None as the default value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Garsator.Gantt {
	public enum GanttItemKind {
		None,
		Geometry,
		BaselineGeometry,
		Content,
		GroupHighlight,
		DragThumb,
	}
}
