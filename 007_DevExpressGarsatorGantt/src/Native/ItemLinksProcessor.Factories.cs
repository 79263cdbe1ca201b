/*
 * Builds three configurations of a generic links processor. Each one pairs a link-data type with
 * an owner type by passing delegates: a key selector on the owner, a getter and setter for the
 * owner stored on the link data, an attachment test on the owner, a getter and setter for the
 * owner's link list, and three per-link callbacks. The callbacks route to GanttDataFlows, and the
 * view is captured in the lambdas wherever it is needed.
 */
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
	static class ItemLinksProcessor {
		/// <summary>
		/// The same factory serves either end of a connector, because every owner access goes
		/// through pointType. The connector point is recomputed from each node's VisibleIndex.
		/// </summary>
		public static ItemLinksProcessor<GanttConnectorData, GanttNode> NodeConnectorsProcessor(GanttView view, ConnectorPointType pointType) =>
			new ItemLinksProcessor<GanttConnectorData, GanttNode>(
				node => node.Key,
                data => pointType.Node(data),
                (data, value) => pointType.SetNode(data, value),
                node => node.IsAttached,
                node => pointType.NodeConnectors(node),
                (node, value) => pointType.SetNodeConnectors(node, value),
                data => GanttDataFlows.UpdateConnectorPoint(view, data, pointType, node => node.VisibleIndex),
                data => GanttDataFlows.UpdateConnectorIsInvalid(view, data),
                data => GanttDataFlows.UnbindConnectorData(view, data)
            );
		/// <summary>
		/// The owner's link list is written through node.ResourceLinksProcessor.AttachedData. That
		/// setter raises its change callback only when the list reference actually differs from the
		/// current one.
		/// </summary>
		public static ItemLinksProcessor<GanttResourceLinkData, GanttNode> NodeResourceLinksProcessor(GanttView view) =>
			new ItemLinksProcessor<GanttResourceLinkData, GanttNode>(
				node => node.Key,
				data => data.NodeInternal,
				(data, value) => data.NodeInternal = value,
				node => node.IsAttached,
				node => node.ResourceLinks,
				(node, value) => node.ResourceLinksProcessor.AttachedData = value,
				data => GanttDataFlows.UpdateIsLoaded(data),
				data => { },
				data => GanttDataFlows.UnbindResourceLinkData(view, data)
			);
		/// <summary>
		/// The last two callbacks are empty, so links that change on the resource side are never
		/// validated or unbound from the view here.
		/// </summary>
		public static ItemLinksProcessor<GanttResourceLinkData, GanttResourceData> ResourceDataResourceLinksProcessor(GanttView view) =>
			new ItemLinksProcessor<GanttResourceLinkData, GanttResourceData>(
				resourceData => resourceData.Key,
				data => data.ResourceDataInternal,
				(data, value) => data.ResourceDataInternal = value,
				resourceData => resourceData.IsAttached,
				resourceData => resourceData.ResourceLinks,
				(resourceData, value) => resourceData.ResourceLinks = value,
				data => GanttDataFlows.UpdateIsLoaded(data),
				data => { },
				data => { }
			);
	}
}
