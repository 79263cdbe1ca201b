/*
 * Connects the Gantt view's rule, strip-line and print-template properties to item generation,
 * turns grid cell edits into task date, duration and baseline updates, and queues task scheduling
 * and deletion. Each schedule or delete request is a transform of the pending delete/schedule data
 * handed to deleteAndScheduleAction.DoOrPostpone, and OnUpdateUnlocked later calls DoIfPostponed
 * on it. Cell edits call BeginCurrentRowEdit before changing the node, so rollback values are
 * captured first. Shared state includes nodeRollbackData, customRollbackData, newNodeRange and
 * onEndDataUpdateScheduleAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;
using System.Windows.Input;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.Native;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System.ComponentModel;

namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public MarkedTimeIntervalCollection MarkedTimeIntervals { get; } = new MarkedTimeIntervalCollection();

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public StripLineIntervalCollection StripLineIntervals { get; } = new StripLineIntervalCollection();

		static void WorkdayRulesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			// Generated items are new WorkdayRule instances stored in WorkdayRules. The collection
			// is passed through an "as ISupportInitialize" cast, which yields null when
			// WorkdayRules does not implement that interface.
			ItemsAttachedBehaviorCore<GanttView, WorkdayRule>.OnItemsSourcePropertyChanged(d, e, WorkdayRulesAttachedBehaviorProperty, WorkdayRuleTemplateProperty, WorkdayRuleTemplateSelectorProperty, null, x => x.WorkdayRules, _ => new WorkdayRule(), null, null, (((GanttView)d).WorkdayRules as ISupportInitialize), null, true, true, null, false);
		}
		static void WorkdayRuleTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<GanttView, WorkdayRule>.OnItemsGeneratorTemplatePropertyChanged(d, e, WorkdayRulesAttachedBehaviorProperty);
		}

		static void WorkingTimeRulesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			// Same wiring as the workday rules, but it generates WorkingTimeRule items into
			// WorkingTimeRules.
			ItemsAttachedBehaviorCore<GanttView, WorkingTimeRule>.OnItemsSourcePropertyChanged(d, e, WorkingTimeRulesAttachedBehaviorProperty, WorkingTimeRuleTemplateProperty, WorkingTimeRuleTemplateSelectorProperty, null, x => x.WorkingTimeRules, _ => new WorkingTimeRule(), null, null, (((GanttView)d).WorkingTimeRules as ISupportInitialize), null, true, true, null, false);
		}
		static void WorkingTimeRuleTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<GanttView, WorkingTimeRule>.OnItemsGeneratorTemplatePropertyChanged(d, e, WorkingTimeRulesAttachedBehaviorProperty);
		}

		static void OnTaskTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			UpdateActualPrintTaskTemplate(d as GanttView);
		}
		static void UpdateActualPrintTaskTemplate(GanttView view) {
			// An explicit print template wins. Otherwise the screen TaskContentTemplate is used
			// only when no print selector is set. For example, with no print template and a print
			// selector set, the template becomes null and the print selector is used alone.
			view.ActualPrintTaskContentTemplate = view.PrintTaskContentTemplate ?? (view.PrintTaskContentTemplateSelector == null ? view.TaskContentTemplate : null);
			// The selector falls back to the screen selector when no print selector is set.
			view.ActualPrintTaskContentTemplateSelector = view.PrintTaskContentTemplateSelector ?? view.TaskContentTemplateSelector;
		}

		static void StripLinesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			// Unlike the rule collections, no ISupportInitialize target is passed here, and each
			// generated item is a StripLine even though the collection holds StripLineBase.
			ItemsAttachedBehaviorCore<GanttView, StripLineBase>.OnItemsSourcePropertyChanged(d, e, StripLinesAttachedBehaviorProperty, StripLineTemplateProperty, StripLineTemplateSelectorProperty, null, x => x.StripLines, _ => new StripLine(), null, null, null as ISupportInitialize, null, true, true, null, false);
		}
		static void StripLineTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ItemsAttachedBehaviorCore<GanttView, StripLineBase>.OnItemsGeneratorTemplatePropertyChanged(d, e, StripLinesAttachedBehaviorProperty);
		}

		static void RulesCollectionChanged<TCollectionItem>(DependencyObject d, DependencyPropertyChangedEventArgs e) where TCollectionItem : Freezable {
			var ruleCollectionBase = e.NewValue as RuleCollectionBase<TCollectionItem>;
			// Durations are recalculated only when the new value is a rule collection of this item
			// type that is not still initializing. A null or differently typed value skips the
			// update.
			if(ruleCollectionBase != null && !ruleCollectionBase.IsInitializing) {
				((GanttView)d).UpdateDurationCalculatorAndDurations();
			}
		}
		static void OnStripLinesCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((GanttView)d).TimescaleController.UpdateMarkedTimeIntervals();
		}


		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public GanttCursors Cursors { get; } = new GanttCursors();

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool ActualUseResourcesAsTaskContent {
			get {
				return actualUseResourcesAsTaskContent;
			}
			internal set {
				// PropertyChanged is raised only when the value actually changes.
				if(actualUseResourcesAsTaskContent == value)
					return;
				actualUseResourcesAsTaskContent = value;
				RaisePropertyChanged(nameof(ActualUseResourcesAsTaskContent));
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public IList EditableResourceLinks {
			get {
				return editableResourceLinks;
			}
			internal set {
				// On an IList this is a reference comparison, so assigning a different list with
				// the same contents still raises PropertyChanged.
				if(editableResourceLinks == value)
					return;
				editableResourceLinks = value;
				RaisePropertyChanged(nameof(EditableResourceLinks));
			}
		}
		void OnResourcesSourceUpdate() {
			this.UpdateActualUseResourcesAsTaskContent();
		}
		void OnResourceLinksSourceUpdate() {
			this.UpdateActualUseResourcesAsTaskContent();
		}
		void OnPredecessorLinksSourceUpdate() {
			// Connectors are recomputed only when the check reports them invalidated.
			if(this.InvalidConnectorsInvalidated())
				this.UpdateInvalidConnectors();
		}

		public event EventHandler<QueryAllowedTaskEditActionEventArgs> QueryAllowedTaskEditAction {
			add { AddHandler(QueryAllowedTaskEditActionEvent, value); }
			remove { RemoveHandler(QueryAllowedTaskEditActionEvent, value); }
		}
		[Api]
		protected virtual void OnQueryAllowedTaskEditAction(QueryAllowedTaskEditActionEventArgs e) {
			RaiseEvent(e);
		}

		internal void RaiseQueryAllowedTaskEditAction(GanttNode node, TaskEditActions actions) {
			OnQueryAllowedTaskEditAction(new QueryAllowedTaskEditActionEventArgs(this, node, actions));
		}

		protected internal override void ChildrenPropertyUpdate() {
			UpdateActualTaskChildNodesSelector();
		}
		protected internal override void OnChildNodesSelectorChanged() {
			UpdateActualTaskChildNodesSelector();
		}

		internal override string ActualChildNodesPath() {
			return TaskChildNodesSelectorData.Path;
		}
		internal override IChildNodesSelector ActualChildNodesSelector() {
			return TaskChildNodesSelectorData.Selector;
		}

		internal override void OnKeyFieldNameChanged(string fieldName) {
			UpdateActualTaskKeyFieldName();
		}
		internal override string ActualKeyFieldName() {
			// A non-empty task key mapping takes precedence over SelfKeyFieldName.
			if(!string.IsNullOrEmpty(this.ActualTaskKeyFieldName()))
				return this.ActualTaskKeyFieldName();
			return SelfKeyFieldName;
		}
		internal override void OnParentFieldNameChanged(string fieldName) {
			UpdateActualTaskParentFieldName();
		}
		internal override string ActualParentFieldName() {
			return this.ActualTaskParentFieldName();
		}

		internal override void OnItemsSourceModeChanged() {
			// Mappings are refreshed for the new tree derivation mode before the base class
			// handles the mode change.
			this.UpdateAllMappingsOnTreeDerivationModeChanged();
			base.OnItemsSourceModeChanged();
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void ScheduleDependentNodes(TreeListNode node) {
			ScheduleDependentTasks(node);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void ScheduleNode(TreeListNode node) {
			ScheduleTask(node);
		}

		internal override void DeleteFocusedRowCommand() {
			if(!CanDeleteFocusedRow())
				return;
			var node = FocusedNode;
			if(node != null)
				DeleteTask(node);
		}

		public void ScheduleDependentTasks(TreeListNode node) {
			Guard.ArgumentNotNull(node, nameof(node));
			// The node is added only when the pending data has a dependent-nodes list. When that
			// list is null, the same data is returned and the request has no effect.
			deleteAndScheduleAction.DoOrPostpone(data => {
				if(data.ScheduleData.NodesToScheduleDependentNodes != null)
					data.ScheduleData.NodesToScheduleDependentNodes.Add((GanttNode)node);
				return data;
			});
		}
		public void ScheduleTask(TreeListNode node) {
			Guard.ArgumentNotNull(node, nameof(node));
			deleteAndScheduleAction.DoOrPostpone(data => {
				if(data.ScheduleData.NodesToSchedule != null)
					data.ScheduleData.NodesToSchedule.Add((GanttNode)node);
				return data;
			});
		}
		public void ScheduleAll() {
			// Replaces any queued per-node scheduling with ScheduleActionData.All while keeping
			// the deletions already queued.
			deleteAndScheduleAction.DoOrPostpone(data => new DeleteAndScheduleActionData(ScheduleActionData.All, data.NodesToDelete));
		}
		public void DeleteTask(TreeListNode node) {
			deleteAndScheduleAction.DoOrPostpone(data => {
				// Deletions accumulate in NodesToDelete of the pending data until the action runs.
				data.NodesToDelete.Add((GanttNode)node);
				return data;
			});
		}

		internal void BeginCurrentRowEdit(GanttNode node, bool newItemRow) {
			// Only the first edit of a row records rollback data. Later cell edits return here, so
			// the snapshot always holds the values from before the first change.
			if(nodeRollbackData.HasValue)
				return;
			NavigationController.BeginEdit();
			// A new-item row stores the Default option instead of a snapshot of its dates,
			// duration, baseline and progress.
			nodeRollbackData = newItemRow
				? Option<NodeRollbackData>.Default
				: new NodeRollbackData(node.StartDate, node.FinishDate, node.Duration, node.BaselineStartDate, node.BaselineFinishDate, node.BaselineDuration, node.Progress).AsOption();
		}
		internal bool EndCurrentRowEdit(Func<bool> commitChanges) {
			// Returns false when rollbackLocker is locked. Otherwise it returns the result of
			// commitChanges.
			return rollbackLocker.DoIfNotLocked(() => false, commitChanges);
		}
		
		internal override void RaiseCellValueChanged(int rowHandle, ColumnBase columnBase, object newValue, object oldValue) {
			// The row handle int.MinValue + 1 marks the new-item row; RaiseShowingEditor uses the
			// same check.
			var isNewItemRow = rowHandle == int.MinValue + 1;
			var column = (GanttColumn)columnBase;
			var node = (GanttNode)GetNodeByRowHandle(rowHandle);
			BeginCurrentRowEdit(node, isNewItemRow);
			var bindTo = column.BindTo;
			switch(bindTo) {
				// Progress needs no date recalculation and is left to the base call.
				case GanttColumnBindingSource.Progress:
					break;
				case GanttColumnBindingSource.StartDate:
					var startDate = GanttConvert.ToDateTime(newValue);
					node.StartDate = startDate;
					this.OnStartDateEdited(TaskBoundsType.Actual, node, startDate);
					break;
				case GanttColumnBindingSource.Duration:
					// An empty or unconvertible duration becomes zero before the dependent dates
					// are updated.
					var duration = GanttConvert.ToTimeSpan(newValue) ?? TimeSpan.Zero;
					node.Duration = duration;
					this.OnDurationEdited(TaskBoundsType.Actual, node, duration);
					break;
				case GanttColumnBindingSource.FinishDate:
					var finishDate = GanttConvert.ToDateTime(newValue);
					node.FinishDate = finishDate;
					this.OnFinishDateEdited(TaskBoundsType.Actual, node, finishDate);
					break;
				case GanttColumnBindingSource.BaselineStartDate:
					var baselineStartDate = GanttConvert.ToDateTime(newValue);
					node.BaselineStartDate = baselineStartDate;
					this.OnStartDateEdited(TaskBoundsType.Baseline, node, baselineStartDate);
					break;
				case GanttColumnBindingSource.BaselineDuration:
					var baselineDuration = GanttConvert.ToTimeSpan(newValue) ?? TimeSpan.Zero;
					node.BaselineDuration = baselineDuration;
					this.OnDurationEdited(TaskBoundsType.Baseline, node, baselineDuration);
					break;
				case GanttColumnBindingSource.BaselineFinishDate:
					var baselineFinishDate = GanttConvert.ToDateTime(newValue);
					node.BaselineFinishDate = baselineFinishDate;
					this.OnFinishDateEdited(TaskBoundsType.Baseline, node, baselineFinishDate);
					break;
				default:
					// Columns other than the date, duration and progress columns record the column
					// and its old value in customRollbackData. One pair is added per change.
					customRollbackData.Add(Tuple.Create(column, oldValue));
					break;
			}
			base.RaiseCellValueChanged(rowHandle, columnBase, newValue, oldValue);

			// Existing rows are committed at once only in inplace edit mode with
			// CommitEditingOnCellValueChanged set. The new-item row stays in edit.
			if(!isNewItemRow && CommitEditingOnCellValueChanged && EditFormShowMode == EditFormShowMode.Inplace)
				CommitEditing();
		}
		protected internal override void RaiseInitNewNode(TreeListNode nodeBase) {
			var node = (GanttNode)nodeBase;
			// newNodeRange holds a value only while AddNewNode(DateTimeRange) runs. The start and
			// finish are written as non-calculated values, and the duration is derived from them
			// through TaskDuration.
			newNodeRange.DoIfHasValue(x => {
				TaskStartDateMappingData.SetNonCalculatedValue(node, x.Start);
				TaskFinishDateMappingData.SetNonCalculatedValue(node, x.End);
				TaskDurationMappingData.SetNonCalculatedValue(node, this.TaskDuration(x.Start, x.End));
			});
			base.RaiseInitNewNode(nodeBase);
			// The key is initialized after base initialization has run.
			GanttDataFlows.InitializeNodeKey(this, node);
		}

		internal GanttNode AddNewNode(DateTimeRange bounds) {
			newNodeRange = bounds.AsOption();
			// The finally block clears the range even if adding fails, so a later AddNewNode
			// without bounds never reuses stale dates.
			try {
				return (GanttNode)base.AddNewNode();
			} finally {
				newNodeRange = Option<DateTimeRange>.Empty;
			}
		}

		internal override bool RaiseShowingEditor(int rowHanlde, ColumnBase columnBase) {
			// The editor is blocked only for the ResourceLinks column on an existing summary task
			// when AllowSummaryTaskResourceLinksEdit is false. The base check can still refuse in
			// every other case.
			bool showEdit = ((GanttColumn)columnBase).BindTo != GanttColumnBindingSource.ResourceLinks || rowHanlde == int.MinValue + 1
				|| ((GanttNode)GetNodeByRowHandle(rowHanlde)).TaskKind != GanttTaskKind.Summary || AllowSummaryTaskResourceLinksEdit;
			return showEdit && base.RaiseShowingEditor(rowHanlde, columnBase);
		}

		[Api]
		protected internal virtual TimeSpan CalculateActualWorkdayDuration(IEnumerable<WorkingTimeRule> workingTimeRules, IEnumerable<WorkdayRule> workdayRules) {
			const int WeekLength = 7;
			var days = new Day[WeekLength * 3];
			foreach (var rule in workingTimeRules) {
				// A rule without WorkingTime gives a zero complement, which counts as a full
				// working day.
				var zeroRemainDuration = rule.WorkingTime.Return(
					x => TimeSpanExtensions.OneDay - TimeLineCalculator.Duration(TimeLineCalculator.CalcTimeLine(x)),
					() => TimeSpan.Zero);
				foreach (var pos in TimeLineCalculator.CoercedRecurrence(rule).DaysInPeriodHeuristic(days.Length))
					days[pos].DayDurationComplement = zeroRemainDuration;
			}
			foreach (var rule in workdayRules) {
				var isHoliday = !rule.IsWorkday;
				foreach (var pos in TimeLineCalculator.CoercedRecurrence(rule).DaysInPeriodHeuristic(days.Length))
					days[pos].IsHoliday = isHoliday;
			}
			var workdayRemainDurations = days
				.Where(x => !x.IsHoliday && x.DayDurationComplement < TimeSpanExtensions.OneDay)
				.Select(x => x.DayDurationComplement).ToList();
			workdayRemainDurations.Sort();
			// Count / 2 picks the upper middle element for an even count. For example, with 10
			// durations it picks index 5, the sixth smallest.
			return workdayRemainDurations.Count != 0 ? TimeSpanExtensions.OneDay - workdayRemainDurations[workdayRemainDurations.Count / 2] : TimeSpanExtensions.OneDay;
		}


		public double DateTimeToPoint(DateTime dateTime) {
			var child = (Visual)DataPresenter.Content;
			// The date's screen offset is shifted past the columns and the additional element,
			// then transformed from the data presenter content into view coordinates.
			// PointToDateTime applies the inverse transform.
			return child.TransformToAncestor(this).Transform(new Point(ActualColumnsWidth + ActualAdditionalElementOffset + this.DateTimeToScreenOffset(dateTime), 0)).X;
		}
		public DateTimeRange PointToDateTime(double point) {
			var child = (Visual)DataPresenter.Content;
			var screenOffset = TransformToDescendant(child).Transform(new Point(point, 0)).X - ActualColumnsWidth - ActualAdditionalElementOffset;
			// The pixel offset times the timescale (duration per pixel) gives the time span from
			// the first visible date.
			var durationFromFirstVisible = TimeSpanExtensions.MultiplyExact(TimescaleController.Scale, screenOffset);
			var firstVisibleDate = FirstVisibleDate;
			// A point exactly at the first visible date returns the non-working gap around it,
			// from the previous working time to the next.
			if(durationFromFirstVisible == TimeSpan.Zero)
				return new DateTimeRange(
					this.SkipNonworkingTime(firstVisibleDate, TimeDirection.Backward),
					this.SkipNonworkingTime(firstVisibleDate, TimeDirection.Forward));
			var date = this.AddDuration(firstVisibleDate, durationFromFirstVisible, false);
			// A positive offset gives a range from the date forward to the next working time. A
			// negative offset gives a range from the previous working time up to the date.
			return durationFromFirstVisible > TimeSpan.Zero
				? new DateTimeRange(date, this.SkipNonworkingTime(date, TimeDirection.Forward))
				: new DateTimeRange(this.SkipNonworkingTime(date, TimeDirection.Backward), date);
		}

		internal void OnUpdateUnlocked() {
			// The field is cleared before the call, so the end-of-update schedule runs at most
			// once. Postponed delete and schedule work follows it.
			var action = onEndDataUpdateScheduleAction;
			onEndDataUpdateScheduleAction = null;
			if(action != null)
				action();
			deleteAndScheduleAction.DoIfPostponed();
		}

		internal void EnqueueCriticalPathUpdate(bool force = false) {
			// The update is queued only when highlighting is enabled, unless force is set.
			if((CriticalPathHighlightMode != CriticalPathHighlightMode.None) || force)
				updateCriticalPathAction.EnqueueAction();
		}
		void UpdateCriticalPath() {
			DataProvider.RootNode.UpdateCriticalPath(CriticalPathHighlightMode, TotalNodesCount);
		}
		internal void ScheduleOnEndDataUpdate(Action schedule, Action updateData) {
			// The schedule action is visible only while updateData runs, so it can run only if the
			// data update is unlocked inside this call. The finally block drops it afterwards, so
			// it never fires later.
			onEndDataUpdateScheduleAction = schedule;
			try {
				updateData();
			} finally {
				onEndDataUpdateScheduleAction = null;
			}
		}
	}
}
