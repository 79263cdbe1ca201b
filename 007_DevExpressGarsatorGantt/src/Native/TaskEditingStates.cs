/*
 * Drive one mouse edit of a task bar from press to release or cancel, and Create picks the
 * new-task variant when the row has no node yet. Starting hides the cursor, marks the row as
 * editing and shows a preview adorner. Each value change recomputes the preview through the
 * editing strategy and scrolls by its step. Finishing or cancelling restores the cursor and
 * adorners, then commits or reverts through the strategy.
 */
using System.Windows.Input;
namespace DevExpress.Garsator.Gantt.Native {
	class TaskEditingState : BaseTaskEditState {
		public static TaskEditingState Create(GanttView view, GanttRowData rowData, double startValue, double actualValue, TaskEditKind editKind, GanttTaskInteractionControl interactionControl, GanttTaskDragThumb thumb) {
			if (rowData.Node() == null)
				return new NewTaskEditingState(view, rowData, startValue, editKind, interactionControl, thumb);
			return new TaskEditingState(view, rowData, startValue, actualValue, editKind, interactionControl, thumb);
		}
		readonly IGanttEditingStrategy editingStrategy;
		internal TaskEditingState(GanttView view, GanttRowData rowData, double startValue, double actualValue, TaskEditKind editKind, GanttTaskInteractionControl interactionControl, GanttTaskDragThumb thumb)
			: base(view, rowData, startValue, editKind, interactionControl, thumb) {
			// Assigned before StartEdit because StartEdit, called next, already asks the strategy
			// for the initial view info.
			this.editingStrategy = editKind.Strategy(Node);
			StartEdit(actualValue);
		}
		protected virtual void StartEdit(double actualValue) {
			MouseService.SetCursor(Cursors.None);
			RowData.IsEditing = true;
			RowData.ShowTaskThumbOnly(EditKind.Action());
			var viewInfo = editingStrategy.CalculateInitialViewInfo(CreateInitialEditInfo(actualValue));
			InteractionControl.ShowPreviewAdorner(viewInfo, EditKind, Node);
			NavigationController.Scroll(viewInfo.ScrollStep);
		}
		/// <summary>
		/// Passes the offset from StartValue, not the raw value: a StartValue of 10 and a value of
		/// 14 give 4.
		/// </summary>
		EditInfo CreateEditInfo(double finishValue) {
			return new EditInfo(View, Node, StartValue, finishValue - StartValue, null);
		}
		protected virtual EditInfo CreateInitialEditInfo(double finishValue) {
			return CreateEditInfo(finishValue);
		}
		protected virtual void FinishEdit(System.Action editAction) {
			MouseService.SetCursor(null);
			InteractionControl.HidePreviewAdorner();
			// IsEditing is cleared before the edit action runs, so a later Cancel sees the edit as
			// over and does not revert it.
			RowData.IsEditing = false;
			MouseService.Release();
			editAction();
			if (RowData.ShowInteractionAdorner)
				RowData.ShowOutputThumbsOnly(View);
		}
		protected virtual void CancelCore() {
			FinishEdit(() => editingStrategy.CancelEdit(View, Node));
		}
		protected override GanttViewEditState Cancel() {
			if (RowData.IsEditing)
				CancelCore();
			return base.Cancel();
		}
		internal override GanttViewEditState ProcessTaskValueChanging(double value) {
			var viewInfo = editingStrategy.CalculateViewInfo(CreateEditInfo(value));
			InteractionControl.UpdatePreviewAdorner(viewInfo, EditKind, Node);
			NavigationController.Scroll(viewInfo.ScrollStep);
			return base.ProcessTaskValueChanging(value);
		}
		protected virtual bool EditValue(double value) {
			return editingStrategy.EditValue(CreateEditInfo(value));
		}
		internal override GanttViewEditState ProcessTaskValueFinishEdit(double value) {
			FinishEdit(() => EditValue(value));
			return base.ProcessTaskValueFinishEdit(value);
		}
	}
	class NewTaskEditingState : TaskEditingState {
		internal override bool AllowNavigation { get { return !RowData.IsEditing; } }
		/// <summary>
		/// Passes 0 as the start and the press position as the actual value, so StartValue is 0 and
		/// each later CreateEditInfo offset equals the raw value, for example 30 for a value of 30.
		/// </summary>
		internal NewTaskEditingState(GanttView view, GanttRowData rowData, double startValue, TaskEditKind editKind, GanttTaskInteractionControl interactionControl, GanttTaskDragThumb thumb)
			: base(view, rowData, 0, startValue, editKind, interactionControl, thumb) {
		}
		/// <summary>
		/// The first preview is a zero-length task at the press position: a press at 25 gives start
		/// 25 and offset 0.
		/// </summary>
		protected override EditInfo CreateInitialEditInfo(double finishValue) {
			return new EditInfo(View, Node, finishValue, 0, null);
		}
		protected override GanttNode GetNode(GanttRowData rowData) {
			return rowData.CreateNewTaskNode();
		}
		protected override void StartEdit(double actualValue) {
			NavigationController.BeforeNewTaskEditStart();
			base.StartEdit(actualValue);
		}
		/// <summary>
		/// The temporary node is cleared only after the base has run the commit or cancel against
		/// it.
		/// </summary>
		protected override void FinishEdit(System.Action editAction) {
			base.FinishEdit(editAction);
			RowData.ClearNewTaskNode();
		}
		protected override void CancelCore() {
			NavigationController.CancelNewTaskEdit();
			base.CancelCore();
		}
		/// <summary>
		/// A failed commit is reported to the navigation controller as a cancelled new-task edit.
		/// </summary>
		protected override bool EditValue(double value) {
			var result = base.EditValue(value);
			if (result)
				InteractionControl.ProvideRowHandleForChild();
			else
				NavigationController.CancelNewTaskEdit();
			return result;
		}
	}
}
