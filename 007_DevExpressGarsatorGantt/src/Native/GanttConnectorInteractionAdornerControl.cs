/*
 * Declares an empty control type for connector interaction. Everything it has comes from the
 * generic Control base.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Gantt.Themes;
namespace DevExpress.Garsator.Gantt.Native {
	public class GanttConnectorInteractionAdornerControl : Control<GanttConnectorInteractionAdornerControl> {
	}
}
