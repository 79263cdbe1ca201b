/*
 * Declares the internal Gantt mouse event delegate and a three-level hit-test visibility enum.
 */
using System.Windows;

namespace DevExpress.Garsator.Gantt.Native {
	delegate void GanttInternalMouseEventHandler(object sender, GanttInternalMouseEventArgs e);

	public enum GanttViewHitTestVisibility {
		Visible,
		RowTransparent,
		Invisible
	}
}
