/*
 * Generates a GanttConnector container for each connector data item and binds its geometry
 * properties to that item. It also gathers the connectors whose routes must be recomputed.
 * Connectors are queued when their containers are prepared, or explicitly through InvalidateRoute.
 * RouteConnectors hands the queue to the view and empties it, which the connectors panel does at
 * the start of each arrange.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Mvvm.UI.Native;    
    public class GanttConnectorItemsControl : ItemsControl {
        static GanttConnectorItemsControl() {
            DependencyPropertyRegistrator<GanttConnectorItemsControl>.New()
                .OverrideDefaultStyleKey();
        }
        /// <summary>
        /// The set keeps each connector at most once however often it is invalidated between
        /// routing passes.
        /// </summary>
        readonly HashSet<GanttConnector> connectorsForRoute = new HashSet<GanttConnector>();
        internal void RouteConnectors() {
            // The view routes the batch before the set is cleared, so connectors invalidated
            // during this call are dropped with the rest.
            this.View().RouteConnectors(connectorsForRoute);
            connectorsForRoute.Clear();
        }
        internal void InvalidateRoute(GanttConnector connector) {
            connectorsForRoute.Add(connector);
        }
        internal void InvalidateRoute(GanttConnectorData connectorData) {
            // The data item is mapped to its generated container before queuing.
            connectorsForRoute.Add((GanttConnector)ItemContainerGenerator.ContainerFromItem(connectorData));
        }
        protected override DependencyObject GetContainerForItemOverride() {
            return new GanttConnector();
        }
        protected override bool IsItemItsOwnContainerOverride(object item) {
            // Items that are already GanttConnector instances are used directly, without a
            // generated wrapper.
            return item is GanttConnector;
        }
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);
            var connector = (GanttConnector)element;
            connector.SetBinding(GanttConnector.BeginPointProperty, new System.Windows.Data.Binding("BeginPoint"));
            connector.SetBinding(GanttConnector.EndPointProperty, new System.Windows.Data.Binding("EndPoint"));
            connector.SetBinding(GanttConnector.PointsProperty, new System.Windows.Data.Binding("Points"));
            connector.SetBinding(GanttConnector.PredecessorLinkTypeProperty, new System.Windows.Data.Binding("LinkType"));
            connector.SetBinding(GanttConnector.LogicalToDisplayProperty, new System.Windows.Data.Binding("LogicalToDisplay"));
            // Every newly prepared container needs a first route.
            connectorsForRoute.Add(connector);
        }
        protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
            base.ClearContainerForItemOverride(element, item);
            // A cleared container leaves the queue and loses its bindings, so a recycled connector
            // holds no stale data.
            connectorsForRoute.Remove((GanttConnector)element);
            System.Windows.Data.BindingOperations.ClearAllBindings(element);
        }
        internal GanttConnector GetConnector(GanttConnectorData connectorData) {
            return (GanttConnector)ItemContainerGenerator.ContainerFromItem(connectorData);
        }
    }
}
