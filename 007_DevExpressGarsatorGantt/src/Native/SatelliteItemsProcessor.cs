/*
 * Loads secondary items for Gantt nodes and turns each into an item data object. The items come
 * either from one shared source or from a per-node source chosen by a path or selector.
 * SatelliteItemsProcessor picks the mode. When SelectorData is empty, it feeds Source() through a
 * DataSourceHandler into a GanttSatelliteDataController; otherwise each node gets its own handler.
 * The first item seen decides whether default mappings apply, by testing it against TDefaultItem.
 * While the tasks controller is update-locked, work is deferred through SourceInvalidated and
 * per-item DataInvalidated flags, and DoUpdateUnlockedAction and UpdateUnlocked replay it.
 * SelectorData holds the resolved path or selector and reads a node's item source through it.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using DevExpress.Data;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt.Native {
    /// <summary>
    /// The owner's delegates define what the items are and how they are built. This class only
    /// sequences source loading, mapping detection and lock deferral, using the shared flags
    /// UseSource, UseDefaultMappings, SourceInvalidated and tasksLinkInitialized.
    /// </summary>
    sealed class SatelliteItemsProcessor<TItemData, TColumnBindingSource, TMappingChange, TDefaultItem> 
							where TItemData : IItemData where TColumnBindingSource : struct {
        readonly GanttView view;
        /// <summary>
        /// In per-node mode, this is true once the first non-null item has set the mappings and the
        /// sample list. It is cleared whenever sources or mappings are reset.
        /// </summary>
        bool tasksLinkInitialized;

        readonly Func<ISelectorData> SelectorData;
        readonly Func<IEnumerable<IMappingData<TMappingChange>>> Mappings;
        readonly Func<TMappingChange, TMappingChange, TMappingChange> OrMappingChange;
        readonly Func<object> Source;
        readonly Action OnUpdateSource;
        readonly Func<object, TItemData> CreateData;
        readonly Action<TItemData> AttachData;
        readonly Action<TItemData> DetachData;
        readonly Action<TItemData, string> UpdateData;
        readonly Func<TColumnBindingSource[]> AllSources;
        readonly Func<TColumnBindingSource, IMappingData> MappingData;
        readonly Func<GanttNode, NodeLinksProcessor<TItemData>> NodeProcessor;
        readonly Func<IEnumerable<IMappingData<TMappingChange>>> UseSourceChangedMappings;

        public DataSourceHandler<TItemData> SourceHandler { get; }
        /// <summary>
        /// Starts true, so the constructor loads Source() through the shared handler.
        /// GetLinksRefresh later sets it from whether the selector is empty.
        /// </summary>
        public bool UseSource { get; private set; } = true;
        /// <summary>
        /// Null until a first item has been seen. After that it is true when that item is a
        /// TDefaultItem.
        /// </summary>
        public bool? UseDefaultMappings { get; private set; }

        public GanttSatelliteDataController<TColumnBindingSource> DataController { get; }
        /// <summary>
        /// Set when a reload was needed while the tasks controller was update-locked. UpdateSource
        /// clears it, and DoUpdateUnlockedAction calls UpdateSource when it finds the flag set.
        /// </summary>
        public bool SourceInvalidated { get; private set; }

        GanttDataController TasksController { get { return view.TasksController(); } }

        public SatelliteItemsProcessor(GanttView view, Func<object> source, Func<object, TItemData> createData, Action<TItemData> attachData, Action<TItemData> detachData, Action<TItemData, string> updateData,
            Func<TColumnBindingSource[]> allSources, Func<TColumnBindingSource, IMappingData> mappingData,
            Func<String, TColumnBindingSource?> getMappingByUnboundColumnFieldName, Func<ISelectorData> selectorData,
            Func<IEnumerable<IMappingData<TMappingChange>>> mappings, Func<IEnumerable<IMappingData<TMappingChange>>> useSourceChangedMappings, Func<TMappingChange, TMappingChange, TMappingChange> orMappingChange,
                                                    Action onUpdateSource, Func<GanttNode, NodeLinksProcessor<TItemData>> nodeProcessor, Action<ObservableCollection<TItemData>> attachItems) {
            this.view = view;
            this.Source = source;
            this.CreateData = createData;
            this.AttachData = attachData;
            this.DetachData = detachData;
            this.UpdateData = updateData;
            this.AllSources = allSources;
            this.MappingData = mappingData;
            this.SelectorData = selectorData;
            this.Mappings = mappings;
            this.UseSourceChangedMappings = useSourceChangedMappings;
            this.OrMappingChange = orMappingChange;
            this.OnUpdateSource = onUpdateSource;
            this.NodeProcessor = nodeProcessor;
            DataController = new GanttSatelliteDataController<TColumnBindingSource>(() => allSources(), mappingData, getMappingByUnboundColumnFieldName);
            SourceHandler = HandleSource(attachItems);
            if (UseSource) {
                SourceHandler.SetDataSource(Source());
            } else {
                DataController.SetListSource(null, false, false);
            }
        }
        DataSourceHandler<TItemData> HandleSource(Action<ObservableCollection<TItemData>> attachItems) {
            return DataSourceHandler.Handle(PropertiesScheme,
                listSource => DataController.SetListSource(listSource, true, false),
                x => CreateData(x),
                AttachData, DetachData, (data, propertyName) => UpdateDataIfEditingIsNotInProgress(data, propertyName),
                () => {
                    // While the tasks controller is locked, the change is only noted in
                    // SourceInvalidated and reported as handled by returning true.
                    if (!TasksController.IsUpdateLocked)
                        return false;
                    SourceInvalidated = true;
                    return true;
                },
                firstItem => {
                    // If the first item settles the mappings and they changed, the whole source is
                    // reloaded with the new mappings. Otherwise that item is handed to the data
                    // controller as a one-element list, or null is passed when there is no item.
                    if (UpdateUseDefaultMappings(firstItem)) {
                        RefreshLinks(TasksController);
                        return false;
                    }
                    else
                        DataController.SetListSource(firstItem != null ? firstItem.YieldToArray() : null, false, true);

                    return true;
                },
				attachItems);
        }
        void RefreshLinks(GanttDataController controller) {
            tasksLinkInitialized = false;
            if(UseSource) {
                if(controller.IsUpdateLocked) {
                    SourceInvalidated = true;
                    return;
                }
                SourceHandler.SetDataSource(Source());
            } else {
                view.DoRefresh(false);
            }
        }
        ObservablePropertySchemeNode[] PropertiesScheme() {
            // Only mapped paths that contain a dot are kept. "Name" is dropped, while "Owner.Name"
            // becomes ["Owner","Name"], so the handler can observe nested properties.
            return ExtractPaths(AllSources().Select(x => MappingData(x)).Where(x => x.HasMapping).Select(x => x.Path).Where(x => !x.IsEmptyOrDot()).Select(x => x.Split('.')).Where(x => x.Length > 1));
        }
        /// <summary>
        /// Groups paths by their first segment and recurses on the rest. ["Task","Id"] and
        /// ["Task","Owner","Name"] become Task with children Id and Owner, and Owner with child
        /// Name. An exhausted path yields no head, which ends the recursion.
        /// </summary>
        static ObservablePropertySchemeNode[] ExtractPaths(IEnumerable<string[]> paths) {
            return paths.Select(x => new { head = x.FirstOrDefault(), tail = x.Skip(1) }).Where(x => x.head != null).GroupBy(x => x.head).Select(g => new ObservablePropertySchemeNode(g.Key, ExtractPaths(g.Select(x => x.tail.ToArray())))).ToArray();
        }
        bool UpdateMappings() {
            // Starts from default(TMappingChange) and ORs in each mapping's change, so the result
            // is non-default when any mapping changed. A null UseDefaultMappings counts as false.
            var change = default(TMappingChange);
            var useDefaultMappings = UseDefaultMappings == true;
            foreach(var mapping in Mappings())
                change = OrMappingChange(change, mapping.UpdateActualMapping(useDefaultMappings));
            return !object.Equals(change, default(TMappingChange));
        }
        static bool? CanUseDefaultMappings(object firstItem) {
            if(firstItem == null)
                return null;
            // Default mappings apply only when the first item's runtime type is TDefaultItem, or
            // derives from or implements it.
            return typeof(TDefaultItem).IsAssignableFrom(firstItem.GetType());
        }
        bool UpdateUseDefaultMappings(object firstItem) {
            // The decision is made only once; callers reset UseDefaultMappings to null to redo it.
            // Returns true only when a decision was made here and it changed some mapping.
            if(UseDefaultMappings != null)
                return false;
            var useDefault = CanUseDefaultMappings(firstItem);
            if(useDefault == null)
                return false;
            UseDefaultMappings = useDefault;
            return UpdateMappings();
        }
        void UpdateSource() {
            SourceInvalidated = false;
            if(!UseSource)
                return;
            // Nothing is loaded while there is no data control or the data control is still
            // loading.
            if(view.DataControl == null || view.DataControl.IsLoading)
                return;
            var source = Source();
            var firstItem = DataSourceHandler.GetFirstItem(source);
            // Resetting to null lets the new source's first item decide the mappings again before
            // the handler receives the source.
            UseDefaultMappings = null;
            UpdateUseDefaultMappings(firstItem);
            SourceHandler.SetDataSource(source);
            OnUpdateSource();
        }
        bool UpdateTasksLink(object link) {
            // Only the first non-null item after a reset sets the mappings. It then clears the
            // shared source and gives the data controller that item as a one-element list. The
            // method always returns true.
            if(link != null && !tasksLinkInitialized) {
                tasksLinkInitialized = true;
                UseDefaultMappings = null;
                UpdateUseDefaultMappings(link);
                SourceHandler.SetDataSource(null);
                DataController.SetListSource(link.YieldToArray(), false, false);
            }
            return true;
        }
        public void AttachLinksToNode(GanttNode node, Action<TItemData> updateNode) {
            var nodeProcessor = NodeProcessor(node);
            // In shared-source mode a node gets an empty collection and no handler of its own.
            if(UseSource) {
                nodeProcessor.AttachedData = new ObservableCollection<TItemData>();
                return;
            }
            nodeProcessor.SourceHandler = DataSourceHandler.Handle(PropertiesScheme,
                _ => { },
                source => {
                    var data = CreateData(source);
                    // Each created item passes through updateNode before the handler keeps it.
                    updateNode(data);
                    return data;
                },
                AttachData, DetachData, (data, propertyName) => UpdateDataIfEditingIsNotInProgress(data, propertyName), 
                () => {
                    // Here the lock is checked on the data provider's controller. While it is
                    // locked, the node's links source is marked invalid instead of being reloaded.
                    if(!view.DataProvider.Controller.IsUpdateLocked)
                        return false;
                    nodeProcessor.InvalidateLinksSource();
                    return true;
                },
                UpdateTasksLink,
                x => nodeProcessor.AttachedData = new ReadOnlyObservableCollection<TItemData>(x));
            // The first source set on any node triggers the one-time link initialization from that
            // source's first item.
            nodeProcessor.SetLinksSource = source => {
                if(!tasksLinkInitialized)
                    UpdateTasksLink(DataSourceHandler.GetFirstItem(source));
                nodeProcessor.SourceHandler.SetDataSource(source);
            };
        }
        public void DoUpdateUnlockedAction(Action action, Func<Dictionary<object, ObservableCollection<TItemData>>> DetachedItems) {
            // The flag is read before action runs. If it is set, the source is emptied for the
            // action (an empty array in shared mode, null otherwise) and fully reloaded
            // afterwards.
            bool sourceInvalidated = SourceInvalidated;
            if(sourceInvalidated)
                SourceHandler.SetDataSource(UseSource ? EmptyArray<object>.Instance : null);
            action();
            if(sourceInvalidated)
                UpdateSource();
            else {
                // With no pending reload, only items flagged DataInvalidated during the lock are
                // refreshed, using a list taken before any update runs.
                var detachedItems = DetachedItems();
                foreach(var data in detachedItems.Values.SelectMany(list => list.Where(x => x.DataInvalidated)).ToList())
                    UpdateData(data, null);
            }
        }
        public void UpdateSourceIfNotLocked() {
            // Deferred. DoUpdateUnlockedAction reloads the source when it finds the flag set.
            if(TasksController.IsUpdateLocked) {
                SourceInvalidated = true;
                return;
            }
            UpdateSource();
        }
        public void ResetTasksLink() {
            if(!UseSource)
                tasksLinkInitialized = false;
        }
        public GanttRefreshAction GetLinksRefresh(GanttRefreshAction specificRefresh) {
            // Shared-source mode is used exactly when no selector or path is resolved. On a mode
            // switch, the mappings are told, link initialization is reset and the shared source is
            // emptied. If nodes exist, the caller's specificRefresh is returned; otherwise the
            // source is reloaded now or deferred. Without a switch, None is returned.
            bool useSource = SelectorData().IsEmpty;
            bool sourceChanged = (UseSource != useSource);
            UseSource = useSource;
            if(sourceChanged) {
                UseSourceChangedMappings().ForEach(x => x.UpdateOnUseSourceChanged(UseDefaultMappings, UseSource));
                tasksLinkInitialized = false;
                SourceHandler.SetDataSource(useSource ? EmptyArray<object>.Instance : null);
                if(view.Nodes().Any())
                    return specificRefresh;
                UpdateSourceIfNotLocked();
            }
            return GanttRefreshAction.None;
        }
        public void OnMappingsChanged() {
            // Mappings are frozen before recomputing, and a changed result reloads the links.
            AllSources().ForEach(x => MappingData(x).Freeze());
            if(UpdateMappings())
                RefreshLinks(TasksController);
        }
        public void UpdateDataIfEditingIsNotInProgress(TItemData data, string propertyName) {
            // Updates are skipped while the item is being edited. Under a lock, the item is only
            // flagged, for UpdateUnlocked or DoUpdateUnlockedAction to refresh later.
            if(!data.IsEditingInProgress) {
                if(TasksController.IsUpdateLocked) {
                    data.DataInvalidated = true;
                    return;
                }
                UpdateData(data, propertyName);
            }
        }
        public void UpdateNodeLinksSource(GanttNode node) {
            var nodeProcessor = NodeProcessor(node);
            nodeProcessor.UpdateLinksSource(SelectorData().ExtractSource(node));
        }
        public void UpdateUnlocked(GanttNode node) {
            var nodeProcessor = NodeProcessor(node);
            // A node whose links source was invalidated under the lock is re-read in full;
            // otherwise only its flagged items are refreshed.
            if(nodeProcessor.LinksSourceInvalidated)
                nodeProcessor.UpdateLinksSource(SelectorData().ExtractSource(node));
            else
                foreach(var data in nodeProcessor.AttachedData.Where(x => x.DataInvalidated).ToList())
                    UpdateData(data, null);
        }
    }
    /// <summary>
    /// Resolves where a node's items come from, either as a property path (Left) or as a selector
    /// object (Right). It also acts as an object-typed unbound column whose values are read and
    /// written through the node delegates.
    /// </summary>
    class SelectorData<TMappingChange, TSelector> : ISelectorData, IMappingData, IMappingData<TMappingChange> where TSelector : class {
        readonly TMappingChange MappingChange;

        readonly string UnboundColumnFieldName;

        readonly DataAccessor<GanttNode> DataAccessor;
        readonly Func<string> GetPath;
        readonly Func<TSelector> GetSelector;
        readonly Func<TSelector, object, IEnumerable> SelectItems;
        readonly Action<GanttNode> UpdateNodeLinksSource;
        readonly Func<Either<string, TSelector>> DefaultValue;
        readonly Func<bool> Incompatible;
        readonly Action<GanttNode, object> SetValueToNode;
        readonly Func<GanttNode, object> GetValueFromNode;

        /// <summary>
        /// Starts as Right(null), which IsEmpty reports as empty.
        /// </summary>
        Either<string, TSelector> ActualSelector = Either<string, TSelector>.Right(default(TSelector));

        public SelectorData(TMappingChange mappingChange, string unboundColumnFieldName, DataAccessor<GanttNode> dataAccessor, Func<string> getPath, Func<TSelector> getSelector, Func<TSelector, object, IEnumerable> selectItems,
                     Func<Either<string, TSelector>> defaultValue, Func<bool> incompatible, Action<GanttNode> updateNodeLinksSource, Func<GanttNode, object> getValueFromNode, Action<GanttNode, object> setValueToNode) {
            this.MappingChange = mappingChange;
            UnboundColumnFieldName = unboundColumnFieldName;
            DataAccessor = dataAccessor;
            GetPath = getPath;
            GetSelector = getSelector;
            SelectItems = selectItems;
            DefaultValue = defaultValue;
            Incompatible = incompatible;
            UpdateNodeLinksSource = updateNodeLinksSource;
            GetValueFromNode = getValueFromNode;
            SetValueToNode = setValueToNode;
        }
        string IMappingData.UnboundColumnFieldName { get { return UnboundColumnFieldName; } }
        string IMappingData.CalculatedColumnFieldName { get { return string.Empty; } }
        UnboundColumnType IMappingData.UnboundColumnType { get { return UnboundColumnType.Object; } } 
        bool IMappingData.CanCalculate() { return false; } 
        void IMappingData.Freeze() { } 
        bool IMappingData.CanConvert { get { return true; } } 
        string IMappingData.Path { get { return UnboundColumnFieldName; } }
        /// <summary>
        /// A Left path counts as mapped only when it is non-empty, while any Right value counts,
        /// including a null selector.
        /// </summary>
        bool IMappingData.HasMapping { get { return ActualSelector.Match(x => !string.IsNullOrEmpty(x), _ => true); } }

        public bool IsEmpty { get { return ActualSelector.Match(x => string.IsNullOrEmpty(x), x => x == null); } }
        public string Path { get { return ActualSelector.Match(x => x, _ => string.Empty); } }
        public TSelector Selector { get { return ActualSelector.Match(_ => default(TSelector), x => x); } }
        object IMappingData.Convert(object value) { throw new NotSupportedException(); }
		/// <summary>
		/// Unbound values are read from the node through the delegate. ConvertBackUnbound writes
		/// through the node and returns an empty Option.
		/// </summary>
		object IMappingData.ConvertUnbound(GanttNode node, GanttDataProvider dataProvider) { return GetValueFromNode(node); }
		object IMappingData.ConvertBack(object value) { throw new NotSupportedException(); }
		Option<object> IMappingData.ConvertBackUnbound(GanttNode node, object value) {
			SetValueToNode(node, value);
			return Option<object>.Empty;
		}
		void IMappingData<TMappingChange>.UpdateOnUseSourceChanged(bool? useDefaultMappings, bool useSource) {
			throw new NotSupportedException();
		}
		TMappingChange IMappingData<TMappingChange>.UpdateActualMapping(bool canUseDefaultMappings) {
			// Priority order: an incompatible setup clears the mapping; then an explicit selector
			// wins, then a non-empty path, then the default when allowed; otherwise it clears. For
			// example, with no selector and path "Links", the result is Left("Links").
			var actualChange = Incompatible() ? Either<string, TSelector>.Right(default(TSelector))
													: GetSelector() != null ? Either<string, TSelector>.Right(GetSelector())
													: !string.IsNullOrEmpty(GetPath()) ? Either<string, TSelector>.Left(GetPath())
													: canUseDefaultMappings ? DefaultValue()
													: Either<string, TSelector>.Right(default(TSelector));
			bool changed = !object.Equals(ActualSelector, actualChange);
			if(changed)
				ActualSelector = actualChange;
			// Returns this mapping's MappingChange only when the resolved value differs, so
			// UpdateMappings can tell whether a reload is needed.
			return changed ? MappingChange : default(TMappingChange);
		}
		public void UpdateItem(GanttNode node, bool force, string propertyName) {
            // Without force, only a path mapping reacts, and only when the changed property name
            // equals that path. A selector mapping refreshes only when forced.
            if(force || ActualSelector.Match(x => x == propertyName, _ => false))
                UpdateNodeLinksSource(node);
        }
        object ISelectorData.ExtractSource(GanttNode node) {
            // A path is read from the node through DataAccessor, and a selector is applied to
            // node.Content. An empty path or a null selector gives null.
            return ActualSelector.Match(path => !string.IsNullOrEmpty(path) ? DataAccessor.GetValue(node, path) : null,
                                        selector => selector != null ? SelectItems(selector, node.Content) : null);
        }
    }
}
