/*
 * Sets which edit thumbs a Gantt row shows by mapping a TaskEditActions set onto the row's thumb
 * flags. GetEditActions builds that set from per-field edit permissions on the view and passes it
 * to the view's query event before it is applied. The row can also hold a placeholder node for
 * drawing a new task, created over the visible date span and later cleared. A node consistency
 * check and a selection-fade test complete the helpers.
 */
using System;
using System.Windows.Markup;
using System.Windows;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Localization;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm;
using DevExpress.Garsator.Gantt.Native;
using Node = DevExpress.Garsator.Grid.TreeListNode;
using NodeRow = DevExpress.Garsator.Grid.TreeListRowData;
using DataViewBase = DevExpress.Garsator.Grid.DataViewBase;
using DevExpress.Mvvm.UI.Native;
using System.Windows.Controls;
using DevExpress.Garsator.Grid.Native;
using System.Windows.Threading;

namespace DevExpress.Garsator.Gantt {
    static class GanttRowDataExtensions {
        /// <summary>
        /// The cast throws if the row's node is not a GanttNode.
        /// </summary>
        public static GanttNode Node(this GanttRowData rowData) {
            return (GanttNode)rowData.Node;
        }
        /// <summary>
        /// Clears every thumb flag and also resets the active connector thumb to null.
        /// </summary>
        public static void HideAllThumbs(this GanttRowData rowData) {
            rowData.UpdateThumbs(TaskEditActions.None(), null);
        }
        public static void ShowOutputConnectorThumbOnly(
                this GanttRowData rowData, ConnectorPointType thumbKind, ConnectorThumbKind allowSuccessors) {
            // Allows only successor connections and marks thumbKind as the active connector thumb.
            rowData.UpdateThumbs(TaskEditActions.SuccessorsOnly(allowSuccessors), thumbKind);
        }
        static TaskEditActions GetEditActions(GanttView view, GanttNode node) {
            // A row without a node can only offer creation of a new task, and only when the view
            // allows NewTask.
            if(node == null) {
                return TaskEditKind.NewTask.CanEditValue(view, node) ?
                    TaskEditActions.NewTaskOnly() :
                    TaskEditActions.None();
            }
            // Start date, duration and progress are each checked against this node. Connector
            // editing depends only on the view's AllowEditConnectors setting.
            var allowedAction = TaskEditActions.Task(
                 TaskEditKind.StartDate.CanEditValue(view, node),
                 TaskEditKind.Duration.CanEditValue(view, node),
                 TaskEditKind.Progress.CanEditValue(view, node),
                 view.AllowEditAction(x => x.AllowEditConnectors));
            // The instance handed to the view's query event is the same one returned.
            view.RaiseQueryAllowedTaskEditAction(node, allowedAction);
            return allowedAction;
        }
        public static void ShowOutputThumbsOnly(this GanttRowData rowData, GanttView view) {
            // Passes null as the active thumb, which clears any connector thumb left active.
            rowData.Do(x => x.UpdateThumbs(GetEditActions(view, x.Node()), null));
        }
        /// <summary>
        /// Uses the overload without an active thumb, so ActiveConnectorThumb keeps its current
        /// value.
        /// </summary>
        public static void ShowTaskThumbOnly(this GanttRowData rowData, TaskEditActions action) {
            rowData.UpdateThumbs(action);
        }
        public static void ShowConnectorThumbsOnly(this GanttRowData rowData, ConnectorThumbKind allowPredecessors) {
            rowData.UpdateThumbs(TaskEditActions.PredecessorsOnly(allowPredecessors));
        }
        static void UpdateThumbs(this GanttRowData rowData, TaskEditActions taskEditActions) {
            // Predecessors drives the input connector, Links the output connector, Something the
            // interaction adorner, and NewConnection whether thumbs take hit tests.
            rowData.Do(x => x.ShowInputConnectorThumb = taskEditActions.Predecessors);
            rowData.Do(x => x.ShowOutputConnectorThumb = taskEditActions.Links);
            rowData.Do(x => x.ShowInteractionAdorner = taskEditActions.Something);
            rowData.Do(x => x.IsHitTestableThumbs = taskEditActions.NewConnection);
            rowData.Do(x => x.ShowStartDateThumb = taskEditActions.StartDate);
            rowData.Do(x => x.ShowDurationThumb = taskEditActions.Duration);
            rowData.Do(x => x.ShowProgressThumb = taskEditActions.Progress);
            rowData.Do(x => x.ShowNewTaskThumb = taskEditActions.NewTask);
        }
        static void UpdateThumbs(this GanttRowData rowData, TaskEditActions taskEditActions, ConnectorPointType? activeThumb) {
            rowData.UpdateThumbs(taskEditActions);
            rowData.Do(x => x.ActiveConnectorThumb = activeThumb);
        }
        /// <summary>
        /// Builds a placeholder node with no data item, spanning the view's first to last visible
        /// date. It is stored on the row so ClearNewTaskNode can drop it, and it is also returned.
        /// </summary>
        public static GanttNode CreateNewTaskNode(this GanttRowData rowData) {
            return rowData.With(x => {
                GanttView view = (GanttView)x.View;
                x.NewTaskNode = new GanttNode(Either.AsRight<object>(null)) {
                    StartDate = view.FirstVisibleDate,
                    FinishDate = view.LastVisibleDate()
                };
                return x.NewTaskNode;
            });
        }
        public static void ClearNewTaskNode(this GanttRowData rowData) {
            rowData.Do(x => x.NewTaskNode = null);
        }
        /// <summary>
        /// False for a null node or when either date is missing.
        /// </summary>
        public static bool IsConsistent(this GanttNode node) {
            return node != null && node.StartDate.HasValue && node.FinishDate.HasValue;
        }
        public static bool FadeSelection(this RowData rowData) {
            DataViewBase view = rowData.View.RootView;
            // Uses the root view's fade setting and keyboard focus. Only rows with a nonzero
            // selection state fade.
            return FadeSelectionHelper.IsFadeNeeded(view.ActualFadeSelectionOnLostFocus, view.DataControl.IsKeyboardFocusWithin) && rowData.SelectionState != 0;
        }
    }
}
