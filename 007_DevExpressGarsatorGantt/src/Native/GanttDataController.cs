/*
 * Drives the Gantt tree's data lifecycle on top of the tree list controller. Node adds, removes,
 * edits, visibility changes and index changes become initialize, attach, detach, data update and
 * connector refresh calls on GanttDataFlows. While an update lock is held, much of that work is
 * recorded as flags on the nodes instead. UpdateUnlocked later initializes pending nodes and
 * applies the data and task kind flags. The controller also passes the date range total to the
 * navigation controller, picks the data helper for the view's tree derivation mode and finds nodes
 * through the view's key dictionary.
 */
using DevExpress.Data;
using DevExpress.Data.TreeList;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
namespace DevExpress.Garsator.Gantt.Native {
	public class GanttDataController : TreeListDataController {
		#region Updating: Layouts, UnboundData
		/// <summary>
		/// Runs once the update lock is released. The processors' DoUpdateUnlockedAction calls are
		/// nested in this order: predecessor links, then resource links, then resources. Each call
		/// gets a factory as its second argument. Inside them, all resources are handled before any
		/// node.
		/// </summary>
		protected override void UpdateUnlocked() {
			base.UpdateUnlocked();
			var view = DataProvider.View;
			view.PredecessorLinksProcessor.DoUpdateUnlockedAction(() => {
				view.ResourceLinksProcessor.DoUpdateUnlockedAction(() => {
					view.ResourcesProcessor.DoUpdateUnlockedAction(() => {
						// ToList loops over a copy, so the loop is not disturbed if initializing
						// or updating resource data changes the resource collection.
						foreach(var data in view.Resources().ToList()) {
							if(!data.IsInitialized)
								GanttDataFlows.InitializeResourceData(view, data);
							if(data.DataInvalidated)
								GanttDataFlows.UpdateResourceData(view, data, null);
						}
						// Each node first gets any initialization, data update or task kind update
						// that was deferred while locked, and then its predecessor and resource
						// links are updated.
						foreach(var node in view.Nodes()) {
							if(!node.IsInitialized)
								GanttDataFlows.InitializeNode(view, node);
							if(node.DataInvalidated)
								GanttDataFlows.UpdateNodeData(view, node, null);
							if(node.TaskKindInvalidated)
								GanttDataFlows.UpdateTaskKind(node, view, false, false);
							view.PredecessorLinksProcessor.UpdateUnlocked(node);
							view.ResourceLinksProcessor.UpdateUnlocked(node);
						}
					}, () => new Dictionary<object, ObservableCollection<GanttResourceData>>());
				}, () => view.NodeResourceLinksProcessor.DetachedLinks);
			}, () => view.NodeIncomingConnectorsProcessor.DetachedLinks);
			view.OnUpdateUnlocked();
			GanttDataFlows.UpdateActualUseResourcesAsTaskContent(view);
			// Invalid connectors are recomputed only when the view reports them invalidated.
			if(GanttDataFlows.InvalidConnectorsInvalidated(view))
				GanttDataFlows.UpdateInvalidConnectors(view);
		}
		public override bool BeforeListChanged(object sender, ListChangedEventArgs e) {
			// When the default task mappings need a refresh, that refresh is run here and false is
			// returned, which skips the base handling of the list change.
			var result = GanttDataFlows.UpdateUseDefaultTaskMappings(DataProvider.View, true, null);
			if(result != GanttRefreshAction.None) {
				result.Refresh(DataProvider.View);
				return false;
			}
			return base.BeforeListChanged(sender, e);
		}
		#endregion
		public GanttDataController(GanttDataProvider dataProvider) : base(dataProvider) { }
		public new GanttDataProvider DataProvider { get { return (GanttDataProvider)base.DataProvider; } }
		#region Node Changing
		public override void OnNodeCollectionChanging(TreeListNodeBase nodeBase, NodeChangeType changeType) {
			base.OnNodeCollectionChanging(nodeBase, changeType);
			// The parent is captured before removal so that OnNodeAddedRemoved can still reach the
			// former parent after the node has left the tree.
			if(changeType == NodeChangeType.Remove) {
				var node = (GanttNode)nodeBase;
				node.OldParent = (GanttNode)node.ParentNode;
			}
		}
		public override void OnNodeCollectionChanged(TreeListNodeBase nodeBase, NodeChangeType changeType, string changedPropertyName = null, bool raiseNodeChangedEvent = true, bool sourceIsUpdated = false) {
			var node = (GanttNode)nodeBase;
			if(changeType == NodeChangeType.Modified && !node.IsRootNode && node.Key != null) {
				// The update is skipped only while a row edit is in progress on the focused node
				// itself. Any other modified, initialized node is updated at once, or marked
				// DataInvalidated while the lock is held.
				if(!DataProvider.IsCurrentRowEditing || (object)node != DataProvider.View.FocusedNode) {
					if(node.IsInitialized) {
						if(IsUpdateLocked) node.DataInvalidated = true;
						else GanttDataFlows.UpdateNodeData(DataProvider.View, node, changedPropertyName);
					}
					// The critical path is queued for recalculation even when the node is not yet
					// initialized.
					DataProvider.View.EnqueueCriticalPathUpdate(false);
				}
			}
			base.OnNodeCollectionChanged(nodeBase, changeType, changedPropertyName, raiseNodeChangedEvent, sourceIsUpdated);
		}
		protected override void OnNodeAddedRemoved(TreeListNodeBase nodeBase, NodeChangeType changeType) {
			base.OnNodeAddedRemoved(nodeBase, changeType);
			var node = (GanttNode)nodeBase;
			var view = DataProvider.View;
			switch(changeType) {
				case NodeChangeType.Add:
					// The lock state is read once, before the loop, so a lock change made by
					// InitializeNode does not affect later nodes in this loop.
					var isUpdateLocked = IsUpdateLocked; 
					foreach(var selfAndChild in node.GetSelfAndChildren()) {
						// Uninitialized nodes are flagged to attach on initialization; they are
						// initialized now only when unlocked, and otherwise UpdateUnlocked does it
						// later. Nodes that are already initialized are attached directly.
						if(!selfAndChild.IsInitialized) {
							selfAndChild.AttachOnInitialize = true;
							if(!isUpdateLocked)
								GanttDataFlows.InitializeNode(view, selfAndChild);
							continue;
						}
						GanttDataFlows.AttachNode(view, selfAndChild);
					}
					break;
				case NodeChangeType.Remove:
					// OldParent is read and then cleared, so the reference set in
					// OnNodeCollectionChanging does not outlive this removal.
					var oldParent = node.OldParent;
					node.OldParent = null;
					if(node.IsAttached) {
						if(oldParent != null) {
							// Losing a child can change the former parent's task kind, so that
							// kind is refreshed now or flagged for UpdateUnlocked.
							if(IsUpdateLocked) oldParent.TaskKindInvalidated = true;
							else GanttDataFlows.UpdateTaskKind(oldParent, view, false, false);
						}
						GanttDataFlows.DetachNode(view, node);
					}
					// Children are detached separately, and only those that are still attached.
					foreach(var child in node.GetChildren()) {
						if(child.IsAttached)
							GanttDataFlows.DetachNode(view, child);
					}
					break;
				default:
					// Only Add and Remove are handled here; any other change type throws.
					throw new InvalidOperationException();
			}
			DataProvider.View.EnqueueCriticalPathUpdate(false);
		}
		#endregion
		#region Totals calc
		protected override bool NeedUpdateTotalSummary(TreeListSummaryItem summaryItem, string changedPropertyName) {
			if(base.NeedUpdateTotalSummary(summaryItem, changedPropertyName)) return true;
			// The date range total also depends on six mapped schedule fields. For example, with
			// StartDate mapped to the path Start, a change to Start returns true.
			if (summaryItem.FieldName != GanttView.DateRangeFieldName) return false;
			var view = DataProvider.View;
			return view.GetMappingData(GanttColumnBindingSource.StartDate).Path == changedPropertyName
				|| view.GetMappingData(GanttColumnBindingSource.FinishDate).Path == changedPropertyName
				|| view.GetMappingData(GanttColumnBindingSource.BaselineStartDate).Path == changedPropertyName
				|| view.GetMappingData(GanttColumnBindingSource.BaselineFinishDate).Path == changedPropertyName
				|| view.GetMappingData(GanttColumnBindingSource.Duration).Path == changedPropertyName
				|| view.GetMappingData(GanttColumnBindingSource.BaselineDuration).Path == changedPropertyName;
		}
		protected override void CalcSummary(IEnumerable<TreeListSummaryItem> summaryItems, Dictionary<TreeListNodeBase, SummaryDataItem> summaryData, IEnumerable<TreeListNodeBase> nodes, IEnumerable<TreeListNodeBase> selectedNodes = null) {
			base.CalcSummary(summaryItems, summaryData, nodes, selectedNodes);
			var view = DataProvider.View;
			// With no date range summary item, or a null total, the navigation range becomes
			// InvalidRange.
			view.NavigationController.DataRange = view.ViewBehavior.DateRangeSummaryItem?.GetTotalSummaryValue<DateTimeRange?>(view.DataControl) ?? DateTimeRangeExtensions.InvalidRange;
		}
		#endregion
		#region Connectors: Arrow display
		/// <summary>
		/// Refreshes connector display for each node that GetSelfAndChildren yields, and flags
		/// uninitialized ones to refresh once they are initialized.
		/// </summary>
		void UpdateAttachedConnectorsDisplay(GanttNode node) {
			var view = DataProvider.View;
			foreach(var selfAndChild in node.GetSelfAndChildren()) {
				if(!selfAndChild.IsInitialized) {
					selfAndChild.UpdateConnectorsDisplayOnInitialize = true;
					continue;
				}
				GanttDataFlows.UpdateNodeConnectorsDisplay(view, selfAndChild);
			}
		}
		protected override void OnNodeIsVisibleChanged(TreeListNodeBase nodeBase) {
			base.OnNodeIsVisibleChanged(nodeBase);
			UpdateAttachedConnectorsDisplay((GanttNode)nodeBase);
		}
		protected override void OnVisibleIndexChanged(TreeListNodeBase nodeBase) {
			base.OnVisibleIndexChanged(nodeBase);
			var node = (GanttNode)nodeBase;
			if(!node.IsInitialized) {
				// An uninitialized node defers both its connector point update and its connector
				// display update until it is initialized.
				node.UpdateConnectorsPointsOnInitialize = node.UpdateConnectorsDisplayOnInitialize = true;
				return;
			}
			var view = DataProvider.View;
			// Connector points are recomputed from each node's VisibleIndexCore.
			GanttDataFlows.UpdateNodeConnectorsPoints(view, node, (x) => x.VisibleIndexCore);
			GanttDataFlows.UpdateNodeConnectorsDisplay(view, node);
		}
		#endregion
		#region Data Helper
		protected override DevExpress.Data.TreeList.DataHelpers.TreeListDataHelperBase CreateDataHelper() {
			// Without a data source the unbound helper is used. Otherwise the helper follows
			// TreeDerivationMode, and any other mode throws.
			if(DataSource == null) return new DevExpress.Data.TreeList.DataHelpers.TreeListUnboundDataHelper(this);
			switch(DataProvider.View.TreeDerivationMode) {
				case TreeDerivationMode.ChildNodesSelector:
					return new GanttHierarchicalDataHelper(this, DataSource);
				case TreeDerivationMode.Selfreference:
					return new GanttSelfReferenceDataHelper(this, DataSource);
				case TreeDerivationMode.HierarchicalDataTemplate:
					return new GanttHierarchicalDataTemplateHelper(this, DataSource);
				default:
					throw new InvalidOperationException();
			}
		}
		#endregion
		#region FindNode(s)*
		public override TreeListNodeBase FindNodeByValue(object value) {
			return FindNodeByContent(value);
		}
		/// <summary>
		/// Returns an empty list or a list with one node, because the lookup goes through the key
		/// dictionary.
		/// </summary>
		public override IList<TreeListNode> FindNodesByValue(object value) {
			var result = new List<TreeListNode>();
			var node = FindNodeByContent(value);
			if(node != null) result.Add(node);
			return result;
		}
		private GanttNode FindNodeByContent(object value) {
			if(!IsReady) return null;
			var view = DataProvider.View;
			GanttNode node;
			// Returns null while the controller is not ready, or when no node has the item's key.
			if(!view.NodeByKey.TryGetValue(GetTaskKey(value), out node)) return null;
			return node;
		}
		private object GetTaskKey(object value) {
			var view = DataProvider.View;
			// With no task key field name, the item itself is the key. Otherwise the key is read
			// from the item through that column's property descriptor.
			if(string.IsNullOrEmpty(view.ActualTaskKeyFieldName())) return value;
			return Columns[view.ActualTaskKeyFieldName()].PropertyDescriptor.GetValue(value);
		}
		public override TreeListNodeBase FindNodeByValue(string fieldName, object value) {
			if(!IsReady) return null;
			var view = DataProvider.View; 
			// A search by the key field uses the key dictionary directly; a search by any other
			// field falls back to the base search.
			if(fieldName == view.ActualKeyFieldName()) {
				GanttNode node;
				if(!view.NodeByKey.TryGetValue(value, out node))
					return null;
				return node;
			}
			return base.FindNodeByValue(fieldName, value);
		}
		#endregion
		#region Layouts
		protected override void OnNodeExpandedOrCollapsed(TreeListNodeBase node) {
			base.OnNodeExpandedOrCollapsed(node);
			// Expanding or collapsing changes which rows are shown, so connector display is
			// refreshed for the node and its children.
			UpdateAttachedConnectorsDisplay((GanttNode)node);
		}
		#endregion
	}
}
