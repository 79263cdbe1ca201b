/*
 * Keeps a Gantt view's task nodes, resource records, predecessor connectors and resource links in
 * step with the bound data and with the visible viewport. A bound item goes through these steps:
 * it is bound, then initialized (its key is registered, its data is read, and missing dates are
 * derived), then attached (its links are set up), and finally detached and uninitialized. The key
 * dictionaries, the visible and invalid connector sets, and the current viewport all live on the
 * view and are shared by every method. Connector validity changes go into a pending set first,
 * which is flushed on the dispatcher once no update lock is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Data.TreeList;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Grid;
using DateTime = System.DateTime;
using TreeDerivationMode = DevExpress.Garsator.Grid.TreeDerivationMode;

namespace DevExpress.Garsator.Gantt.Native {
    static class GanttDataFlows {
        /// <summary>
        /// Decides only once. A non-null UseDefaultTaskMappings returns None straight away. If the
        /// items source has no first item yet, the setting stays null so that a later call can
        /// decide. Otherwise the actual mappings are recomputed and applied, and the refresh
        /// actions they need are returned.
        /// </summary>
        public static GanttRefreshAction UpdateUseDefaultTaskMappings(this GanttView view, bool repopulateColumns, GanttControl control = null) {
            if(view.UseDefaultTaskMappings != null)
                return GanttRefreshAction.None;
            var useDefaultMapping = view.CanUseDefaultTaskMappings(control);
            if(useDefaultMapping == null)
                return GanttRefreshAction.None;
            view.UseDefaultTaskMappings = useDefaultMapping;
            return view.UpdateTaskMappings(view.UpdateTaskMappingsActualProperties(view.GetTaskActualMappings()), repopulateColumns);
        }
        /// <summary>
        /// ORs together the change flags reported by each mapping, so an empty sequence gives None.
        /// It only recomputes the actual field names; callers pass the result to UpdateTaskMappings
        /// themselves.
        /// </summary>
        public static GanttView.TaskMappingsChange UpdateTaskMappingsActualProperties(this GanttView view, IEnumerable<IMappingData<GanttView.TaskMappingsChange>> mappings) {
            var changes = GanttView.TaskMappingsChange.None;
            bool useDefaultTaskMappings = view.UseDefaultTaskMappings == true;
            foreach (var mappingData in mappings)
                changes |= mappingData.UpdateActualMapping(useDefaultTaskMappings);
            return changes;
        }
        /// <summary>
        /// Recomputes just the mappings that depend on the tree derivation mode. No column
        /// rebinding or refresh is triggered from here.
        /// </summary>
        public static void UpdateAllMappingsOnTreeDerivationModeChanged(this GanttView view) {
            view.UpdateTaskMappingsActualProperties(view.GetMappingsChangedOnTreeDerivationMode());
        }
        /// <summary>
        /// Handles one mapping at a time. Task mappings are updated and the view is refreshed only
        /// when that mapping actually reports a change.
        /// </summary>
        public static void UpdateActualMapping(this GanttView view, IMappingData<GanttView.TaskMappingsChange> mappingData) {
            var changes = mappingData.UpdateActualMapping(view.UseDefaultTaskMappings == true);
            if(changes != GanttView.TaskMappingsChange.None)
                view.UpdateTaskMappings(changes).Refresh(view);
        }
        /// <summary>
        /// When no key field is mapped, the content object itself becomes the key. A null key
        /// throws. Registering the same node again does nothing, but a different node with an equal
        /// key throws.
        /// </summary>
        public static void InitializeNodeKey(this GanttView view, GanttNode node) {
            node.Key = string.IsNullOrEmpty(view.ActualTaskKeyFieldName())
                ? node.Content
                : view.DataProvider.GetNodeValue(node, view.ActualTaskKeyFieldName());
            if(node.Key == null)
                throw new Exception("Missing primary key.");
            GanttNode registeredTask;
            if(view.NodeByKey.TryGetValue(node.Key, out registeredTask)) {
                if(!ReferenceEquals(node, registeredTask))
                    throw new Exception("Duplicated primary key.");
            } else
                view.NodeByKey.Add(node.Key, node);
        }
        /// <summary>
        /// Must run while node.Key still holds the registered key, because the key is used for
        /// removal before it is cleared.
        /// </summary>
        public static void UninitializeNodeKey(this GanttView view, GanttNode node) {
            view.NodeByKey.Remove(node.Key);
            node.Key = null;
        }
        /// <summary>
        /// Links are attached to the node first, with skipAdd set, so that connectors and resource
        /// links waiting for this node resolve to it. Data is read next. IsInitialized is set
        /// before the deferred attach and connector work, because UpdateTaskKind skips connector
        /// work for nodes that are not initialized.
        /// </summary>
        public static void InitializeNode(this GanttView view, GanttNode node) {
            view.PredecessorLinksProcessor.AttachLinksToNode(node,
                x => view.UpdateConnectorNode(x, Either.AsRight(node), ConnectorPointType.End, skipAdd: true));
            view.ResourceLinksProcessor.AttachLinksToNode(node,
                x => view.UpdateResourceLinkNode(x, Either.AsRight(node), skipAdd: true));
            view.UpdateNodeData(node, null);
            node.IsInitialized = true;
            // These flags record work that was postponed until initialization. BindResourceData
            // shows the same pattern for resources.
            if(node.AttachOnInitialize)
                view.AttachNode(node);
            if(node.UpdateConnectorsPointsOnInitialize)
                view.UpdateNodeConnectorsPoints(node, x => x.VisibleIndex);
            if(node.UpdateConnectorsDisplayOnInitialize)
                view.UpdateNodeConnectorsDisplay(node);
        }
        /// <summary>
        /// Mirrors InitializeNode for resource records: the data is read first, then the record is
        /// marked initialized, then a postponed attach runs.
        /// </summary>
        public static void InitializeResourceData(this GanttView view, GanttResourceData resourceData) {
            view.UpdateResourceData(resourceData, null);
            resourceData.IsInitialized = true;
            if(resourceData.AttachOnInitialize)
                view.AttachResourceData(resourceData);
        }
        /// <summary>
        /// Only releases the link processors and clears the flag. Key removal is done separately by
        /// UninitializeNodeKey.
        /// </summary>
        public static void UninitializeNode(this GanttView view, GanttNode node) {
            node.PredecessorLinksProcessor.Uninitialize();
            node.ResourceLinksProcessor.Uninitialize();
            node.IsInitialized = false;
        }
        public static void UpdateNodeConnectorsDisplay(this GanttView view, GanttNode node) {
            foreach(GanttConnectorData n in node.Connectors())
                view.UpdateConnectorDisplay(n);
        }
        /// <summary>
        /// Reads the node's data and fills in any date that has no mapping from the other two of
        /// its triple. For example, if only start and duration are mapped and StartDate changes,
        /// FinishDate is calculated. Any date change then rebuilds the node's range and task kind.
        /// </summary>
        public static void UpdateNodeData(this GanttView view, GanttNode node, string changedPropertyName) {
            node.DataInvalidated = false;
            var changes = node.Update(changedPropertyName, view);
            {
                // Each calculation runs only when its own target field is unmapped, so mapped
                // values are never overwritten here.
                if((changes & (GanttNode.Changes.StartDate | GanttNode.Changes.Duration)) != 0 && !view.TaskFinishDateMappingData.HasMapping) {
                    node.Calculate(GanttColumnBindingSource.FinishDate, view);
                }
                if((changes & (GanttNode.Changes.FinishDate | GanttNode.Changes.Duration)) != 0 && !view.TaskStartDateMappingData.HasMapping) {
                    node.Calculate(GanttColumnBindingSource.StartDate, view);
                }
                if((changes & (GanttNode.Changes.StartDate | GanttNode.Changes.FinishDate)) != 0 && !view.TaskDurationMappingData.HasMapping) {
                    node.Calculate(GanttColumnBindingSource.Duration, view);
                }
                if((changes & (GanttNode.Changes.BaselineStartDate | GanttNode.Changes.BaselineDuration)) != 0 && !view.TaskBaselineFinishDateMappingData.HasMapping) {
                    node.Calculate(GanttColumnBindingSource.BaselineFinishDate, view);
                }
                if((changes & (GanttNode.Changes.BaselineFinishDate | GanttNode.Changes.BaselineDuration)) != 0 && !view.TaskBaselineStartDateMappingData.HasMapping) {
                    node.Calculate(GanttColumnBindingSource.BaselineStartDate, view);
                }
                if((changes & (GanttNode.Changes.BaselineStartDate | GanttNode.Changes.BaselineFinishDate)) != 0 && !view.TaskBaselineDurationMappingData.HasMapping) {
                    node.Calculate(GanttColumnBindingSource.BaselineDuration, view);
                }
                if((changes & (GanttNode.Changes.StartDate |
                               GanttNode.Changes.FinishDate |
                               GanttNode.Changes.Duration |
                               GanttNode.Changes.BaselineStartDate |
                               GanttNode.Changes.BaselineFinishDate |
                               GanttNode.Changes.BaselineDuration)) != 0) {
                    // Starts from an invalid range and widens it with each non-null date. If all
                    // four dates are null, the range stays invalid.
                    var range = DateTimeRangeExtensions.InvalidRange;
                    if(node.StartDate != null)
                        DateTimeRangeExtensions.IncludeInto(node.StartDate.GetValueOrDefault(), ref range);
                    if(node.FinishDate != null)
                        DateTimeRangeExtensions.IncludeInto(node.FinishDate.GetValueOrDefault(), ref range);
                    if(node.BaselineStartDate != null)
                        DateTimeRangeExtensions.IncludeInto(node.BaselineStartDate.GetValueOrDefault(), ref range);
                    if(node.BaselineFinishDate != null)
                        DateTimeRangeExtensions.IncludeInto(node.BaselineFinishDate.GetValueOrDefault(), ref range);
                    node.Range = range;
                    // Connector points are forced to update because moved dates move the connector
                    // ends even when the task kind stays the same.
                    node.UpdateTaskKind(view, forceUpdateConnectorPoints: true);
                }
            }
        }
        /// <summary>
        /// The old key is captured before Update, because Update may replace it. A key change
        /// re-registers the record. Color is refreshed on a key change as well as a color change,
        /// since UpdateColor also receives the old key.
        /// </summary>
        public static void UpdateResourceData(this GanttView view, GanttResourceData resourceData, string changedPropertyName) {
            var oldKey = resourceData.Key;
            resourceData.DataInvalidated = false;
            var changes = resourceData.Update(changedPropertyName, view);
            if((changes & GanttResourceData.Changes.Key) != 0)
                view.AttachResourceDataKey(resourceData, oldKey);
            if((changes & GanttResourceData.Changes.Key) != 0 || (changes & GanttResourceData.Changes.Color) != 0)
                view.UpdateColor(resourceData, oldKey);
            if((changes & GanttResourceData.Changes.Name) != 0)
                resourceData.UpdateEditableDataResourceName();
        }
        /// <summary>
        /// Throws on a null key or on a key already held by another record. If this record already
        /// holds the key, nothing happens. When an old key exists, the links stored under it are
        /// cleared and the old entry is removed. The links are then set up again before the record
        /// is registered under its new key.
        /// </summary>
        static void AttachResourceDataKey(this GanttView view, GanttResourceData resourceData, object oldDataKey) {
            if(resourceData.Key == null)
                throw new Exception("Missing primary key.");
            GanttResourceData registeredResourceData;
            if(view.ResourceDataByKey.TryGetValue(resourceData.Key, out registeredResourceData)) {
                if(!ReferenceEquals(resourceData, registeredResourceData))
                    throw new Exception("Duplicated primary key.");
            } else {
                if(oldDataKey != null) {
                    view.ResourceDataResourceLinksProcessor.ClearLinks(resourceData, _ => { }, _ => oldDataKey);
                    view.ResourceDataByKey.Remove(oldDataKey);
                    view.SetupResourceDataResourceLinks(resourceData);
                }
                view.ResourceDataByKey.Add(resourceData.Key, resourceData);
            }
        }
        /// <summary>
        /// A finish at or before the start makes a milestone. If either date is null, the lifted
        /// comparison is false, so the node falls through to the child test. With oneChildIsDead,
        /// one child is ignored: a node with a single child counts 1 &lt;= 1 and becomes a Task.
        /// </summary>
        static GanttTaskKind CalculateTaskKind(this GanttNode node, DateTime? startDate, DateTime? finishDate, bool oneChildIsDead) {
            if(finishDate <= startDate)
                return GanttTaskKind.Milestone;
            return node.Nodes.Count <= (oneChildIsDead ? 1 : 0) ? GanttTaskKind.Task : GanttTaskKind.Summary;
        }
        /// <summary>
        /// Uses the actual start and finish when both are set, and otherwise the baseline pair. For
        /// example, a start with no finish uses the baseline dates. The kind is always stored, but
        /// connector work runs only for initialized nodes, and only when the kind changed or the
        /// caller forces it, because attachment points carry the task kind.
        /// </summary>
        public static void UpdateTaskKind(this GanttNode node, GanttView view, bool forceUpdateConnectorPoints = false, bool oneChildIsDead = false) {
            node.TaskKindInvalidated = false;
            var taskKind = node.TaskKind;
            node.TaskKind = node.FinishDate.HasValue && node.StartDate.HasValue
                ? node.CalculateTaskKind(node.StartDate, node.FinishDate, oneChildIsDead)
                : node.CalculateTaskKind(node.BaselineStartDate, node.BaselineFinishDate, oneChildIsDead);
            if(!node.IsInitialized)
                return;
            if(!forceUpdateConnectorPoints && taskKind == node.TaskKind)
                return;
            view.UpdateNodeConnectorsPoints(node, x => x.VisibleIndex);
            view.UpdateNodeConnectorsDisplay(node);
        }
        /// <summary>
        /// Returns null when there is no first item, and otherwise whether the first item is a
        /// GanttTask or derives from one. Only that first item is checked.
        /// </summary>
        static bool? CanUseDefaultTaskMappings(this GanttView view, GanttControl control = null) {
            var item = (control ?? view.Gantt).ItemsSource.GetFirstItem();
            return item == null
                ? (bool?)null
                : typeof(GanttTask).IsAssignableFrom(item.GetType());
        }
        /// <summary>
        /// Applies mapping changes: columns are repopulated when asked to, self-reference service
        /// columns follow parent or key changes, and mapped columns are rebound. The returned
        /// action starts with a base refresh flag when something changed and the view has nodes,
        /// and zero otherwise. Link mapping changes add whatever refresh their processors report.
        /// </summary>
        public static GanttRefreshAction UpdateTaskMappings(this GanttView view, GanttView.TaskMappingsChange changes, bool repopulateColumns = true) {
            if(repopulateColumns && changes != GanttView.TaskMappingsChange.None) {
                view.TasksController().RePopulateColumns();
            }
            // Parent and key service column names matter only in self-reference tree mode.
            if(view.TreeDerivationMode == TreeDerivationMode.Selfreference && (changes & GanttView.TaskMappingsChange.Parent) != 0)
                view.OnServiceColumnFieldNameChanged(view.ActualParentFieldName());
            if(view.TreeDerivationMode == TreeDerivationMode.Selfreference && (changes & GanttView.TaskMappingsChange.Key) != 0)
                view.OnServiceColumnFieldNameChanged(view.ActualKeyFieldName());
            view.Gantt.Do(
                gantt => {
                    foreach(var column in gantt.Columns) {
                        column.UpdateBindingIfMapped(changes);
                    }
                }
            );
            var result = (GanttRefreshAction)((changes != GanttView.TaskMappingsChange.None && view.Nodes().Any()) ? 1 : 0);
            if((changes & GanttView.TaskMappingsChange.PredecessorLinks) != 0)
                result |= view.PredecessorLinksProcessor.GetLinksRefresh(GanttRefreshAction.UpdatePredecessorLinksSource);
            if((changes & GanttView.TaskMappingsChange.ResourceLinks) != 0)
                result |= view.ResourceLinksProcessor.GetLinksRefresh(GanttRefreshAction.UpdateResourceLinksSource);
            return result;
        }
        /// <summary>
        /// An explicit UseResourcesAsTaskContent wins. Otherwise the value is true only when a
        /// resources source is set and either a resource link selector or a resource links source
        /// exists.
        /// </summary>
        public static void UpdateActualUseResourcesAsTaskContent(this GanttView view) {
            view.ActualUseResourcesAsTaskContent = view.UseResourcesAsTaskContent ?? (!view.TaskResourceLinksSelectorData.IsEmpty || view.ResourceLinksSource != null) && view.ResourcesSource != null;
        }
        /// <summary>
        /// The parent's kind is re-evaluated because gaining an attached child can turn it from a
        /// Task into a Summary. Incoming connectors and resource links are set up only when their
        /// collections are writable, while outgoing connectors are always set up.
        /// </summary>
        public static void AttachNode(this GanttView view, GanttNode node) {
            node.IsAttached = true;
            var parent = node.ParentNode();
            if(parent != null)
                parent.UpdateTaskKind(view);
            if(!node.IncomingConnectors.IsReadOnly)
                view.SetupNodeConnectors(node, ConnectorPointType.End);
            if(!node.ResourceLinks.IsReadOnly)
                view.SetupNodeResourceLinks(node);
            view.SetupNodeConnectors(node, ConnectorPointType.Begin);
        }
        public static void AttachResourceData(this GanttView view, GanttResourceData resourceData) {
            resourceData.IsAttached = true;
            view.SetupResourceDataResourceLinks(resourceData);
        }
        static void SetupNodeConnectors(this GanttView view, GanttNode node, ConnectorPointType end) {
            end.ConnectorsProcessor(view).SetupItemData(node);
        }
        static void SetupNodeResourceLinks(this GanttView view, GanttNode node) {
            view.NodeResourceLinksProcessor.SetupItemData(node);
        }
        static void SetupResourceDataResourceLinks(this GanttView view, GanttResourceData resourceData) {
            view.ResourceDataResourceLinksProcessor.SetupItemData(resourceData);
        }
        public static void AttachResourceLinksItemsSource(this GanttView view, ObservableCollection<GanttResourceLinkData> links) { }
        public static void AttachPredecessorLinksItemsSource(this GanttView view, ObservableCollection<GanttConnectorData> links) { }
        /// <summary>
        /// Exposes each resource's EditableData through a read-only wrapper over the same
        /// collection. The second selector maps an editable entry back to its GanttResourceData.
        /// </summary>
        public static void AttachResourcesItemsSource(this GanttView view, ObservableCollection<GanttResourceData> resources) {
            view.EditableResourceLinks =
                new WrappingReadOnlyObservableCollection<EditableResourceLinkData, GanttResourceData>(resources,
                    x => x.EditableData,
                    x => x.ResourceData);
        }
        /// <summary>
        /// Incoming and outgoing connectors of the node are dropped from the visible set as their
        /// links are cleared. Resource links need no extra removal step.
        /// </summary>
        public static void DetachNode(this GanttView view, GanttNode node) {
            view.NodeIncomingConnectorsProcessor.ClearLinks(node, x => view.VisibleConnectors.Remove(x));
            view.NodeOutgoingConnectorsProcessor.ClearLinks(node, x => view.VisibleConnectors.Remove(x));
            view.NodeResourceLinksProcessor.ClearLinks(node, _ => { });
            node.IsAttached = false;
        }
        public static void DetachResourceData(this GanttView view, GanttResourceData resourceData) {
            view.ResourceDataResourceLinksProcessor.ClearLinks(resourceData, _ => { });
            resourceData.IsAttached = false;
        }
        /// <summary>
        /// Resolves the begin node each time. The end node is resolved only while it is still a
        /// Left value, because a Right end was already bound by InitializeNode. Unresolved ends are
        /// passed the Left value GanttView.NullTask.
        /// </summary>
        public static void BindConnectorData(this GanttView view, GanttConnectorData connectorData) {
            view.UpdateConnectorNode(connectorData, Either<object, GanttNode>.Left(GanttView.NullTask), ConnectorPointType.Begin);
            if(connectorData.EndNode.IsLeft())
                view.UpdateConnectorNode(connectorData, Either<object, GanttNode>.Left(GanttView.NullTask), ConnectorPointType.End);
            view.PredecessorLinksProcessor.UpdateDataIfEditingIsNotInProgress(connectorData, null);
        }
        public static void BindResourceLinkData(this GanttView view, GanttResourceLinkData resourceLinkData) {
            if(resourceLinkData.NodeInternal.IsLeft())
                view.UpdateResourceLinkNode(resourceLinkData, Either<object, GanttNode>.Left(GanttView.NullTask));
            view.UpdateResourceLinkResourceData(resourceLinkData, Either<object, GanttResourceData>.Left(GanttView.NullTask));
            view.ResourceLinksProcessor.UpdateDataIfEditingIsNotInProgress(resourceLinkData, null);
        }
        /// <summary>
        /// A link counts as loaded only when both its task side and its resource side are Right
        /// values that are not null.
        /// </summary>
        public static void UpdateIsLoaded(this GanttResourceLinkData resourceLinkData) {
            resourceLinkData.IsLoaded = resourceLinkData.NodeInternal.Match(_ => false, x => x != null)
                                        && resourceLinkData.ResourceDataInternal.Match(_ => false, x => x != null);
        }
        /// <summary>
        /// An uninitialized record is flagged to attach on initialize. It is initialized at once
        /// unless the tasks controller holds an update lock. An already initialized record is
        /// attached directly.
        /// </summary>
        public static void BindResourceData(this GanttView view, GanttResourceData resourceData) {
            bool isUpdateLocked = view.TasksController().IsUpdateLocked;
            if(!resourceData.IsInitialized) {
                resourceData.AttachOnInitialize = true;
                if(!isUpdateLocked)
                    view.InitializeResourceData(resourceData);
            } else
                view.AttachResourceData(resourceData);
        }
        /// <summary>
        /// The key is removed only if the record was initialized, and detach runs only if it was
        /// attached. The record is then left uninitialized either way.
        /// </summary>
        public static void UnbindResourceData(this GanttView view, GanttResourceData resourceData) {
            if(resourceData.IsInitialized)
                view.ResourceDataByKey.Remove(resourceData.Key);
            if(resourceData.IsAttached)
                view.DetachResourceData(resourceData);
            resourceData.IsInitialized = false;
        }
        /// <summary>
        /// Both ends are reset to Left(null). Removal from the end node is skipped when that node's
        /// incoming connector collection is read-only. Validity and the critical path are then
        /// recomputed for the reduced link set.
        /// </summary>
        public static void UnbindConnectorData(this GanttView view, GanttConnectorData connectorData) {
            view.VisibleConnectors.Remove(connectorData);
            view.UpdateConnectorNode(connectorData, Either<object, GanttNode>.Left(null), ConnectorPointType.Begin);
            view.UpdateConnectorNode(connectorData, Either<object, GanttNode>.Left(null), ConnectorPointType.End, skipRemove: connectorData.EndNode.Match(_ => false, node => node.IncomingConnectors.IsReadOnly));
            view.UpdateConnectorIsInvalid(connectorData);
            view.EnqueueCriticalPathUpdate(false);
        }
        public static void UnbindResourceLinkData(this GanttView view, GanttResourceLinkData resourceLinkData) {
            view.UpdateResourceLinkNode(resourceLinkData, Either<object, GanttNode>.Left(null),
                skipRemove: resourceLinkData.NodeInternal.Match(_ => false, node => node.ResourceLinks.IsReadOnly));
            view.UpdateResourceLinkResourceData(resourceLinkData, Either<object, GanttResourceData>.Left(null));
        }
        /// <summary>
        /// The Task flag moves the end side and the PredecessorTask flag moves the begin side. A
        /// link type change moves both points, since the link type selects which node date each end
        /// attaches to. Validity depends on the ends, the link type and the lag, and display
        /// depends only on the ends.
        /// </summary>
        public static void UpdateConnectorData(this GanttView view, GanttConnectorData connectorData, string propertyName) {
            connectorData.DataInvalidated = false;
            var changes = connectorData.Update(propertyName, view);
            if((changes & GanttConnectorData.Changes.Task) != 0)
                view.UpdateConnectorNode(connectorData, ConnectorPointType.End);
            if((changes & GanttConnectorData.Changes.PredecessorTask) != 0)
                view.UpdateConnectorNode(connectorData, ConnectorPointType.Begin);
            if((changes & GanttConnectorData.Changes.LinkType) != 0) {
                view.UpdateConnectorPoint(connectorData, ConnectorPointType.Begin, x => x.VisibleIndex);
                view.UpdateConnectorPoint(connectorData, ConnectorPointType.End, x => x.VisibleIndex);
            }
            if((changes & (GanttConnectorData.Changes.Task | GanttConnectorData.Changes.PredecessorTask |
                           GanttConnectorData.Changes.LinkType | GanttConnectorData.Changes.Lag)) != 0)
                view.UpdateConnectorIsInvalid(connectorData);
            if((changes & (GanttConnectorData.Changes.Task | GanttConnectorData.Changes.PredecessorTask)) != 0)
                view.UpdateConnectorDisplay(connectorData);
            view.EnqueueCriticalPathUpdate(false);
        }
        public static void UpdateResourceLinkData(this GanttView view, GanttResourceLinkData resourceLinkData, string propertyName) {
            resourceLinkData.DataInvalidated = false;
            var changes = resourceLinkData.Update(propertyName, view);
            if((changes & GanttResourceLinkData.Changes.Task) != 0)
                view.UpdateResourceLinkNode(resourceLinkData);
            if((changes & GanttResourceLinkData.Changes.Resource) != 0)
                view.UpdateResourceLinkResourceData(resourceLinkData);
            if((changes & GanttResourceLinkData.Changes.AllocationPercentage) != 0)
                resourceLinkData.ResetEditableDataAllocationPercentage();
        }
        /// <summary>
        /// A connector is invalid when it is loaded, validation is on, and view.TaskDuration
        /// between its begin and end point dates is shorter than its lag. For example, ends one day
        /// apart with a two-day lag are invalid. Only a real change is queued for the invalid set.
        /// </summary>
        public static void UpdateConnectorIsInvalid(this GanttView view, GanttConnectorData connector) {
            bool isInvalid = connector.IsLoaded && view.AllowValidatePredecessorLinks && view.TaskDuration(connector.BeginPoint.DateTime, connector.EndPoint.DateTime) < connector.Lag;
            if(connector.IsInvalid != isInvalid) {
                connector.IsInvalid = isInvalid;
                view.InvalidateInvalidConnectors(connector);
            }
        }
        /// <summary>
        /// Connectors that are not loaded are skipped, since their points cannot be measured.
        /// </summary>
        public static void RevalidateAllConnectors(this GanttView view) {
            foreach(var connector in view.OutgoingConnectors().Where(x => x.IsLoaded))
                view.UpdateConnectorIsInvalid(connector);
        }
        static void UpdateConnectorNode(this GanttView view, GanttConnectorData connectorData, ConnectorPointType end) {
            view.UpdateConnectorNode(connectorData, view.TryFindNode(end.Task(connectorData)), end);
        }
        static void UpdateResourceLinkNode(this GanttView view, GanttResourceLinkData resourceLinkData) {
            view.UpdateResourceLinkNode(resourceLinkData, view.TryFindNode(resourceLinkData.Task));
        }
        static void UpdateResourceLinkResourceData(this GanttView view, GanttResourceLinkData resourceLinkData) {
            view.UpdateResourceLinkResourceData(resourceLinkData, view.TryFindResourceData(resourceLinkData.Resource));
        }
        /// <summary>
        /// The point type selects the begin or end connectors processor, which moves the link
        /// between nodes.
        /// </summary>
        static void UpdateConnectorNode(this GanttView view, GanttConnectorData connectorData, Either<object, GanttNode> node, ConnectorPointType end, bool skipAdd = false, bool skipRemove = false) {
            end.ConnectorsProcessor(view).UpdateLinkData(node, connectorData, skipAdd, skipRemove);
        }
        static void UpdateResourceLinkNode(this GanttView view, GanttResourceLinkData resourceLinkData, Either<object, GanttNode> node, bool skipAdd = false, bool skipRemove = false) {
            view.NodeResourceLinksProcessor.UpdateLinkData(node, resourceLinkData, skipAdd, skipRemove);
        }
        static void UpdateResourceLinkResourceData(this GanttView view, GanttResourceLinkData resourceLinkData, Either<object, GanttResourceData> resourceData, bool skipAdd = false, bool skipRemove = false) {
            view.ResourceDataResourceLinksProcessor.UpdateLinkData(resourceData, resourceLinkData, skipAdd, skipRemove);
        }
        static void UpdateConnectorPointAndIsInvalid(this GanttView view, GanttConnectorData connectorData_, ConnectorPointType end_, Func<GanttNode, int> getVisibleIndex) {
            view.UpdateConnectorPoint(connectorData_, end_, getVisibleIndex);
            view.UpdateConnectorIsInvalid(connectorData_);
        }
        /// <summary>
        /// An end loads only when it resolves to a non-null node and that node has a date for the
        /// link type's attachment point. The connector is loaded when both ends are.
        /// </summary>
        public static void UpdateConnectorPoint(this GanttView view, GanttConnectorData connectorData_, ConnectorPointType end_, Func<GanttNode, int> getVisibleIndex) {
            Func<GanttConnectorData, ConnectorPointType, bool> updatePoint = (connectorData, end) => {
                var node = end.Node(connectorData).Match(_ => null, x => x);
                if(node == null)
                    return false;
                var date = end.NodePoint(connectorData.LinkType).Date(node);
                if(date == null)
                    return false;
                end.SetPoint(connectorData, new GanttAttachmentPoint(date.Value, getVisibleIndex(node), node.TaskKind));
                return true;
            };
            end_.SetPointIsLoaded(connectorData_, updatePoint(connectorData_, end_));
            connectorData_.IsLoaded = connectorData_.BeginPointIsLoaded && connectorData_.EndPointIsLoaded;
        }
        /// <summary>
        /// The connector is hidden unless it is loaded and both nodes are visible. Rows are classed
        /// as above, inside or below the range from TopRowIndex up to, but not including,
        /// BottomRowIndex. It shows when either end is inside, or when the ends are on opposite
        /// sides. With rows 10 to 30, ends at 5 and 40 show, but ends at 5 and 8 do not.
        /// </summary>
        static bool ConnectorIsVisible(this GanttView view_, GanttConnectorData connectorData) {
            if(!connectorData.IsLoaded || !connectorData.BeginNode.ToRight().ActualIsVisible() || !connectorData.EndNode.ToRight().ActualIsVisible())
                return false;
            Func<int, int> getRow = x => x < view_.Viewport.TopRowIndex ? -1 : (x < view_.Viewport.BottomRowIndex ? 0 : 1);
            int startRow = getRow(connectorData.BeginPoint.Index);
            int finishRow = getRow(connectorData.EndPoint.Index);
            return startRow == 0 || finishRow == 0 || startRow != finishRow;
        }
        /// <summary>
        /// A visible connector gets the current viewport mapping before it is added to the visible
        /// set.
        /// </summary>
        public static void UpdateConnectorDisplay(this GanttView view, GanttConnectorData connector) {
            bool isVisible = view.ConnectorIsVisible(connector);
            if(isVisible) {
                connector.LogicalToDisplay = view.Viewport;
                view.VisibleConnectors.Add(connector);
            } else
                view.VisibleConnectors.Remove(connector);
        }
        public static void UpdateNodeConnectorsPoints(this GanttView view, GanttNode node, Func<GanttNode, int> getVisibleIndex) {
            foreach(GanttConnectorData connector in node.IncomingConnectors)
                view.UpdateConnectorPointAndIsInvalid(connector, ConnectorPointType.End, getVisibleIndex);
            foreach(GanttConnectorData connector in node.OutgoingConnectors)
                view.UpdateConnectorPointAndIsInvalid(connector, ConnectorPointType.Begin, getVisibleIndex);
        }
        static LogicalToDisplay CreateViewport(this GanttView view, ReadOnlyCollection<GanttViewportRow> viewportRows) {
            return new LogicalToDisplay(viewportRows, view.ActualTopRowIndex(), view.TimescaleController.Scale, x => view.GetNodeByVisibleIndex(x), x => x.VisibleIndex, view);
        }
        /// <summary>
        /// Does nothing if the new viewport is equivalent to the current one. Rows are compared by
        /// node: row data for departing nodes and for new rows without a node goes in the first
        /// group, and row data for arriving nodes goes in the second. Connectors of nodes in the
        /// union of the old and new row ranges are re-evaluated, and so is every connector that is
        /// currently visible.
        /// </summary>
        public static void UpdateViewport(this GanttView view, ReadOnlyCollection<GanttViewportRow> newViewportRows) {
            var newViewport = view.CreateViewport(newViewportRows);
            if(newViewport.IsEquivalentTo(view.Viewport))
                return;
            List<GanttRowData> oldRowData, newRowData;
            CollectionUtils.XorCollections<GanttViewportRow, GanttNode, GanttRowData>(view.Viewport.Rows.Where(x => x.Node != null), newViewportRows.Where(x => x.Node != null), x => x.Node, out oldRowData, out newRowData, x => x.RowData, null);
            view.SynchronizeRowDataState(oldRowData.Concat(newViewportRows.Where(x => x.Node == null).Select(x => x.RowData)), newRowData);
            int minRowIndex = Math.Min(newViewport.TopRowIndex, view.Viewport.TopRowIndex);
            int maxRowIndex = Math.Max(newViewport.BottomRowIndex, view.Viewport.BottomRowIndex);
            view.Viewport = newViewport;
            foreach(GanttConnectorData connector in Enumerable.Range(minRowIndex, maxRowIndex - minRowIndex).Select(x => (GanttNode)view.GetNodeByVisibleIndex(x)).Where(x => x != null)
                                                              .SelectMany(node => node.Connectors()))
                view.UpdateConnectorDisplay(connector);
            // The set is copied first because UpdateConnectorDisplay removes entries from it
            // during the loop.
            foreach(var connector in view.VisibleConnectors.ToArray())
                view.UpdateConnectorDisplay(connector);
        }
        /// <summary>
        /// Rebuilds the mapping over the same rows and hands the new mapping object to every
        /// visible connector.
        /// </summary>
        public static void RefreshLogicalToDisplay(this GanttView view) {
            var logicalToDisplay = view.CreateViewport(view.Viewport.Rows);
            view.Viewport = logicalToDisplay;
            foreach(GanttConnectorData connectorData in view.VisibleConnectors)
                connectorData.LogicalToDisplay = logicalToDisplay;
        }
        /// <summary>
        /// The pending set is checked before adding, so only the first connector of a batch posts a
        /// flush at DataBind priority. No flush is posted while the update lock is held, so the
        /// pending set then waits for a later call to
        /// UpdateInvalidConnectorsIfInvalidatedAndNotLocked.
        /// </summary>
        public static void InvalidateInvalidConnectors(this GanttView view, GanttConnectorData connector) {
            bool invalidated = view.InvalidConnectorsInvalidated();
            view.InvalidatedInvalidConnectors.Add(connector);
            if(!invalidated && !view.TasksController().IsUpdateLocked) {
                view.Dispatcher.BeginInvoke(
                    new Action(() => { view.UpdateInvalidConnectorsIfInvalidatedAndNotLocked(); }),
                    DispatcherPriority.DataBind);
            }
        }
        public static bool InvalidConnectorsInvalidated(this GanttView view) {
            return view.InvalidatedInvalidConnectors.Count != 0;
        }
        public static void UpdateInvalidConnectorsIfInvalidatedAndNotLocked(this GanttView view) {
            if(view.InvalidConnectorsInvalidated() && !view.TasksController().IsUpdateLocked)
                view.UpdateInvalidConnectors();
        }
        /// <summary>
        /// Moves each pending connector into or out of InvalidConnectors according to its current
        /// IsInvalid, then empties the pending set.
        /// </summary>
        public static void UpdateInvalidConnectors(this GanttView view) {
            foreach(var task in view.InvalidatedInvalidConnectors) {
                if(task.IsInvalid)
                    view.InvalidConnectors.Add(task);
                else
                    view.InvalidConnectors.Remove(task);
            }
            view.InvalidatedInvalidConnectors.Clear();
        }
        /// <summary>
        /// A value can be calculated only when the other two fields of its triple are mapped. For
        /// example, Duration needs both StartDate and FinishDate mappings. Any other column gives
        /// false.
        /// </summary>
        public static bool CanCalculate(this GanttView view, GanttColumnBindingSource column) {
            switch(column) {
                case GanttColumnBindingSource.Duration:
                    return view.TaskStartDateMappingData.HasMapping && view.TaskFinishDateMappingData.HasMapping;
                case GanttColumnBindingSource.BaselineDuration:
                    return view.TaskBaselineStartDateMappingData.HasMapping && view.TaskBaselineFinishDateMappingData.HasMapping;
                case GanttColumnBindingSource.FinishDate:
                    return view.TaskStartDateMappingData.HasMapping && view.TaskDurationMappingData.HasMapping;
                case GanttColumnBindingSource.BaselineFinishDate:
                    return view.TaskBaselineStartDateMappingData.HasMapping && view.TaskBaselineDurationMappingData.HasMapping;
                case GanttColumnBindingSource.StartDate:
                    return view.TaskDurationMappingData.HasMapping && view.TaskFinishDateMappingData.HasMapping;
                case GanttColumnBindingSource.BaselineStartDate:
                    return view.TaskBaselineDurationMappingData.HasMapping && view.TaskBaselineFinishDateMappingData.HasMapping;
            }
            return false;
        }
    }
}
