/*
 * Defines the editing and printing settings of the Gantt view, plus a set of private one-line
 * accessors over the view's state. Every public property reads and writes through GetValue and
 * SetValue, so its value lives in the WPF property system and takes part in bindings, styles and
 * registered defaults. The Actual* and workday properties can be changed only from inside the
 * assembly or the class, because their setters go through property keys. The private methods each
 * forward to a single view member or to a static helper such as GanttDataFlows or
 * GanttViewEditingActions. Because they read the live members on every call, each caller sees the
 * current value rather than a stored copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using DevExpress.Data;
using DevExpress.Data.TreeList;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Printing;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Internal;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
using System.Windows.Automation.Peers;
using System.Linq.Expressions;
using DevExpress.Garsator.Core;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Data.Filtering;
using System.IO.Packaging;
using DevExpress.Garsator.Utils;
namespace DevExpress.Garsator.Gantt {
    public partial class GanttView : TreeListView {
        /// <summary>
        /// This switch is typed bool?, so null is a legal stored value next to true and false. The
        /// wrapper returns null unchanged and puts no default in its place. The other nullable
        /// task-level switches up to AllowDrawNewTask follow the same pattern.
        /// </summary>
        [Description("Gets or sets whether an end user can edit task start and finish dates by moving tasks alongside the timeline. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool? AllowTaskMove {
            // Reading through GetValue returns the effective value under WPF precedence: a local
            // value, a binding, a style setter or the registered default, whichever wins. A value
            // set in XAML or by binding therefore shows up here without any field being touched.
            get { return (bool?)GetValue(AllowTaskMoveProperty); }
            // SetValue stores a local value, which replaces an existing one-way binding on this
            // property. Any change callback registered for AllowTaskMoveProperty runs
            // synchronously inside this call.
            set { SetValue(AllowTaskMoveProperty, value); }
        }
        [Description("Gets or sets whether end users can change the task duration by resizing the gantt task. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool? AllowTaskFinishDateMove {
            get { return (bool?)GetValue(AllowTaskFinishDateMoveProperty); }
            set { SetValue(AllowTaskFinishDateMoveProperty, value); }
        }
        [Description("Gets or sets whether end users can change the task progress by resizing the task’s progress bar. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool? AllowTaskProgressMove {
            get { return (bool?)GetValue(AllowTaskProgressMoveProperty); }
            set { SetValue(AllowTaskProgressMoveProperty, value); }
        }
        [Description("Gets or sets whether an end user is allowed to edit the connectors in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool? AllowEditConnectors {
            get { return (bool?)GetValue(AllowEditConnectorsProperty); }
            set { SetValue(AllowEditConnectorsProperty, value); }
        }
        [Description("Gets or sets whether an end user can remove tasks using the Del button. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool? AllowTaskRemove {
            get { return (bool?)GetValue(AllowTaskRemoveProperty); }
            set { SetValue(AllowTaskRemoveProperty, value); }
        }
        [Description("Gets or sets whether an end user can add a new task by drawing the task in the Gantt area‘s new item row. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool? AllowDrawNewTask {
            get { return (bool?)GetValue(AllowDrawNewTaskProperty); }
            set { SetValue(AllowDrawNewTaskProperty, value); }
        }
        /// <summary>
        /// Unlike the nullable task-level switches above, the summary-task switches are plain bool.
        /// The getter unboxes straight to bool, so these always resolve to true or false and have
        /// no third null state.
        /// </summary>
        [Description("Specifies whether end users can change a summary task end date by resizing the task. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool AllowSummaryTaskFinishDateMove {
            get { return (bool)GetValue(AllowSummaryTaskFinishDateMoveProperty); }
            set { SetValue(AllowSummaryTaskFinishDateMoveProperty, value); }
        }
        [Description("Specifies whether end users can change a summary task progress by resizing the summary task’s progress bar. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool AllowSummaryTaskProgressMove {
            get { return (bool)GetValue(AllowSummaryTaskProgressMoveProperty); }
            set { SetValue(AllowSummaryTaskProgressMoveProperty, value); }
        }
        [Description("Specifies whether end users can edit a summary task’s resource links. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool AllowSummaryTaskResourceLinksEdit {
            get { return (bool)GetValue(AllowSummaryTaskResourceLinksEditProperty); }
            set { SetValue(AllowSummaryTaskResourceLinksEditProperty, value); }
        }
        [Description("Gets or sets whether the control snaps milestones or Gantt tasks’ start and end dates when they are dragged within the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
#pragma warning disable DX016
        public bool SnapTaskDateTimeOnEditing {
#pragma warning restore DX016
            // The DX016 warning is suppressed only around the declaration line. The accessors use
            // the same GetValue and SetValue pair as the other switches.
            get { return (bool)GetValue(SnapTaskDateTimeOnEditingProperty); }
            set { SetValue(SnapTaskDateTimeOnEditingProperty, value); }
        }
        [Description("Gets or sets whether the GanttControl validates connectors and highlights invalid connectors. This is a dependency property.")]
        [System.ComponentModel.Category("Options Behavior")]
        public bool AllowValidatePredecessorLinks {
            get { return (bool)GetValue(AllowValidatePredecessorLinksProperty); }
            set { SetValue(AllowValidatePredecessorLinksProperty, value); }
        }
        /// <summary>
        /// Recalculation of related tasks depends on this flag. It works together with the critical path
        /// update path above, which is skipped while updates are locked.
        /// </summary>
        [Description("Gets or sets whether the GanttControl should recalculate task properties once a related task’s start date, progress, or duration has been modified. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool AllowSchedulingOnEditing {
            get { return (bool)GetValue(AllowSchedulingOnEditingProperty); }
            set { SetValue(AllowSchedulingOnEditingProperty, value); }
        }
        [Description("Gets or sets whether the Gantt control hides a cell’s editor and posts its value to a data source right after this cell’s value has been changed via UI. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public bool CommitEditingOnCellValueChanged {
            get { return (bool)GetValue(CommitEditingOnCellValueChangedProperty); }
            set { SetValue(CommitEditingOnCellValueChangedProperty, value); }
        }
        /// <summary>
        /// The tooltip templates from here on each hold one DataTemplate per editing gesture:
        /// start-date move, milestone move, finish-date move, progress move, drawing a new task and
        /// editing a connector. Each is stored independently, and null is kept as is.
        /// </summary>
        [Description("Gets or sets a data template used to render the content of a tooltip displayed while an end user edits a task’s start date in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public DataTemplate TaskMoveToolTipContentTemplate {
            get { return (DataTemplate)GetValue(TaskMoveToolTipContentTemplateProperty); }
            set { SetValue(TaskMoveToolTipContentTemplateProperty, value); }
        }
        [Description("Gets or sets a data template used to render the content of a tooltip displayed while an end user moves a milestone in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public DataTemplate MilestoneMoveToolTipContentTemplate {
            get { return (DataTemplate)GetValue(MilestoneMoveToolTipContentTemplateProperty); }
            set { SetValue(MilestoneMoveToolTipContentTemplateProperty, value); }
        }
        [Description("Gets or sets a data template used to render the content of a tooltip displayed while an end user edits a task’s finish date in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public DataTemplate TaskFinishDateMoveToolTipContentTemplate {
            get { return (DataTemplate)GetValue(TaskFinishDateMoveToolTipContentTemplateProperty); }
            set { SetValue(TaskFinishDateMoveToolTipContentTemplateProperty, value); }
        }
        [Description("Gets or sets a data template used to render the content of a tooltip displayed while an end user edits a task’s progress in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public DataTemplate TaskProgressMoveToolTipContentTemplate {
            get { return (DataTemplate)GetValue(TaskProgressMoveToolTipContentTemplateProperty); }
            set { SetValue(TaskProgressMoveToolTipContentTemplateProperty, value); }
        }
        [Description("Gets or sets a data template used to render a content of a tooltip displayed while an end user creates a new task in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public DataTemplate DrawNewTaskToolTipContentTemplate {
            get { return (DataTemplate)GetValue(DrawNewTaskToolTipContentTemplateProperty); }
            set { SetValue(DrawNewTaskToolTipContentTemplateProperty, value); }
        }
        [Description("Gets or sets a data template used to render a content of a tooltip displayed while an end user edits a task connector in the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Editing")]
        public DataTemplate EditConnectorToolTipContentTemplate {
            get { return (DataTemplate)GetValue(EditConnectorToolTipContentTemplateProperty); }
            set { SetValue(EditConnectorToolTipContentTemplateProperty, value); }
        }

        /// <summary>
        /// This is a read-only dependency property. Outside code can read and bind to it, but only
        /// code in this assembly can assign it.
        /// </summary>
        public TimeSpan ActualWorkdayDuration {
            get { return (TimeSpan)GetValue(ActualWorkdayDurationProperty); }
            // A read-only dependency property is written through its DependencyPropertyKey.
            // Calling SetValue with the public ActualWorkdayDurationProperty instead would throw
            // InvalidOperationException in WPF.
            internal set { SetValue(ActualWorkdayDurationPropertyKey, value); }
        }
        /// <summary>
        /// The three print layout templates are hidden from property grids and IntelliSense by
        /// Browsable(false) and EditorBrowsable(Never). They stay fully usable from code and XAML.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public DataTemplate PrintGanttRowTemplate {
            get { return (DataTemplate)GetValue(PrintGanttRowTemplateProperty); }
            set { SetValue(PrintGanttRowTemplateProperty, value); }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public DataTemplate PrintTimescaleTemplate {
            get { return (DataTemplate)GetValue(PrintTimescaleTemplateProperty); }
            set { SetValue(PrintTimescaleTemplateProperty, value); }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public DataTemplate PrintPageContainerTemplate {
            get { return (DataTemplate)GetValue(PrintPageContainerTemplateProperty); }
            set { SetValue(PrintPageContainerTemplateProperty, value); }
        }
        /// <summary>
        /// The margin is nullable, so "not set" (null) is kept apart from an explicit 0. The getter
        /// passes null through unchanged.
        /// </summary>
        [Description("Gets or sets the outer indents of the printed GanttControl task area. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public double? PrintGanttAreaScrollMargin {
            get { return (double?)GetValue(PrintGanttAreaScrollMarginProperty); }
            set { SetValue(PrintGanttAreaScrollMarginProperty, value); }
        }
        /// <summary>
        /// Null here means no print date range is stored. The getter returns whatever the property
        /// system holds, with no range computed from the tasks.
        /// </summary>
        [Description("Gets or sets a date range for which to print the tasks. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public DateTimeRange? PrintDateRange {
            get { return (DateTimeRange?)GetValue(PrintDateRangeProperty); }
            set { SetValue(PrintDateRangeProperty, value); }
        }
        /// <summary>
        /// The print style properties from here to PrintMarkedTimeIntervalsStyle each hold one
        /// Style for a single kind of printed element. Each is read and written independently
        /// through its own dependency property.
        /// </summary>
        [Description("Gets or sets the style applied to tasks in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintTaskStyle {
            get { return (Style)GetValue(PrintTaskStyleProperty); }
            set { SetValue(PrintTaskStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to summary tasks in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintSummaryTaskStyle {
            get { return (Style)GetValue(PrintSummaryTaskStyleProperty); }
            set { SetValue(PrintSummaryTaskStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to milestones in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintMilestoneStyle {
            get { return (Style)GetValue(PrintMilestoneStyleProperty); }
            set { SetValue(PrintMilestoneStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to task baselines in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintTaskBaselineStyle {
            get { return (Style)GetValue(PrintTaskBaselineStyleProperty); }
            set { SetValue(PrintTaskBaselineStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to task connectors in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintConnectorStyle {
            get { return (Style)GetValue(PrintConnectorStyleProperty); }
            set { SetValue(PrintConnectorStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to summary task baselines in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintSummaryTaskBaselineStyle {
            get { return (Style)GetValue(PrintSummaryTaskBaselineStyleProperty); }
            set { SetValue(PrintSummaryTaskBaselineStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to milestone baselines in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintMilestoneBaselineStyle {
            get { return (Style)GetValue(PrintMilestoneBaselineStyleProperty); }
            set { SetValue(PrintMilestoneBaselineStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to resources in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintResourceStyle {
            get { return (Style)GetValue(PrintResourceStyleProperty); }
            set { SetValue(PrintResourceStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to gantt rows  in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintGanttRowStyle {
            get { return (Style)GetValue(PrintGanttRowStyleProperty); }
            set { SetValue(PrintGanttRowStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to timescale rulers in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintTimescaleRulerStyle {
            get { return (Style)GetValue(PrintTimescaleRulerStyleProperty); }
            set { SetValue(PrintTimescaleRulerStyleProperty, value); }
        }
        [Description("Gets or sets the style applied to marked time intervals in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public Style PrintMarkedTimeIntervalsStyle {
            get { return (Style)GetValue(PrintMarkedTimeIntervalsStyleProperty); }
            set { SetValue(PrintMarkedTimeIntervalsStyleProperty, value); }
        }
        /// <summary>
        /// The template and the selector below are separate inputs. The read-only Actual pair
        /// further down is what exposes the resolved result.
        /// </summary>
        [Description("Gets or sets a template that defines the task content appearance in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public DataTemplate PrintTaskContentTemplate {
            get { return (DataTemplate)GetValue(PrintTaskContentTemplateProperty); }
            set { SetValue(PrintTaskContentTemplateProperty, value); }
        }
        [Description("Gets or sets an object that applies the task content template according to custom logic in the printed GanttControl. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public DataTemplateSelector PrintTaskContentTemplateSelector {
            get { return (DataTemplateSelector)GetValue(PrintTaskContentTemplateSelectorProperty); }
            set { SetValue(PrintTaskContentTemplateSelectorProperty, value); }
        }
        /// <summary>
        /// The setter is private and writes through ActualPrintTaskContentTemplatePropertyKey. Only
        /// this class can change the value, while outside code can only read or bind to it.
        /// </summary>
        public DataTemplate ActualPrintTaskContentTemplate {
            get { return (DataTemplate)GetValue(ActualPrintTaskContentTemplateProperty); }
            private set { SetValue(ActualPrintTaskContentTemplatePropertyKey, value); }
        }
        /// <summary>
        /// This is the same read-only pattern as ActualPrintTaskContentTemplate. The private setter
        /// must use ActualPrintTaskContentTemplateSelectorPropertyKey, because setting a read-only
        /// dependency property through its public field throws.
        /// </summary>
        public DataTemplateSelector ActualPrintTaskContentTemplateSelector {
            get { return (DataTemplateSelector)GetValue(ActualPrintTaskContentTemplateSelectorProperty); }
            private set { SetValue(ActualPrintTaskContentTemplateSelectorPropertyKey, value); }
        }
        /// <summary>
        /// The PrintArea enum value chooses how much of the view is printed. The getter unboxes the
        /// stored enum directly.
        /// </summary>
        [Description("Gets or sets whether to print the entire control, the Treelist area, or the Gantt area. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public PrintArea PrintArea {
            get { return (PrintArea)GetValue(PrintAreaProperty); }
            set { SetValue(PrintAreaProperty, value); }
        }
        [Description("Gets or sets whether to print column headers on the first page only. This is a dependency property.")]
        [System.ComponentModel.Category("Options Print")]
        public bool PrintHeadersOnFirstPageOnly {
            get { return (bool)GetValue(PrintHeadersOnFirstPageOnlyProperty); }
            set { SetValue(PrintHeadersOnFirstPageOnlyProperty, value); }
        }
        /// <summary>
        /// This is the static getter of an attached property, so it can be read on any
        /// DependencyObject, not only on a GanttView. If d was never set, the property's registered
        /// default comes back. A null d throws NullReferenceException.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public static GanttViewHitTestVisibility GetHitTestVisibility(DependencyObject d) {
            return (GanttViewHitTestVisibility)d.GetValue(HitTestVisibilityProperty);
        }

        /// <summary>
        /// The setter is internal while the getter is public. Outside code can therefore inspect
        /// the hit-test visibility of an element but cannot assign it.
        /// </summary>
        internal static void SetHitTestVisibility(DependencyObject d, GanttViewHitTestVisibility value) {
            d.SetValue(HitTestVisibilityProperty, value);
        }

        /// <summary>
        /// If ResourceLinkMappings is null, the ?. operator short-circuits and this returns null
        /// instead of throwing. The same holds for every getter below that reads through a mappings
        /// object.
        /// </summary>
        Mapping ResourceLinks_Task_Getter() { return ResourceLinkMappings?.Task; }
        /// <summary>
        /// This returns true only while ResourceLinksProcessor.UseSource is false, so UseSource
        /// true gives false. ResourceLinksProcessor is dereferenced without a null check, so it
        /// must exist whenever this is called.
        /// </summary>
        bool ResourceLinks_Task_Condition() { return !ResourceLinksProcessor.UseSource; }
        Mapping ResourceLinks_Resource_Getter() { return ResourceLinkMappings?.Resource; }
        Mapping ResourceLinks_AllocationPercentage_Getter() { return ResourceLinkMappings?.AllocationPercentage; }
        /// <summary>
        /// The source is returned as a plain object, exactly as assigned to ResourceLinksSource,
        /// with no copy or conversion.
        /// </summary>
        object ResourceLinks_ItemsSource_Getter() { return ResourceLinksSource; }

        /// <summary>
        /// The argument keeps its declared GanttRLColumnBindingSource type when it reaches
        /// GetMappingData. The resource and predecessor groups below make the same call with their
        /// own binding-source types.
        /// </summary>
        IMappingData ResourceLinks_MappingData_Getter(GanttRLColumnBindingSource x) { return GetMappingData(x); }
        /// <summary>
        /// This returns the view's TaskResourceLinksSelectorData. Only the two link groups expose
        /// selector data; resources have no such accessor.
        /// </summary>
        ISelectorData ResourceLinks_SelectorData_Getter() { return TaskResourceLinksSelectorData; }

        /// <summary>
        /// This returns the current resource-link mappings straight from
        /// GetResourceLinkActualMappings. If that sequence is lazy, it is enumerated by the caller,
        /// not here.
        /// </summary>
        IEnumerable<IMappingData<ResourceLinkMappingsChange>> ResourceLinks_ActualMappings_Getter() { return GetResourceLinkActualMappings(); }

        /// <summary>
        /// This set is separate from the actual mappings above. It holds the mappings reported as
        /// changing when resource links switch to using the source, so the two calls can return
        /// different sequences.
        /// </summary>
        IEnumerable<IMappingData<ResourceLinkMappingsChange>> ResourceLinks_MappingOnSourceUpdate_Getter() { return GetMappingsChangedOnResourceLinksUseSource(); }
        /// <summary>
        /// This forwards to OnResourceLinksSourceUpdate with no arguments. Any state it refreshes
        /// is the view's own.
        /// </summary>
        void ResourceLinks_OnUpdate_Setter() { OnResourceLinksSourceUpdate(); }
        /// <summary>
        /// This passes both this view and the given collection to
        /// GanttDataFlows.AttachResourceLinksItemsSource. The collection is handed over as the same
        /// instance, not a copy.
        /// </summary>
        void ResourceLinks_Attach_Setter(ObservableCollection<GanttResourceLinkData> x) { GanttDataFlows.AttachResourceLinksItemsSource(this, x); }

        /// <summary>
        /// The resource accessors mirror the resource-link group, but they have no Condition,
        /// SelectorData or MappingOnSourceUpdate members. Only the two link groups switch on a
        /// processor's UseSource flag.
        /// </summary>
        Mapping Resources_Name_Getter() { return ResourceMappings?.Name; }
        Mapping Resources_Key_Getter() { return ResourceMappings?.Key; }
        Mapping Resources_Color_Getter() { return ResourceMappings?.Color; }
        /// <summary>
        /// This returns ResourcesSource as assigned, typed as object so any kind of source can pass
        /// through.
        /// </summary>
        object Resources_ItemsSource_Getter() { return ResourcesSource; }

        IMappingData Resources_MappingData_Getter(GanttRColumnBindingSource x) { return GetMappingData(x); }

        /// <summary>
        /// This returns the current resource mappings from GetResourceActualMappings. There is no
        /// source-update variant for resources, unlike the two link groups.
        /// </summary>
        IEnumerable<IMappingData<ResourceMappingsChange>> Resources_ActualMappings_Getter() { return GetResourceActualMappings(); }

        void Resources_OnUpdate_Setter() { OnResourcesSourceUpdate(); }
        /// <summary>
        /// This attaches the given resource collection through GanttDataFlows, passing this view so
        /// the helper can reach its state.
        /// </summary>
        void Resources_Attach_Setter(ObservableCollection<GanttResourceData> x) { GanttDataFlows.AttachResourcesItemsSource(this, x); }

        /// <summary>
        /// The predecessor-link accessors follow the resource-link layout: LinkType and Lag take
        /// the place of Resource and AllocationPercentage. The Task condition and the source-update
        /// mappings work the same way as for resource links.
        /// </summary>
        Mapping PredecessorLinks_Task_Getter() { return PredecessorLinkMappings?.Task; }
        /// <summary>
        /// This returns true only while PredecessorLinksProcessor.UseSource is false. The processor
        /// is dereferenced directly, so it must be non-null at call time.
        /// </summary>
        bool PredecessorLinks_Task_Condition() { return !PredecessorLinksProcessor.UseSource; }
        Mapping PredecessorLinks_PredecessorTask_Getter() { return PredecessorLinkMappings?.PredecessorTask; }
        Mapping PredecessorLinks_LinkType_Getter() { return PredecessorLinkMappings?.LinkType; }
        Mapping PredecessorLinks_Lag_Getter() { return PredecessorLinkMappings?.Lag; }
        object PredecessorLinks_ItemsSource_Getter() { return PredecessorLinksSource; }

        IMappingData PredecessorLinks_MappingData_Getter(GanttPLColumnBindingSource x) { return GetMappingData(x); }

        /// <summary>
        /// This exposes TaskPredecessorLinksSelectorData, the predecessor-side counterpart of the
        /// resource-link selector data above.
        /// </summary>
        ISelectorData PredecessorLinks_SelectorData_Getter() { return TaskPredecessorLinksSelectorData; }

        IEnumerable<IMappingData<PredecessorLinkMappingsChange>> PredecessorLinks_ActualMappings_Getter() { return GetPredecessorLinkActualMappings(); }

        /// <summary>
        /// This returns the mappings reported as changing when predecessor links switch to using
        /// the source. It is kept separate from the actual mappings returned just above.
        /// </summary>
        IEnumerable<IMappingData<PredecessorLinkMappingsChange>> PredecessorLinks_MappingOnSourceUpdate_Getter() { return GetMappingsChangedOnPredecessorLinksUseSource(); }
        void PredecessorLinks_OnUpdate_Setter() { OnPredecessorLinksSourceUpdate(); }
        void PredecessorLinks_Attach_Setter(ObservableCollection<GanttConnectorData> x) { GanttDataFlows.AttachPredecessorLinksItemsSource(this, x); }

        /// <summary>
        /// The base. prefix calls TreeListView's CommitEditing overload with the fixed arguments
        /// true and false. The boolean result is passed back unchanged.
        /// </summary>
        bool CommitEditing() { return base.CommitEditing(true, false); }
        /// <summary>
        /// This always passes true as the third argument, so every delete made through this
        /// accessor goes through GanttViewEditingActions.DeleteAndSchedule with that flag set.
        /// </summary>
        void DeleteAndSchedule(DeleteAndScheduleActionData x) { GanttViewEditingActions.DeleteAndSchedule(this, x, true); }
        /// <summary>
        /// This reports whether the tasks controller currently holds an update lock. While it
        /// returns true, a caller can hold off the critical path update that CriticalPath_Update
        /// triggers.
        /// </summary>
        bool CriticalPath_BlockForUpdating() { return this.TasksController().IsUpdateLocked; }
        /// <summary>
        /// This recomputes the critical path at once with UpdateCriticalPath. It performs no lock
        /// check of its own.
        /// </summary>
        void CriticalPath_Update() { UpdateCriticalPath(); }
        /// <summary>
        /// This returns the WPF Dispatcher of the thread that owns this view. Work queued on it
        /// runs on the UI thread.
        /// </summary>
        Dispatcher Dispatcher_Getter() { return Dispatcher; }
        /// <summary>
        /// Each Get*Mapping returns the current mapping for its field, which may be null if
        /// nothing is mapped. Changing a mapping property changes what these return on the next
        /// call.
        /// </summary>
        Mapping GetStartDateMapping() { return StartDateMapping; }
        Mapping GetFinishDateMapping() { return FinishDateMapping; }
        Mapping GetDurationMapping() { return DurationMapping; }
        Mapping GetProgressMapping() { return ProgressMapping; }
        Mapping GetNameMapping() { return NameMapping; }
        /// <summary>
        /// This returns ChildNodesPath as set, including null or an empty string. It performs no
        /// validation.
        /// </summary>
        string ChildNodesPath_Getter() { return ChildNodesPath; }
        DevExpress.Garsator.Grid.IChildNodesSelector ChildNodesSelector_Getter() { return ChildNodesSelector; }
        /// <summary>
        /// The child nodes selector mapping is incompatible (left unmapped) in every derivation
        /// mode except ChildNodesSelector, the only mode in which children come from the selector
        /// instead of key/parent fields.
        /// </summary>
        bool NodeValidatorHelper_TreeListViewIsNotChildNodesSelector_Getter() { return TreeDerivationMode != TreeDerivationMode.ChildNodesSelector; }
        /// <summary>
        /// This returns the KeyFieldName string as is, for the node validator to compare against
        /// the data.
        /// </summary>
        string NodeValidatorHelper_TreeListViewKeyFieldName_Getter() { return KeyFieldName; }
        /// <summary>
        /// This returns ParentFieldName unchanged. Together with the key field name above, it
        /// describes a key/parent tree.
        /// </summary>
        string NodeValidatorHelper_TreeListViewParentFieldName_Getter() { return ParentFieldName; }
        /// <summary>
        /// This is true in every derivation mode except Selfreference. For example, in
        /// Selfreference mode it gives false while the ChildNodesSelector check above gives true.
        /// </summary>
        bool NodeValidatorHelper_TreeListViewIsNotSelfReference_Getter() { return TreeDerivationMode != TreeDerivationMode.Selfreference; }
        /// <summary>
        /// This returns PredecessorLinksPath as set, which may be null.
        /// </summary>
        string PredecessorLinksProcessor_PredecessorLinksPath_Getter() { return PredecessorLinksPath; }
        /// <summary>
        /// This returns the view's PredecessorLinksSelector as is, so the processor sees the
        /// current selector on every call.
        /// </summary>
        IPredecessorLinksSelector PredecessorLinksProcessor_PredecessorLinksSelector_Getter() { return PredecessorLinksSelector; }
        /// <summary>
        /// This asks the predecessor-links processor to refresh the links source of the given node
        /// only. Other nodes are not touched by this call.
        /// </summary>
        void PredecessorLinksProcessor_UpdateNodeLinksSource(GanttNode x) { PredecessorLinksProcessor.UpdateNodeLinksSource(x); }
        /// <summary>
        /// The editable predecessor links of a node come from GanttViewEditingActions and are
        /// returned as a plain object.
        /// </summary>
        object PredecessorLinksView_GetPredecessorItems(GanttNode x) { return GanttViewEditingActions.GetEditablePredecessorLinks(this, x); }
        /// <summary>
        /// This writes an edited predecessor-links value back for one node through
        /// GanttViewEditingActions, passing this view, the node and the value as received.
        /// </summary>
        void PredecessorLinksView_SetPredecessorItems(GanttNode node, object value) { GanttViewEditingActions.SetEditablePredecessorLinks(this, node, value); }
    }
}
