/*
 * Tracks printed rows and task connectors page by page. CreateNextPage builds a map for the next
 * page that shares the connector dictionary and starts its row index where the previous page
 * ended. On construction, connectors whose endpoints both lie above the new page are dropped, and
 * the rest are rebound to this page's coordinate mapping. ProcessNode stacks rows vertically and
 * records task bounds on connectors, and GetConnectors returns the connectors whose endpoints both
 * resolve.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DevExpress.Mvvm.Native;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Core.Native;
using System.Collections.ObjectModel;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt.Native {
	class PrintConnectorDataMap {
		readonly Dictionary<GanttConnectorData, GanttConnectorData> visibleConnectors;
		readonly Func<List<GanttViewportRow>, int, LogicalToDisplay> createLogicalToDisplay;
		readonly Lazy<LogicalToDisplay> logicalToDisplay;
		readonly List<GanttViewportRow> viewportRows = new List<GanttViewportRow>();
		readonly int topRowIndex;
		/// <summary>
		/// In selected-rows mode, the index is the handle's position in the selected handles list,
		/// which List.BinarySearch makes negative when the handle is absent. In all-nodes mode it
		/// is the row handle, and otherwise the visible index.
		/// </summary>
		static Func<TreeListNode, int> GetNodeVisibleIndex(GanttView view, Func<List<int>> getSelectedRowHandles) {
			return view.PrintSelectedRowsOnly
				? (x => getSelectedRowHandles().BinarySearch(x.RowHandle))
				: view.PrintAllNodes
					? (Func<TreeListNode, int>) (x => x.RowHandle)
					: (x => x.VisibleIndex);
		}
		static Func<int, TreeListNode> GetNodeByIndex(GanttView view, Func<List<int>> getSelectedRowHandles) {
			if(view.PrintSelectedRowsOnly)
				return (x => view.GetNodeByRowHandle(getSelectedRowHandles()[x]));
			if(view.PrintAllNodes)
				return view.GetNodeByRowHandle;
			return view.GetNodeByVisibleIndex;
		}
		/// <summary>
		/// When a skip predicate exists, skipped nodes map to -1.
		/// </summary>
		static Func<TreeListNode, int> ConstructGetNodeVisibleIndex(Func<TreeListNode, int> sourceFunction, Func<GanttNode, bool> skipNode) =>
			skipNode.Return(skip => new Func<TreeListNode, int>(x => skip((GanttNode) x) ? -1 : sourceFunction(x)), () => sourceFunction);
		/// <summary>
		/// Creates the first page's map with row index 0 and an empty dictionary. Selected rows are
		/// read through a delegate on every lookup.
		/// </summary>
		public static PrintConnectorDataMap Seed(DetailNodeContainer detailContainer, GanttView view, Func<GanttNode, bool> skipNode) {
			var getNodeByIndex = GetNodeByIndex(view, () => detailContainer.SelectedRows);
			var getNodeIndex = ConstructGetNodeVisibleIndex(GetNodeVisibleIndex(view, () => detailContainer.SelectedRows), skipNode);
			return new PrintConnectorDataMap(new Dictionary<GanttConnectorData, GanttConnectorData>(), 0,
				(rows, topRowIndex) => new LogicalToDisplay(new ReadOnlyCollection<GanttViewportRow>(rows), topRowIndex, view.TimescaleController.Scale, getNodeByIndex, getNodeIndex, view));
		}
		public PrintConnectorDataMap CreateNextPage() {
			// Example: if the page began at row 0 and held 25 rows, skipped ones included, the
			// next page starts at 25.
			return new PrintConnectorDataMap(visibleConnectors, topRowIndex + viewportRows.Count, createLogicalToDisplay);
		}
		PrintConnectorDataMap(Dictionary<GanttConnectorData, GanttConnectorData> visibleConnectors, int topRowIndex, Func<List<GanttViewportRow>, int, LogicalToDisplay> createLogicalToDisplay) {
			this.visibleConnectors = visibleConnectors;
			this.topRowIndex = topRowIndex;
			this.createLogicalToDisplay = createLogicalToDisplay;
			// The ReadOnlyCollection wraps the live row list, so rows added after the mapping is
			// created are still visible to it.
			logicalToDisplay = new Lazy<LogicalToDisplay>(() => createLogicalToDisplay(viewportRows, topRowIndex));
			UpdateConnectorsVisibility();
		}
		void UpdateConnectorsVisibility() {
			// ToList copies the entries first, so removing from the dictionary during the loop is
			// allowed.
			visibleConnectors.ToList().ForEach(x => {
				if(StillVisible(x.Value, topRowIndex))
					x.Value.LogicalToDisplay = logicalToDisplay.Value;
				else
					visibleConnectors.Remove(x.Key);
			});
		}
		/// <summary>
		/// Example: with the top at 25, a connector from row 10 to row 30 is kept, while one from
		/// row 10 to row 20 is dropped.
		/// </summary>
		bool StillVisible(GanttConnectorData connectorData, int topRowIndex) {
			return connectorData.BeginPoint.Index >= topRowIndex
				|| connectorData.EndPoint.Index >= topRowIndex;
		}
		/// <summary>
		/// The first time a connector is seen, it is cloned and bound to this page's mapping, keyed
		/// by the original connector.
		/// </summary>
		GanttConnectorData GetOrAddVisibleConnector(GanttConnectorData connector) {
			return visibleConnectors.GetOrAdd(connector, () => {
				return connector.CreateCloneForPrinting(logicalToDisplay.Value);
			});
		}
		void ProcessConnectors(GanttNode node, ContentControl rowControl) {
			var itemControl = rowControl.FindElementByType<PrintGanttRowControl>();
			if(itemControl == null)
				return;
			var taskBounds = itemControl.GetTaskElementBounds();
			// Incoming connectors take this task as their end and outgoing ones as their begin;
			// connectors that are not loaded are ignored.
			node.IncomingConnectors.Where(x => x.IsLoaded).ForEach(x => GetOrAddVisibleConnector(x).EndTaskBounds = taskBounds);
			node.OutgoingConnectors.Where(x => x.IsLoaded).ForEach(x => GetOrAddVisibleConnector(x).BeginTaskBounds = taskBounds);
		}
		public List<GanttConnectorData> GetConnectors() {
			// Only connectors whose begin and end indexes are both non-negative are returned.
			return visibleConnectors.Select(x => x.Value).Where(x => x.BeginPoint.Index >= 0 && x.EndPoint.Index >= 0)
				.ToList();
		}
		public void ProcessNode(GanttNode node, ContentControl rowControl, double rowHeight) {
			// Each row's top is the bottom of the previous row, starting at 0.
			var totalHeight = viewportRows.Count == 0 ? 0 : viewportRows.Last().Bottom();
			viewportRows.Add(new GanttViewportRow(node, totalHeight, rowHeight));
			if(node.IncomingConnectors.Count > 0 || node.OutgoingConnectors.Count > 0)
				ProcessConnectors(node, rowControl);
		}
		public void SkipNode(GanttNode node) {
			var totalHeight = viewportRows.Count == 0 ? 0 : viewportRows.Last().Bottom();
			// The zero-height row keeps later row positions and indexes aligned.
			viewportRows.Add(new GanttViewportRow(node, totalHeight, 0));
		}
	}
}
