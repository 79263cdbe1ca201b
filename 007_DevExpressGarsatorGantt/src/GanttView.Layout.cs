/*
 * Lays out and steers a Gantt view built on a tree list, where the tree list on the left and the
 * chart on the right split the data presenter's width, with a splitter between them and a separate
 * horizontal scroll bar for the chart. The constructor creates the collections, input services,
 * link processors, deferred actions and controllers, and EndInit then builds the timescales. Base
 * layout reads ActualColumnsWidth, which stores ActualTreeListWidth; the AdditionalElementWidth
 * setter uses that stored value to clamp the splitter. Wheel, scroll, touch and scaling input go
 * to chart navigation or zoom when the last mouse position lies over the chart, and to grid
 * behavior otherwise. The current edit state can block navigation, editors, focus changes and UI
 * updates.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Utils.Design;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Grid.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.DalratraPrinting.DataNodes;
using System.Collections.ObjectModel;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		public GanttView() {
			MarkedTimeIntervals = new MarkedTimeIntervalCollection();
			StripLineIntervals = new StripLineIntervalCollection();
			Cursors = new GanttCursors();
			customRollbackData = new List<Tuple<GanttColumn, object>>();
			rollbackLocker = new Locker();
			// Wraps the static Mouse API in delegates, and sets the override cursor only when it
			// differs from the current one, which avoids redundant assignments.
			MouseService = new MouseService(
				(element, mode) => Mouse.Capture(element, mode),
				() => Mouse.Capture(null, CaptureMode.None),
				x => { if (Mouse.OverrideCursor != x) Mouse.OverrideCursor = x; },
				Mouse.GetPosition,
				x => x.IsMouseCaptured);
			// A modifier counts as held if any of the requested flag bits are set in
			// Keyboard.Modifiers.
			KeyboardService = new KeyboardService(x => (Keyboard.Modifiers & x) != 0);
			ScrollBarLocker = new Locker();
			VisibleConnectors = new ObservableHashSet<GanttConnectorData>();
			NodeByKey = new Dictionary<object, GanttNode>();
			ResourceDataByKey = new Dictionary<object, GanttResourceData>();
			ResourceColorsRest = new List<Color>();
			UsedResourceColors = new Dictionary<object, Color>();
			DaytimeBaseFactor = 1;
			InvalidatedInvalidConnectors = new HashSet<GanttConnectorData>();
			InvalidConnectors = new HashSet<GanttConnectorData>();
			// The viewport starts with no rows, zero extent and a zero time span until real rows
			// are laid out.
			Viewport = new LogicalToDisplay(new ReadOnlyCollection<GanttViewportRow>(EmptyArray<GanttViewportRow>.Instance), 0, TimeSpan.Zero, GetNodeByVisibleIndex, x => x.VisibleIndex, null);
			InitializeMappings();
			NodeIncomingConnectorsProcessor = ItemLinksProcessor.NodeConnectorsProcessor(this, ConnectorPointType.End);
			NodeOutgoingConnectorsProcessor = ItemLinksProcessor.NodeConnectorsProcessor(this, ConnectorPointType.Begin);
			NodeResourceLinksProcessor = ItemLinksProcessor.NodeResourceLinksProcessor(this);
			ResourceDataResourceLinksProcessor = ItemLinksProcessor.ResourceDataResourceLinksProcessor(this);
			// Collects nodes to delete and schedule lists into one data object and hands it to
			// DeleteAndSchedule; the third delegate reports whether the task controller is
			// update-locked.
			deleteAndScheduleAction = new PostponedAction<DeleteAndScheduleActionData>(
				() => new DeleteAndScheduleActionData(ScheduleActionData.Lists(), new HashSet<GanttNode>()),
				x => GanttViewEditingActions.DeleteAndSchedule(this, x, true),
				() => this.TasksController().IsUpdateLocked);
			updateCriticalPathAction = new DispatcherAction(
				() => UpdateCriticalPath(),
				() => Dispatcher);
			TimescaleController = new TimescaleController(this);
			NavigationController = new NavigationController(this);
			NavigationController.Initialize();
			// The connector router is built by CreateRouter on the first read of
			// GanttConnectorRouter.
			ganttConnectorRouter = new Lazy<GanttConnectorRouter>(CreateRouter);
			// Read-only dependency properties are set through their property keys.
			SetValue(WorkdayRulesPropertyKey, new WorkdayRuleCollection());
			SetValue(WorkingTimeRulesPropertyKey, new WorkingTimeRuleCollection());
			SetValue(StripLinesPropertyKey, CreateStripLinesCollection());
			ganttConnectorRouter = new Lazy<GanttConnectorRouter>(CreateRouter);
			editState = new NoEditState(this);
		}
		/// <summary>
		/// Timescales are updated and refreshed only after base initialization, so they see every
		/// property value applied during initialization.
		/// </summary>
		public override void EndInit() {
			base.EndInit();
			TimescaleController.UpdateTimescales();
			TimescaleController.RefreshTimescales();
		}
		internal GanttControl Gantt { get { return (GanttControl)DataControl; } }
		internal GanttViewBehavior ViewBehavior { get { return (GanttViewBehavior)base.ViewBehavior; } }
		internal NavigationController NavigationController { get; }
		internal GanttConnectorRouter GanttConnectorRouter { get { return ganttConnectorRouter.Value; } }
		protected override DataViewBehavior CreateViewBehavior() {
			return new GanttViewBehavior(this);
		}
		internal void UpdateChartExtent(double extent) {
			ChartExtent = extent;
		}
		internal void UpdateChartOffset(double offset) {
			ChartOffset = offset;
		}
		/// <summary>
		/// Negative widths coerce to 0.
		/// </summary>
		double CoerceWidth(double value) {
			return Math.Max(0.0, value);
		}
		/// <summary>
		/// Any negative length, whatever its unit, becomes an absolute length of 0.
		/// </summary>
		GridLength CoerceGridLength(GridLength length) {
			if(length.Value >= 0)
				return length;
			return new GridLength(0);
		}
		internal void OnChartWidthChanged() {
			UpdateLayoutProperties();
			NavigationController.ChartWidthChanged();
		}
		TimeSpanRange CoerceZoomRange(TimeSpanRange zoomRange) {
			return new TimeSpanRange(zoomRange.Start.GreaterThanZero(), zoomRange.End.GreaterThanZero());
		}
		bool IsTouchOverlapScrollBars { get { return ScrollBarExtensions.GetScrollBarMode(ChartScrollBar) == ScrollBarMode.TouchOverlap; } }
		/// <summary>
		/// The vertical bar takes no width in touch-overlap mode, because it floats over content,
		/// or when it is collapsed.
		/// </summary>
		double ActualVerticalScrollBarWidth { get { return IsTouchOverlapScrollBars || ChartScrollBar.VerticalScrollBarVisibility == Visibility.Collapsed ? 0 : VerticalScrollBarWidth; } }
		/// <summary>
		/// In touch-overlap mode with a visible vertical bar, the horizontal bar is shortened so
		/// the two do not overlap, for example ChartWidth 500 and VerticalScrollBarWidth 17 give
		/// 483, clamped at 0.
		/// </summary>
		double ActualHorizontalScollBarWidth { get { return IsTouchOverlapScrollBars && ChartScrollBar.VerticalScrollBarVisibility != Visibility.Collapsed ? Math.Max(0, ChartWidth - VerticalScrollBarWidth) : ChartWidth; } }
		void UpdateLayoutProperties() {
			// All size updates go through EnqueueImmediateAction as a single batch, not as direct
			// assignments.
			EnqueueImmediateAction(() => {
				ChartScrollBar.Do(x => {
					x.Width = ActualHorizontalScollBarWidth;
					// The left margin of ActualSplitterWidth lines the scroll bar up with where
					// the chart starts.
					x.Margin = new Thickness(ActualSplitterWidth, 0.0, 0.0, 0.0);
				});
				UpdateChartScrollBar();
				// The header spans the chart, the vertical scroll bar and the right indent; the
				// indent is rounded to device pixels when layout rounding is on.
				this.GanttHeaderControl.Do(x => x.Width = ChartWidth + ActualVerticalScrollBarWidth + (UseLayoutRounding ? RightDataAreaIndent.RoundToDpi() : RightDataAreaIndent));
				GanttRowsPanelContainerControl.Do(x => x.Width = ChartWidth);
				GanttRowsPanelBackgroundControl.Do(x => x.Width = ChartWidth);
				DataPresenter?.Panel?.InvalidateMeasure();
			});
		}
		StripLineCollection CreateStripLinesCollection() {
			var result = new StripLineCollection(this);
			// Any change to strip lines recomputes the marked time intervals.
			result.CollectionChanged += (s, e) => TimescaleController.UpdateMarkedTimeIntervals();
			return result;
		}
		double GetUnusableTreeListWidth() {
			// Width inside the tree-list column that holds no cells: the left and right indents
			// plus the row indicator when it is shown.
			return ViewBehavior.LeftIndent + ViewBehavior.RightIndent + (this.ActualShowIndicator ? IndicatorWidth : 0);
		}
		/// <summary>
		/// Resolves TreeListWidth in three ways: an absolute value as is, a star value as a share
		/// of the presenter width, and auto through the callback.
		/// </summary>
		double GetTreeListWidth(Func<double> getAutomaticWidth) {
			var treeListAvailableWidth = TreeListWidth;
			if(treeListAvailableWidth.IsAbsolute)
				return treeListAvailableWidth.Value;
			if(treeListAvailableWidth.IsStar) {
				// An infinite measure constraint gives 0, as does a missing presenter; otherwise
				// the splitter width is subtracted, with a floor of 0.
				double starValue = DataPresenter.Return(
					x => !double.IsInfinity(x.LastConstraint.Width)
						? Math.Max(0, x.LastConstraint.Width - SplitterWidth)
						: 0,
					() => 0);
				// A star value s takes s/(s+1) of the space; for example, 995 available with star
				// 1 gives 497.5, and with star 3 gives 746.25.
				return starValue * treeListAvailableWidth.Value / (treeListAvailableWidth.Value + 1);
			}
			// Auto mode clamps the callback result at 0.
			return Math.Max(0, getAutomaticWidth.Invoke());
		}
		internal void OffsetTreeList(double offset) {
			// Moves the splitter by offset pixels while keeping the current unit type of
			// TreeListWidth.
			TreeListWidth = CalculateTreeListLength(ActualTreeListWidth + offset);
		}
		GridLength CalculateTreeListLength(double width) {
			var maxWidth = DataPresenter.LastConstraint.Width - SplitterWidth;
			width = Math.Min(width, maxWidth);
			if(TreeListWidth.IsStar) {
				// Inverts the s/(s+1) share: width w of max m gives star w/(m-w), for example
				// 497.5 of 995 gives 1. When w equals m, the star becomes m itself, which avoids a
				// division by zero and gives a share close to 1.
				double starWidth = maxWidth == width ? maxWidth : width / (maxWidth - width);
				return new GridLength(starWidth, GridUnitType.Star);
			}
			return new GridLength(width);
		}
		double GetAvailableTreeListWidth() {
			// The available width in auto mode is the whole presenter constraint minus the
			// unusable width, so the tree list may fill everything.
			return GetTreeListWidth(() => DataPresenter.Return(x => x.LastConstraint.Width - GetUnusableTreeListWidth(), () => 0)).RoundToDpi();
		}
		double GetActualTreeListWidth() {
			// The actual width in auto mode follows the content, meaning the horizontal extent of
			// the columns plus the unusable width.
			return GetTreeListWidth(() => ViewBehavior.HorizontalExtent + GetUnusableTreeListWidth()).RoundToDpi();
		}
		protected internal override double MaxAvailableWidth { get { return GetAvailableTreeListWidth(); } }
		protected internal sealed override LayoutAssigner CreatePrintLayoutAssigner() { return PrintGanttLayoutAssigner.PrintGanttPrinting; }
		internal sealed override IRootDataNode CreateRootPrintingNode(DataTreeBuilder treeBuilder, Size pageSize) {
			return new GanttRootPrintingNode((GanttPrintingDataTreeBuilder)treeBuilder, pageSize, PrintWholeGanttInfo.Create(this));
		}
		internal override DocumentPreviewOptions GetDocumentPreviewOptions() {
			if(PrintArea == PrintArea.TreeList)
				return base.GetDocumentPreviewOptions();
			var result = new DocumentPreviewOptions();
			// When printing covers more than the tree list, every export format except Image and
			// Pdf is hidden.
			Enum.GetValues(typeof(DevExpress.DalratraPrinting.ExportFormat)).Cast<DalratraPrinting.ExportFormat>().Where(f => f != DalratraPrinting.ExportFormat.Image && f != DalratraPrinting.ExportFormat.Pdf).ForEach(result.HiddenExportFormats.Add);
			return result;
		}
		internal sealed override bool ShouldUpdateTopRowBricks { get { return true; } }
		/// <summary>
		/// Uses the print-specific margin when one is set, and falls back to ScrollMargin
		/// otherwise.
		/// </summary>
		internal double ActualPrintGanttAreaScrollMargin { get { return PrintGanttAreaScrollMargin ?? ScrollMargin; } }
		protected internal override double AdditionalElementWidth {
			get { return ChartWidth; }
			set {
				// An infinite width from an unconstrained measure becomes 0.
				ChartWidth = double.IsInfinity(value) ? 0 : value;
				// The splitter gets only the space left after the tree list; for example,
				// constraint 1000, tree list 998 and SplitterWidth 5 give 2.
				ActualSplitterWidth = Math.Min(SplitterWidth, Math.Max(0, DataPresenter.Return(x => x.LastConstraint.Width, () => 0) - ActualTreeListWidth)).RoundToDpi();
			}
		}
		protected internal override double ActualColumnsWidth {
			get {
				// Reading this property also stores ActualTreeListWidth, which the
				// AdditionalElementWidth setter and OffsetTreeList rely on.
				ActualTreeListWidth = GetActualTreeListWidth();
				return ActualTreeListWidth;
			}
		}
		protected internal override double AdditionalElementOffset { get { return SplitterWidth.RoundToDpi(); } }
		protected internal override double ActualAdditionalElementOffset { get { return ActualSplitterWidth; } }
		internal GanttScrollBarContainer ChartScrollBar {
			get { return chartScrollBar; }
			private set {
				// Assigning the same instance again returns early, so handlers and command
				// bindings are not added twice.
				if(chartScrollBar == value) {
					return;
				}
				if(chartScrollBar != null) {
					// Unhooks the old scroll bar fully, including its command bindings, before the
					// new one is attached.
					chartScrollBar.Update(x => {
						x.ValueChanged -= ChartScrollBar_ValueChanged;
						x.Scroll -= ChartScrollBar_Scroll;
						x.CommandBindings.Clear();
					});
				}
				chartScrollBar = value;
				if(chartScrollBar != null) {
					chartScrollBar.Attach(x => {
						x.ValueChanged += ChartScrollBar_ValueChanged;
						x.Scroll += ChartScrollBar_Scroll;
						// The scroll bar's own line, page and offset commands are sent to chart
						// navigation, and are enabled only while NavigationController allows
						// navigation.
						x.CommandBindings.Add(new CommandBinding(ScrollBar.LineLeftCommand, (d, e) => OnLineLeft(), (d, e) => CanExecuteChartNavigation(e)));
						x.CommandBindings.Add(new CommandBinding(ScrollBar.LineRightCommand, (d, e) => OnLineRight(), (d, e) => CanExecuteChartNavigation(e)));
						x.CommandBindings.Add(new CommandBinding(ScrollBar.PageLeftCommand, (d, e) => OnPageLeft(), (d, e) => CanExecuteChartNavigation(e)));
						x.CommandBindings.Add(new CommandBinding(ScrollBar.PageRightCommand, (d, e) => OnPageRight(), (d, e) => CanExecuteChartNavigation(e)));
						x.CommandBindings.Add(new CommandBinding(ScrollBar.ScrollToHorizontalOffsetCommand, (d, e) => OnHorizontalScrollCommand(e), (d, e) => CanExecuteChartNavigation(e)));
						UpdateLayoutProperties();
					});
				}
			}
		}
		void CanExecuteChartNavigation(CanExecuteRoutedEventArgs eventArgs) {
			eventArgs.CanExecute = NavigationController.CanPerformNavigation;
		}
		void ChartScrollBar_Scroll(object sender, ScrollEventArgs e) {
			NavigationController.OnScroll(e.ScrollEventType);
		}
		void ChartScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
			// Scroll bar value changes are not written back to ChartOffset while ScrollBarLocker
			// is locked.
			ScrollBarLocker.DoIfNotLocked(() => { ChartOffset = e.NewValue; });
		}
		void OnLineLeft() {
			NavigationController.ScrollLeft(scrollStep);
		}
		void OnLineRight() {
			NavigationController.ScrollRight(scrollStep);
		}
		void OnPageLeft() {
			// If resetting a range extension consumes the page command, nothing scrolls; otherwise
			// the bar moves by one chart width.
			if(!NavigationController.ResetRangeExtension())
				ChartScrollBar.Update(x => x.Value -= ChartWidth);
		}
		void OnPageRight() {
			if(!NavigationController.ResetRangeExtension())
				ChartScrollBar.Update(x => x.Value += ChartWidth);
		}
		void OnHorizontalScrollCommand(ExecutedRoutedEventArgs e) {
			NavigationController.Scroll(Convert.ToDouble(e.Parameter));
		}
		void ExecuteScrollCommand(RoutedCommand command, object parameter = null) {
			ChartScrollBar.Update(x => {
				// Goes through CanExecute, so the CanExecuteChartNavigation gate also applies to
				// programmatic scrolling.
				if(command.CanExecute(parameter, x))
					command.Execute(parameter, x);
			});
		}
		Point? LastChartPosition {
			get {
				// The chart fills the rightmost ChartWidth of the presenter; for example,
				// presenter 800, chart 500 and mouse X 350 give chart X 50. A negative X means the
				// mouse is over the tree list, and the result is null.
				var x = ViewBehavior.LastMousePosition.X - (ScrollContentPresenter.ActualWidth - ChartWidth);
				return x < 0 ? (Point?)null : new Point(x, ViewBehavior.LastMousePosition.Y);
			}
		}
		bool IsMouseInsideGanttArea { get { return LastChartPosition.HasValue; } }
		/// <summary>
		/// Over the chart, scrolling in any direction is always allowed, whatever the grid's
		/// limits.
		/// </summary>
		protected internal override bool CanScrollLeft() { return IsMouseInsideGanttArea || base.CanScrollLeft(); }
		protected internal override bool CanScrollRight() { return IsMouseInsideGanttArea || base.CanScrollRight(); }
		protected internal override bool CanScrollUp() { return IsMouseInsideGanttArea || base.CanScrollUp(); }
		protected internal override bool CanScrollDown() { return IsMouseInsideGanttArea || base.CanScrollDown(); }
		void ExecuteGanttNavigationAction(Action chartAction, Action gridAction, Func<bool> additionalGanttCondition = null) {
			// When the edit state forbids navigation, input is dropped and neither the chart nor
			// the grid acts.
			if(!editState.AllowNavigation) {
				return;
			}
			// With the mouse over the chart but the extra condition false, the grid action runs.
			// With the condition true but navigation unavailable, nothing runs.
			if(IsMouseInsideGanttArea && (additionalGanttCondition?.Invoke() ?? true)) {
				if(NavigationController.CanPerformNavigation)
					chartAction();
			}
			else
				gridAction();
		}
		protected internal override void ScrollToHorizontalOffset(double offset, bool useAccumulator) {
			ExecuteGanttNavigationAction(
				() => ExecuteScrollCommand(ScrollBar.ScrollToHorizontalOffsetCommand, offset),
				() => base.ScrollToHorizontalOffset(offset, useAccumulator));
		}
		protected internal override void ScrollToVerticalOffset(double offset, bool useAccumulator) {
			// Over the chart, a vertical scroll zooms only while Ctrl is held; otherwise the grid
			// scrolls.
			ExecuteGanttNavigationAction(
				() => ChangeZoom(offset),
				() => base.ScrollToVerticalOffset(offset, useAccumulator),
				() => KeyboardService.HasModifier(ModifierKeys.Control));
		}
		protected internal override void MouseWheelUp(int lineCount) {
			ExecuteGanttNavigationAction(
				() => ZoomIn(LastChartPosition),
				() => base.MouseWheelUp(lineCount),
				() => KeyboardService.HasModifier(ModifierKeys.Control));
		}
		protected internal override void MouseWheelDown(int lineCount) {
			ExecuteGanttNavigationAction(
				() => ZoomOut(LastChartPosition),
				() => base.MouseWheelDown(lineCount),
				() => KeyboardService.HasModifier(ModifierKeys.Control));
		}
		protected internal override void MouseWheelLeft(int lineCount) {
			ExecuteGanttNavigationAction(
				() => OnLineLeft(),
				() => base.MouseWheelLeft(lineCount));
		}
		protected internal override void MouseWheelRight(int lineCount) {
			ExecuteGanttNavigationAction(
				() => OnLineRight(),
				() => base.MouseWheelRight(lineCount));
		}
		protected internal override void TouchHorizontalOffset(double delta) {
			ExecuteGanttNavigationAction(
				() => ExecuteScrollCommand(ScrollBar.ScrollToHorizontalOffsetCommand, delta),
				() => base.TouchHorizontalOffset(delta));
		}
		protected internal override void ProcessManipulationScaling(Vector scale) {
			ExecuteGanttNavigationAction(
				() => NavigationController.Zoom(scale.X, LastChartPosition),
				() => base.ProcessManipulationScaling(scale));
		}
		internal void ProcessNavigation() {
			UpdateEditState(x => x.ProcessNavigation());
		}
		void ChangeZoom(double offset) {
			// A positive offset zooms in; zero or a negative offset zooms out.
			if(offset > 0)
				ZoomIn(LastChartPosition);
			else
				ZoomOut(LastChartPosition);
		}
		internal override bool RequestUIUpdate() {
			// The edit state can veto UI updates before the base request is made.
			return editState.AllowUIUpdate && base.RequestUIUpdate();
		}
		internal override bool CommitEditingImpl(bool forceCommit, bool cleanError = false) {
			// The flag lets CoerceFocusedRowHandle accept focus changes made during a commit even
			// when navigation is blocked; finally clears it even if the commit throws.
			commitEditingInProgress = true;
			try {
				return base.CommitEditingImpl(forceCommit, cleanError);
			}
			finally {
				commitEditingInProgress = false;
			}
		}
		internal override int CoerceFocusedRowHandle(int newValue) {
			// The focused row is kept unless a commit is running, the edit state allows
			// navigation, or the data controller is update-locked.
			if(!commitEditingInProgress && !editState.AllowNavigation && !DataProvider.Controller.IsUpdateLocked)
				return FocusedRowHandle;
			return base.CoerceFocusedRowHandle(newValue);
		}
		internal override bool CanShowEditor(int rowHandle, ColumnBase column) {
			return editState.AllowNavigation && base.CanShowEditor(rowHandle, column);
		}
		internal MouseService MouseService { get; }
		internal KeyboardService KeyboardService { get; }
		/// <summary>
		/// The edit state object is replaced by whatever the update returns, so each state decides
		/// the next one.
		/// </summary>
		void UpdateEditState(Func<GanttViewEditState, GanttViewEditState> update) { editState = update(editState); }
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			// The base handling runs first, and the view's own mouse-move logic runs after it.
			ViewMouseMove();
		}
	}
}
