/*
 * Raises routed events for the stages of an interactive predecessor link edit (begin, edited,
 * canceled) and for a canceled new-task draw, and resolves predecessor-link columns to their
 * mapping data. Each internal Raise method builds an args object, passes it to an On method that
 * raises it, and turns args.Handled into a HandledEventResult so the caller knows whether to run
 * its own handling. Unbound column field names resolve to GanttPLColumnBindingSource values, and
 * GetMappingData turns those into the matching mapping data field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using DevExpress.Mvvm.Gantt;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;
using TreeListNode = DevExpress.Garsator.Grid.TreeListNode;
using TreeListView = DevExpress.Garsator.Grid.TreeListView;

namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		#region events

		#region BeginPredecessorLinkEdit
		/// <summary>
		/// Handlers are stored through AddHandler and RemoveHandler against the routed event, not
		/// in a delegate field, so subscribing and raising both go through the routed event system.
		/// </summary>
		public event EventHandler<BeginPredecessorLinkEditEventArgs> BeginPredecessorLinkEdit {
			add { AddHandler(BeginPredecessorLinkEditEvent, value); }
			remove { RemoveHandler(BeginPredecessorLinkEditEvent, value); }
		}
		/// <summary>
		/// An override that skips the base call stops the event from being raised.
		/// </summary>
		[Api]
		protected virtual void OnBeginPredecessorLinkEdit(BeginPredecessorLinkEditEventArgs e) {
			RaiseEvent(e);
		}
		internal HandledEventResult RaiseBeginPredecessorLinkEdit(object predecessorLink,
				TreeListNode predecessor, TreeListNode successor, PredecessorLinkType? linkType) {
			BeginPredecessorLinkEditEventArgs args = new BeginPredecessorLinkEditEventArgs(this, predecessorLink, predecessor, successor, linkType);
			OnBeginPredecessorLinkEdit(args);
			// If any handler sets Handled to true, the result is Handled and the caller should
			// skip its own behavior; otherwise it is Proceed.
			return !args.Handled ? HandledEventResult.Proceed : HandledEventResult.Handled;
		}
		#endregion
		#region PredecessorLinkEdited
		public event EventHandler<PredecessorLinkEditedEventArgs> PredecessorLinkEdited {
			add { AddHandler(PredecessorLinkEditedEvent, value); }
			remove { RemoveHandler(PredecessorLinkEditedEvent, value); }
		}
		[Api]
		protected virtual void OnPredecessorLinkEdited(PredecessorLinkEditedEventArgs e) {
			RaiseEvent(e);
		}
		internal HandledEventResult RaisePredecessorLinkEdited(object predecessorLink,
				TreeListNode predecessor, TreeListNode oldSuccessor, TreeListNode successor, PredecessorLinkType? linkType,
				PredecessorLinkAction changeType, ref bool cancel) {
			// The incoming cancel value seeds args.Cancel, so handlers see whether the edit is
			// already cancelled.
			PredecessorLinkEditedEventArgs args = new PredecessorLinkEditedEventArgs(this, predecessorLink,
				predecessor, oldSuccessor, successor, linkType, changeType, cancel);
			OnPredecessorLinkEdited(args);
			// Copies the handler's decision back through the ref parameter: a caller passing false
			// gets true if a handler set Cancel. Cancel and Handled are reported separately.
			cancel = args.Cancel;
			return !args.Handled ? HandledEventResult.Proceed : HandledEventResult.Handled;
		}
		#endregion
		#region PredecessorLinkEditCanceled
		public event EventHandler<PredecessorLinkEditCanceledEventArgs> PredecessorLinkEditCanceled {
			add { AddHandler(PredecessorLinkEditCanceledEvent, value); }
			remove { RemoveHandler(PredecessorLinkEditCanceledEvent, value); }
		}
		[Api]
		protected virtual void OnPredecessorLinkEditCanceled(PredecessorLinkEditCanceledEventArgs e) {
			RaiseEvent(e);
		}
		internal HandledEventResult RaisePredecessorLinkEditCanceled(object predecessorLink,
			TreeListNode predecessor, TreeListNode successor, PredecessorLinkType? linkType) {
			PredecessorLinkEditCanceledEventArgs args = new PredecessorLinkEditCanceledEventArgs(this, predecessorLink,
				predecessor, successor, linkType);
			OnPredecessorLinkEditCanceled(args);
			return !args.Handled ? HandledEventResult.Proceed : HandledEventResult.Handled;
		}
		#endregion
		/// <summary>
		/// Same pattern as the link events: build args, raise through the On method, map Handled to
		/// the result.
		/// </summary>
		internal HandledEventResult RaiseNewTaskDrawCanceled() {
			NewTaskDrawCanceledEventArgs args = new NewTaskDrawCanceledEventArgs(this);
			OnNewTaskDrawCanceled(args);
			return !args.Handled ? HandledEventResult.Proceed : HandledEventResult.Handled;
		}
		#endregion

		/// <summary>
		/// A lazy iterator that yields in the order Task, PredecessorTask, LinkType, Lag, reading
		/// each property when the enumeration reaches it.
		/// </summary>
		internal IEnumerable<IMappingData<PredecessorLinkMappingsChange>> GetPredecessorLinkActualMappings() {
			yield return PredecessorLinkTaskMappingData;
			yield return PredecessorLinkPredecessorTaskMappingData;
			yield return PredecessorLinkLinkTypeMappingData;
			yield return PredecessorLinkLagMappingData;
		}
		internal IMappingData GetMappingData(GanttPLColumnBindingSource mapping) {
			switch (mapping) {
				case GanttPLColumnBindingSource.Task:
					return PredecessorLinkTaskMappingData;
				case GanttPLColumnBindingSource.PredecessorTask:
					return PredecessorLinkPredecessorTaskMappingData;
				case GanttPLColumnBindingSource.LinkType:
					return PredecessorLinkLinkTypeMappingData;
				case GanttPLColumnBindingSource.Lag:
					return PredecessorLinkLagMappingData;
			}
			// Reached only by a value outside the four named cases, such as an integer cast to the
			// enum.
			throw new InvalidOperationException();
		}
		/// <summary>
		/// Names must match exactly, including case. An unmatched name returns null, telling the
		/// caller the column is not a predecessor-link column. For example, "DX$GanttPLLag" gives
		/// Lag, which GetMappingData resolves to PredecessorLinkLagMappingData.
		/// </summary>
		internal static GanttPLColumnBindingSource? GetPLMappingByUnboundColumnFieldName(string fieldName) {
			switch (fieldName) {
				case "DX$GanttPLTask":
					return GanttPLColumnBindingSource.Task;
				case "DX$GanttPLPredecessorTask":
					return GanttPLColumnBindingSource.PredecessorTask;
				case "DX$GanttPLLinkType":
					return GanttPLColumnBindingSource.LinkType;
				case "DX$GanttPLLag":
					return GanttPLColumnBindingSource.Lag;
			}
			return null;
		}

		#region DependencyProperties
		#region PredecessorLinkMappings
		[Description("Contains information on mappings of task dependency properties to appropriate fields in a data source. This is a dependency property."),
		Category("Options Behavior")]
		public GanttPredecessorLinkMappings PredecessorLinkMappings {
			get { return (GanttPredecessorLinkMappings)GetValue(PredecessorLinkMappingsProperty); }
			// SetValue goes through the dependency property system, so the value can also come
			// from bindings or styles.
			set { SetValue(PredecessorLinkMappingsProperty, value); }
		}
		#endregion
		#region WorkdayRules
		[Description("Provides access to a collection of workday rules. This is a dependency property."),
		Category("Work Intervals")]
		public WorkdayRuleCollection WorkdayRules {
			// There is no setter, so callers change the rules by editing the returned collection
			// in place.
			get { return (WorkdayRuleCollection)GetValue(WorkdayRulesProperty); }
		}
		#endregion
		#region WorkingTimeRules
		[Description("Provides access to a collection of working time rules. This is a dependency property."),
		Category("Work Intervals")]
		public WorkingTimeRuleCollection WorkingTimeRules {
			get { return (WorkingTimeRuleCollection)GetValue(WorkingTimeRulesProperty); }
		}
		#endregion
		#region StripLines
		[Description("Provides access to a collection of strip lines displayed within the Gantt area. This is a dependency property."),
		Category("Strip Lines")]
		public StripLineCollection StripLines {
			get { return (StripLineCollection)GetValue(StripLinesProperty); }
		}
		#endregion
		#endregion
	}
}
