/*
 * Represents one Gantt task as a tree-list node that holds its scheduled and baseline dates,
 * durations, progress, name, connectors and resource links. Update pulls these values from the
 * bound row through the view's mapping data and reports what changed as a Changes flag set.
 * Calculated columns read them through GetCalculatedData and write them through SetCalculatedData,
 * which also derives the paired date or duration with the view's duration calculator and writes it
 * back to the source field. The controller hooks register the node key on attach; on teardown they
 * refresh the parent's task kind, detach the node and unregister it. GanttNodeExtensions adds
 * traversal, visibility and row-lookup helpers over these nodes, and GanttStandaloneRowData is a
 * row data kept out of the update queue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Data;
using DevExpress.Data.TreeList;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System.Linq;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid.Native;
namespace DevExpress.Garsator.Gantt {
	public sealed class GanttNode : TreeListNode {
		[Flags]
		internal enum Changes {
			None = 0,
			StartDate = 1 << 0,
			FinishDate = 1 << 1,
			Duration = 1 << 2,
			Progress = 1 << 3,
			Name = 1 << 4,
			BaselineStartDate = 1 << 5,
			BaselineFinishDate = 1 << 6,
			BaselineDuration = 1 << 7
		}
		GanttTaskKind taskKind;
		bool isCritical;
		/// <summary>
		/// UninitializeController unregisters the key only when this is non-null.
		/// </summary>
		internal object Key;
		internal GanttNode OldParent;
		/// <summary>
		/// GraphWalker follows the EndNode of each of these connectors as a successor, and
		/// UpdateDurationCalculatorDependentData revalidates every one of them.
		/// </summary>
		internal ObservableCollection<GanttConnectorData> OutgoingConnectors = new ObservableCollection<GanttConnectorData>();
		/// <summary>
		/// Its attached data backs IncomingConnectors; it is given a callback that does nothing.
		/// </summary>
		internal readonly NodeLinksProcessor<GanttConnectorData> PredecessorLinksProcessor;
		/// <summary>
		/// Its callback refreshes the resource links of the node's row data, and does nothing when
		/// the node has no GanttRowData.
		/// </summary>
		internal readonly NodeLinksProcessor<GanttResourceLinkData> ResourceLinksProcessor;
		internal object Range = DateTimeRangeExtensions.InvalidRange;
		/// <summary>
		/// The base receives whether a controller was supplied; a controller is stored through
		/// SetController, otherwise the value becomes the node's Content.
		/// </summary>
		internal GanttNode(Either<GanttDataController, object> controllerOrContent)
			: base(controllerOrContent.IsLeft()) {
			controllerOrContent.Match<object>(SetController, content => Content = content);
			PredecessorLinksProcessor = new NodeLinksProcessor<GanttConnectorData>(delegate { });
			ResourceLinksProcessor = new NodeLinksProcessor<GanttResourceLinkData>(() => this.GetRowData()?.UpdateResourceLinks());
		}
		protected override void InitializeController() {
			base.InitializeController();
			// Root nodes and nodes created while a new node is being added get no key
			// registration.
			if(IsRootNode || Controller.IsAddingNewNode)
				return;
			GanttDataFlows.InitializeNodeKey(Controller.DataProvider.View, this);
		}
		/// <summary>
		/// Teardown order matters: parent refresh, detach, uninitialize, key removal, and only then
		/// the base call that drops the controller.
		/// </summary>
		protected override void UninitializeController(TreeListDataControllerBase oldController) {
			GanttDataController controller = (GanttDataController)oldController;
			GanttView view = controller.DataProvider.View;
			// The parent's task kind is refreshed before detaching, while this node is still one of
			// its children: oneChildIsDead counts it as gone.
			if(IsAttached) {
				GanttNode parent = GanttNodeExtensions.ParentNode(this);
				if(parent != null && parent.IsAttached) {
					// While updates are locked the recomputation is deferred by flagging the
					// parent instead of running it now.
					if(controller.IsUpdateLocked)
						parent.TaskKindInvalidated = true;
					else
						GanttDataFlows.UpdateTaskKind(parent, view, false, true);
				}
				GanttDataFlows.DetachNode(view, this);
			}
			if(IsInitialized)
				GanttDataFlows.UninitializeNode(view, this);
			if(Key != null)
				GanttDataFlows.UninitializeNodeKey(view, this);
			base.UninitializeController(oldController);
		}
		internal GanttDataController Controller { get { return (GanttDataController)base.Controller; } }
		public GanttTaskKind TaskKind {
			get { return taskKind; }
			internal set {
				// Raises PropertyChanged only when the kind actually changes.
				if(taskKind == value) return;
				taskKind = value;
				RaisePropertyChanged("TaskKind");
			}
		}
		public bool IsCritical {
			get { return isCritical; }
			internal set {
				if(isCritical == value) return;
				isCritical = value;
				RaisePropertyChanged("IsCritical");
			}
		}
		/// <summary>
		/// Checked during teardown so UninitializeNode runs only for nodes that were initialized.
		/// </summary>
		internal bool IsInitialized;
		/// <summary>
		/// Checked during teardown so parent refresh and DetachNode run only for attached nodes.
		/// </summary>
		internal bool IsAttached;
		internal bool AttachOnInitialize;
		internal bool UpdateConnectorsPointsOnInitialize;
		internal bool UpdateConnectorsDisplayOnInitialize;
		internal bool DataInvalidated;
		/// <summary>
		/// Set on a parent during teardown under an update lock in place of an immediate
		/// UpdateTaskKind call.
		/// </summary>
		internal bool TaskKindInvalidated;
		/// <summary>
		/// Start and finish dates are concatenated with no separator between them.
		/// </summary>
		public override string ToString() { return TaskKind + " " + StartDate + FinishDate; }
		/// <summary>
		/// Picks what to refresh when the duration calculator changes: a mapped Duration is re-read
		/// from its source path (Right); otherwise, if both dates are mapped, Duration is
		/// recomputed from them (Left); otherwise null means nothing is refreshed.
		/// </summary>
		static Either<GanttColumnBindingSource, string>? DurationCalculatorDependentColumn(GanttView view) {
			if(view.TaskDurationMappingData.HasMapping)
				return (Either<GanttColumnBindingSource, string>)Either.AsRight(view.TaskDurationMappingData.Path);
			if(view.TaskStartDateMappingData.HasMapping && view.TaskFinishDateMappingData.HasMapping)
				return (Either<GanttColumnBindingSource, string>)Either.AsLeft(GanttColumnBindingSource.Duration);
			return null;
		}
		/// <summary>
		/// Same choice as DurationCalculatorDependentColumn, made for the baseline mappings.
		/// </summary>
		static Either<GanttColumnBindingSource, string>? DurationCalculatorDependentBaselineColumn(GanttView view) {
			if(view.TaskBaselineDurationMappingData.HasMapping)
				return (Either<GanttColumnBindingSource, string>)Either.AsRight(view.TaskBaselineDurationMappingData.Path);
			if(view.TaskBaselineStartDateMappingData.HasMapping && view.TaskBaselineFinishDateMappingData.HasMapping)
				return (Either<GanttColumnBindingSource, string>)Either.AsLeft(GanttColumnBindingSource.BaselineDuration);
			return null;
		}
		/// <summary>
		/// A Left column is recalculated on the node; a Right path is re-read from the data source.
		/// </summary>
		static void UpdateColumn(GanttView view, Either<GanttColumnBindingSource, string>? column, GanttNode node) {
			if(!column.HasValue)
				return;
			column.Value.Match(
				leftColumn => node.Calculate(leftColumn, view),
				rightColumn => GanttDataFlows.UpdateNodeData(view, node, rightColumn));
		}
		/// <summary>
		/// The column choices are made once for the view and then applied to every node it
		/// enumerates.
		/// </summary>
		internal static void UpdateDurationCalculatorDependentData(GanttView view) {
			Either<GanttColumnBindingSource, string>? column = DurationCalculatorDependentColumn(view);
			Either<GanttColumnBindingSource, string>? baseline = DurationCalculatorDependentBaselineColumn(view);
			foreach(GanttNode node in GanttViewExtensions.Nodes(view)) {
				UpdateColumn(view, column, node);
				UpdateColumn(view, baseline, node);
				foreach(GanttConnectorData connector in node.OutgoingConnectors)
					GanttDataFlows.UpdateConnectorIsInvalid(view, connector);
			}
		}
		/// <summary>
		/// Each case derives one value from the other two, e.g. Duration from StartDate and
		/// FinishDate. Sources without a date/duration triple, such as Progress or Name, throw.
		/// </summary>
		internal void Calculate(GanttColumnBindingSource column, GanttView view) {
			switch(column) {
				case GanttColumnBindingSource.Duration: Duration = GanttViewDurationCalculatorActions.TaskDuration(view, StartDate, FinishDate); break;
				case GanttColumnBindingSource.BaselineDuration: BaselineDuration = GanttViewDurationCalculatorActions.TaskDuration(view, BaselineStartDate, BaselineFinishDate); break;
				case GanttColumnBindingSource.FinishDate: FinishDate = GanttViewDurationCalculatorActions.TaskFinishDate(view, StartDate, Duration); break;
				case GanttColumnBindingSource.BaselineFinishDate: BaselineFinishDate = GanttViewDurationCalculatorActions.TaskFinishDate(view, BaselineStartDate, BaselineDuration); break;
				case GanttColumnBindingSource.StartDate: StartDate = GanttViewDurationCalculatorActions.TaskStartDate(view, Duration, FinishDate); break;
				case GanttColumnBindingSource.BaselineStartDate: BaselineStartDate = GanttViewDurationCalculatorActions.TaskStartDate(view, BaselineDuration, BaselineFinishDate); break;
				default: throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Returns false when the field name is not a calculated column. Otherwise it stores the
		/// value, derives its partner and writes the partner to the source field. Editing StartDate
		/// keeps Duration and recomputes FinishDate, so the task moves rather than stretching.
		/// </summary>
		internal bool SetCalculatedData(GanttView view, string fieldName, object value) {
			GanttColumnBindingSource? mapping = GanttView.GetMappingByCalculatedColumnFieldName(fieldName);
			if(!mapping.HasValue)
				return false;
			object pairValue; GanttColumnBindingSource pairMapping;
			switch(mapping.GetValueOrDefault(GanttColumnBindingSource.Duration)) {
				case GanttColumnBindingSource.Duration:
					// When ToTimeSpan yields null, the duration becomes TimeSpan.Zero.
					TimeSpan duration = value.ToTimeSpan().GetValueOrDefault();
					Duration = duration;
					pairMapping = GanttColumnBindingSource.FinishDate;
					pairValue = GanttViewDurationCalculatorActions.TaskFinishDate(view, StartDate, duration);
					break;
				case GanttColumnBindingSource.BaselineDuration:
					TimeSpan baselineDuration = value.ToTimeSpan().GetValueOrDefault();
					BaselineDuration = baselineDuration;
					pairMapping = GanttColumnBindingSource.BaselineFinishDate;
					pairValue = GanttViewDurationCalculatorActions.TaskFinishDate(view, BaselineStartDate, baselineDuration);
					break;
				case GanttColumnBindingSource.FinishDate:
					// A null or non-convertible value is stored as a null finish date.
					DateTime? finishDate = value.ToDateTime();
					FinishDate = finishDate;
					pairMapping = GanttColumnBindingSource.Duration;
					pairValue = GanttViewDurationCalculatorActions.TaskDuration(view, StartDate, finishDate);
					break;
				case GanttColumnBindingSource.BaselineFinishDate:
					DateTime? baselineFinishDate = value.ToDateTime();
					BaselineFinishDate = baselineFinishDate;
					pairMapping = GanttColumnBindingSource.BaselineDuration;
					pairValue = GanttViewDurationCalculatorActions.TaskDuration(view, BaselineStartDate, baselineFinishDate);
					break;
				case GanttColumnBindingSource.StartDate:
					DateTime? startDate = value.ToDateTime();
					StartDate = startDate;
					pairMapping = GanttColumnBindingSource.FinishDate;
					pairValue = GanttViewDurationCalculatorActions.TaskFinishDate(view, startDate, Duration);
					break;
				case GanttColumnBindingSource.BaselineStartDate:
					DateTime? baselineStartDate = value.ToDateTime();
					BaselineStartDate = baselineStartDate;
					pairMapping = GanttColumnBindingSource.BaselineFinishDate;
					pairValue = GanttViewDurationCalculatorActions.TaskFinishDate(view, baselineStartDate, BaselineDuration);
					break;
				default: throw new InvalidOperationException();
			}
			// If the partner has no usable source field, the node keeps the new value but false is
			// returned and nothing is written back.
			string pairFieldName = view.NonCalculatedFieldName(pairMapping);
			if(pairFieldName.IsEmptyOrDot())
				return false;
			view.SetNodeValueCore(this, pairFieldName, pairValue);
			return true;
		}
		/// <summary>
		/// Connectors whose end is this node, as attached by PredecessorLinksProcessor.
		/// </summary>
		internal IList<GanttConnectorData> IncomingConnectors { get { return PredecessorLinksProcessor.AttachedData; } }
		internal IList<GanttResourceLinkData> ResourceLinks { get { return ResourceLinksProcessor.AttachedData; } }
		DateTime? _StartDate;
		DateTime? _FinishDate;
		TimeSpan _Duration;
		double _Progress;
		string _Name;
		DateTime? _BaselineStartDate;
		DateTime? _BaselineFinishDate;
		TimeSpan _BaselineDuration;
		/// <summary>
		/// Each setter compares with Equals, so assigning an equal value, or null over null, raises
		/// no notification.
		/// </summary>
		public DateTime? StartDate { get { return _StartDate; } internal set { if(Equals(value, _StartDate)) return; _StartDate = value; RaisePropertyChanged("StartDate"); } }
		public DateTime? FinishDate { get { return _FinishDate; } internal set { if(Equals(value, _FinishDate)) return; _FinishDate = value; RaisePropertyChanged("FinishDate"); } }
		public TimeSpan Duration { get { return _Duration; } internal set { if(value.Equals(_Duration)) return; _Duration = value; RaisePropertyChanged("Duration"); } }
		public double Progress { get { return _Progress; } internal set { if(value.Equals(_Progress)) return; _Progress = value; RaisePropertyChanged("Progress"); } }
		public string Name { get { return _Name; } internal set { if(value == _Name) return; _Name = value; RaisePropertyChanged("Name"); } }
		public DateTime? BaselineStartDate { get { return _BaselineStartDate; } internal set { if(Equals(value, _BaselineStartDate)) return; _BaselineStartDate = value; RaisePropertyChanged("BaselineStartDate"); } }
		public DateTime? BaselineFinishDate { get { return _BaselineFinishDate; } internal set { if(Equals(value, _BaselineFinishDate)) return; _BaselineFinishDate = value; RaisePropertyChanged("BaselineFinishDate"); } }
		public TimeSpan BaselineDuration { get { return _BaselineDuration; } internal set { if(value.Equals(_BaselineDuration)) return; _BaselineDuration = value; RaisePropertyChanged("BaselineDuration"); } }
		/// <summary>
		/// A null or empty propertyName refreshes every mapping; otherwise only mappings matching
		/// that property are updated. The two link selectors are refreshed too but add nothing to
		/// the returned flags.
		/// </summary>
		internal Changes Update(string propertyName, GanttView view) {
			Changes result = Changes.None;
			bool updateAll = string.IsNullOrEmpty(propertyName);
			result |= view.TaskStartDateMappingData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskFinishDateMappingData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskDurationMappingData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskProgressMappingData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskNameMappingData.UpdateItem(this, updateAll, propertyName);
			view.TaskPredecessorLinksSelectorData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskBaselineStartDateMappingData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskBaselineFinishDateMappingData.UpdateItem(this, updateAll, propertyName);
			result |= view.TaskBaselineDurationMappingData.UpdateItem(this, updateAll, propertyName);
			view.TaskResourceLinksSelectorData.UpdateItem(this, updateAll, propertyName);
			return result;
		}
		/// <summary>
		/// Maps the reserved calculated-column field names to node values; for any other name it
		/// returns false and leaves value unchanged.
		/// </summary>
		internal static bool GetCalculatedData(string fieldName, GanttNode node, ref object value) {
			switch(fieldName) {
				case "DX$GanttCalcStartDate": value = node.StartDate; return true;
				case "DX$GanttCalcFinishDate": value = node.FinishDate; return true;
				case "DX$GanttCalcDuration": value = node.Duration; return true;
				case "DX$GanttCalcProgress": value = node.Progress; return true;
				case "DX$GanttCalcName": value = node.Name; return true;
				case "DX$GanttCalcBaselineStartDate": value = node.BaselineStartDate; return true;
				case "DX$GanttCalcBaselineFinishDate": value = node.BaselineFinishDate; return true;
				case "DX$GanttCalcBaselineDuration": value = node.BaselineDuration; return true;
				case "DX$GanttCalcResourceLinks": value = node.ResourceLinks; return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the controller only so the method fits the Func shape that Match requires.
		/// </summary>
		object SetController(GanttDataController controller) { base.Controller = controller; return controller; }
	}
	static class GanttNodeExtensions {
		static public DateTime? StartDate(this TaskBoundsType type, GanttNode node) { return type == TaskBoundsType.Baseline ? node.BaselineStartDate : node.StartDate; }
		static public DateTime? FinishDate(this TaskBoundsType type, GanttNode node) { return type == TaskBoundsType.Baseline ? node.BaselineFinishDate : node.FinishDate; }
		static public TimeSpan Duration(this TaskBoundsType type, GanttNode node) { return type == TaskBoundsType.Baseline ? node.BaselineDuration : node.Duration; }
		/// <summary>
		/// Any bounds type other than Actual selects the baseline branch.
		/// </summary>
		static public TResult Match<TResult>(this TaskBoundsType type, Func<TResult> actualResult, Func<TResult> baselineResult) {
			if(type != TaskBoundsType.Actual)
				return baselineResult();
			return actualResult();
		}
		static public GanttView View(this GanttNode node) {
			return node.Controller.DataProvider.View;
		}
		static public GanttNode ParentNode(this GanttNode node) { return (GanttNode)node.ParentNode; }
		static public object Key(this Either<object, GanttNode> keyOrNode) {
			return keyOrNode.Match(key => key, node => node.Key);
		}
		static public IEnumerable<GanttNode> Nodes(this GanttNode node) { return node.Nodes.Cast<GanttNode>(); }
		/// <summary>
		/// Yields the node itself followed by all of its descendants, not only its direct children.
		/// </summary>
		static public IEnumerable<GanttNode> GetSelfAndChildren(this GanttNode node) {
			return node.Yield().Flatten<GanttNode>(x => Nodes(x));
		}
		static public IEnumerable<GanttNode> GetChildren(this GanttNode node) {
			// Drops the node itself, leaving every descendant at any depth.
			return node.GetSelfAndChildren().Skip(1);
		}
		/// <summary>
		/// Walks upward through parents, downward through child nodes, and forward through
		/// connector end nodes; ends held in Left form are skipped by Rights.
		/// </summary>
		public static readonly GraphWalker<GanttNode> GraphWalker =
			new GraphWalker<GanttNode>(
				x => (GanttNode)x.ParentNode,
				x => Nodes(x),
				x => x.OutgoingConnectors.Select(connector => connector.EndNode).Rights()
			);
		/// <summary>
		/// A node without children yields itself, so a leaf passed in returns just that node.
		/// </summary>
		static public IEnumerable<GanttNode> GetLeafs(this GanttNode node) {
			if(!node.HasChildren) yield return node;
			else foreach(GanttNode i in Nodes(node).SelectMany(GetLeafs))
					yield return i;
		}
		static public IEnumerable<GanttConnectorData> Connectors(this GanttNode node) {
			return node.IncomingConnectors.Concat(node.OutgoingConnectors);
		}
		/// <summary>
		/// Returns Rect.Empty when the node has no GanttRowControl attached to its row.
		/// </summary>
		static public Rect GetTaskRenderBounds(this GanttNode node) {
			GanttRowControl rowControl = node.GetRowControl();
			return rowControl == null ? Rect.Empty : rowControl.GetTaskElementBounds();
		}
		static public GanttRowControl GetRowControl(this GanttNode node) {
			RowDataBase rowData = node.View().GetRowData(node.RowHandle);
			if(rowData == null) return null;
			return rowData.AdditionalElement as GanttRowControl;
		}
		static public GanttRowData GetRowData(this GanttNode node) {
			return node.View().GetRowData(node.RowHandle) as GanttRowData;
		}
		static public IEnumerable<GanttNode> GetParents(this GanttNode node) {
			return GraphWalker.EnumerateParents(node);
		}
		static bool AllParentsAreExpanded(this GanttNode node) {
			return node.GetParents().All(x => x.IsExpanded);
		}
		/// <summary>
		/// A node counts as visible only when it is visible itself and every ancestor returned by
		/// GraphWalker is expanded.
		/// </summary>
		static public bool ActualIsVisible(this GanttNode node) {
			return node.IsVisible && node.AllParentsAreExpanded();
		}
		static public DateTimeRange GetVisibleRange(this GanttNode node, GanttView view) {
			return node.GetDateTimeRange().MakeVisibleRange(view);
		}
		/// <summary>
		/// Falls back to InvalidRange when MaybeRange yields no range for the node's start and
		/// finish dates.
		/// </summary>
		static public DateTimeRange GetDateTimeRange(this GanttNode node) {
			DateTimeRange? result = DateTimeRangeExtensions.MaybeRange(node.StartDate, node.FinishDate);
			return result.HasValue ? result.Value : DateTimeRangeExtensions.InvalidRange;
		}
		static public bool IsMilestone(this GanttNode node) { return node.TaskKind == GanttTaskKind.Milestone; }
		/// <summary>
		/// Resolves the node through the element's DataContext; elements without a GanttRowData
		/// give null.
		/// </summary>
		public static GanttNode GetNode(this FrameworkElement element) {
			GanttRowData rowData = element.GetRowData();
			if(rowData == null) return null;
			return rowData.Node();
		}
		public static GanttRowData GetRowData(this FrameworkElement element) {
			return element == null ? null : element.DataContext as GanttRowData;
		}
		public static bool IsEmpty(this GanttNode node) {
			return node.Content == null;
		}
		public static bool IsConnected(this GanttNode node) {
			return node.IncomingConnectors.Count > 0 || node.OutgoingConnectors.Count > 0;
		}
		/// <summary>
		/// Refreshes the cells of every column bound to the given source, and does nothing when the
		/// node has no row data.
		/// </summary>
		public static void UpdateCellData(this GanttNode node, GanttColumnBindingSource columnBindingSource) {
			node.GetRowData().Do(x => node.View().ColumnsCore.Cast<GanttColumn>().Where(column => column.BindTo == columnBindingSource)
				.ForEach(column => ((GridDataBase)x.GetCellDataByColumn(column))?.UpdateValue(false)));
		}
	}
	/// <summary>
	/// Row data that opts out of the update queue, skips master-detail updates and presents its row
	/// with a plain ContentPresenter.
	/// </summary>
	class GanttStandaloneRowData : GanttRowData {
		internal GanttStandaloneRowData(DataTreeBuilder treeBuilder) : base(treeBuilder) {
			UseInUpdateQueue = false;
		}
		protected override void UpdateMasterDetailInfo(bool updateRowObjectIfRowExpanded, bool updateDetailRow) {
		}
		/// <summary>
		/// Cell data can be reused only when the row is not limited to a data-only update.
		/// </summary>
		internal override bool CanReuseCellData() { return !UpdateOnlyData; }
		protected override FrameworkElement CreateRowElement() { return new System.Windows.Controls.ContentPresenter(); }
	}
}
