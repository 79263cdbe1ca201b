/*
 * Exposes the tree-list node of the row that serves as the control's DataContext, as a read-only
 * Node property for templates. The value is refreshed on every DataContext change by asking the
 * view for that row's node. It becomes null when no view is found or the new DataContext is null.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Mvvm.Native;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Garsator.Grid;
    using DevExpress.Garsator.Gantt.Native;

    public class GanttDragDropHintDetail : Control {
        public static readonly DependencyProperty NodeProperty;

        /// <summary>
        /// Only this class can set Node, through the key; outsiders see just the public property.
        /// </summary>
        static readonly DependencyPropertyKey NodePropertyKey;

        static GanttDragDropHintDetail() {
            DependencyPropertyRegistrator<GanttDragDropHintDetail>.New()
                .RegisterReadOnly(x => x.Node, out NodePropertyKey, out NodeProperty, (TreeListNode)null)
                .OverrideDefaultStyleKey();
        }
        public GanttDragDropHintDetail() {
            DataContextChanged += OnDataContextChanged;
        }
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // With returns null on a null source, so a missing view or a null row leaves Node
            // null.
            Node = this.View().With(view => e.NewValue.With(row => view.GetNodeByContent(row)));
        }
        public TreeListNode Node {
            get { return (TreeListNode)GetValue(NodeProperty); }
            private set { SetValue(NodePropertyKey, value); }
        }
    }
}
