/*
 * Connects the Gantt chart area to the tree-list view it extends. Every mouse, keyboard,
 * drag-thumb, connector and strip-line event is forwarded to UpdateEditState as a lambda, so one
 * shared editState object decides how an edit gesture moves forward. During row layout, the
 * arranged rows are collected between OnBeginArrangeRows and OnEndArrangeRows and handed to
 * GanttDataFlows as one viewport snapshot. The chart scroll bar follows ChartExtent, ChartWidth
 * and ChartOffset. Zoom, fit, duration and export-format checks are passed on to
 * NavigationController, duration helpers and option type tests, while factory overrides supply the
 * Gantt-specific rows, header, panels and data provider.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using DevExpress.Garsator.Printing;
using DevExpress.Garsator.Core.DragDrop.Native;
using System.Windows.Controls.Primitives;
using DevExpress.DalratraPrinting;
using System.Collections;
using System.Windows.Controls;
namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		/// <summary>
		/// The edit state handles the button release before the base tree-list runs its own preview
		/// handling.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e) {
			ViewMouseUp();
			base.OnPreviewMouseLeftButtonUp(e);
		}
		/// <summary>
		/// Unlike mouse-up, the key reaches the edit state only after base key handling has
		/// finished.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			ViewKeyDown(e.Key);
		}
		/// <summary>
		/// The left-button state at the moment capture was lost is passed on, so
		/// ProcessLostMouseCapture knows whether the button is still pressed.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e) {
			base.OnLostMouseCapture(e);
			ViewLostMouseCapture(e.LeftButton);
		}
		/// <summary>
		/// Each internal entry point below is a single UpdateEditState call that the chart's visual
		/// elements invoke. Supporting a new gesture means adding a Process method to the edit
		/// state and a wrapper like these.
		/// </summary>
		internal void ViewKeyDown(Key key) {
			UpdateEditState(x => x.ProcessKeyDown(key));
		}
		internal void ViewMouseMove() {
			UpdateEditState(x => x.ProcessViewMouseMove());
		}
		internal void ViewMouseUp() {
			UpdateEditState(x => x.ProcessViewMouseUp());
		}
		internal void GanttRowControlMouseEnter(GanttRowControl rowControl) {
			UpdateEditState(x => x.ProcessRowControlMouseEnter(rowControl));
		}
		internal void GanttRowControlMouseLeave(GanttRowControl rowControl) {
			UpdateEditState(x => x.ProcessRowControlMouseLeave(rowControl));
		}
		internal void GanttOutputConnectorDragThumbMouseDown(OutputConnectorDragThumb thumb) {
			UpdateEditState(x => x.ProcessOutputConnectorDragThumbMouseDown(thumb));
		}
		internal void GanttConnectorDragThumbMouseEnter(ConnectorDragThumbBase thumb) {
			UpdateEditState(x => x.ProcessConnectorDragThumbMouseEnter(thumb));
		}
		internal void GanttConnectorDragThumbMouseLeave(ConnectorDragThumbBase thumb) {
			UpdateEditState(x => x.ProcessConnectorDragThumbMouseLeave(thumb));
		}
		/// <summary>
		/// Only the begin call carries the thumb and the interaction control. The later Changing
		/// and Finish calls pass just a double value.
		/// </summary>
		internal void TaskValueBeginEdit(GanttTaskDragThumb thumb, GanttTaskInteractionControl interactionControl, double value) {
			UpdateEditState(x => x.ProcessTaskValueBeginEdit(thumb, interactionControl, value));
		}
		internal void TaskValueFinishEdit(double value) {
			UpdateEditState(x => x.ProcessTaskValueFinishEdit(value));
		}
		internal void TaskValueChanging(double value) {
			UpdateEditState(x => x.ProcessTaskValueChanging(value));
		}
		internal void ViewLostMouseCapture(MouseButtonState leftButtonState) {
			UpdateEditState(x => x.ProcessLostMouseCapture(leftButtonState));
		}
		internal void ConnectorMouseEnter(GanttConnector connector) {
			UpdateEditState(x => x.ProcessConnectorMouseEnter(connector));
		}
		internal void ConnectorMouseLeave(GanttConnector connector) {
			UpdateEditState(x => x.ProcessConnectorMouseLeave(connector));
		}
		internal void GanttFakeOutputConnectorDragThumbShown(OutputConnectorDragThumb thumb, GanttConnector connector) {
			UpdateEditState(x => x.ProcessFakeOutputConnectorDragThumbShown(thumb, connector));
		}
		internal void StripLineMouseEnter(StripLineControl stripLine) {
			UpdateEditState(x => x.ProcessStripLineMouseEnter(stripLine));
		}
		internal void StripLineMouseLeave(StripLineControl stripLine) {
			UpdateEditState(x => x.ProcessStripLineMouseLeave(stripLine));
		}
		/// <summary>
		/// Invisible nodes are handled first, then visible ones. The edit state sees rows leaving
		/// the viewport before rows that are now shown.
		/// </summary>
		internal void SynchronizeRowDataState(IEnumerable<GanttRowData> invisibleNodes, IEnumerable<GanttRowData> visibleNodes) {
			invisibleNodes.ForEach(x => editState.ApplyForInvisibleNode(x));
			visibleNodes.ForEach(x => editState.ApplyForVisibleNode(x));
		}
		/// <summary>
		/// The equality check skips UpdateLayoutProperties when the same header is assigned again.
		/// Any new header triggers a layout update.
		/// </summary>
		internal GanttHeaderControl GanttHeaderControl {
			get { return ganttHeaderControl; }
			set {
				if(ganttHeaderControl == value)
					return;
				ganttHeaderControl = value;
				UpdateLayoutProperties();
			}
		}
		/// <summary>
		/// The range and value are set inside ScrollBarLocker.DoLockedAction. Example: extent 2000
		/// and width 500 give ViewportSize 500 and Maximum 1500. Reading x.Value back afterwards
		/// lets ChartOffset adopt any adjustment the scroll bar made to the assigned offset.
		/// </summary>
		void UpdateChartScrollBar() {
			if(ChartScrollBar == null)
				return;
			ChartScrollBar.Update(x => {
				ScrollBarLocker.DoLockedAction(() => {
					x.Minimum = 0;
					x.ViewportSize = ChartWidth;
					x.Maximum = ChartExtent - ChartWidth;
					x.Value = ChartOffset;
					UpdateChartScrollBarVisibility();
				});
				ChartOffset = x.Value;
			});
		}
		/// <summary>
		/// Only Maximum is refreshed here. ViewportSize, Value and visibility are left to
		/// UpdateChartScrollBar.
		/// </summary>
		void OnChartExtentChanged() {
			if(ChartScrollBar != null)
				ChartScrollBar.Update(x => x.Maximum = ChartExtent - ChartWidth);
			UpdateLayoutProperties();
		}
		/// <summary>
		/// The scroll bar is synced before NavigationController is told about the new offset.
		/// </summary>
		void OnChartOffsetChanged() {
			if (ChartScrollBar != null)
				ChartScrollBar.Update(x => x.Value = ChartOffset);
			NavigationController.ChartOffsetChanged();
		}
		void UpdateChartScrollBarVisibility() {
			if (ChartScrollBar == null)
				return;
			ChartScrollBar.Update(x => x.Visibility = CalculateChartScrollBarVisibility());
		}
		/// <summary>
		/// Auto shows the bar only when content is wider than the viewport. Example: extent 1200
		/// with width 800 gives Visible, while equal values give Collapsed. Any value outside the
		/// four enum members throws ArgumentException.
		/// </summary>
		Visibility CalculateChartScrollBarVisibility() {
			switch(GanttAreaHorizontalScrollBarVisibility) {
				case ScrollBarVisibility.Disabled:
				case ScrollBarVisibility.Hidden:
					return Visibility.Collapsed;
				case ScrollBarVisibility.Visible:
					return Visibility.Visible;
				case ScrollBarVisibility.Auto:
					return ChartExtent > ChartWidth ? Visibility.Visible : Visibility.Collapsed;
				default:
					throw new ArgumentException();
			}
		}
		/// <summary>
		/// Forces every realized Gantt row to redraw its chart content, for example after the
		/// offset changes.
		/// </summary>
		internal void UpdateGanttRowsOffset() {
			UpdateGanttRows(ganttRow => {
				ganttRow.InvalidateContent();
			});
		}
		/// <summary>
		/// Rows whose AdditionalElement is not a GanttRowControl are skipped silently, so the
		/// action only ever receives Gantt rows.
		/// </summary>
		void UpdateGanttRows(Action<GanttRowControl> action) {
			UpdateRowData((rowData) => {
				var ganttRow = rowData.AdditionalElement as GanttRowControl;
				if(ganttRow != null) {
					action(ganttRow);
				}
			}, true, true);
		}
		/// <summary>
		/// A change in vertical scroll bar width changes the space left for the chart, so layout
		/// properties are recomputed.
		/// </summary>
		protected internal override void OnVerticalScrollBarWidthChanged() {
			UpdateLayoutProperties();
		}
		protected internal override FrameworkElement CreateAdditionalElement() {
			return new GanttRowControl();
		}
		/// <summary>
		/// Creating this element also stores it in ChartScrollBar. Until then, the scroll-bar
		/// update methods return early on null.
		/// </summary>
		protected internal override FrameworkElement CreateScrollBarAdditionalElement() {
			this.ChartScrollBar = new GanttScrollBarContainer();
			GridViewHitInfoBase.SetHitTestAcceptor(ChartScrollBar, new HorizontalScrollBarTableViewHitTestAcceptor());
			return this.ChartScrollBar;
		}
		/// <summary>
		/// The unchecked cast relies on CreateAdditionalElement always producing a GanttRowControl.
		/// </summary>
		protected internal override void UpdateRowFocusWithinState(RowData rowData) {
			((GanttRowControl)rowData.AdditionalElement).FadeSelection = rowData.FadeSelection();
		}
		internal GanttRowsPanelContainerControl GanttRowsPanelContainerControl { get; private set; }
		/// <summary>
		/// The container receives VisibleConnectors and is stored so other members can reach it
		/// after creation.
		/// </summary>
		protected internal override FrameworkElement CreateRowsPanelAdditionalElement() {
			return this.GanttRowsPanelContainerControl = new GanttRowsPanelContainerControl(VisibleConnectors);
		}
		internal GanttRowsPanelBackgroundControl GanttRowsPanelBackgroundControl { get; private set; }
		/// <summary>
		/// InvalidateRowsBackground dereferences this property, so it must be called only after
		/// this factory has run.
		/// </summary>
		protected internal override FrameworkElement CreateRowsPanelBackgroundContainer() {
			return this.GanttRowsPanelBackgroundControl = new GanttRowsPanelBackgroundControl();
		}
		protected internal override FrameworkElement CreateSplitterAdditionalElement() {
			return new GanttSplitterContainerControl() { DataContext = this };
		}
		/// <summary>
		/// The header is assigned through the GanttHeaderControl property, which triggers a layout
		/// update, and it is bound to HeadersData.
		/// </summary>
		protected internal override FrameworkElement CreateHeaderAdditionalElement() {
			this.GanttHeaderControl = new GanttHeaderControl();
			this.GanttHeaderControl.DataContext = HeadersData;
			return this.GanttHeaderControl;
		}
		/// <summary>
		/// Hides the base DataProvider with a cast. The cast holds because CreateDataProvider
		/// always returns a GanttDataProvider.
		/// </summary>
		[Api]
		protected internal new GanttDataProvider DataProvider => (GanttDataProvider)base.DataProviderBase;
		protected override TreeListDataProvider CreateDataProvider() {
			return new GanttDataProvider(this);
		}
		/// <summary>
		/// Collects the mapping paths of all Gantt binding sources that point into nested members.
		/// Example: "Task.Start" is kept, while "Start", empty paths and "." are dropped. They are
		/// appended to the base entries as one extra DataDependentEntityInfo.
		/// </summary>
		internal override IEnumerable<Grid.Core.Native.DataDependentEntityInfo> GetDataDependentEntityInfo() {
			var taskMaoppingNames = GanttColumnBindingSources.All.Select(x => GetMappingData(x).Path()).Where(x => !x.IsEmptyOrDot() && x.Contains('.'));
			return base.GetDataDependentEntityInfo().Concat(
				new Grid.Core.Native.DataDependentEntityInfo(taskMaoppingNames).Yield());
		}
		/// <summary>
		/// The view always reports a tree column. GetTreeColumn falls back to the first visible
		/// column, and it returns null only when no columns are visible.
		/// </summary>
		internal override bool IsTreeColumnSpecified { get => true; }
		protected internal override ColumnBase GetTreeColumn() {
			return base.GetTreeColumn() ?? base.VisibleColumnsCore.FirstOrDefault();
		}
		/// <summary>
		/// When TreeColumnFieldName is empty, the first visible column also counts as the tree
		/// column, matching the fallback in GetTreeColumn.
		/// </summary>
		protected internal override bool IsTreeColumn(ColumnBase column) {
			return base.IsTreeColumn(column) ||
				(column != null &&
				String.IsNullOrEmpty(TreeColumnFieldName) &&
				base.VisibleColumnsCore.FirstOrDefault() == column);
		}
		/// <summary>
		/// Navigation is processed before rows are arranged, and a fresh list is started for this
		/// pass. The list is null outside a Begin/End pair, so OnArrangeRow must only run between
		/// them.
		/// </summary>
		protected internal override void OnBeginArrangeRows() {
			ProcessNavigation();
			ganttViewportRows = new List<GanttViewportRow>();
		}
		/// <summary>
		/// Records each arranged row's offset and height in arrangement order. The cast assumes
		/// every item is a GanttRowData.
		/// </summary>
		protected internal override void OnArrangeRow(Grid.Hierarchy.IItem item, double offset, double height) {
			ganttViewportRows.Add(new GanttViewportRow((GanttRowData)item, offset, height));
		}
		/// <summary>
		/// Publishes a read-only snapshot of the pass, clears the list, and repaints the rows
		/// background for the new layout.
		/// </summary>
		protected internal override void OnEndArrangeRows() {
			GanttDataFlows.UpdateViewport(this, new ReadOnlyCollection<GanttViewportRow>(ganttViewportRows));
			ganttViewportRows = null;
			InvalidateRowsBackground();
		}
		internal void InvalidateRowsBackground() {
			GanttRowsPanelBackgroundControl.InvalidateVisual();
		}
		/// <summary>
		/// Node content is wrapped as the right side of an Either value.
		/// </summary>
		internal override Grid.TreeListNode CreateNode(object content) {
			return new GanttNode(Either.AsRight(content));
		}
		/// <summary>
		/// A null point is passed through unchanged, and NavigationController decides the zoom
		/// anchor.
		/// </summary>
		public void ZoomIn(Point? point = null) {
			NavigationController.ZoomIn(point);
		}
		public void ZoomOut(Point? point = null) {
			NavigationController.ZoomOut(point);
		}
		void OnZoomChanged(TimeSpan oldValue) {
			NavigationController.ZoomChanged(oldValue);
		}
		public void FitDataToWidth(double margin = 0) {
			NavigationController.FitDataToWidth(margin);
		}
		public void FitRangeToWidth(DateTime rangeStart, DateTime rangeEnd) {
			NavigationController.FitRangeToWidth(rangeStart, rangeEnd);
		}
		/// <summary>
		/// The base source object is evaluated on every call, even when SkipElementOnHitTest
		/// supplies its own element, which then takes precedence.
		/// </summary>
		internal override DependencyObject GetMouseLeftButtonDownSourceObject(MouseButtonEventArgs e) {
			return GanttViewHitInfo.SkipElementOnHitTest(this, e).Match<DependencyObject>(x => x, base.GetMouseLeftButtonDownSourceObject(e));
		}
		public GanttViewHitInfo CalcHitInfo(DependencyObject d) {
			return GanttViewHitInfo.CalcGanttHitInfo(d, this);
		}
		public GanttViewHitInfo CalcHitInfo(Point hitTestPoint) {
			return GanttViewHitInfo.CalcGanttHitInfo(hitTestPoint, this);
		}
		/// <summary>
		/// All three hit-info overrides route to CalcHitInfo, so every hit-test interface receives
		/// the same GanttViewHitInfo.
		/// </summary>
		internal override IDataViewHitInfo CalcHitInfoCore(DependencyObject source) {
			return CalcHitInfo(source);
		}
		internal override TreeListViewHitInfo CalcTreeListHitInfo(DependencyObject source) {
			return CalcHitInfo(source);
		}
		internal override ITableViewHitInfo CalcTableViewHitInfo(DependencyObject source) {
			return CalcHitInfo(source);
		}
		/// <summary>
		/// Turning on ShowNodeFooters throws before base handling runs, so the setting never takes
		/// effect.
		/// </summary>
		protected override void OnNodeFooterDisplayModeChanged() {
			if(ShowNodeFooters)
				throw new NotSupportedException("The GanttControl does not support the ShowNodeFooters property.");
			base.OnNodeFooterDisplayModeChanged();
		}
		/// <summary>
		/// Durations here exclude holidays and nonworking time, as do the two date calculations
		/// below.
		/// </summary>
		public TimeSpan CalculateDuration(DateTime startDate, DateTime finishDate) {
			return GanttViewDurationCalculatorActions.Duration(this,
				startDate,
				finishDate,
				DurationKind.WithoutHolidaysAndNonworkingTime);
		}
		/// <summary>
		/// The finish date adds the duration from the start going backward. CalculateStartDate
		/// mirrors this by adding the negated duration from the finish going forward.
		/// </summary>
		public DateTime CalculateFinishDate(DateTime startDate, TimeSpan duration) {
			return GanttViewDurationCalculatorActions.AddDuration(this, startDate, duration, TimeDirection.Backward, true, DurationKind.WithoutHolidaysAndNonworkingTime);
		}
		public DateTime CalculateStartDate(DateTime finishDate, TimeSpan duration) {
			return GanttViewDurationCalculatorActions.AddDuration(this, finishDate, -duration, TimeDirection.Forward, true, DurationKind.WithoutHolidaysAndNonworkingTime);
		}
		internal GanttConnectorRouter CreateRouter() {
			return new GanttConnectorRouter();
		}
		/// <summary>
		/// Each drag-drop tree mode maps to a dedicated data modifier. An unlisted mode throws
		/// InvalidOperationException.
		/// </summary>
		internal override IDataControlModifier CreateDataModifier(DragDropTreeDerivationMode mode) {
			switch(mode) {
				case DragDropTreeDerivationMode.SelfReference:
					return new GanttViewSelfReferenceDataModifier(this);
				case DragDropTreeDerivationMode.SourceWithReferences:
					return new GanttViewNodeDataModifier(this, new HierarchicalNodeSourceAdapter());
				case DragDropTreeDerivationMode.SourceWithoutReferences:
					return new GanttViewNodeDataModifier(this, new UnboundNodeSourceAdapter());
				default: throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Only this view, the total header width and the bands layout are passed on. The
		/// generation strategy and master-detail info are not used.
		/// </summary>
		protected internal override PrintingDataTreeBuilderBase CreatePrintingDataTreeBuilder(double totalHeaderWidth, ItemsGenerationStrategyBase itemsGenerationStrategy, MasterDetailPrintInfo masterDetailPrintInfo, BandsLayoutBase bandsLayout) {
			return new GanttPrintingDataTreeBuilder(this, totalHeaderWidth, bandsLayout);
		}
		protected sealed override IVisualTreeWalker GetCustomVisualTreeWalker() {
			return new PrintGanttVisualTreeWalker();
		}
		/// <summary>
		/// Printing is allowed only when PrintArea is TreeList. Every other area throws after the
		/// base checks.
		/// </summary>
		internal override void CheckPrinting() {
			base.CheckPrinting();
			if(PrintArea != PrintArea.TreeList)
				throw new NotSupportedException("The GanttView supports printing Gantt area to PDF and Image formats only. To export to other formats, set the GanttView.PrintArea property to TreeList.");
		}
		/// <summary>
		/// Format restrictions apply only when the Gantt area takes part in the output.
		/// </summary>
		internal override void CheckExport<T>(T options = null) {
			base.CheckExport(options);
			if(PrintArea != PrintArea.TreeList)
				CheckGanttAreaExport(options);
		}
		/// <summary>
		/// The format comes from the options' runtime type, or from T when options is null. Pdf and
		/// Image options, including subclasses, pass, as do the exact Xls, Xlsx and Csv option
		/// types. The Ex variants pass unless their data-aware ExportType is WYSIWYG. Example:
		/// XlsxExportOptionsEx set to WYSIWYG falls through to the exception, while null options of
		/// an Ex type return early.
		/// </summary>
		static void CheckGanttAreaExport<T>(T options = null)
			where T : ExportOptionsBase {
			var type = (options?.GetType()) ?? typeof(T);
			Func<Type, bool> isAssignableFrom = (Type t) => t.IsAssignableFrom(type);
			if(isAssignableFrom(typeof(PdfExportOptions)) || isAssignableFrom(typeof(ImageExportOptions)))
				return;
			else if(type == typeof(XlsExportOptions) || type == typeof(XlsxExportOptions) || type == typeof(CsvExportOptions))
				return;
			else if(isAssignableFrom(typeof(XlsExportOptionsEx)) || isAssignableFrom(typeof(XlsxExportOptionsEx)) || isAssignableFrom(typeof(CsvExportOptionsEx))) {
				var dataAwareOptions = options as DevExpress.Export.IDataAwareExportOptions;
				if(dataAwareOptions == null || dataAwareOptions.ExportType != DevExpress.Export.ExportType.WYSIWYG)
					return;
			}
			throw new NotSupportedException("The GanttView supports exporting Gantt area to PDF and Image formats only. To export to other formats, set the GanttView.PrintArea property to TreeList.");
		}
		/// <summary>
		/// Lists the task mappings whose meaning depends on the tree derivation mode.
		/// </summary>
		internal IEnumerable<IMappingData<TaskMappingsChange>> GetMappingsChangedOnTreeDerivationMode() {
			yield return TaskChildNodesSelectorData;
			yield return TaskParentFieldNameData;
		}
		internal IEnumerable<IMappingData<PredecessorLinkMappingsChange>> GetMappingsChangedOnPredecessorLinksUseSource() {
			yield return PredecessorLinkTaskMappingData;
		}
		internal IEnumerable<IMappingData<ResourceLinkMappingsChange>> GetMappingsChangedOnResourceLinksUseSource() {
			yield return ResourceLinkTaskMappingData;
		}
		/// <summary>
		/// Task mappings are initialized first, then predecessor links, resources and resource
		/// links.
		/// </summary>
		void InitializeMappings() {
			InitializeTaskMappings();
			InitializePredecessorLinkMappings();
			InitializeResourceMappings();
			InitializeResourceLinkMappings();
		}
		/// <summary>
		/// Each UpdateActual helper pushes its mapping data through
		/// GanttDataFlows.UpdateActualMapping so the effective mapping follows the property.
		/// </summary>
		void UpdateActualTaskStartDateMapping() { GanttDataFlows.UpdateActualMapping(this, TaskStartDateMappingData); }
		[Description("Provides a path to a data field that stores the task’s start date. This is a dependency property.")]
		[Category("Options Behavior")]
		public Mapping StartDateMapping {
			get { return (Mapping)GetValue(StartDateMappingProperty); }
			set { SetValue(StartDateMappingProperty, value); }
		}
		void UpdateActualTaskFinishDateMapping() { GanttDataFlows.UpdateActualMapping(this, TaskFinishDateMappingData); }
		[Description("Provides a path to a data field that stores the task’s finish data. This is a dependency property.")]
		[Category("Options Behavior")]
		public Mapping FinishDateMapping {
			get { return (Mapping)GetValue(FinishDateMappingProperty); }
			set { SetValue(FinishDateMappingProperty, value); }
		}
		void UpdateActualTaskDurationMapping() { GanttDataFlows.UpdateActualMapping(this, TaskDurationMappingData); }
		[Description("Provides a path to a data field that stores the task’s duration. This is a dependency property.")]
		[Category("Options Behavior")]
		public Mapping DurationMapping {
			get { return (Mapping)GetValue(DurationMappingProperty); }
			set { SetValue(DurationMappingProperty, value); }
		}
		void UpdateActualTaskProgressMapping() { GanttDataFlows.UpdateActualMapping(this, TaskProgressMappingData); }
		[Description("Provides a path to a data field that stores the task’s progress. This is a dependency property.")]
		[Category("Options Behavior")]
		public Mapping ProgressMapping {
			get { return (Mapping)GetValue(ProgressMappingProperty); }
			set { SetValue(ProgressMappingProperty, value); }
		}
		void UpdateActualTaskNameMapping() { GanttDataFlows.UpdateActualMapping(this, TaskNameMappingData); }
		[Description("Provides a path to a data field that stores the task’s name. This is a dependency property.")]
		[Category("Options Behavior")]
		public Mapping NameMapping {
			get { return (Mapping)GetValue(NameMappingProperty); }
			set { SetValue(NameMappingProperty, value); }
		}
		/// <summary>
		/// These four helpers refresh mapping data that has no Mapping property in this part of the
		/// class.
		/// </summary>
		void UpdateActualTaskChildNodesSelector() { GanttDataFlows.UpdateActualMapping(this, TaskChildNodesSelectorData); }
		void UpdateActualTaskKeyFieldName() { GanttDataFlows.UpdateActualMapping(this, TaskKeyFieldNameData); }
		void UpdateActualTaskParentFieldName() { GanttDataFlows.UpdateActualMapping(this, TaskParentFieldNameData); }
		void UpdateActualTaskPredecessorLinksSelector() { GanttDataFlows.UpdateActualMapping(this, TaskPredecessorLinksSelectorData); }
		[Description("Gets or sets an object that chooses task dependencies based on custom logic. This is a dependency property.")]
		[Category("Options Behavior")]
		public IPredecessorLinksSelector PredecessorLinksSelector {
			get { return (IPredecessorLinksSelector)GetValue(PredecessorLinksSelectorProperty); }
			set { SetValue(PredecessorLinksSelectorProperty, value); }
		}
	}
}
