/*
 * Defines an editing strategy that computes initial and updated view info from edit info, applies
 * the edited value, or cancels a node's edit.
 */
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Garsator.Gantt.Native {
	interface IGanttEditingStrategy {
		TaskEditViewInfo CalculateViewInfo(EditInfo editInfo);
		TaskEditViewInfo CalculateInitialViewInfo(EditInfo editInfo);
		bool EditValue(EditInfo editInfo);
		void CancelEdit(GanttView view, GanttNode node);
	}
}
