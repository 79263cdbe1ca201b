/*
 * Adjusts the tree-list data helpers for a Gantt view. In the hierarchical helpers, a change to a
 * node's task key triggers a full refresh of the view instead of the usual per-node update. The
 * self-reference helper adds a pseudo field that resolves to the item itself. It also treats a key
 * mismatch as a parent change, so the tree is rebuilt.
 */
using DevExpress.Data;
using DevExpress.Data.TreeList;
using DevExpress.Data.TreeList.DataHelpers;

namespace DevExpress.Garsator.Gantt.Native;

static class GanttHierarchicalDataHelperCore {
    /// <summary>
    /// Returns false when it has refreshed the view, so callers skip their normal node handling.
    /// Otherwise it returns true.
    /// </summary>
    public static bool CheckKeyFieldNameOnNodeContentChanged(GanttView view, TreeListNodeBase nodeBase, string changedPropertyName) {
        var node = (GanttNode)nodeBase;
        // A named change needs a refresh only when it is the key field itself.
        if(!string.IsNullOrEmpty(changedPropertyName)) {
            if(changedPropertyName == view.ActualTaskKeyFieldName()) {
                view.DoRefresh(false);
                return false;
            }
        } else if(!string.IsNullOrEmpty(view.ActualTaskKeyFieldName())) {
            var value = view.DataProvider.GetNodeValue(node, view.ActualTaskKeyFieldName());
            if(!object.Equals(value, node.Key)) {
                view.DoRefresh(false);
                return false;
            }
        }
        return true;
    }
}
sealed class GanttHierarchicalDataHelper : TreeListHierarchicalDataHelper {
    public GanttHierarchicalDataHelper(GanttDataController controller, object dataSource) : base(controller, dataSource) { }
    GanttView View { get { return (GanttView)base.View; } }
    internal override bool OnNodeContentChanged(TreeListNodeBase nodeBase, string changedPropertyName) {
        // The && skips the base handling when the key check has already refreshed the view.
        return GanttHierarchicalDataHelperCore.CheckKeyFieldNameOnNodeContentChanged(View, nodeBase, changedPropertyName) && base.OnNodeContentChanged(nodeBase, changedPropertyName);
    }
}
sealed class GanttHierarchicalDataTemplateHelper : TreeListHierarchicalDataTemplateHelper {
    public GanttHierarchicalDataTemplateHelper(GanttDataController controller, object dataSource) : base(controller, dataSource) { }
    GanttView View { get { return (GanttView)base.View; } }
    internal override bool OnNodeContentChanged(TreeListNodeBase nodeBase, string changedPropertyName) {
        return GanttHierarchicalDataHelperCore.CheckKeyFieldNameOnNodeContentChanged(View, nodeBase, changedPropertyName) && base.OnNodeContentChanged(nodeBase, changedPropertyName);
    }
}
sealed class GanttSelfReferenceDataHelper : TreeListSelfReferenceDataHelper {
    /// <summary>
    /// This name is not a real column. It is accepted as valid and reads back the item or the
    /// node's content.
    /// </summary>
    const string SelfColumnFieldName = GanttView.SelfKeyFieldName;
    public GanttSelfReferenceDataHelper(GanttDataController controller, object dataSource) : base(controller, dataSource) { }
    protected override bool IsValidColumnName(string fieldName) {
        return fieldName == SelfColumnFieldName || Columns[fieldName] != null;
    }
    public override object GetValue(object item, string fieldName) {
        if(item == null) return null;
        if(fieldName == SelfColumnFieldName) return item;
        return base.GetValue(item, fieldName);
    }
    public override object GetValue(TreeListNodeBase node, string fieldName) {
        if(node == null) return null;
        if(fieldName == SelfColumnFieldName) return node.Content;
        return GetValue(node, Columns[fieldName]);
    }
    /// <summary>
    /// Returns true when the parent-child links may have changed.
    /// </summary>
    protected override bool CheckParentIDChanging(TreeListNodeBase nodeBase, string memberName) {
        GanttNode node = (GanttNode)nodeBase;
        // A named change counts only if it touches the key or parent field.
        if(!string.IsNullOrEmpty(memberName)) {
            return memberName == KeyFieldName || memberName == ParentFieldName;
        } else {
            // With no name given, a key column whose value no longer matches node.Key counts as a
            // parent change. Otherwise the base check decides.
            var col = Columns[KeyFieldName];
            if(col != null) {
                if(!object.Equals(node.Key, GetValue(node, col))) {
                    return true;
                }
            }
            return base.CheckParentIDChanging(node, memberName);
        }
    }
}
