// Stand-in for DevExpress.Garsator.Grid (outside assembly, not served): the state the Gantt control reads from
// its tree-list base classes. Plain: the view's data controller builds one node per item of the items source,
// nested by key and parent; rows and columns hold values; nothing lays out, sorts or edits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Data.TreeList;
using DevExpress.Data.TreeList.DataHelpers;
using DevExpress.Garsator.Core;

namespace DevExpress.Data.TreeList {
    public partial class TreeListNodeBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        public object Content { get; set; }
        public bool IsExpanded { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public virtual bool HasChildren => NodesCore.Count > 0;
        internal List<TreeListNodeBase> NodesCore { get; } = new List<TreeListNodeBase>();
        public TreeListNodeBase ParentNodeCore { get; internal set; }
        public bool IsRootNode => ParentNodeCore == null;
        public int RowHandleCore { get; set; } = -1;
        public int VisibleIndexCore { get; set; } = -1;
        public int Level { get; internal set; }
    }
    public enum NodeChangeType { Add, Remove, Content, Expand, Collapse, Modified, IsVisible, Reset }
    public partial class TreeListDataControllerBase {
        int lockCount;
        public bool IsUpdateLocked => lockCount > 0;
        public void BeginUpdate() { lockCount++; }
        public void EndUpdate() { if(lockCount > 0 && --lockCount == 0) UpdateUnlocked(); }
        protected virtual void UpdateUnlocked() { }
        public virtual void DoUpdate(bool forceUpdate) { }
        public bool IsAddingNewNode { get; set; }
        public bool IsReady { get; set; } = true;
        public object DataSource { get; set; }
        public TreeListDataHelperBase DataHelper { get; set; }
        public int TotalNodesCount { get; set; }
    }
    public partial class TreeListDataController {
        public DevExpress.Garsator.Grid.TreeListDataProvider DataProvider { get; set; }
        public virtual void RePopulateColumns() { }
        public TreeListDataColumnInfoCollection Columns { get; } = new TreeListDataColumnInfoCollection();
        /// <summary>
        /// Binds the data source and builds the nodes again: the former nodes are removed, then one
        /// node per item, made by the view, goes under the node whose key is the item's parent key,
        /// else under the root. Row handles follow the list, visible indexes the tree.
        /// </summary>
        public void SetDataSource(object dataSource) {
            var view = DataProvider.View;
            var root = DataProvider.RootNode;
            BeginUpdate();
            try {
                foreach(var node in root.Nodes.ToList()) {
                    OnNodeCollectionChanging(node, NodeChangeType.Remove);
                    root.Nodes.Remove(node);
                    OnNodeAddedRemoved(node, NodeChangeType.Remove);
                    foreach(var removed in node.SelfAndDescendants()) removed.Controller = null;
                }
                DataSource = dataSource;
                DataHelper = CreateDataHelper();
                DataHelper.View = view;
                var items = System.Windows.Forms.ListBindingHelper.GetList(dataSource) as IEnumerable;
                var nodes = (items?.Cast<object>() ?? Enumerable.Empty<object>()).Select(view.CreateNode).ToList();
                var nodeByKey = new Dictionary<object, Garsator.Grid.TreeListNode>();
                foreach(var node in nodes) {
                    // Nodes are always nested by the key and parent fields in this stub, whatever
                    // TreeDerivationMode or ChildNodesPath say; the public controller can also
                    // build the tree from child collections. A duplicate key leaves the last node
                    // with that key as the parent, and an unmatched parent key puts the item under
                    // the root.
                    var key = DataHelper.GetValue(node.Content, view.ActualKeyFieldName());
                    if(key != null) nodeByKey[key] = node;
                }
                for(int i = 0; i < nodes.Count; i++) {
                    var parentKey = DataHelper.GetValue(nodes[i].Content, view.ActualParentFieldName());
                    (parentKey != null && nodeByKey.TryGetValue(parentKey, out var parent) ? parent : root).Nodes.Add(nodes[i]);
                    nodes[i].RowHandleCore = i;
                }
                var visibleIndex = 0;
                // Every node gets a visible index here, depth first, even under a collapsed
                // parent. The public view numbers only the nodes it shows.
                foreach(var node in root.Descendants()) {
                    node.VisibleIndexCore = visibleIndex++;
                    node.Controller = this;
                }
                TotalNodesCount = nodes.Count;
                foreach(var node in root.Nodes) OnNodeAddedRemoved(node, NodeChangeType.Add);
            } finally {
                EndUpdate();
            }
        }
    }
    /// <summary>
    /// A bound column of the data controller, found by field name.
    /// </summary>
    public class TreeListDataColumnInfo {
        public TreeListDataColumnInfo(PropertyDescriptor propertyDescriptor) { PropertyDescriptor = propertyDescriptor; }
        public PropertyDescriptor PropertyDescriptor { get; }
    }
    public class TreeListDataColumnInfoCollection : Collection<TreeListDataColumnInfo> {
        public TreeListDataColumnInfo this[string name] => this.FirstOrDefault(x => x.PropertyDescriptor.Name == name);
    }
    public partial class TreeListSummaryItem {
        public string FieldName { get; set; }
    }
}
namespace DevExpress.Data.TreeList.DataHelpers {
    public partial class TreeListDataHelperBase {
        public virtual object GetValue(object item, string fieldName) => item == null || string.IsNullOrEmpty(fieldName) ? null : TypeDescriptor.GetProperties(item)[fieldName]?.GetValue(item);
        public virtual object GetValue(TreeListNodeBase node, string fieldName) => GetValue(node?.Content, fieldName);
        public object GetValue(TreeListNodeBase node, PropertyDescriptor column) => node?.Content == null || column == null ? null : column.GetValue(node.Content);
        public virtual void SetValue(object item, string fieldName, object value) => TypeDescriptor.GetProperties(item)[fieldName]?.SetValue(item, value);
        internal DevExpress.Garsator.Grid.TreeListView View { get; set; }
    }
    public partial class TreeListHierarchicalDataHelper {
        public new DevExpress.Garsator.Grid.TreeListView View => base.View;
    }
    public partial class TreeListUnboundDataHelper : TreeListDataHelperBase { }
}
namespace DevExpress.Garsator.Grid {
    /// <summary>
    /// A node's children; adding a node makes this node its parent.
    /// </summary>
    public class TreeListNodeCollection : Collection<TreeListNode> {
        readonly TreeListNode owner;
        public TreeListNodeCollection(TreeListNode owner) { this.owner = owner; }
        protected override void InsertItem(int index, TreeListNode item) {
            base.InsertItem(index, item);
            owner.NodesCore.Insert(index, item);
            item.ParentNodeCore = owner;
            item.Level = owner.Level + 1;
        }
        protected override void RemoveItem(int index) {
            this[index].ParentNodeCore = null;
            owner.NodesCore.RemoveAt(index);
            base.RemoveItem(index);
        }
        protected override void SetItem(int index, TreeListNode item) {
            RemoveItem(index);
            InsertItem(index, item);
        }
        protected override void ClearItems() {
            foreach(var item in this) item.ParentNodeCore = null;
            owner.NodesCore.Clear();
            base.ClearItems();
        }
    }
    public struct RowHandle {
        public RowHandle(int value) { Value = value; }
        public int Value { get; }
    }
    public partial class TreeListNode {
        TreeListDataControllerBase controller;
        /// <summary>
        /// A node leaves its former controller and is initialized in the new one.
        /// </summary>
        public TreeListDataControllerBase Controller {
            get { return controller; }
            protected internal set {
                var oldController = controller;
                if(oldController == value) return;
                controller = value;
                if(oldController != null) UninitializeController(oldController);
                if(value != null) InitializeController();
            }
        }
        /// <summary>
        /// Every node under this one, depth first.
        /// </summary>
        internal IEnumerable<TreeListNode> Descendants() {
            var stack = new Stack<TreeListNode>(Nodes.Reverse());
            while(stack.Count > 0) {
                var node = stack.Pop();
                yield return node;
                foreach(var child in node.Nodes.Reverse()) stack.Push(child);
            }
        }
        internal IEnumerable<TreeListNode> SelfAndDescendants() => new[] { this }.Concat(Descendants());
        TreeListNodeCollection nodes;
        public TreeListNodeCollection Nodes => nodes ?? (nodes = new TreeListNodeCollection(this));
        public TreeListNode ParentNode => ParentNodeCore as TreeListNode;
        public int RowHandle => RowHandleCore;
        public int VisibleIndex => VisibleIndexCore;
        public object Key { get; set; }
    }
    public partial class DataControlBase {
        public static readonly DependencyProperty ActiveViewProperty = DependencyProperty.RegisterAttached("ActiveView", typeof(DataViewBase), typeof(DataControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty DetectNestedPropertyChangesProperty = DependencyProperty.Register("DetectNestedPropertyChanges", typeof(bool), typeof(DataControlBase), new PropertyMetadata(false));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnItemsSourceChanged(e.OldValue, e.NewValue)));
        public static DataViewBase GetActiveView(DependencyObject element) => (DataViewBase)element.GetValue(ActiveViewProperty);
        public static void SetActiveView(DependencyObject element, DataViewBase value) => element.SetValue(ActiveViewProperty, value);
        public static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((DataControlBase)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue);
        public static DataViewBase OnCoerceView(DependencyObject d, object view) => view as DataViewBase;
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        protected virtual void OnItemsSourceChanged(object oldValue, object newValue) => BindView();
        protected internal virtual void OnViewChanged(DataViewBase oldValue, DataViewBase newValue) {
            if(oldValue != null) oldValue.DataControl = null;
            viewCore = newValue;
            if(newValue != null) newValue.DataControl = this;
            BindView();
        }
        /// <summary>
        /// The view's data controller takes the items source.
        /// </summary>
        void BindView() => (viewCore as TreeListView)?.DataProviderBase.Controller.SetDataSource(ItemsSource);
        internal DataViewBase viewCore;
        public IColumnCollection ColumnsCore { get; protected set; }
        public IBandsCollection BandsCore { get; protected set; }
        public DataProviderBase DataProviderBase { get; set; }
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
    }
    public partial class DataProviderBase {
        /// <summary>
        /// Always null in this stub; the public provider reads the value of the row at that list
        /// index.
        /// </summary>
        public virtual object GetCellValueByListIndex(int listIndex, string fieldName) => null;
    }
    public partial class DataViewBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        public static readonly DependencyPropertyKey IsAdditionalElementScrollBarVisiblePropertyKey = DependencyProperty.RegisterReadOnly("IsAdditionalElementScrollBarVisible", typeof(bool), typeof(DataViewBase), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty RowHandleProperty = DependencyProperty.RegisterAttached("RowHandle", typeof(RowHandle), typeof(DataViewBase), new FrameworkPropertyMetadata(new RowHandle(int.MinValue), FrameworkPropertyMetadataOptions.Inherits));
        public static RowHandle GetRowHandle(DependencyObject element) => (RowHandle)element.GetValue(RowHandleProperty);
        public static void SetRowHandle(DependencyObject element, RowHandle value) => element.SetValue(RowHandleProperty, value);
        public static FrameworkElement FindParentRow(DependencyObject element) {
            for(var current = element; current != null; current = System.Windows.Media.VisualTreeHelper.GetParent(current))
                if(current is FrameworkElement fe && fe.ReadLocalValue(RowHandleProperty) != DependencyProperty.UnsetValue) return fe;
            return null;
        }
        public static DependencyObject GetStartHitTestObject(DependencyObject d, DataViewBase view) => d;
        public DataControlBase DataControl { get; internal set; }
        public bool ActualFadeSelectionOnLostFocus { get; set; }
        public DataTreeBuilder VisualDataTreeBuilder { get; set; }
        public void AddChild(object child) => AddLogicalChild(child);
        public void RemoveChild(object child) => RemoveLogicalChild(child);
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
    }
    public partial interface ITableView {
        DataViewBase ViewBase { get; }
    }
    public partial interface IChildNodesSelector {
        IEnumerable SelectChildren(object item);
    }
    public partial class ColumnBase {
        public string FieldName { get; set; }
        public System.Windows.Data.BindingBase Binding { get; set; }
        public DataViewBase View { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public string UnboundExpression { get; set; }
    }
    public partial class BandsLayoutBase {
        public IBandsCollection BandsCore { get; protected set; }
        public void UpdateFixedBands(object assigner) { }
        public void UpdateBandsPositions(object assigner) { }
    }
    public partial class RowDataBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        public FrameworkElement AdditionalElement { get; set; }
        public DataViewBase View { get; set; }
    }
    public partial class RowData {
        public int SelectionState { get; set; }
        public RowHandle RowHandle { get; set; }
        public int ControllerVisibleIndex { get; set; }
        public bool UpdateOnlyData { get; set; }
        public bool UseInUpdateQueue { get; set; } = true;
        /// <summary>
        /// Always null here, whereas the public row data gives the cell data of the column.
        /// </summary>
        public object GetCellDataByColumn(ColumnBase column) => null;
    }
    public partial class TreeListRowData {
        public TreeListNode Node { get; protected set; }
        protected void SetNode(TreeListNode node) { Node = node; }
    }
    public partial class ServiceSummaryItem {
        public string FieldName { get; set; }
        public DevExpress.Data.SummaryItemType SummaryType { get; set; }
        public CustomServiceSummaryItemType CustomServiceSummaryItemType { get; set; }
        /// <summary>
        /// Always the type's default here, as no summary is computed. The public item returns the
        /// computed total.
        /// </summary>
        public T GetTotalSummaryValue<T>(DataControlBase dataControl) => default(T);
    }
    public enum CustomServiceSummaryItemType { None, DateRange }
    public enum GridViewNavigationStyle { None, Row, Cell }
    public enum EditFormShowMode { None, Inline, Inplace, Dialog }
    public partial class TreeListViewBehavior {
        public double LeftIndent { get; set; }
        public double RightIndent { get; set; }
        public double HorizontalExtent { get; set; }
        public Point LastMousePosition { get; set; }
    }
    public partial class TreeListDataProvider {
        public TreeListView View { get; set; }
        public TreeListDataController Controller { get; set; }
        public TreeListNode RootNode { get; set; }
        public TreeListDataHelperBase DataHelper => Controller?.DataHelper;
        TreeListNodeBase IDataProvider.CreateRootNode(TreeListDataControllerBase controller) => new TreeListNode(true) { Controller = controller };
        public bool IsCurrentRowEditing { get; set; }
        public object GetNodeValue(TreeListNode node, string fieldName) => DataHelper?.GetValue(node?.Content, fieldName);
        /// <summary>
        /// Always false in this stub, whatever the field. The public provider reports read-only
        /// columns.
        /// </summary>
        public bool IsColumnReadonly(string fieldName, bool checkEditable) => false;
    }
    public partial class TreeListPrintRowInfo {
        public bool IsPrintColumnHeadersVisible { get; set; }
        public bool IsPrintBandHeadersVisible { get; set; }
        public bool ShowIndentTopBorder { get; set; }
        public bool ShowGridElement { get; set; }
        public bool ShowAdditionalElement { get; set; }
        public RowPosition RowPosition { get; set; }
    }
    public enum RowPosition { FirstOnPage, SecondHeader, LastOnPage, Siblings, Middle }
    public partial class TreeListPrintingDataTreeBuilder {
        public TreeListView View { get; set; }
        public DataTemplate PrintRowTemplate { get; set; }
        public DetailNodeContainer RootNodeContainer { get; set; }
        public void OnRootNodeDispose() { }
        public IList<ColumnBase> VisibleColumns { get; } = new List<ColumnBase>();
    }
    public partial class NodeContainer {
        public int StartScrollIndex { get; set; }
    }
    public partial class DetailNodeContainer {
        public List<int> SelectedRows { get; } = new List<int>();
    }
    public partial class GridViewHitInfoBase {
        public static readonly DependencyProperty HitTestAcceptorProperty = DependencyProperty.RegisterAttached("HitTestAcceptor", typeof(GridViewHitTestAcceptorBase), typeof(GridViewHitInfoBase), new PropertyMetadata(null));
        public static void SetHitTestAcceptor(DependencyObject element, GridViewHitTestAcceptorBase value) => element.SetValue(HitTestAcceptorProperty, value);
        public static GridViewHitTestAcceptorBase GetHitTestAcceptor(DependencyObject element) => (GridViewHitTestAcceptorBase)element.GetValue(HitTestAcceptorProperty);
        /// <summary>
        /// Always None here. The public method maps a table hit area to the matching tree-list one.
        /// </summary>
        public static TreeListViewHitTest ConvertToTreeListViewHitTest(TableViewHitTest hitTest) => TreeListViewHitTest.None;
        protected static GridViewHitTestAcceptorBase GetAcceptor(DependencyObject element) => GetHitTestAcceptor(element);
    }
    public enum TableViewHitTest { None, Row, Cell }
    public enum TreeListViewHitTest { None, Row, Cell }
    public partial class GridViewHitTestVisitorBase {
        protected object hitInfo;
        protected void StopHitTesting() { }
    }
}
namespace DevExpress.Garsator.Grid.Native {
    public partial class VirtualItemsEnumerator : IEnumerator {
        readonly IEnumerator source;
        /// <summary>
        /// The container is ignored and nothing is enumerated in this stub. The public enumerator
        /// walks the container's items.
        /// </summary>
        public VirtualItemsEnumerator(NodeContainer container) { source = new object[0].GetEnumerator(); }
        public object Current => source.Current;
        public bool MoveNext() => source.MoveNext();
        public void Reset() => source.Reset();
    }
}
namespace DevExpress.Garsator.Core.DragDrop.Native {
    public partial class RowPointer {
        public int Handle { get; set; }
    }
}
namespace DevExpress.Garsator.Grid {
    public partial class TreeListView {
        public DataViewBase ViewBase => this;
        public TreeDerivationMode TreeDerivationMode { get; set; }
        public TreeListDataProvider TreeListDataProvider => DataProviderBase;
        public TreeListDataProvider DataProviderBase { get; set; }
        public TreeListViewBehavior ViewBehavior { get; set; }
        public IList<ColumnBase> VisibleColumnsCore { get; } = new List<ColumnBase>();
        public IList<ColumnBase> VisibleColumns => VisibleColumnsCore;
        public IList<ColumnBase> ColumnsCore { get; } = new List<ColumnBase>();
        public DetailNodeContainer RootNodeContainer { get; set; } = new DetailNodeContainer();
        public ScrollContentPresenter ScrollContentPresenter { get; set; }
        public GridViewNavigationStyle NavigationStyle { get; set; } = GridViewNavigationStyle.Row;
        public EditFormShowMode EditFormShowMode { get; set; }
        public bool HasCellEditorError { get; set; }
        public bool ActualShowIndicator { get; set; }
        public double IndicatorWidth { get; set; }
        public bool ActualPrintColumnHeaders { get; set; } = true;
        public bool PrintSelectedRowsOnly { get; set; }
        public bool PrintAllNodes { get; set; } = true;
        public bool ShowNodeFooters { get; set; }
        public string TreeColumnFieldName { get; set; }
        string keyFieldName, parentFieldName;
        public string KeyFieldName { get { return keyFieldName; } set { keyFieldName = value; OnKeyFieldNameChanged(value); } }
        public string ParentFieldName { get { return parentFieldName; } set { parentFieldName = value; OnParentFieldNameChanged(value); } }
        public string ChildNodesPath { get; set; }
        public IChildNodesSelector ChildNodesSelector { get; set; }
        public TreeListView() { DataProviderBase = CreateDataProvider(); }
        public int FocusedRowHandle { get; set; }
        public TreeListNode FocusedNode { get; set; }
        public int TotalNodesCount => DataProviderBase?.Controller?.TotalNodesCount ?? 0;
        public object HeadersData { get; set; }
        public static readonly DependencyProperty PrintAutoWidthProperty = DependencyProperty.Register("PrintAutoWidth", typeof(bool), typeof(TreeListView), new PropertyMetadata(true));
        IEnumerable<TreeListNode> AllNodes() => DataProviderBase?.RootNode?.Descendants() ?? Enumerable.Empty<TreeListNode>();
        public TreeListNode GetNodeByRowHandle(int rowHandle) => AllNodes().FirstOrDefault(x => x.RowHandleCore == rowHandle);
        public TreeListNode GetNodeByVisibleIndex(int visibleIndex) => AllNodes().FirstOrDefault(x => x.VisibleIndexCore == visibleIndex);
        public TreeListNode GetNodeByContent(object content) => AllNodes().FirstOrDefault(x => Equals(x.Content, content));
        /// <summary>
        /// Both always give null here, because no rows are realized. The public view returns the
        /// data and element of a shown row.
        /// </summary>
        public RowData GetRowData(int rowHandle) => null;
        public FrameworkElement GetRowElementByRowHandle(int rowHandle) => null;
        public virtual bool CanDeleteFocusedRow() => FocusedNode != null;
        /// <summary>
        /// Adds nothing and gives null in this stub. The public view appends a new node.
        /// </summary>
        public TreeListNode AddNewNode() => null;
        public bool CommitEditing(bool forceCommit, bool cleanError) => CommitEditingImpl(forceCommit, cleanError);
        public virtual bool EndCurrentRowEdit() => true;
        /// <summary>
        /// Rebuilds every node from the current data source and ignores keepSelection, so any
        /// selection is not kept in this stub.
        /// </summary>
        public void DoRefresh(bool keepSelection) => DataProviderBase.Controller.SetDataSource(DataProviderBase.Controller.DataSource);
        public void UpdateColumnsPositions() { }
        public void UpdateRowData(Action<RowData> updateMethod) { }
        public void EnqueueImmediateAction(Action action) => action();
        public void ChangeVerticalScrollOffsetBy(double offset) { }
        public void OnServiceColumnFieldNameChanged(string fieldName) { }
        public void SetNodeValue(TreeListNode node, string fieldName, object value) => DataProviderBase?.DataHelper?.SetValue(node?.Content, fieldName, value);
        public void SetNodeValueCore(TreeListNode node, string fieldName, object value) => SetNodeValue(node, fieldName, value);
    }
}
namespace DevExpress.Garsator.Grid {
    public partial class ColumnCollectionBase<TColumn> {
        public ColumnCollectionBase(DataControlBase owner) { Owner = owner; }
        public DataControlBase Owner { get; }
    }
    public partial class TreeListControlBase {
        public TreeListControlBase(object dataControllerOwner) {
            ColumnsCore = CreateColumns();
            DataView = CreateDefaultView();
        }
    }
    public partial class DataControlBase {
        public bool IsLoading { get; set; }
        protected internal virtual void OnBandsLayoutChanged(BandsLayoutBase oldValue, BandsLayoutBase newValue) { }
        /// <summary>
        /// Always null here; the public control returns the computed total of the summary item.
        /// </summary>
        public object GetTotalSummaryValue(SummaryItemBase item) => null;
    }
    public partial class DataProviderBase {
        public virtual void SetCellValueByListIndex(int listIndex, string fieldName, object value) { }
    }
    public partial class DataViewBase {
        public DataViewBase RootView => this;
        public bool AllowEditing { get; set; } = true;
        /// <summary>
        /// Always null in this stub, as no row element is ever realized.
        /// </summary>
        public FrameworkElement GetRowElementByRowHandle(int rowHandle) => null;
    }
    public partial class TreeListView {
        public double VerticalScrollBarWidth { get; set; }
        public double RightDataAreaIndent { get; set; }
        public DataPresenterBase DataPresenter { get; set; }
        public void UpdateRowData(Action<RowData> updateMethod, bool updateInvisibleRows, bool updateFocusedRow) { }
    }
    public partial class TreeListLightweightBestFitControl {
        public TreeListLightweightBestFitControl(DataViewBase view, ColumnBase column) { View = view; Column = column; }
        public RowData RowData { get; set; }
        public GridColumnData CellData { get; set; }
        public TreeListView TreeListView => View as TreeListView;
        public DataViewBase View { get; }
        public ColumnBase Column { get; }
    }
    public partial class TreeListBestFitRowControl {
        public TreeListBestFitRowControl(RowData rowData, GridColumnData cellData, bool allowDefaultContent) { RowData = rowData; CellData = cellData; }
        public RowData RowData { get; }
        public GridColumnData CellData { get; }
    }
    public partial class RowData {
        public object Source { get; set; }
    }
    public partial class TreeListRowData {
        public TreeListRowData(DataTreeBuilder treeBuilder) { TreeBuilder = treeBuilder; }
        public DataTreeBuilder TreeBuilder { get; }
    }
    public partial class TreeListNode {
        public TreeListNode(bool isRoot) { }
    }
    public partial class GridViewHitInfoBase {
        protected GridViewHitInfoBase(DependencyObject d, Point? relativePoint, ITableView view) { VisualHit = d; View = view; }
        public DependencyObject VisualHit { get; }
        public ITableView View { get; }
        protected static bool HitInfoInArea<T>(T hitTest, params T[] areas) => areas.Contains(hitTest);
    }
    public partial class TreeListViewHitInfo {
        protected TreeListViewHitInfo(DependencyObject d, Point? relativePoint, ITableView view) : base(d, relativePoint, view) { }
    }
    public partial class GridViewHitTestVisitorBase {
        protected GridViewHitTestVisitorBase(GridViewHitInfoBase hitInfo) { this.hitInfo = hitInfo; }
    }
    public partial class TreeListViewHitTestVisitorBase {
        protected TreeListViewHitTestVisitorBase(GridViewHitInfoBase hitInfo) : base(hitInfo) { }
    }
    public partial class TreeListViewBehavior {
        public TreeListViewBehavior(TreeListView view) { View = view; }
        public TreeListView View { get; }
    }
    public partial class ServiceSummaryItem {
        public ServiceSummaryItem(bool isVisible) { }
    }
    public partial class ServiceSummaryItemKey {
        public ServiceSummaryItemKey(string fieldName, CustomServiceSummaryItemType customType, DevExpress.Data.SummaryItemType summaryType) {
            FieldName = fieldName;
            CustomType = customType;
            SummaryType = summaryType;
        }
        public string FieldName { get; }
        public CustomServiceSummaryItemType CustomType { get; }
        public DevExpress.Data.SummaryItemType SummaryType { get; }
        public override bool Equals(object obj) => obj is ServiceSummaryItemKey other && other.FieldName == FieldName && other.CustomType == CustomType && other.SummaryType == SummaryType;
        public override int GetHashCode() => (FieldName?.GetHashCode() ?? 0) ^ CustomType.GetHashCode() ^ SummaryType.GetHashCode();
    }
    public partial class TreeListDataProvider {
        public TreeListDataProvider(TreeListView view) {
            View = view;
            Controller = CreateDataController();
            RootNode = (TreeListNode)((IDataProvider)this).CreateRootNode(Controller);
        }
    }
    public partial class TreeListPrintingDataTreeBuilder {
        public TreeListPrintingDataTreeBuilder(TreeListView view, double totalHeaderWidth, BandsLayoutBase bandsLayout) { View = view; }
    }
}
namespace DevExpress.Data.TreeList {
    public partial class TreeListDataController {
        public TreeListDataController(DevExpress.Garsator.Grid.TreeListDataProvider dataProvider) { DataProvider = dataProvider; }
    }
}
namespace DevExpress.Data.TreeList.DataHelpers {
    public partial class TreeListDataHelperBase {
        protected TreeListDataHelperBase() { }
        protected TreeListDataHelperBase(TreeListDataControllerBase controller, object dataSource) { Controller = controller; DataSource = dataSource; }
        public TreeListDataControllerBase Controller { get; }
        public object DataSource { get; }
        public PropertyDescriptorCollection Columns => DataSource == null ? PropertyDescriptorCollection.Empty : ListBindingHelperProperties(DataSource);
        static PropertyDescriptorCollection ListBindingHelperProperties(object source) => System.Windows.Forms.ListBindingHelper.GetListItemProperties(source);
    }
    public partial class TreeListHierarchicalDataHelper {
        public TreeListHierarchicalDataHelper(TreeListDataControllerBase controller, object dataSource) : base(controller, dataSource) { }
    }
    public partial class TreeListHierarchicalDataTemplateHelper {
        public TreeListHierarchicalDataTemplateHelper(TreeListDataControllerBase controller, object dataSource) : base(controller, dataSource) { }
    }
    public partial class TreeListSelfReferenceDataHelper {
        public TreeListSelfReferenceDataHelper(TreeListDataControllerBase controller, object dataSource) : base(controller, dataSource) { }
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
    }
    public partial class TreeListUnboundDataHelper {
        public TreeListUnboundDataHelper(TreeListDataControllerBase controller) : base(controller, null) { }
    }
}
namespace DevExpress.Garsator.Core.DragDrop.Native {
    public partial class TreeListViewNodeDataModifier {
        public TreeListViewNodeDataModifier(DevExpress.Garsator.Grid.TreeListView view, INodeSourceAdapter nodeSourceAdapter) { View = view; }
        protected DevExpress.Garsator.Grid.TreeListView View { get; }
    }
    public partial class TreeListViewSelfReferenceDataModifier {
        public TreeListViewSelfReferenceDataModifier(DevExpress.Garsator.Grid.TreeListView view) { View = view; }
        protected DevExpress.Garsator.Grid.TreeListView View { get; }
    }
}
namespace DevExpress.Garsator.Grid {
    public partial class BandBase {
        public IBandsCollection BandsCore { get; protected set; }
        public IBandColumnsCollection ColumnsCore { get; protected set; }
    }
}
namespace DevExpress.Garsator.Core.DragDrop.Native {
    public partial class TreeListViewNodeDataModifier {
        /// <summary>
        /// These do nothing in this stub, so a drag and drop leaves the data unchanged. The public
        /// modifiers remove, insert and move the dragged rows in the source.
        /// </summary>
        public virtual void Remove(RowPointer[] rowPointers, DataModifierActions actions) { }
        public virtual void Insert(object[] objects, DropPointer pointer, DataModifierActions actions) { }
        public virtual void Move(RowPointer[] rowPointers, DropPointer pointer, DataModifierActions actions) { }
    }
    public partial class TreeListViewSelfReferenceDataModifier {
        /// <summary>
        /// Empty here as well, so no self-referencing data is changed by a drop.
        /// </summary>
        public virtual void Remove(RowPointer[] rowPointers, DataModifierActions actions) { }
        public virtual void Insert(object[] objects, DropPointer pointer, DataModifierActions actions) { }
        public virtual void Move(RowPointer[] rowPointers, DropPointer pointer, DataModifierActions actions) { }
    }
}
