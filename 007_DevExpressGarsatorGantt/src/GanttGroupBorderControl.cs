/*
 * A bindable item pairs a tree node with the group node it belongs to, raising PropertyChanged
 * when either changes. An empty control type sits beside it.
 */
using DevExpress.Garsator.Grid;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Mvvm;



namespace DevExpress.Garsator.Gantt {
    class GanttGroupBorderItem : BindableBase {
        TreeListNode groupNode;
        TreeListNode node;
        public TreeListNode GroupNode {
            get { return groupNode; }
            private set {
                if(groupNode != value) {
                    groupNode = value;
                    RaisePropertyChanged("GroupNode");
                }
            }
        }
        public TreeListNode Node {
            get { return node; }
            private set {
                if(node != value) {
                    node = value;
                    RaisePropertyChanged("Node");
                }
            }
        }
        /// <summary>
        /// True when the item's node and its group node are the same.
        /// </summary>
        internal bool IsGroupHeader { get { return node == groupNode; } }
        /// <summary>
        /// Sets the fields directly, so no change notification is raised during construction.
        /// </summary>
        internal GanttGroupBorderItem(GanttNode node, GanttNode groupNode) {
            this.node = node;
            this.groupNode = groupNode;
        }
        /// <summary>
        /// Copies another item's pair through the setters, so PropertyChanged fires only for a
        /// value that actually differs.
        /// </summary>
        internal void Assign(GanttGroupBorderItem item) {
            Node = item.node;
            GroupNode = item.groupNode;
        }
    }
    public class GanttGroupBorderControl : Control<GanttGroupBorderControl> {
        public GanttGroupBorderControl() {
        }
    }
}
