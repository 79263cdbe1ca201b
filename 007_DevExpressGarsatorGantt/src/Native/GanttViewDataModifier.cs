/*
 * Wraps remove, insert and move of Gantt rows so the affected tasks are rescheduled after the data
 * update, and the edit is rolled back when scheduling fails. Each method captures what it needs,
 * then passes ScheduleOnEndDataUpdate a scheduling callback together with the base operation,
 * which receives a shared GanttDataModifierActions. The callback records the outcome in
 * EndDataUpdateResult and either rolls back or finishes the edit. Insert and move also remove
 * links that cross out of the edited set when the view or a QueryKeepTasksLinked handler refuses
 * them, and restore those links on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core.DragDrop.Native;

namespace DevExpress.Garsator.Gantt.Native {
    static class GanttViewDataModifier {
        public static void Remove(GanttView view, RowPointer[] rowPointers, Action<RowPointer[], GanttDataModifierActions> baseRemove) {
            HashSet<GanttNode> nodes = new HashSet<GanttNode>(rowPointers.Select(x => (GanttNode)view.GetNodeByRowHandle(x.Handle)));
            Action cleanupConnectors;
            // Dependants are kept as keys with a flag; inside the callback each key is looked up
            // again through NodeByKey, and a true flag expands to the node's leaves.
            List<Stated<bool, object>> dependants = GanttViewEditingActions.PrepareToRemove(view, nodes, out cleanupConnectors).Select(x => x.Value.Key.WithState(x.State)).ToList();
            GanttDataModifierActions actions = new GanttDataModifierActions();
            view.ScheduleOnEndDataUpdate(() => {
                // result is true only when scheduling is allowed and Schedule returns false.
                // Example: AllowSchedulingOnEditing true and Schedule returning true gives result
                // false, EndDataUpdateResult true, and the connectors are cleaned up; with
                // scheduling disallowed the removal always stands.
                bool result = view.AllowSchedulingOnEditing && !GanttViewEditingActions.Schedule(view, dependants.SelectMany(x => {
                    GanttNode node = view.NodeByKey[x.Value];
                    return x.State ? node.GetLeafs() : node.Yield();
                }));
                actions.EndDataUpdateResult = !result;
                if (result) {
                    actions.Rollback();
                } else {
                    cleanupConnectors();
                }
            }, () => baseRemove(rowPointers, actions));
        }

        static HashSet<GanttNode> PrepareToInsert(this GanttView view, IEnumerable<object> objects, out Action rollbackConnectorsSanitizing) {
            HashSet<GanttNode> nodes = new HashSet<GanttNode>(objects.Select(x => (GanttNode)view.GetNodeByContent(x)));

            DataSourceHandler<GanttConnectorData> controllerLinksHandler = view.PredecessorLinksProcessor.UseSource ? view.PredecessorLinksProcessor.SourceHandler : null;
            // Only links with one end in the set and the other end a node outside it are checked;
            // a link whose far end is not a node is never treated as crossing.
            HashSet<GanttConnectorData> deniedConnectors =
                new HashSet<GanttConnectorData>(
                    nodes
                    .SelectMany(node => 
                        node.IncomingConnectors.Where(connector => connector.BeginNode.Match(_ => false, x => !nodes.Contains(x)))
                        .Concat(node.OutgoingConnectors.Where(connector => connector.EndNode.Match(_ => false, x => !nodes.Contains(x)))))
                    .Where(connector => {
                        GanttNode successor = connector.EndNode.ToRight();
                        GanttNode predecessor = connector.BeginNode.ToRight();

                        bool result = view.CanConnectNodesCore(predecessor, successor, successor);
                        // The event handler may overturn the view's answer through the ref
                        // argument; links left refused are removed.
                        view.RaiseQueryKeepTasksLinked(connector.Content, predecessor, successor, ref result);

                        return !result;
                    }));

            List<Tuple<DataSourceHandler<GanttConnectorData>, int, object>> deletedDeniedConnectors =
                deniedConnectors.Select(deniedConnector => {
                    // A view-level link source is used when present; otherwise the link is removed
                    // from its successor node's own source.
                    DataSourceHandler<GanttConnectorData> handler = controllerLinksHandler ?? deniedConnector.EndNode.ToRight().PredecessorLinksProcessor.SourceHandler;
                    int index = handler.Remove(deniedConnector);
                    return Tuple.Create(handler, index, deniedConnector.Content);
                }).ToList();
            rollbackConnectorsSanitizing = () => {
                // Links go back at their recorded indices in reverse order of removal, so each
                // index refers to the list as it was when that link was taken out.
                foreach (Tuple<DataSourceHandler<GanttConnectorData>, int, object> item in Enumerable.Reverse(deletedDeniedConnectors))
                    item.Item1.Add(item.Item2, item.Item3);
            };
            
            return nodes;
        } 

        public static void Insert(GanttView view, object[] objects, DropPointer pointer, Action<object[], DropPointer, GanttDataModifierActions> baseInsert) {
            GanttDataModifierActions actions = new GanttDataModifierActions();
            view.ScheduleOnEndDataUpdate(() => {
                Action rollbackConnectorsSanitizing;
                // Nodes for the inserted objects are looked up inside the callback, after the base
                // insert has run.
                HashSet<GanttNode> nodes = view.PrepareToInsert(objects, out rollbackConnectorsSanitizing);
                bool result = view.AllowSchedulingOnEditing && !GanttViewEditingActions.Schedule(view, nodes);
                actions.EndDataUpdateResult = !result;
                if (result) {
                    rollbackConnectorsSanitizing();
                    actions.Rollback();
                }
            }, () => baseInsert(objects, pointer, actions));
        }

        public static void Move(GanttView view, RowPointer[] rowPointers, DropPointer pointer, Action<RowPointer[], DropPointer, GanttDataModifierActions> baseMove) {
            HashSet<GanttNode> nodes = new HashSet<GanttNode>(rowPointers.Select(x => (GanttNode)view.GetNodeByRowHandle(x.Handle)));

            List<object> objects = nodes.Select(x => x.Content).ToList();

            // The moved nodes join their dependants with a false flag, so each is scheduled as
            // itself rather than through its leaves.
            List<Stated<bool, object>> dependants =
               GanttViewEditingActions.PrepareToMove(view, nodes)
               .Concat(nodes.Select(x => x.WithState(false)))
               .Select(x => x.Value.Key.WithState(x.State))
               .ToList();
            GanttDataModifierActions actions = new GanttDataModifierActions();
            view.ScheduleOnEndDataUpdate(() => {
                Action rollbackConnectorsSanitizing;
                // Links of the moved content are checked against their new neighbours after the
                // move.
                view.PrepareToInsert(objects, out rollbackConnectorsSanitizing);
                bool result = view.AllowSchedulingOnEditing && !GanttViewEditingActions.Schedule(view, dependants.SelectMany(x => {
                    GanttNode node = view.NodeByKey[x.Value];
                    return x.State ? node.GetLeafs() : node.Yield();
                }));
                actions.EndDataUpdateResult = !result;
                if (result) {
                    rollbackConnectorsSanitizing();
                    actions.Rollback();
                }
            }, () => baseMove(rowPointers, pointer, actions));
        }
    }
}
