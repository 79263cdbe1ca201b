/*
 * Registers GanttView's dependency properties, read-only property keys, routed events and one
 * inheriting attached property, once per type, and assigns the static defaults those registrations
 * use. Property callbacks cast the owning object back to GanttView and hand the change to an
 * instance member. The resource, resource-link and predecessor-link processors handle mappings and
 * data sources, the timescale and navigation controllers handle scale and scrolling, and layout
 * methods handle widths. Task and baseline field mappings have Freeze called on a new non-null
 * value before the matching update method runs. Static defaults are assigned before the fluent
 * registrator chain that reads them, and the override of an inherited read-only property's default
 * comes after that chain.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.UI.Native;

    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Garsator.Grid;

    using Attributes = DevExpress.Garsator.Gantt.Native.Attributes;

    public partial class GanttView : TreeListView
    {
        /// <summary>
        /// The runtime runs this static constructor once, before the first instance or static
        /// member of GanttView is used, so every field assigned here is ready before any view reads
        /// it. Order inside matters only where a later statement reads a field that an earlier one
        /// assigned, as the fluent chain does with the defaults below.
        /// </summary>
        static GanttView() {
            // ResourceLinkMappings defaults to null. Each change of its value, a reset to null
            // included, calls OnMappingsChanged on the view's ResourceLinksProcessor.
            // ResourceLinksSource in the chain below refreshes the same processor through
            // UpdateSourceIfNotLocked, so one processor reacts to both mappings and source.
            ResourceLinkMappingsProperty = DependencyProperty.Register("ResourceLinkMappings", typeof(GanttResourceLinkMappings), typeof(GanttView),
                new PropertyMetadata(null, (d, e) => ((GanttView)d).ResourceLinksProcessor.OnMappingsChanged()));
            // ResourceMappings pairs with ResourcesSource in the same way, both reaching
            // ResourcesProcessor: mappings through OnMappingsChanged, the source through
            // UpdateSourceIfNotLocked.
            ResourceMappingsProperty = DependencyProperty.Register("ResourceMappings", typeof(GanttResourceMappings), typeof(GanttView),
                new PropertyMetadata(null, (d, e) => ((GanttView)d).ResourcesProcessor.OnMappingsChanged()));
            // Every routed event registered here uses RoutingStrategy.Direct, so only handlers
            // attached to the GanttView itself receive it; it neither bubbles to ancestors nor
            // tunnels through them. Each is registered with EventHandler of its own args class,
            // and WPF checks a handler added through AddHandler against that delegate type, so a
            // handler for one args class cannot be attached to another event.
            RequestTimescaleRulersEvent = EventManager.RegisterRoutedEvent("RequestTimescaleRulers", RoutingStrategy.Direct, typeof(EventHandler<RequestTimescaleRulersEventArgs>), typeof(GanttView));
            // AddingNewPredecessorLink and AddingNewResourceLink get separate args classes, so one
            // typed handler cannot serve both kinds of link.
            AddingNewPredecessorLinkEvent = EventManager.RegisterRoutedEvent("AddingNewPredecessorLink", RoutingStrategy.Direct, typeof(EventHandler<AddingNewPredecessorLinkEventArgs>), typeof(GanttView));
            AddingNewResourceLinkEvent = EventManager.RegisterRoutedEvent("AddingNewResourceLink", RoutingStrategy.Direct, typeof(EventHandler<AddingNewResourceLinkEventArgs>), typeof(GanttView));
            // Event names are plain strings, and WPF rejects a second registration of the same
            // name for the same owner type, so each name here must stay unique within GanttView,
            // including across its other partial files.
            TasksScheduledEvent = EventManager.RegisterRoutedEvent("TasksScheduled", RoutingStrategy.Direct, typeof(EventHandler<TasksScheduledEventArgs>), typeof(GanttView));
            // The two summary-task events are only registered here; this constructor attaches no
            // handler to either of them.
            CalculateSummaryTaskProgressEvent = EventManager.RegisterRoutedEvent("CalculateSummaryTaskProgress", RoutingStrategy.Direct, typeof(EventHandler<CalculateSummaryTaskProgressEventArgs>), typeof(GanttView));
            CalculateSummaryTaskBoundsEvent = EventManager.RegisterRoutedEvent("CalculateSummaryTaskBounds", RoutingStrategy.Direct, typeof(EventHandler<CalculateSummaryTaskBoundsEventArgs>), typeof(GanttView));
            // Four Query events follow, one for each check their args classes name: keeping tasks
            // linked, allowing a task to be scheduled, editing a predecessor link and editing a
            // predecessor.
            QueryKeepTasksLinkedEvent = EventManager.RegisterRoutedEvent("QueryKeepTasksLinked", RoutingStrategy.Direct, typeof(EventHandler<QueryKeepTasksLinkedEventArgs>), typeof(GanttView));
            QueryAllowScheduleTaskEvent = EventManager.RegisterRoutedEvent("QueryAllowScheduleTask", RoutingStrategy.Direct, typeof(EventHandler<QueryAllowScheduleTaskEventArgs>), typeof(GanttView));
            QueryAllowPredecessorLinkEditEvent = EventManager.RegisterRoutedEvent("QueryAllowPredecessorLinkEdit", RoutingStrategy.Direct, typeof(EventHandler<QueryAllowPredecessorLinkEditEventArgs>), typeof(GanttView));
            QueryAllowPredecessorEditEvent = EventManager.RegisterRoutedEvent("QueryAllowPredecessorEdit", RoutingStrategy.Direct, typeof(EventHandler<QueryAllowPredecessorEditEventArgs>), typeof(GanttView));
            // From here the task move, finish-date move, progress move and new-task draw
            // interactions each get a set of four events, named for a begin step, an in-progress
            // step, a completed step and a canceled step. Each of the four has its own args class.
            BeginTaskMoveEvent = EventManager.RegisterRoutedEvent("BeginTaskMove", RoutingStrategy.Direct, typeof(EventHandler<BeginTaskMoveEventArgs>), typeof(GanttView));
            TaskMovingEvent = EventManager.RegisterRoutedEvent("TaskMoving", RoutingStrategy.Direct, typeof(EventHandler<TaskMovingEventArgs>), typeof(GanttView));
            TaskMovedEvent = EventManager.RegisterRoutedEvent("TaskMoved", RoutingStrategy.Direct, typeof(EventHandler<TaskMovedEventArgs>), typeof(GanttView));
            TaskMoveCanceledEvent = EventManager.RegisterRoutedEvent("TaskMoveCanceled", RoutingStrategy.Direct, typeof(EventHandler<TaskMoveCanceledEventArgs>), typeof(GanttView));
            // The finish-date set has the same four-step naming as task move, with FinishDate in
            // each name and in each args class.
            BeginTaskFinishDateMoveEvent = EventManager.RegisterRoutedEvent("BeginTaskFinishDateMove", RoutingStrategy.Direct, typeof(EventHandler<BeginTaskFinishDateMoveEventArgs>), typeof(GanttView));
            TaskFinishDateMovingEvent = EventManager.RegisterRoutedEvent("TaskFinishDateMoving", RoutingStrategy.Direct, typeof(EventHandler<TaskFinishDateMovingEventArgs>), typeof(GanttView));
            TaskFinishDateMovedEvent = EventManager.RegisterRoutedEvent("TaskFinishDateMoved", RoutingStrategy.Direct, typeof(EventHandler<TaskFinishDateMovedEventArgs>), typeof(GanttView));
            TaskFinishDateMoveCanceledEvent = EventManager.RegisterRoutedEvent("TaskFinishDateMoveCanceled", RoutingStrategy.Direct, typeof(EventHandler<TaskFinishDateMoveCanceledEventArgs>), typeof(GanttView));
            // The progress set has four steps as well, each with its own args class.
            BeginProgressMoveEvent = EventManager.RegisterRoutedEvent("BeginProgressMove", RoutingStrategy.Direct, typeof(EventHandler<BeginProgressMoveEventArgs>), typeof(GanttView));
            ProgressMovingEvent = EventManager.RegisterRoutedEvent("ProgressMoving", RoutingStrategy.Direct, typeof(EventHandler<ProgressMovingEventArgs>), typeof(GanttView));
            ProgressMovedEvent = EventManager.RegisterRoutedEvent("ProgressMoved", RoutingStrategy.Direct, typeof(EventHandler<ProgressMovedEventArgs>), typeof(GanttView));
            ProgressMoveCanceledEvent = EventManager.RegisterRoutedEvent("ProgressMoveCanceled", RoutingStrategy.Direct, typeof(EventHandler<ProgressMoveCanceledEventArgs>), typeof(GanttView));
            // New-task drawing is the last four-step set.
            BeginNewTaskDrawEvent = EventManager.RegisterRoutedEvent("BeginNewTaskDraw", RoutingStrategy.Direct, typeof(EventHandler<BeginNewTaskDrawEventArgs>), typeof(GanttView));
            NewTaskDrawingEvent = EventManager.RegisterRoutedEvent("NewTaskDrawing", RoutingStrategy.Direct, typeof(EventHandler<NewTaskDrawingEventArgs>), typeof(GanttView));
            NewTaskDrawnEvent = EventManager.RegisterRoutedEvent("NewTaskDrawn", RoutingStrategy.Direct, typeof(EventHandler<NewTaskDrawnEventArgs>), typeof(GanttView));
            NewTaskDrawCanceledEvent = EventManager.RegisterRoutedEvent("NewTaskDrawCanceled", RoutingStrategy.Direct, typeof(EventHandler<NewTaskDrawCanceledEventArgs>), typeof(GanttView));
            // Predecessor link editing has three events only: begin, edited and canceled, with no
            // in-progress event between them.
            BeginPredecessorLinkEditEvent = EventManager.RegisterRoutedEvent("BeginPredecessorLinkEdit", RoutingStrategy.Direct, typeof(EventHandler<BeginPredecessorLinkEditEventArgs>), typeof(GanttView));
            PredecessorLinkEditedEvent = EventManager.RegisterRoutedEvent("PredecessorLinkEdited", RoutingStrategy.Direct, typeof(EventHandler<PredecessorLinkEditedEventArgs>), typeof(GanttView));
            PredecessorLinkEditCanceledEvent = EventManager.RegisterRoutedEvent("PredecessorLinkEditCanceled", RoutingStrategy.Direct, typeof(EventHandler<PredecessorLinkEditCanceledEventArgs>), typeof(GanttView));
            // PredecessorLinkMappings completes the third mappings-plus-source pair. Its change
            // goes to PredecessorLinksProcessor.OnMappingsChanged, while PredecessorLinksSource in
            // the chain calls UpdateSourceIfNotLocked on the same processor.
            PredecessorLinkMappingsProperty = DependencyProperty.Register("PredecessorLinkMappings", typeof(GanttPredecessorLinkMappings), typeof(GanttView),
                new PropertyMetadata(null, (d, e) => ((GanttView)d).PredecessorLinksProcessor.OnMappingsChanged()));
            // These three defaults are assigned before the fluent chain passes them as default
            // values for TreeListWidth, Zoom and ZoomRange; moved below it, those properties would
            // register with the fields' default values. GridLength(0.5, GridUnitType.Star) is a
            // weighted share rather than pixels: next to a single 1* column it would take 0.5 /
            // 1.5, one third of the space left over.
            DefaultTreeListLength = new GridLength(0.5, GridUnitType.Star);
            DefaultZoom = TimeSpan.FromMinutes(30);
            // TimeSpan's three-argument constructor takes hours, minutes and seconds, so this
            // range runs from 15 seconds to 15 hours. The 30-minute DefaultZoom above lies between
            // the two bounds.
            DefaultZoomRange = new TimeSpanRange(new TimeSpan(0, 0, 15), new TimeSpan(15, 0, 0));
            // Three attached-behavior properties typed as ItemsAttachedBehaviorCore for workday
            // rules, working time rules and strip lines. They are registered without metadata, so
            // their default is null and no change callback runs when they are set.
            WorkdayRulesAttachedBehaviorProperty = DependencyProperty.Register("WorkdayRulesAttachedBehavior", typeof(ItemsAttachedBehaviorCore<GanttView, WorkdayRule>), typeof(GanttView));
            WorkingTimeRulesAttachedBehaviorProperty = DependencyProperty.Register("WorkingTimeRulesAttachedBehavior", typeof(ItemsAttachedBehaviorCore<GanttView, WorkingTimeRule>), typeof(GanttView));
            StripLinesAttachedBehaviorProperty = DependencyProperty.Register("StripLinesAttachedBehavior", typeof(ItemsAttachedBehaviorCore<GanttView, StripLineBase>), typeof(GanttView));
            // WorkdayRules is read-only: only code holding WorkdayRulesPropertyKey can set it. The
            // metadata's single argument is a change callback, the generic RulesCollectionChanged
            // closed over WorkdayRule, and WorkingTimeRules below reuses the same method closed
            // over WorkingTimeRule.
            WorkdayRulesPropertyKey = DependencyProperty.RegisterReadOnly("WorkdayRules", typeof(WorkdayRuleCollection), typeof(GanttView), new PropertyMetadata(RulesCollectionChanged<WorkdayRule>));
            // The public identifier is taken from the key, so it has to be assigned after the key
            // is registered, never before.
            WorkdayRulesProperty = WorkdayRulesPropertyKey.DependencyProperty;
            WorkingTimeRulesPropertyKey = DependencyProperty.RegisterReadOnly("WorkingTimeRules", typeof(WorkingTimeRuleCollection), typeof(GanttView), new PropertyMetadata(RulesCollectionChanged<WorkingTimeRule>));
            WorkingTimeRulesProperty = WorkingTimeRulesPropertyKey.DependencyProperty;
            // StripLines follows the same key-then-property pattern as the rule collections, but
            // its change callback is OnStripLinesCollectionChanged rather than the generic rules
            // handler.
            StripLinesPropertyKey = DependencyProperty.RegisterReadOnly("StripLines", typeof(StripLineCollection), typeof(GanttView), new PropertyMetadata(OnStripLinesCollectionChanged));
            StripLinesProperty = StripLinesPropertyKey.DependencyProperty;
            // This Query event is registered apart from the other four. The position changes
            // nothing, because a routed event's registration depends only on its name, strategy,
            // handler type and owner.
            QueryAllowedTaskEditActionEvent = EventManager.RegisterRoutedEvent("QueryAllowedTaskEditAction", RoutingStrategy.Direct, typeof(EventHandler<QueryAllowedTaskEditActionEventArgs>), typeof(GanttView));
            // NullTask is a fresh object whose only distinguishing feature is its reference
            // identity. A reference comparison therefore tells it apart from null and from every
            // other object.
            NullTask = new object();
            // Each task field mapping follows one pattern. When the new value is not null, Freeze
            // is called on it, and then the view's matching UpdateActualTask method runs. Clearing
            // the property to null skips Freeze but still runs the update, and the old value is
            // left untouched.
            StartDateMappingProperty = DependencyProperty.Register("StartDateMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskStartDateMapping();
            }));
            FinishDateMappingProperty = DependencyProperty.Register("FinishDateMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskFinishDateMapping();
            }));
            // Duration has its own mapping and update call, separate from start and finish dates,
            // so changing one of the three runs only that one's update from here.
            DurationMappingProperty = DependencyProperty.Register("DurationMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskDurationMapping();
            }));
            // The cast to Mapping inside the callback relies on the registered property type. WPF
            // rejects a value of another type when it is set, before any callback runs.
            ProgressMappingProperty = DependencyProperty.Register("ProgressMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskProgressMapping();
            }));
            NameMappingProperty = DependencyProperty.Register("NameMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskNameMapping();
            }));
            // PredecessorLinksSelector and PredecessorLinksPath below both call
            // UpdateActualTaskPredecessorLinksSelector, so a change to either one reruns the same
            // update. Unlike the mapping callbacks, nothing is frozen here.
            PredecessorLinksSelectorProperty = DependencyProperty.Register("PredecessorLinksSelector", typeof(IPredecessorLinksSelector), typeof(GanttView),
                new PropertyMetadata(null, (d, e) => ((GanttView)d).UpdateActualTaskPredecessorLinksSelector()));
            // The path defaults to an empty string instead of null. WPF does not invoke the change
            // callback for the default value itself, so the update runs only once the path is
            // actually changed.
            PredecessorLinksPathProperty = DependencyProperty.Register("PredecessorLinksPath", typeof(string), typeof(GanttView),
                new PropertyMetadata("", (d, e) => ((GanttView)d).UpdateActualTaskPredecessorLinksSelector()));
            // Baseline start, finish and duration form a second set of mappings alongside the task
            // ones. They use the same freeze-then-update callback, each calling its own
            // UpdateActualTaskBaseline method.
            BaselineStartDateMappingProperty = DependencyProperty.Register("BaselineStartDateMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskBaselineStartDateMapping();
            }));
            BaselineFinishDateMappingProperty = DependencyProperty.Register("BaselineFinishDateMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskBaselineFinishDateMapping();
            }));
            BaselineDurationMappingProperty = DependencyProperty.Register("BaselineDurationMapping", typeof(Mapping), typeof(GanttView), new PropertyMetadata(null, (d, e) => {
                ((Mapping)e.NewValue)?.Freeze();
                ((GanttView)d).UpdateActualTaskBaselineDurationMapping();
            }));
            // Resource links mirror predecessor links: an IResourceLinksSelector and a string
            // path, both feeding UpdateActualTaskResourceLinksSelector.
            ResourceLinksSelectorProperty = DependencyProperty.Register("ResourceLinksSelector", typeof(IResourceLinksSelector), typeof(GanttView),
                new PropertyMetadata(null, (d, e) => ((GanttView)d).UpdateActualTaskResourceLinksSelector()));
            // As with PredecessorLinksPath, the empty-string default triggers no callback; only
            // later changes rerun the selector update.
            ResourceLinksPathProperty = DependencyProperty.Register("ResourceLinksPath", typeof(string), typeof(GanttView),
                new PropertyMetadata("", (d, e) => ((GanttView)d).UpdateActualTaskResourceLinksSelector()));

            // Each call in the fluent chain registers one property and hands its identifier back
            // through out into the static field. Callbacks route by area: ruler count and both
            // nonworking display modes refresh timescales, TreeListWidth and SplitterWidth
            // reposition columns, and FirstVisibleDate, ScrollMargin and ScrollMode go to
            // NavigationController. The three data sources call their processor's
            // UpdateSourceIfNotLocked. TimescaleRulerCount defaults to 2, and its coercion
            // replaces a negative value with the current count, so -1 on a view showing 2 leaves
            // 2. FirstVisibleDate's default, DateTime.Today, is read once here.
            DependencyPropertyRegistrator<GanttView>.New()
            .Register(nameof(TimescaleRulerCount), out TimescaleRulerCountProperty, 2, (d) => d.TimescaleController.UpdateAndRefreshTimescalesAndDurationsIfNeeded(), (d, e) => e < 0 ? d.TimescaleRulerCount : e).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register(nameof(TreeListWidth), out TreeListWidthProperty, DefaultTreeListLength, d => d.UpdateColumnsPositions(), (d, e) => d.CoerceGridLength(e)).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register(nameof(SplitterWidth), out SplitterWidthProperty, 3d, d => d.UpdateColumnsPositions(), (d, e) => d.CoerceWidth(e)).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register(nameof(GanttAreaHorizontalScrollBarVisibility), out GanttAreaHorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Visible, d => d.UpdateChartScrollBarVisibility()).Attributes(Attributes.DXDescription)
            .Register(nameof(Zoom), out ZoomProperty, DefaultZoom, (d, o, n) => d.OnZoomChanged(o)).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register(nameof(FirstVisibleDate), out FirstVisibleDateProperty, DateTime.Today, (d) => d.NavigationController.FirstVisibleDateChanged(),
            (d, newValue) => d.NavigationController.CoerceFirstVisibleDate(newValue)).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register(nameof(ZoomRange), out ZoomRangeProperty, DefaultZoomRange, (d, scale) => d.CoerceZoomRange(scale)).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register(nameof(ScrollMargin), out ScrollMarginProperty, defaultScrollMargin, d => d.NavigationController.ScrollMarginChanged()).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register(nameof(ScrollMode), out ScrollModeProperty, GanttScrollMode.Page, d => d.NavigationController.ScrollModeChanged()).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .RegisterReadOnly(nameof(ActualSplitterWidth), out ActualSplitterWidthPropertyKey, out ActualSplitterWidthProperty, 3d, d => d.UpdateLayoutProperties())
            .RegisterReadOnly(nameof(ChartWidth), out ChartWidthPropertyKey, out ChartWidthProperty, 0.0, (d) => d.OnChartWidthChanged())
            .RegisterReadOnly(nameof(ChartExtent), out ChartExtentPropertyKey, out ChartExtentProperty, 0.0, d => d.OnChartExtentChanged())
            .RegisterReadOnly(nameof(ChartOffset), out ChartOffsetPropertyKey, out ChartOffsetProperty, 0.0, d => d.OnChartOffsetChanged())
            .Register(nameof(TaskContentPosition), out TaskContentPositionProperty, TaskContentPosition.Right).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register(nameof(TaskContentIndent), out TaskContentIndentProperty, 0d).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<DataTemplate>(nameof(TaskContentTemplate), out TaskContentTemplateProperty, null, OnTaskTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<DataTemplateSelector>(nameof(TaskContentTemplateSelector), out TaskContentTemplateSelectorProperty, null, OnTaskTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register(nameof(HighlightGroups), out HighlightGroupsProperty, false).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register(nameof(ShowBaseline), out ShowBaselineProperty, true).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register<Style>(nameof(TaskStyle), out TaskStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(SummaryTaskStyle), out SummaryTaskStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(MilestoneStyle), out MilestoneStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(TaskBaselineStyle), out TaskBaselineStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(SummaryTaskBaselineStyle), out SummaryTaskBaselineStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(MilestoneBaselineStyle), out MilestoneBaselineStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(ConnectorStyle), out ConnectorStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(ResourceStyle), out ResourceStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(GanttRowStyle), out GanttRowStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<Style>(nameof(TimescaleRulerStyle), out TimescaleRulerStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<bool?>(nameof(UseResourcesAsTaskContent), out UseResourcesAsTaskContentProperty, null, d => d.UpdateActualUseResourcesAsTaskContent()).Attributes(Attributes.DXDescription, Attributes.Category("Appearance "))
            .Register<GanttResourcePalette>(nameof(ResourcePalette), out ResourcePaletteProperty, null, d => d.UpdateResourceColors())
            .Register(nameof(NonworkingDayDisplayMode), out NonworkingDayDisplayModeProperty, TimeIntervalDisplayMode.Show, d => d.TimescaleController.UpdateAndRefreshTimescalesAndDurationsIfNeeded()).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register(nameof(NonworkingTimeDisplayMode), out NonworkingTimeDisplayModeProperty, TimeIntervalDisplayMode.Show, d => d.TimescaleController.UpdateAndRefreshTimescalesAndDurationsIfNeeded()).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<IEnumerable>(nameof(WorkdayRulesSource), out WorkdayRulesSourceProperty, null, WorkdayRulesSourceChanged).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<DataTemplate>(nameof(WorkdayRuleTemplate), out WorkdayRuleTemplateProperty, null, WorkdayRuleTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<DataTemplateSelector>(nameof(WorkdayRuleTemplateSelector), out WorkdayRuleTemplateSelectorProperty, null, WorkdayRuleTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<IEnumerable>(nameof(StripLinesSource), out StripLinesSourceProperty, null, StripLinesSourceChanged).Attributes(Attributes.DXDescription, Attributes.Category(StripLinesCategory))
            .Register<DataTemplate>(nameof(StripLineTemplate), out StripLineTemplateProperty, null, StripLineTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category(StripLinesCategory))
            .Register<DataTemplateSelector>(nameof(StripLineTemplateSelector), out StripLineTemplateSelectorProperty, null, StripLineTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category(StripLinesCategory))
            .Register(nameof(StripLineShowToolTipDelay), out StripLineShowToolTipDelayProperty, 0).Attributes(Attributes.DXDescription, Attributes.Category(StripLinesCategory))
            .Register<IEnumerable>(nameof(WorkingTimeRulesSource), out WorkingTimeRulesSourceProperty, null, WorkingTimeRulesSourceChanged).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<DataTemplate>(nameof(WorkingTimeRuleTemplate), out WorkingTimeRuleTemplateProperty, null, WorkingTimeRuleTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<DataTemplateSelector>(nameof(WorkingTimeRuleTemplateSelector), out WorkingTimeRuleTemplateSelectorProperty, null, WorkingTimeRuleTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category(WorkIntervalsCategory))
            .Register<object>(nameof(PredecessorLinksSource), out PredecessorLinksSourceProperty, null, d => d.PredecessorLinksProcessor.UpdateSourceIfNotLocked()).Attributes(Attributes.DXDescription, Attributes.Category("Data"))
            .Register<object>(nameof(ResourceLinksSource), out ResourceLinksSourceProperty, null, d => d.ResourceLinksProcessor.UpdateSourceIfNotLocked()).Attributes(Attributes.DXDescription, Attributes.Category("Data"))
            .Register<object>(nameof(ResourcesSource), out ResourcesSourceProperty, null, d => d.ResourcesProcessor.UpdateSourceIfNotLocked()).Attributes(Attributes.DXDescription, Attributes.Category("Data"))
            .Register(nameof(ScheduleMode), out ScheduleModeProperty, ScheduleMode.Forward).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .RegisterReadOnly<TimescaleRulerCollection>(nameof(Timescales), out TimescalesPropertyKey, out TimescalesProperty, null)
            .RegisterReadOnly(nameof(ActualTreeListWidth), out ActualTreeListWidthPropertyKey, out ActualTreeListWidthProperty, defaultTreeListWidth)
            .Register(nameof(CriticalPathHighlightMode), out CriticalPathHighlightModeProperty, CriticalPathHighlightMode.None, d => d.EnqueueCriticalPathUpdate(true)).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register<bool?>(nameof(AllowTaskMove), out AllowTaskMoveProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<bool?>(nameof(AllowTaskFinishDateMove), out AllowTaskFinishDateMoveProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<bool?>(nameof(AllowTaskProgressMove), out AllowTaskProgressMoveProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<bool?>(nameof(AllowEditConnectors), out AllowEditConnectorsProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<bool?>(nameof(AllowTaskRemove), out AllowTaskRemoveProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<bool?>(nameof(AllowDrawNewTask), out AllowDrawNewTaskProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register(nameof(AllowSummaryTaskFinishDateMove), out AllowSummaryTaskFinishDateMoveProperty, false).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register(nameof(AllowSummaryTaskProgressMove), out AllowSummaryTaskProgressMoveProperty, false).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register(nameof(AllowSummaryTaskResourceLinksEdit), out AllowSummaryTaskResourceLinksEditProperty, false).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register(nameof(SnapTaskDateTimeOnEditing), out SnapTaskDateTimeOnEditingProperty, true).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register(nameof(AllowValidatePredecessorLinks), out AllowValidatePredecessorLinksProperty, true, d => d.RevalidateAllConnectors()).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
            .Register(nameof(AllowSchedulingOnEditing), out AllowSchedulingOnEditingProperty, true).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register(nameof(CommitEditingOnCellValueChanged), out CommitEditingOnCellValueChangedProperty, true).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<DataTemplate>(nameof(TaskMoveToolTipContentTemplate), out TaskMoveToolTipContentTemplateProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<DataTemplate>(nameof(MilestoneMoveToolTipContentTemplate), out MilestoneMoveToolTipContentTemplateProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<DataTemplate>(nameof(TaskFinishDateMoveToolTipContentTemplate), out TaskFinishDateMoveToolTipContentTemplateProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<DataTemplate>(nameof(TaskProgressMoveToolTipContentTemplate), out TaskProgressMoveToolTipContentTemplateProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<DataTemplate>(nameof(DrawNewTaskToolTipContentTemplate), out DrawNewTaskToolTipContentTemplateProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .Register<DataTemplate>(nameof(EditConnectorToolTipContentTemplate), out EditConnectorToolTipContentTemplateProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Editing"))
            .RegisterReadOnly(nameof(ActualWorkdayDuration), out ActualWorkdayDurationPropertyKey, out ActualWorkdayDurationProperty, new TimeSpan(24, 0, 0))
            .Register<DataTemplate>(nameof(PrintGanttRowTemplate), out PrintGanttRowTemplateProperty, null)
            .Register<DataTemplate>(nameof(PrintTimescaleTemplate), out PrintTimescaleTemplateProperty, null)
            .Register<DataTemplate>(nameof(PrintPageContainerTemplate), out PrintPageContainerTemplateProperty, null)
            .Register<double?>(nameof(PrintGanttAreaScrollMargin), out PrintGanttAreaScrollMarginProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<DateTimeRange?>(nameof(PrintDateRange), out PrintDateRangeProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintTaskStyle), out PrintTaskStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintSummaryTaskStyle), out PrintSummaryTaskStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintMilestoneStyle), out PrintMilestoneStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintTaskBaselineStyle), out PrintTaskBaselineStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintConnectorStyle), out PrintConnectorStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintSummaryTaskBaselineStyle), out PrintSummaryTaskBaselineStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintMilestoneBaselineStyle), out PrintMilestoneBaselineStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintResourceStyle), out PrintResourceStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintGanttRowStyle), out PrintGanttRowStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintTimescaleRulerStyle), out PrintTimescaleRulerStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<Style>(nameof(PrintMarkedTimeIntervalsStyle), out PrintMarkedTimeIntervalsStyleProperty, null).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<DataTemplate>(nameof(PrintTaskContentTemplate), out PrintTaskContentTemplateProperty, null, OnTaskTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register<DataTemplateSelector>(nameof(PrintTaskContentTemplateSelector), out PrintTaskContentTemplateSelectorProperty, null, OnTaskTemplateChanged).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .RegisterReadOnly<DataTemplate>(nameof(ActualPrintTaskContentTemplate), out ActualPrintTaskContentTemplatePropertyKey, out ActualPrintTaskContentTemplateProperty, null)
            .RegisterReadOnly<DataTemplateSelector>(nameof(ActualPrintTaskContentTemplateSelector), out ActualPrintTaskContentTemplateSelectorPropertyKey, out ActualPrintTaskContentTemplateSelectorProperty, null)
            .Register(nameof(PrintArea), out PrintAreaProperty, PrintArea.EntireControl).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .Register(nameof(PrintHeadersOnFirstPageOnly), out PrintHeadersOnFirstPageOnlyProperty, true).Attributes(Attributes.DXDescription, Attributes.Category("Options Print"))
            .RegisterAttached<DependencyObject, GanttViewHitTestVisibility>("GetHitTestVisibility", out HitTestVisibilityProperty, GanttViewHitTestVisibility.Visible, FrameworkPropertyMetadataOptions.Inherits)
            .OverrideMetadata(PrintAutoWidthProperty, false)
            .OverrideDefaultStyleKey();

            // The chain above ends with HitTestVisibility, an attached property whose Inherits
            // flag passes a value set on one element down to its descendants unless they set their
            // own. It then sets PrintAutoWidth's default to false for this type and calls
            // OverrideDefaultStyleKey. This line makes the read-only
            // IsAdditionalElementScrollBarVisible default to true for GanttView and its
            // subclasses. A read-only property's metadata can only be overridden through its key,
            // so DataViewBase's key is used here rather than the property identifier.
            DataViewBase.IsAdditionalElementScrollBarVisiblePropertyKey.OverrideMetadata(typeof(GanttView), new FrameworkPropertyMetadata(true));
        }
    }
}
