/*
 * Declares the state behind a Gantt chart view built on TreeListView. This includes per-field
 * mapping data for tasks, resources, resource links and predecessor links, the processors for
 * those item kinds, lookup tables, rollback and scheduling helpers, and the static
 * dependency-property and routed-event identifiers. For resource links,
 * GetRLMappingByUnboundColumnFieldName turns a service column's field name into a
 * GanttRLColumnBindingSource value, and GetMappingData turns that value into the matching mapping
 * field. The two Get…ActualMappings iterators yield the three mapping fields of their group in a
 * fixed order, for code that walks them all. Read-only dependency properties pair a private
 * DependencyPropertyKey with a public DependencyProperty identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt {
    public partial class GanttView : TreeListView {
        #region Resource Links' Mappings
        /// <summary>
        /// Mapping data for the task a resource link points to. The last type argument is object,
        /// so the mapped value is untyped; the allocation mapping at 22 reads a double instead.
        /// </summary>
        internal MappingData<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLinkData.Changes, object> ResourceLinkTaskMappingData;
        internal MappingData<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLinkData.Changes, object> ResourceLinkResourceMappingData;
        internal MappingData<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLinkData.Changes, double> ResourceLinkAllocationPercentageMappingData;
        /// <summary>
        /// Iterator method, so nothing runs until the result is enumerated. Each enumeration reads
        /// the three fields at that moment, in the order task, resource, allocation percentage.
        /// Whatever a field holds, including null, is yielded as is, so a field reassigned between
        /// enumerations shows up in the next pass.
        /// </summary>
        internal IEnumerable<IMappingData<ResourceLinkMappingsChange>> GetResourceLinkActualMappings() {
            yield return this.ResourceLinkTaskMappingData;
            yield return this.ResourceLinkResourceMappingData;
            yield return this.ResourceLinkAllocationPercentageMappingData;
        }
        /// <summary>
        /// This overload is chosen when the argument is a GanttRLColumnBindingSource; the overload
        /// at 62 takes the resource enum. Only the three named members are mapped. Any other value,
        /// such as an integer cast to the enum, reaches the default branch and throws
        /// InvalidOperationException rather than returning null.
        /// </summary>
        internal IMappingData GetMappingData(GanttRLColumnBindingSource mapping) {
            switch (mapping) {
                case GanttRLColumnBindingSource.Task: return this.ResourceLinkTaskMappingData;
                case GanttRLColumnBindingSource.Resource: return this.ResourceLinkResourceMappingData;
                case GanttRLColumnBindingSource.AllocationPercentage: return this.ResourceLinkAllocationPercentageMappingData;
                default: throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Static, exact and case-sensitive match on the service column name; every literal starts
        /// with the GanttServiceColumnPrefix text from 177. For example, "DX$GanttRLResource" gives
        /// Resource, while "dx$ganttrlresource", any other name, or null matches no case and falls
        /// through to return null. A non-null result can be passed straight to GetMappingData at
        /// 28.
        /// </summary>
        internal static GanttRLColumnBindingSource? GetRLMappingByUnboundColumnFieldName(string fieldName) {
            switch (fieldName) {
                case "DX$GanttRLTask": return GanttRLColumnBindingSource.Task;
                case "DX$GanttRLResource": return GanttRLColumnBindingSource.Resource;
                case "DX$GanttRLAllocationPercentage": return GanttRLColumnBindingSource.AllocationPercentage;
            }
            return null;
        }
        /// <summary>
        /// Processor for resource-link items. It is typed over GanttResourceLinkData, the
        /// resource-link binding enum and change type, and GanttResourceLink.
        /// </summary>
        internal SatelliteItemsProcessor<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLink> ResourceLinksProcessor;
        /// <summary>
        /// The CLR wrapper only reads and writes through ResourceLinkMappingsProperty. The cast in
        /// the getter means the stored value has to be a GanttResourceLinkMappings or null, or the
        /// getter throws InvalidCastException.
        /// </summary>
        [Category("Options Behavior"), Description("Contains information on mappings of resource links to appropriate fields in a data source. This is a dependency property.")]
        public GanttResourceLinkMappings ResourceLinkMappings {
            get { return (GanttResourceLinkMappings)GetValue(ResourceLinkMappingsProperty); }
            set { SetValue(ResourceLinkMappingsProperty, value); }
        }
        /// <summary>
        /// Static readonly with no initializer here, so by C# rules it can only be assigned during
        /// type initialization, before the wrapper at 46 can work.
        /// </summary>
        public static readonly DependencyProperty ResourceLinkMappingsProperty;
        #endregion

        #region Resources' Mappings
        /// <summary>
        /// Resource mappings. Name is read as string, Key as object, and Color as Color?, so a
        /// resource may have no mapped color.
        /// </summary>
        internal MappingData<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResourceData.Changes, string> ResourceNameMappingData;
        internal MappingData<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResourceData.Changes, object> ResourceKeyMappingData;
        internal MappingData<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResourceData.Changes, Color?> ResourceColorMappingData;
        /// <summary>
        /// Same lazy pattern as 23, yielding the name, key and color mappings in that order on each
        /// enumeration.
        /// </summary>
        internal IEnumerable<IMappingData<ResourceMappingsChange>> GetResourceActualMappings() {
            yield return this.ResourceNameMappingData;
            yield return this.ResourceKeyMappingData;
            yield return this.ResourceColorMappingData;
        }
        /// <summary>
        /// Resource counterpart of 28. Name, Key and Color each return their field, and every other
        /// enum value throws InvalidOperationException.
        /// </summary>
        internal IMappingData GetMappingData(GanttRColumnBindingSource mapping) {
            switch (mapping) {
                case GanttRColumnBindingSource.Name: return this.ResourceNameMappingData;
                case GanttRColumnBindingSource.Key: return this.ResourceKeyMappingData;
                case GanttRColumnBindingSource.Color: return this.ResourceColorMappingData;
                default: throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Processor for resource items, typed over GanttResourceData and GanttResource.
        /// </summary>
        internal SatelliteItemsProcessor<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResource> ResourcesProcessor;
        public static readonly DependencyProperty ResourceMappingsProperty;
        #endregion

        /// <summary>
        /// Routed event identifiers. They are static readonly with no initializer shown, so each is
        /// bound at type initialization.
        /// </summary>
        public static readonly RoutedEvent RequestTimescaleRulersEvent;
        public static readonly RoutedEvent AddingNewPredecessorLinkEvent;
        public static readonly RoutedEvent AddingNewResourceLinkEvent;
        public static readonly RoutedEvent TasksScheduledEvent;
        public static readonly RoutedEvent CalculateSummaryTaskProgressEvent;
        public static readonly RoutedEvent CalculateSummaryTaskBoundsEvent;
        public static readonly RoutedEvent QueryKeepTasksLinkedEvent;
        public static readonly RoutedEvent QueryAllowScheduleTaskEvent;
        public static readonly RoutedEvent QueryAllowPredecessorLinkEditEvent;
        public static readonly RoutedEvent QueryAllowPredecessorEditEvent;
        /// <summary>
        /// Four gestures each get a set of four events named Begin…, …ing, …ed and …Canceled: task
        /// move, finish-date move, progress move and new-task draw. Predecessor-link editing at
        /// 100–102 has three events and no "-ing" stage.
        /// </summary>
        public static readonly RoutedEvent BeginTaskMoveEvent;
        public static readonly RoutedEvent TaskMovingEvent;
        public static readonly RoutedEvent TaskMovedEvent;
        public static readonly RoutedEvent TaskMoveCanceledEvent;
        public static readonly RoutedEvent BeginTaskFinishDateMoveEvent;
        public static readonly RoutedEvent TaskFinishDateMovingEvent;
        public static readonly RoutedEvent TaskFinishDateMovedEvent;
        public static readonly RoutedEvent TaskFinishDateMoveCanceledEvent;
        public static readonly RoutedEvent BeginProgressMoveEvent;
        public static readonly RoutedEvent ProgressMovingEvent;
        public static readonly RoutedEvent ProgressMovedEvent;
        public static readonly RoutedEvent ProgressMoveCanceledEvent;
        public static readonly RoutedEvent BeginNewTaskDrawEvent;
        public static readonly RoutedEvent NewTaskDrawingEvent;
        public static readonly RoutedEvent NewTaskDrawnEvent;
        public static readonly RoutedEvent NewTaskDrawCanceledEvent;
        public static readonly RoutedEvent BeginPredecessorLinkEditEvent;
        public static readonly RoutedEvent PredecessorLinkEditedEvent;
        public static readonly RoutedEvent PredecessorLinkEditCanceledEvent;

        #region Predecessor Links' Mappings
        /// <summary>
        /// Predecessor-link mappings. Task and predecessor task are read as object, the link type
        /// as PredecessorLinkType, and the lag as TimeSpan.
        /// </summary>
        internal MappingData<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttConnectorData.Changes, object> PredecessorLinkTaskMappingData;
        internal MappingData<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttConnectorData.Changes, object> PredecessorLinkPredecessorTaskMappingData;
        internal MappingData<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttConnectorData.Changes, PredecessorLinkType> PredecessorLinkLinkTypeMappingData;
        internal MappingData<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttConnectorData.Changes, TimeSpan> PredecessorLinkLagMappingData;
        /// <summary>
        /// Processor for predecessor-link items, typed over GanttConnectorData and
        /// GanttPredecessorLink.
        /// </summary>
        internal SatelliteItemsProcessor<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttPredecessorLink> PredecessorLinksProcessor;
        public static readonly DependencyProperty PredecessorLinkMappingsProperty;
        #endregion

        /// <summary>
        /// Layout constants: a scroll step of 10, a default scroll margin of 50.0 and a default
        /// tree list width of 200.0. DefaultSplitterWidth is internal, so it is visible outside
        /// this class, while the others stay private.
        /// </summary>
        private const double scrollStep = 10;
        private const double defaultScrollMargin = 50.0;
        private const double defaultTreeListWidth = 200.0;
        private const string WorkIntervalsCategory = "Work Intervals";
        private const string StripLinesCategory = "Strip Lines";
        internal const double DefaultSplitterWidth = 3.0;
        /// <summary>
        /// One star unit, so the tree list takes a proportional share of the remaining width rather
        /// than a fixed pixel size.
        /// </summary>
        static readonly GridLength DefaultTreeListLength = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// The default zoom of 3 days, or 4320 minutes, lies inside DefaultZoomRange, which runs
        /// from 10 minutes up to 1461 days.
        /// </summary>
        static readonly TimeSpan DefaultZoom = TimeSpan.FromDays(3.0);
        static readonly TimeSpanRange DefaultZoomRange = new TimeSpanRange(TimeSpan.FromMinutes(10.0), TimeSpan.FromDays(1461.0));
        /// <summary>
        /// Private attached-behavior property identifiers for work-day rules, working-time rules
        /// and strip lines. Each one is marked with this attribute.
        /// </summary>
        [IgnoreDependencyPropertiesConsistencyChecker]
        static readonly DependencyProperty WorkdayRulesAttachedBehaviorProperty;
        [IgnoreDependencyPropertiesConsistencyChecker]
        static readonly DependencyProperty WorkingTimeRulesAttachedBehaviorProperty;
        [IgnoreDependencyPropertiesConsistencyChecker]
        static readonly DependencyProperty StripLinesAttachedBehaviorProperty;
        /// <summary>
        /// Public identifier whose writable key TimescalesPropertyKey is private (278). Outside
        /// code can read Timescales through it but cannot set it.
        /// </summary>
        [DPAccessModifier(NonBrowsable = true, SetterVisibility = MemberVisibility.NotVisible)]
        public static readonly DependencyProperty TimescalesProperty;
        [DPAccessModifier(NonBrowsable = true, SetterVisibility = MemberVisibility.Internal)]
        public static readonly DependencyProperty ActualTreeListWidthProperty;

        #region Resource Palette
        [DPAccessModifier(NonBrowsable = true)]
        public static readonly DependencyProperty ResourcePaletteProperty;
        #endregion

        /// <summary>
        /// WPF read-only pattern: SetValue needs the DependencyPropertyKey, which is private here.
        /// The public identifiers let callers read or bind to WorkdayRules, WorkingTimeRules and
        /// StripLines, but writes can only come from inside this class.
        /// </summary>
        static readonly DependencyPropertyKey WorkdayRulesPropertyKey;
        public static readonly DependencyProperty WorkdayRulesProperty;
        static readonly DependencyPropertyKey WorkingTimeRulesPropertyKey;
        public static readonly DependencyProperty WorkingTimeRulesProperty;
        static readonly DependencyPropertyKey StripLinesPropertyKey;
        public static readonly DependencyProperty StripLinesProperty;
        /// <summary>
        /// Paired with the private ActualWorkdayDurationPropertyKey at 300.
        /// </summary>
        [DPAccessModifier(SetterVisibility = MemberVisibility.NotVisible)]
        public static readonly DependencyProperty ActualWorkdayDurationProperty;

        public static readonly RoutedEvent QueryAllowedTaskEditActionEvent;
        [DPAccessModifier(NonBrowsable = true, SetterVisibility = MemberVisibility.NotVisible)]
        public static readonly DependencyProperty HitTestVisibilityProperty;
        [DPAccessModifier(NonBrowsable = true)]
        public static readonly DependencyProperty PrintGanttRowTemplateProperty;
        [DPAccessModifier(NonBrowsable = true)]
        public static readonly DependencyProperty PrintTimescaleTemplateProperty;
        [DPAccessModifier(NonBrowsable = true)]
        public static readonly DependencyProperty PrintPageContainerTemplateProperty;

        bool actualUseResourcesAsTaskContent;
        /// <summary>
        /// Readonly references, so each processor instance is fixed once construction finishes,
        /// though its contents can still change. Incoming and outgoing connector processors are
        /// kept per GanttNode. Resource links are indexed two ways, per node and per
        /// GanttResourceData.
        /// </summary>
        readonly internal ItemLinksProcessor<GanttConnectorData, GanttNode> NodeIncomingConnectorsProcessor;
        readonly internal ItemLinksProcessor<GanttConnectorData, GanttNode> NodeOutgoingConnectorsProcessor;
        readonly internal ItemLinksProcessor<GanttResourceLinkData, GanttNode> NodeResourceLinksProcessor;
        readonly internal ItemLinksProcessor<GanttResourceLinkData, GanttResourceData> ResourceDataResourceLinksProcessor;
        IList editableResourceLinks;
        /// <summary>
        /// Rollback state. customRollbackData holds pairs of a GanttColumn and an object value and
        /// is readonly, so the same list instance is kept and changed in place. nodeRollbackData is
        /// not readonly and can be reassigned.
        /// </summary>
        Option<NodeRollbackData> nodeRollbackData;
        readonly List<Tuple<GanttColumn, object>> customRollbackData;
        readonly Locker rollbackLocker;
        Option<DateTimeRange> newNodeRange;
        /// <summary>
        /// Postponed action carrying DeleteAndScheduleActionData, kept alongside a dispatcher
        /// action for updating the critical path.
        /// </summary>
        readonly PostponedAction<Native.DeleteAndScheduleActionData> deleteAndScheduleAction;
        readonly DispatcherAction updateCriticalPathAction;
        Action onEndDataUpdateScheduleAction;
        readonly internal TimescaleController TimescaleController;
        /// <summary>
        /// A Lazy&lt;T&gt; builds its value on the first access to Value, so the connector router
        /// is not built by this declaration and is only created when first used.
        /// </summary>
        readonly Lazy<GanttConnectorRouter> ganttConnectorRouter;
        GanttScrollBarContainer chartScrollBar;
        bool commitEditingInProgress;

        GanttViewEditState editState;

        /// <summary>
        /// The prefix constant is joined with the suffixes at compile time, giving
        /// "DX$GanttSelfColumn" and "DX$GanttRange". These share the prefix with the resource-link
        /// names matched at 38–40.
        /// </summary>
        internal const string GanttServiceColumnPrefix = "DX$Gantt";
        internal const string SelfKeyFieldName = GanttServiceColumnPrefix + "SelfColumn";
        internal const string DateRangeFieldName = GanttServiceColumnPrefix + "Range";
        GanttHeaderControl ganttHeaderControl;

        /// <summary>
        /// Nullable bool, so it has three states. Null is distinct from false and has to be handled
        /// separately from it.
        /// </summary>
        internal bool? UseDefaultTaskMappings;
        internal LogicalToDisplay Viewport;
        internal readonly ObservableHashSet<GanttConnectorData> VisibleConnectors;
        /// <summary>
        /// Dictionary&lt;object, …&gt; throws ArgumentNullException on a null key, so every key
        /// used here must be non-null. Keys are compared with the key objects' own Equals and
        /// GetHashCode.
        /// </summary>
        internal readonly Dictionary<object, GanttNode> NodeByKey;
        internal readonly Dictionary<object, GanttResourceData> ResourceDataByKey;
        /// <summary>
        /// Colors kept as a list plus a key-to-color map. Both fields are readonly, so the
        /// collections are reused and changed in place rather than replaced.
        /// </summary>
        internal readonly List<Color> ResourceColorsRest;
        internal readonly Dictionary<object, Color> UsedResourceColors;
        Locker ScrollBarLocker;

        /// <summary>
        /// A bare object instance. It compares only by reference, so it equals no other object and
        /// cannot collide with any data key.
        /// </summary>
        internal static readonly object NullTask = new object();
        internal DurationCalculator DurationCalculator;
        internal TimeSpan ActualWorkdayDurationCache;
        /// <summary>
        /// Not readonly, so it can be reassigned at any time.
        /// </summary>
        internal double DaytimeBaseFactor;

        List<GanttViewportRow> ganttViewportRows;
        /// <summary>
        /// Two connector sets. They are not readonly, so either set can be swapped for a new
        /// instance, not just cleared.
        /// </summary>
        internal HashSet<GanttConnectorData> InvalidatedInvalidConnectors;
        internal HashSet<GanttConnectorData> InvalidConnectors;

        #region Task Mappings
        /// <summary>
        /// Task mappings. Start and finish dates are read as DateTime?, so a task may have no date.
        /// Duration is read as TimeSpan, progress as double and name as string.
        /// </summary>
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, DateTime?> TaskStartDateMappingData;
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, DateTime?> TaskFinishDateMappingData;
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, TimeSpan> TaskDurationMappingData;
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, double> TaskProgressMappingData;
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, string> TaskNameMappingData;
        /// <summary>
        /// Child nodes, predecessor links and resource links come through selector data. Key and
        /// parent come through field names instead.
        /// </summary>
        internal SelectorData<TaskMappingsChange, IChildNodesSelector> TaskChildNodesSelectorData;
        internal FieldNameData<TaskMappingsChange> TaskKeyFieldNameData;
        internal FieldNameData<TaskMappingsChange> TaskParentFieldNameData;
        internal SelectorData<TaskMappingsChange, IPredecessorLinksSelector> TaskPredecessorLinksSelectorData;
        /// <summary>
        /// Baseline start and finish dates are DateTime?, matching 201–202, and baseline duration
        /// is a TimeSpan, matching 203.
        /// </summary>
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, DateTime?> TaskBaselineStartDateMappingData;
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, DateTime?> TaskBaselineFinishDateMappingData;
        internal MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, TimeSpan> TaskBaselineDurationMappingData;
        internal SelectorData<TaskMappingsChange, IResourceLinksSelector> TaskResourceLinksSelectorData;
        public static readonly DependencyProperty StartDateMappingProperty;
        public static readonly DependencyProperty FinishDateMappingProperty;
        public static readonly DependencyProperty DurationMappingProperty;
        public static readonly DependencyProperty ProgressMappingProperty;
        public static readonly DependencyProperty NameMappingProperty;
        /// <summary>
        /// Predecessor links and resource links can each be configured two ways, through a selector
        /// property and through a path property (219–220 and 224–225).
        /// </summary>
        public static readonly DependencyProperty PredecessorLinksSelectorProperty;
        public static readonly DependencyProperty PredecessorLinksPathProperty;
        public static readonly DependencyProperty BaselineStartDateMappingProperty;
        public static readonly DependencyProperty BaselineFinishDateMappingProperty;
        public static readonly DependencyProperty BaselineDurationMappingProperty;
        public static readonly DependencyProperty ResourceLinksSelectorProperty;
        public static readonly DependencyProperty ResourceLinksPathProperty;
        #endregion

        public static readonly DependencyProperty TimescaleRulerCountProperty;
        public static readonly DependencyProperty TreeListWidthProperty;
        public static readonly DependencyProperty SplitterWidthProperty;
        public static readonly DependencyProperty GanttAreaHorizontalScrollBarVisibilityProperty;
        public static readonly DependencyProperty ZoomProperty;
        public static readonly DependencyProperty FirstVisibleDateProperty;
        public static readonly DependencyProperty ZoomRangeProperty;
        public static readonly DependencyProperty ScrollMarginProperty;
        public static readonly DependencyProperty ScrollModeProperty;
        /// <summary>
        /// ActualSplitterWidth, ChartWidth, ChartExtent and ChartOffset each pair a public
        /// identifier with a private key (238–244). All four are read-only from outside this class.
        /// </summary>
        public static readonly DependencyProperty ActualSplitterWidthProperty;
        static readonly DependencyPropertyKey ActualSplitterWidthPropertyKey;
        public static readonly DependencyProperty ChartWidthProperty;
        static readonly DependencyPropertyKey ChartWidthPropertyKey;
        public static readonly DependencyProperty ChartExtentProperty;
        static readonly DependencyPropertyKey ChartExtentPropertyKey;
        public static readonly DependencyProperty ChartOffsetProperty;
        static readonly DependencyPropertyKey ChartOffsetPropertyKey;
        /// <summary>
        /// Task content placement, indent and template properties. TaskContentTemplate and
        /// TaskContentTemplateSelector are both exposed, so either one can supply the content
        /// template.
        /// </summary>
        public static readonly DependencyProperty TaskContentPositionProperty;
        public static readonly DependencyProperty TaskContentIndentProperty;
        public static readonly DependencyProperty TaskContentTemplateProperty;
        public static readonly DependencyProperty TaskContentTemplateSelectorProperty;
        public static readonly DependencyProperty HighlightGroupsProperty;
        public static readonly DependencyProperty ShowBaselineProperty;
        public static readonly DependencyProperty TaskStyleProperty;
        public static readonly DependencyProperty SummaryTaskStyleProperty;
        public static readonly DependencyProperty MilestoneStyleProperty;
        public static readonly DependencyProperty TaskBaselineStyleProperty;
        public static readonly DependencyProperty SummaryTaskBaselineStyleProperty;
        public static readonly DependencyProperty MilestoneBaselineStyleProperty;
        public static readonly DependencyProperty ConnectorStyleProperty;
        public static readonly DependencyProperty ResourceStyleProperty;
        public static readonly DependencyProperty GanttRowStyleProperty;
        public static readonly DependencyProperty TimescaleRulerStyleProperty;
        public static readonly DependencyProperty UseResourcesAsTaskContentProperty;
        /// <summary>
        /// Display modes for nonworking days and nonworking time, followed by the source, template
        /// and template-selector properties for work-day rules, strip lines and working-time rules.
        /// </summary>
        public static readonly DependencyProperty NonworkingDayDisplayModeProperty;
        public static readonly DependencyProperty NonworkingTimeDisplayModeProperty;
        public static readonly DependencyProperty WorkdayRulesSourceProperty;
        public static readonly DependencyProperty WorkdayRuleTemplateProperty;
        public static readonly DependencyProperty WorkdayRuleTemplateSelectorProperty;
        public static readonly DependencyProperty StripLinesSourceProperty;
        public static readonly DependencyProperty StripLineTemplateProperty;
        public static readonly DependencyProperty StripLineTemplateSelectorProperty;
        public static readonly DependencyProperty StripLineShowToolTipDelayProperty;
        public static readonly DependencyProperty WorkingTimeRulesSourceProperty;
        public static readonly DependencyProperty WorkingTimeRuleTemplateProperty;
        public static readonly DependencyProperty WorkingTimeRuleTemplateSelectorProperty;
        /// <summary>
        /// Item sources for predecessor links, resource links and resources. They work alongside
        /// the mapping properties above.
        /// </summary>
        public static readonly DependencyProperty PredecessorLinksSourceProperty;
        public static readonly DependencyProperty ResourceLinksSourceProperty;
        public static readonly DependencyProperty ResourcesSourceProperty;
        public static readonly DependencyProperty ScheduleModeProperty;
        static readonly DependencyPropertyKey TimescalesPropertyKey;
        static readonly DependencyPropertyKey ActualTreeListWidthPropertyKey;
        /// <summary>
        /// Editing switches. Separate Allow… properties control task move, finish-date move,
        /// progress move, connector edit, removal and drawing new tasks. Summary tasks get their
        /// own finish-date, progress and resource-link switches.
        /// </summary>
        public static readonly DependencyProperty CriticalPathHighlightModeProperty;
        public static readonly DependencyProperty AllowTaskMoveProperty;
        public static readonly DependencyProperty AllowTaskFinishDateMoveProperty;
        public static readonly DependencyProperty AllowTaskProgressMoveProperty;
        public static readonly DependencyProperty AllowEditConnectorsProperty;
        public static readonly DependencyProperty AllowTaskRemoveProperty;
        public static readonly DependencyProperty AllowDrawNewTaskProperty;
        public static readonly DependencyProperty AllowSummaryTaskFinishDateMoveProperty;
        public static readonly DependencyProperty AllowSummaryTaskProgressMoveProperty;
        public static readonly DependencyProperty AllowSummaryTaskResourceLinksEditProperty;
        public static readonly DependencyProperty SnapTaskDateTimeOnEditingProperty;
        public static readonly DependencyProperty AllowValidatePredecessorLinksProperty;
        public static readonly DependencyProperty AllowSchedulingOnEditingProperty;
        public static readonly DependencyProperty CommitEditingOnCellValueChangedProperty;
        /// <summary>
        /// Tooltip content templates, one each for task move, milestone move, finish-date move,
        /// progress move, drawing a new task and editing a connector.
        /// </summary>
        public static readonly DependencyProperty TaskMoveToolTipContentTemplateProperty;
        public static readonly DependencyProperty MilestoneMoveToolTipContentTemplateProperty;
        public static readonly DependencyProperty TaskFinishDateMoveToolTipContentTemplateProperty;
        public static readonly DependencyProperty TaskProgressMoveToolTipContentTemplateProperty;
        public static readonly DependencyProperty DrawNewTaskToolTipContentTemplateProperty;
        public static readonly DependencyProperty EditConnectorToolTipContentTemplateProperty;
        static readonly DependencyPropertyKey ActualWorkdayDurationPropertyKey;
        /// <summary>
        /// Print-only counterparts of the on-screen styles and templates, so printed output can be
        /// styled separately.
        /// </summary>
        public static readonly DependencyProperty PrintGanttAreaScrollMarginProperty;
        public static readonly DependencyProperty PrintDateRangeProperty;
        public static readonly DependencyProperty PrintTaskStyleProperty;
        public static readonly DependencyProperty PrintSummaryTaskStyleProperty;
        public static readonly DependencyProperty PrintMilestoneStyleProperty;
        public static readonly DependencyProperty PrintTaskBaselineStyleProperty;
        public static readonly DependencyProperty PrintConnectorStyleProperty;
        public static readonly DependencyProperty PrintSummaryTaskBaselineStyleProperty;
        public static readonly DependencyProperty PrintMilestoneBaselineStyleProperty;
        public static readonly DependencyProperty PrintResourceStyleProperty;
        public static readonly DependencyProperty PrintGanttRowStyleProperty;
        public static readonly DependencyProperty PrintTimescaleRulerStyleProperty;
        public static readonly DependencyProperty PrintMarkedTimeIntervalsStyleProperty;
        public static readonly DependencyProperty PrintTaskContentTemplateProperty;
        public static readonly DependencyProperty PrintTaskContentTemplateSelectorProperty;
        /// <summary>
        /// ActualPrintTaskContentTemplate and its selector are read-only, through private keys at
        /// 317 and 319. They sit next to the settable PrintTaskContentTemplate and
        /// PrintTaskContentTemplateSelector at 314–315.
        /// </summary>
        public static readonly DependencyProperty ActualPrintTaskContentTemplateProperty;
        static readonly DependencyPropertyKey ActualPrintTaskContentTemplatePropertyKey;
        public static readonly DependencyProperty ActualPrintTaskContentTemplateSelectorProperty;
        static readonly DependencyPropertyKey ActualPrintTaskContentTemplateSelectorPropertyKey;
        /// <summary>
        /// PrintArea and PrintHeadersOnFirstPageOnly close the set of print settings.
        /// </summary>
        public static readonly DependencyProperty PrintAreaProperty;
        public static readonly DependencyProperty PrintHeadersOnFirstPageOnlyProperty;
    }
}
