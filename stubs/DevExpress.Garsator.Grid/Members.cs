// Stand-in members (see Types.cs beside this file): plain virtual members the Gantt control overrides or calls; they keep state and do no grid work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Data.TreeList.DataHelpers;
using DevExpress.Data.TreeList;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraPrinting.DataNodes;
using DevExpress.Garsator.Printing;
using DevExpress.Garsator.Core.DragDrop.Native;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Grid {
    public partial class TreeListColumn {
        protected virtual void OnFieldNameChanged(string oldValue) { }
        protected virtual void OnUnboundTypeChanged() { }
        internal virtual void OnUnboundExpressionChanged() { }
        protected virtual void OnOwnerChanged() { }
    }
    public partial class TreeListControlBase {
        protected internal virtual DataViewBase CreateDefaultView() { return default(DataViewBase); }
        internal virtual DataViewBase DataView { get; set; }
        internal virtual IColumnCollection CreateColumns() { return default(IColumnCollection); }
        protected internal virtual System.Type ColumnType { get; set; }
        protected internal virtual System.Type BandType { get; set; }
        protected internal virtual BandBase CreateBand() { return default(BandBase); }
        protected internal virtual void SetBandsLayout(BandsLayoutBase newValue) { }
        protected virtual IBandsCollection CreateBands() { return default(IBandsCollection); }
        protected virtual BandsLayoutBase CreateBandsLayout() { return default(BandsLayoutBase); }
        protected internal virtual bool RaiseAutoGeneratingColumn(ColumnBase columnBase) { return default(bool); }
    }
    public partial class BandBase {
        internal virtual IBandsCollection CreateBands() { return default(IBandsCollection); }
        internal virtual IBandColumnsCollection CreateColumns() { return default(IBandColumnsCollection); }
        protected virtual ColumnBase CreateColumn() { return default(ColumnBase); }
        protected virtual BandBase CreateBand() { return default(BandBase); }
    }
    public partial class BandsLayoutBase {
        protected virtual void SetPrintWidth(BaseColumn column, double width) { }
        internal virtual BandsLayoutBase CloneAndFillEmptyBands() { return default(BandsLayoutBase); }
    }
    public partial class TreeListLightweightBestFitControl {
        protected virtual BestFitRowControl CreateBestFitRowControl() { return default(BestFitRowControl); }
        internal virtual RowData CreateRowData(DataViewBase view) { return default(RowData); }
    }
    public partial class TreeListRowData {
        protected virtual void UpdateMasterDetailInfo(bool updateRowObjectIfRowExpanded, bool updateDetailRow) { }
        internal virtual bool CanReuseCellData() { return default(bool); }
        protected virtual FrameworkElement CreateRowElement() { return default(FrameworkElement); }
        protected virtual void AssignFromCore(NodeContainer nodeContainer, RowNode rowNode) { }
    }
    public partial class TreeListNode {
        protected virtual void InitializeController() { }
        protected virtual void UninitializeController(TreeListDataControllerBase oldController) { }
    }
    public partial class TreeListView {
        protected internal virtual void ChildrenPropertyUpdate() { }
        protected internal virtual void OnChildNodesSelectorChanged() { }
        internal virtual string ActualChildNodesPath() { return default(string); }
        internal virtual IChildNodesSelector ActualChildNodesSelector() { return default(IChildNodesSelector); }
        internal virtual void OnKeyFieldNameChanged(string fieldName) { }
        internal virtual string ActualKeyFieldName() { return default(string); }
        internal virtual void OnParentFieldNameChanged(string fieldName) { }
        internal virtual string ActualParentFieldName() { return default(string); }
        internal virtual void OnItemsSourceModeChanged() { }
        internal virtual void DeleteFocusedRowCommand() { }
        internal virtual void RaiseCellValueChanged(int rowHandle, ColumnBase columnBase, object newValue, object oldValue) { }
        protected internal virtual void RaiseInitNewNode(TreeListNode nodeBase) { }
        internal virtual bool RaiseShowingEditor(int rowHanlde, ColumnBase columnBase) { return default(bool); }
        protected internal virtual double MaxAvailableWidth { get; set; }
        protected internal virtual LayoutAssigner CreatePrintLayoutAssigner() { return default(LayoutAssigner); }
        internal virtual IRootDataNode CreateRootPrintingNode(DataTreeBuilder treeBuilder, Size pageSize) { return default(IRootDataNode); }
        internal virtual DocumentPreviewOptions GetDocumentPreviewOptions() { return default(DocumentPreviewOptions); }
        internal virtual bool ShouldUpdateTopRowBricks { get; set; }
        protected internal virtual double AdditionalElementWidth { get; set; }
        protected internal virtual double ActualColumnsWidth { get; set; }
        protected internal virtual double AdditionalElementOffset { get; set; }
        protected internal virtual double ActualAdditionalElementOffset { get; set; }
        protected internal virtual bool CanScrollLeft() { return default(bool); }
        protected internal virtual bool CanScrollRight() { return default(bool); }
        protected internal virtual bool CanScrollUp() { return default(bool); }
        protected internal virtual bool CanScrollDown() { return default(bool); }
        protected internal virtual void ScrollToHorizontalOffset(double offset, bool useAccumulator) { }
        protected internal virtual void ScrollToVerticalOffset(double offset, bool useAccumulator) { }
        protected internal virtual void MouseWheelUp(int lineCount) { }
        protected internal virtual void MouseWheelDown(int lineCount) { }
        protected internal virtual void MouseWheelLeft(int lineCount) { }
        protected internal virtual void MouseWheelRight(int lineCount) { }
        protected internal virtual void TouchHorizontalOffset(double delta) { }
        protected internal virtual void ProcessManipulationScaling(Vector scale) { }
        internal virtual bool RequestUIUpdate() { return default(bool); }
        internal virtual bool CommitEditingImpl(bool forceCommit, bool cleanError = false) { return default(bool); }
        internal virtual int CoerceFocusedRowHandle(int newValue) { return default(int); }
        internal virtual bool CanShowEditor(int rowHandle, ColumnBase column) { return default(bool); }
        protected virtual DataViewBehavior CreateViewBehavior() { return default(DataViewBehavior); }
        protected internal virtual void OnVerticalScrollBarWidthChanged() { }
        protected internal virtual FrameworkElement CreateAdditionalElement() { return default(FrameworkElement); }
        protected internal virtual FrameworkElement CreateScrollBarAdditionalElement() { return default(FrameworkElement); }
        protected internal virtual void UpdateRowFocusWithinState(RowData rowData) { }
        protected internal virtual FrameworkElement CreateRowsPanelAdditionalElement() { return default(FrameworkElement); }
        protected internal virtual FrameworkElement CreateRowsPanelBackgroundContainer() { return default(FrameworkElement); }
        protected internal virtual FrameworkElement CreateSplitterAdditionalElement() { return default(FrameworkElement); }
        protected internal virtual FrameworkElement CreateHeaderAdditionalElement() { return default(FrameworkElement); }
        protected virtual TreeListDataProvider CreateDataProvider() { return new TreeListDataProvider(this); }
        internal virtual IEnumerable<Grid.Core.Native.DataDependentEntityInfo> GetDataDependentEntityInfo() { return default(IEnumerable<Grid.Core.Native.DataDependentEntityInfo>); }
        internal virtual bool IsTreeColumnSpecified { get; set; }
        protected internal virtual ColumnBase GetTreeColumn() { return default(ColumnBase); }
        protected internal virtual bool IsTreeColumn(ColumnBase column) { return default(bool); }
        protected internal virtual void OnBeginArrangeRows() { }
        protected internal virtual void OnEndArrangeRows() { }
        internal virtual Grid.TreeListNode CreateNode(object content) { return new Grid.TreeListNode(false) { Content = content }; }
        internal virtual DependencyObject GetMouseLeftButtonDownSourceObject(MouseButtonEventArgs e) { return default(DependencyObject); }
        internal virtual IDataViewHitInfo CalcHitInfoCore(DependencyObject source) { return default(IDataViewHitInfo); }
        internal virtual TreeListViewHitInfo CalcTreeListHitInfo(DependencyObject source) { return default(TreeListViewHitInfo); }
        internal virtual ITableViewHitInfo CalcTableViewHitInfo(DependencyObject source) { return default(ITableViewHitInfo); }
        protected virtual void OnNodeFooterDisplayModeChanged() { }
        internal virtual IDataControlModifier CreateDataModifier(DragDropTreeDerivationMode mode) { return default(IDataControlModifier); }
        protected internal virtual PrintingDataTreeBuilderBase CreatePrintingDataTreeBuilder(double totalHeaderWidth, ItemsGenerationStrategyBase itemsGenerationStrategy, MasterDetailPrintInfo masterDetailPrintInfo, BandsLayoutBase bandsLayout) { return default(PrintingDataTreeBuilderBase); }
        protected virtual IVisualTreeWalker GetCustomVisualTreeWalker() { return default(IVisualTreeWalker); }
        internal virtual void CheckPrinting() { }
        internal virtual void CheckExport<T>(T options = null) where T : ExportOptionsBase { }
        protected internal virtual void OnArrangeRow(DevExpress.Garsator.Grid.Hierarchy.IItem item, double offset, double height) { }
    }
    public partial class TreeListViewHitInfo {
        internal virtual TreeListViewHitTest HitTestCore { get; set; }
        protected virtual GridViewHitTestVisitorBase CreateDefaultVisitor() { return default(GridViewHitTestVisitorBase); }
        internal virtual void SetHitTest(TableViewHitTest hitTestResult) { }
        internal virtual void SetTreeListHitTest(TreeListViewHitTest hitTest) { }
        public virtual bool InRow { get; set; }
    }
    public partial class TreeListDataProvider {
        protected virtual TreeListDataController CreateDataController() { return new TreeListDataController(this); }
        public virtual bool EndCurrentRowEdit() { return default(bool); }
        internal virtual DevExpress.Data.ComplexColumnInfoCollection GetComplexColumns() { return default(DevExpress.Data.ComplexColumnInfoCollection); }
        internal virtual DevExpress.Data.UnboundColumnInfoCollection GetUnboundColumns() { return default(DevExpress.Data.UnboundColumnInfoCollection); }
        internal virtual object GetCustomUnboundData(TreeListNodeBase nodeBase, string propertyName, object value) { return default(object); }
        internal virtual void SetCustomUnboundData(TreeListNodeBase nodeBase, string propertyName, object value) { }
    }
    public partial class TreeListPrintRowInfo {
        public virtual DataTemplate AdditionalElementTemplate { get; internal set; }
        public virtual DataTemplate AdditionalElementHeaderTemplate { get; internal set; }
    }
    public partial class TreeListPrintingDataTreeBuilder {
        internal virtual TreeListPrintRowInfo CreatePrintRowInfo() { return default(TreeListPrintRowInfo); }
        protected internal virtual RowData CreateReusingRowData() { return default(RowData); }
    }
    public partial class TreeListViewBehavior {
        protected virtual double CalcDesiredWidth(Size constraint) { return default(double); }
        protected internal virtual RowData CreateRowDataCore(DataTreeBuilder treeBuilder, bool updateDataOnly) { return default(RowData); }
        internal virtual IDictionary<ServiceSummaryItemKey, ServiceSummaryItem> GetServiceSummaries() { return default(IDictionary<ServiceSummaryItemKey, ServiceSummaryItem>); }
        internal virtual BestFitControlBase CreateBestFitControl(ColumnBase column) { return default(BestFitControlBase); }
    }
    public partial class GridViewHitTestAcceptorBase {
        public virtual void Accept(FrameworkElement element, GridViewHitTestVisitorBase visitor) { }
    }
    public partial class TreeListViewHitTestVisitorBase {
        internal virtual void StopHitTestingCore() { }
    }
    public partial class PrintLayoutAssigner {
        public virtual double GetMaxAvailableWidth(DataViewBase view) { return default(double); }
    }
    public partial class TokenLookUpEditStyleSettings {
        public virtual void ApplyToEdit(DevExpress.Garsator.Editors.BaseEdit editor) { }
    }
}
namespace DevExpress.Data.TreeList {
    public partial class TreeListDataController {
        protected virtual bool NeedUpdateTotalSummary(TreeListSummaryItem summaryItem, string changedPropertyName) { return default(bool); }
        protected virtual void CalcSummary(IEnumerable<TreeListSummaryItem> summaryItems, Dictionary<TreeListNodeBase, SummaryDataItem> summaryData, IEnumerable<TreeListNodeBase> nodes, IEnumerable<TreeListNodeBase> selectedNodes = null) { }
        protected virtual void OnNodeIsVisibleChanged(TreeListNodeBase nodeBase) { }
        protected virtual void OnVisibleIndexChanged(TreeListNodeBase nodeBase) { }
        protected virtual DevExpress.Data.TreeList.DataHelpers.TreeListDataHelperBase CreateDataHelper() { return new DevExpress.Data.TreeList.DataHelpers.TreeListSelfReferenceDataHelper(this, DataSource); }
        public virtual TreeListNodeBase FindNodeByValue(object value) { return default(TreeListNodeBase); }
        public virtual IList<TreeListNode> FindNodesByValue(object value) { return default(IList<TreeListNode>); }
        public virtual TreeListNodeBase FindNodeByValue(string fieldName, object value) { return default(TreeListNodeBase); }
        protected virtual void OnNodeExpandedOrCollapsed(TreeListNodeBase node) { }
        public virtual bool BeforeListChanged(object sender, ListChangedEventArgs e) { return default(bool); }
        public virtual void OnNodeCollectionChanging(TreeListNodeBase nodeBase, NodeChangeType changeType) { }
        public virtual void OnNodeCollectionChanged(TreeListNodeBase nodeBase, NodeChangeType changeType, string changedPropertyName = null, bool raiseNodeChangedEvent = true, bool sourceIsUpdated = false) { }
        protected virtual void OnNodeAddedRemoved(TreeListNodeBase nodeBase, NodeChangeType changeType) { }
    }
}
namespace DevExpress.Garsator.Core.DragDrop.Native {
    public partial class DataModifierActions {
        public virtual void AcceptChanges(DataControlBase dataControl) { }
        public virtual void BeginDataUpdate(DataControlBase dataControl, bool refreshData) { }
        public virtual bool EndDataUpdate(DataControlBase dataControl, bool refreshData) { return default(bool); }
        public virtual void InsertMultiple(IList list, object[] objects, int index) { }
        public virtual void RemoveMultiple(IList list, int[] listIndexes) { }
        public virtual void Remove(IList list, object item) { }
        public virtual void SetCellValueByListIndex(DataControlBase dataControl, int listIndex, string fieldName, object val) { }
        public virtual void SetCellValueByObject(TreeListView view, object obj, string fieldName, object fieldValue) { }
    }
    public partial class TreeListViewNodeDataModifier {
        public virtual void Remove(RowPointer[] rowPointers) { }
        public virtual void Insert(object[] objects, DropPointer pointer) { }
        public virtual void Move(RowPointer[] rowPointers, DropPointer pointer) { }
    }
}
namespace DevExpress.Data.TreeList.DataHelpers {
    public partial class TreeListHierarchicalDataHelper {
        internal virtual bool OnNodeContentChanged(TreeListNodeBase nodeBase, string changedPropertyName) { return default(bool); }
    }
    public partial class TreeListHierarchicalDataTemplateHelper {
        internal virtual bool OnNodeContentChanged(TreeListNodeBase nodeBase, string changedPropertyName) { return default(bool); }
    }
    public partial class TreeListSelfReferenceDataHelper {
        protected virtual bool IsValidColumnName(string fieldName) { return default(bool); }
        protected virtual bool CheckParentIDChanging(TreeListNodeBase nodeBase, string memberName) { return default(bool); }
    }
}
