/*
 * Holds what a task drag or resize needs (the start value, edit kind, node, row data, thumb and
 * interaction control) for the task-editing states derived from it. While one of these states is
 * active, navigation is off. Hovering a row shows only its output thumbs, and leaving the row
 * hides them. Cancelling or finishing returns the view to NoEditState.
 */
using System.Windows;

namespace DevExpress.Garsator.Gantt.Native {
    internal abstract class BaseTaskEditState : GanttViewEditState {
        protected double StartValue { get; private set; }
        protected TaskEditKind EditKind { get; private set; }
        protected GanttNode Node { get; private set; }
        protected GanttRowData RowData { get; private set; }
        protected GanttTaskDragThumb Thumb { get; private set; }
        protected GanttTaskInteractionControl InteractionControl { get; private set; }
        internal override bool AllowNavigation {
            get { return false; }
        }
        protected BaseTaskEditState(GanttView view, GanttRowData rowData, double startValue, TaskEditKind editKind, GanttTaskInteractionControl interactionControl, GanttTaskDragThumb thumb)
            : base(view) {
            StartValue = startValue;
            EditKind = editKind;
            // GetNode is virtual and runs in the base constructor before RowData is assigned, so
            // an override must use its rowData argument, not the RowData property.
            Node = GetNode(rowData);
            RowData = rowData;
            Thumb = thumb;
            InteractionControl = interactionControl;
        }
        protected virtual GanttNode GetNode(GanttRowData rowData) {
            return rowData.Node();
        }
        internal override GanttViewEditState ProcessRowControlMouseEnter(GanttRowControl rowControl) {
            rowControl.GetRowData().ShowOutputThumbsOnly(View);
            return base.ProcessRowControlMouseEnter(rowControl);
        }
        internal override GanttViewEditState ProcessRowControlMouseLeave(GanttRowControl rowControl) {
            rowControl.GetRowData().HideAllThumbs();
            return base.ProcessRowControlMouseLeave(rowControl);
        }
        protected override GanttViewEditState Cancel() {
            return new NoEditState(View);
        }
        /// <summary>
        /// The value is ignored here; the derived states that override this do their own work first
        /// and then fall back to this return to idle.
        /// </summary>
        internal override GanttViewEditState ProcessTaskValueFinishEdit(double value) {
            return new NoEditState(View); 
        }
    }
}
