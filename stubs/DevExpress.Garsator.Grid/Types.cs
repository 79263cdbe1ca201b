// Stand-in for DevExpress.Garsator.Grid (outside assembly, not served): the types the Gantt control (part 007) derives from or names;
// their members, in the partial halves beside this file, are plain: they keep state and do no grid work.
using System;
using System.Collections.Generic;

namespace DevExpress.Data.TreeList {
    public partial class TreeListNodeBase { }
    public partial class TreeListDataControllerBase { }
    public partial class TreeListDataController : TreeListDataControllerBase { }
    public partial class TreeListSummaryItem { }
    public partial interface IDataProvider { DevExpress.Data.TreeList.TreeListNodeBase CreateRootNode(TreeListDataControllerBase controller); }
}
namespace DevExpress.Data.TreeList.DataHelpers {
    public partial class TreeListDataHelperBase { }
    public partial class TreeListHierarchicalDataHelper : TreeListDataHelperBase { }
    public partial class TreeListSelfReferenceDataHelper : TreeListDataHelperBase { }
    public partial class TreeListHierarchicalDataTemplateHelper : TreeListHierarchicalDataHelper { }
}
namespace DevExpress.Garsator.Grid {
    public partial class DataControlBase : System.Windows.Controls.Control { }
    public partial class TreeListControlBase : DataControlBase { }
    public partial class DataViewBase : System.Windows.Controls.Control { }
    public partial class TreeListView : DataViewBase, ITableView { }
    public partial interface ITableView { }
    public partial class TreeListNode : DevExpress.Data.TreeList.TreeListNodeBase { }
    public partial class RowData : RowDataBase { }
    public partial class TreeListRowData : RowData { }
    public partial class BaseColumn : System.Windows.DependencyObject { }
    public partial class ColumnBase : BaseColumn { }
    public partial class TreeListColumn : ColumnBase { }
    public partial class BandBase : BaseColumn { }
    public partial class BandsLayoutBase : System.Windows.DependencyObject { }
    public partial interface IBandsCollection { }
    public partial interface IColumnCollection { }
    public partial interface IBandColumnsCollection { }
    public partial class ColumnCollectionBase<TColumn> : DevExpress.Garsator.Core.ObservableCollectionCore<TColumn>, IColumnCollection where TColumn : ColumnBase { }
    public partial interface IChildNodesSelector { }
    public partial class TreeListDataProvider : DevExpress.Data.TreeList.IDataProvider { }
    public partial class NodeContainer { }
    public partial class DetailNodeContainer : NodeContainer { }
    public partial class RowNode { }
    public partial class ServiceSummaryItem { }
    public partial class ServiceSummaryItemKey { }
    public partial class SummaryItemBase : System.Windows.DependencyObject { }
    public partial class DataViewBehavior { }
    public partial class TreeListViewBehavior : DataViewBehavior { }
    public partial interface IDataViewHitInfo { }
    public partial interface ITableViewHitInfo : IDataViewHitInfo { }
    public partial class GridViewHitInfoBase : IDataViewHitInfo { }
    public partial class TreeListViewHitInfo : GridViewHitInfoBase, ITableViewHitInfo { }
    public partial class GridViewHitTestVisitorBase { }
    public partial class TreeListViewHitTestVisitorBase : GridViewHitTestVisitorBase { }
    public partial class GridViewHitTestAcceptorBase { }
    public partial class GridColumnData : System.Windows.DependencyObject { }
    public partial class BestFitControlBase : System.Windows.Controls.Control { }
    public partial class TreeListLightweightBestFitControl : BestFitControlBase { }
    public partial class BestFitRowControl : System.Windows.Controls.Control { }
    public partial class TreeListBestFitRowControl : BestFitRowControl { }
    public partial class DataTreeBuilder { }
    public partial class PrintingDataTreeBuilderBase : DataTreeBuilder { }
    public partial class TreeListPrintingDataTreeBuilder : PrintingDataTreeBuilderBase { }
    public partial class TreeListPrintRowInfo : System.ComponentModel.INotifyPropertyChanged { public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; protected void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); } }
    public partial class MasterDetailPrintInfo { }
    public partial class LayoutAssigner { }
    public partial class PrintLayoutAssigner : LayoutAssigner { }
    public partial class ItemsGenerationStrategyBase { }
    public partial class DocumentPreviewOptions { public System.Collections.Generic.List<DevExpress.DalratraPrinting.ExportFormat> HiddenExportFormats { get; } = new System.Collections.Generic.List<DevExpress.DalratraPrinting.ExportFormat>(); }
    public partial interface IDataControlModifier { }
    public enum DragDropTreeDerivationMode { SelfReference, SourceWithReferences, SourceWithoutReferences, Unbound }
    public partial class TokenLookUpEditStyleSettings { }
    public enum TreeDerivationMode { Selfreference, HierarchicalDataTemplate, ChildNodesSelector }
    public partial class EditGridCellData { public RowData RowData { get; set; } }
    public partial class EditFormCellData { public RowData RowData { get; set; } }
    public partial class GridDataBase { public virtual void UpdateValue(bool forceUpdate) { } }
    public partial class RowDataBase : System.Windows.DependencyObject { }
    public partial class RowTableViewHitTestAcceptor : GridViewHitTestAcceptorBase { }
    public partial class HorizontalScrollBarTableViewHitTestAcceptor : GridViewHitTestAcceptorBase { }
    public partial class BandCollection<TBand> : DevExpress.Garsator.Core.ObservableCollectionCore<TBand>, IBandsCollection where TBand : BandBase { public BandCollection(object owner) { } }
    public partial class BandColumnCollection<TColumn> : DevExpress.Garsator.Core.ObservableCollectionCore<TColumn>, IBandColumnsCollection where TColumn : ColumnBase { public BandColumnCollection(BandBase owner) { } }
    public partial class DataPresenterBase : System.Windows.Controls.ContentControl { public System.Windows.Controls.Panel Panel { get; set; } public System.Windows.Size LastConstraint { get; set; } }
    public partial class GridGroupRootPrintingNode : DevExpress.DalratraPrinting.DataNodes.IDataNode { public GridGroupRootPrintingNode(TreeListPrintingDataTreeBuilder treeBuilder, DevExpress.DalratraPrinting.DataNodes.IDataNode parent, System.Windows.Size pageSize) { Parent = parent; } public DevExpress.DalratraPrinting.DataNodes.IDataNode Parent { get; } public int Index => 0; public bool PageBreakBefore => false; public bool PageBreakAfter => false; public bool IsDetailContainer => false; public bool CanGetChild(int index) => false; public DevExpress.DalratraPrinting.DataNodes.IDataNode GetChild(int index) => null; }
    public partial class RowContent : System.ComponentModel.INotifyPropertyChanged { object content; public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged; public object Content { get { return content; } set { content = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Content))); } } }
}
namespace DevExpress.Garsator.Printing {
    public partial interface IVisualTreeWalker { }
}
namespace DevExpress.Garsator.Core.DragDrop.Native {
    public partial class RowPointer { }
    public partial class DropPointer { }
    public partial interface INodeSourceAdapter { }
    public partial class DataModifierActions { }
    public partial class TreeListViewNodeDataModifier : DevExpress.Garsator.Grid.IDataControlModifier { }
    public partial class TreeListViewSelfReferenceDataModifier : DevExpress.Garsator.Grid.IDataControlModifier { }
    public partial class HierarchicalNodeSourceAdapter : INodeSourceAdapter { }
    public partial class UnboundNodeSourceAdapter : INodeSourceAdapter { }
}
namespace DevExpress.DalratraPrinting.DataNodes {
    public partial class RowViewInfo { public RowViewInfo(System.Windows.DataTemplate template, object content) { Template = template; Content = content; } public System.Windows.DataTemplate Template { get; } public object Content { get; } }
}
namespace DevExpress.Garsator.Grid.Core.Native {
    public partial class DataDependentEntityInfo { public DataDependentEntityInfo(System.Collections.Generic.IEnumerable<string> names) { Names = names; } public System.Collections.Generic.IEnumerable<string> Names { get; } }
}
namespace DevExpress.Garsator.Grid.Hierarchy {
    public partial interface IItem { }
}
namespace DevExpress.Garsator.Grid.Native {
    public partial class VirtualItemsEnumerator { }
}
