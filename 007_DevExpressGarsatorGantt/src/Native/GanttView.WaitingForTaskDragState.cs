/*
 * Waits after a task thumb is pressed until the value moves farther than the edit kind's minimum
 * drag distance, and only then starts editing. Finishing or cancelling before that releases the
 * mouse captured in NoEditState.
 */
using System;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.Native;

namespace DevExpress.Garsator.Gantt.Native {
    internal class WaitingForTaskDragState : BaseTaskEditState {
        internal WaitingForTaskDragState(GanttView view, GanttRowData rowData, double startValue, TaskEditKind editKind, GanttTaskInteractionControl interactionControl, GanttTaskDragThumb thumb)
            : base(view, rowData, startValue, editKind, interactionControl, thumb) {
        }
        /// <summary>
        /// With a minimum distance of 3 and a start of 10, a value of 12 keeps waiting. A value of
        /// 14 moves 4, which starts editing with 10 as the start and 14 as the current value.
        /// </summary>
        internal override GanttViewEditState ProcessTaskValueChanging(double value) {
            return Math.Abs(value - StartValue) > EditKind.MinDragDistance ?
                TaskEditingState.Create(View, RowData, StartValue, value, EditKind, InteractionControl, Thumb) :
                this;
        }
        internal override GanttViewEditState ProcessTaskValueFinishEdit(double value) {
            MouseService.Release();
            return base.ProcessTaskValueFinishEdit(value);
        }
        protected override GanttViewEditState Cancel() {
            MouseService.Release();
            return base.Cancel();
        }
    }
}
