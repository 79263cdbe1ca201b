/*
 * Two Gantt-specific data modifiers built on the tree-list ones. The node-based modifier sends
 * Remove, Insert and Move through GanttViewDataModifier, passing the base implementation as the
 * operation to wrap, so every row change is rescheduled and can be rolled back; the self-reference
 * modifier only passes the view to its base.
 */
using DevExpress.Garsator.Core.DragDrop.Native;


namespace DevExpress.Garsator.Gantt.Native {
    sealed class GanttViewSelfReferenceDataModifier : TreeListViewSelfReferenceDataModifier {
        public GanttViewSelfReferenceDataModifier(GanttView view)
            : base(view) {
        }
    }

    sealed class GanttViewNodeDataModifier : TreeListViewNodeDataModifier {
        public GanttViewNodeDataModifier(GanttView view, INodeSourceAdapter nodeAdapter)
            : base(view, nodeAdapter) {
        }

        public override void Remove(RowPointer[] rowPointers) {
            GanttViewDataModifier.Remove((GanttView)View, rowPointers, base.Remove);
        }

        public override void Insert(object[] objects, DropPointer pointer) {
            GanttViewDataModifier.Insert((GanttView) View, objects, pointer, base.Insert);
        }

        public override void Move(RowPointer[] rowPointers, DropPointer pointer) {
            GanttViewDataModifier.Move((GanttView)View, rowPointers, pointer, base.Move);
        }
    }
}
