/*
 * Declares an empty control type used as the task interaction adorner. All its behavior comes from
 * the generic Control base.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Gantt.Themes;
using DevExpress.Garsator.Gantt.Native;
namespace DevExpress.Garsator.Gantt.Native {
	public class GanttTaskInteractionAdornerControl : Control<GanttTaskInteractionAdornerControl> {
	}
}
