/*
 * Declares the Gantt view's settings as CLR wrappers over dependency properties, together with
 * helpers that translate between column field names, column binding sources and task mapping-data
 * objects. Each public property reads through GetValue and writes through SetValue. This lets
 * values come from bindings, styles or local assignment instead of backing fields. Read-only
 * values such as ActualSplitterWidth and ChartWidth are written only through property keys, from
 * within the class. Column lookups work in two steps: a reserved field name resolves to a
 * GanttColumnBindingSource, and GetMappingData turns that source into the matching mapping-data
 * object. The Update… methods pass one mapping-data object to GanttDataFlows.UpdateActualMapping
 * along with this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using DevExpress.Garsator.Grid;
using DevExpress.Data;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Core.Native;
using DevExpress.Mvvm;
using DevExpress.Garsator.Editors;
using System.Windows.Markup;
using DevExpress.Garsator.Printing;
using DevExpress.Data.Utils;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Utils;
namespace DevExpress.Garsator.Gantt {
	public partial class GanttView : TreeListView {
		/// <summary>
		/// The getter casts the stored value straight to string, so the dependency property must
		/// hold a string or null. The wrapper does no validation, and a binding or style that sets
		/// the property bypasses this setter entirely.
		/// </summary>
		[Description("Gets or sets a path to a collection of task dependencies relative to the task. This is a dependency property."), Category("Options Behavior")]
		public string PredecessorLinksPath {
			get { return (string)GetValue(PredecessorLinksPathProperty); }
			set { SetValue(PredecessorLinksPathProperty, value); }
		}
		/// <summary>
		/// Refreshes the actual baseline start mapping by handing this view and its mapping data to
		/// GanttDataFlows. The finish, duration and resource-link variants below have the same
		/// shape and differ only in which mapping-data object they pass.
		/// </summary>
		void UpdateActualTaskBaselineStartDateMapping() { GanttDataFlows.UpdateActualMapping(this, TaskBaselineStartDateMappingData); }
		/// <summary>
		/// Holds the declared mapping for baseline start. The method just above pushes the matching
		/// mapping data through GanttDataFlows to keep the actual mapping in step.
		/// </summary>
		[Description("Provides a path to a data field that stores the task baseline’s start date. This is a dependency property."), Category("Options Behavior")]
		public Mapping BaselineStartDateMapping {
			get { return (Mapping)GetValue(BaselineStartDateMappingProperty); }
			set { SetValue(BaselineStartDateMappingProperty, value); }
		}
		/// <summary>
		/// Same pattern as the baseline start update, applied to the baseline finish mapping data.
		/// </summary>
		void UpdateActualTaskBaselineFinishDateMapping() { GanttDataFlows.UpdateActualMapping(this, TaskBaselineFinishDateMappingData); }
		[Description("Provides a path to a data field that stores the task baseline’s finish date. This is a dependency property."), Category("Options Behavior")]
		public Mapping BaselineFinishDateMapping {
			get { return (Mapping)GetValue(BaselineFinishDateMappingProperty); }
			set { SetValue(BaselineFinishDateMappingProperty, value); }
		}
		/// <summary>
		/// Same pattern again, applied to the baseline duration mapping data.
		/// </summary>
		void UpdateActualTaskBaselineDurationMapping() { GanttDataFlows.UpdateActualMapping(this, TaskBaselineDurationMappingData); }
		[Description("Provides a path to a data field that stores the task baseline’s duration. This is a dependency property."), Category("Options Behavior")]
		public Mapping BaselineDurationMapping {
			get { return (Mapping)GetValue(BaselineDurationMappingProperty); }
			set { SetValue(BaselineDurationMappingProperty, value); }
		}
		/// <summary>
		/// Passes the resource-links selector data to GanttDataFlows. This is the only Update…
		/// method here whose data object is a selector rather than a Mapping-based field.
		/// </summary>
		void UpdateActualTaskResourceLinksSelector() { GanttDataFlows.UpdateActualMapping(this, TaskResourceLinksSelectorData); }
		/// <summary>
		/// Stored as an interface, so any IResourceLinksSelector implementation can be assigned. A
		/// null value passes through the cast unchanged.
		/// </summary>
		[Description("Gets or sets an object that chooses resource links relative to a task object based on custom logic. This is a dependency property."), Category("Options Behavior")]
		public IResourceLinksSelector ResourceLinksSelector { get { return (IResourceLinksSelector)GetValue(ResourceLinksSelectorProperty); } set { SetValue(ResourceLinksSelectorProperty, value); } }
		/// <summary>
		/// A string path, not a Mapping object. It exists alongside ResourceLinksSelector, which
		/// also concerns resource links.
		/// </summary>
		[Description("Gets or sets a path to a collection of links to resources relative to a task object. This is a dependency property."), Category("Options Behavior")]
		public string ResourceLinksPath {
			get { return (string)GetValue(ResourceLinksPathProperty); }
			set { SetValue(ResourceLinksPathProperty, value); }
		}
		/// <summary>
		/// Lazily yields thirteen mapping-data objects in a fixed order. Each field is read only
		/// when the iterator reaches it, so a caller sees the values current at enumeration time,
		/// not at call time. The set is larger than the nine column binding sources: it also covers
		/// child nodes, key field, parent field and predecessor links.
		/// </summary>
		internal IEnumerable<IMappingData<TaskMappingsChange>> GetTaskActualMappings() {
			yield return TaskStartDateMappingData;
			yield return TaskFinishDateMappingData;
			yield return TaskDurationMappingData;
			yield return TaskProgressMappingData;
			yield return TaskNameMappingData;
			// This entry and the next three (child nodes selector, key field name, parent field
			// name, predecessor links selector) have no GanttColumnBindingSource case in
			// GetMappingData or GetColumnSourceMappings. They are reachable only through this
			// enumeration.
			yield return TaskChildNodesSelectorData;
			yield return TaskKeyFieldNameData;
			yield return TaskParentFieldNameData;
			yield return TaskPredecessorLinksSelectorData;
			yield return TaskBaselineStartDateMappingData;
			yield return TaskBaselineFinishDateMappingData;
			yield return TaskBaselineDurationMappingData;
			yield return TaskResourceLinksSelectorData;
		}
		/// <summary>
		/// Resolves one of nine binding sources to its mapping data, e.g. BaselineDuration returns
		/// TaskBaselineDurationMappingData. The cases must stay aligned with
		/// GetColumnSourceMappings and the two field-name lookups. Adding an enum member without a
		/// case here makes this method throw for it.
		/// </summary>
		internal IMappingData GetMappingData(GanttColumnBindingSource mapping) {
			switch(mapping) {
				case GanttColumnBindingSource.StartDate: return TaskStartDateMappingData;
				case GanttColumnBindingSource.FinishDate: return TaskFinishDateMappingData;
				case GanttColumnBindingSource.Duration: return TaskDurationMappingData;
				case GanttColumnBindingSource.Progress: return TaskProgressMappingData;
				case GanttColumnBindingSource.Name: return TaskNameMappingData;
				case GanttColumnBindingSource.BaselineStartDate: return TaskBaselineStartDateMappingData;
				case GanttColumnBindingSource.BaselineFinishDate: return TaskBaselineFinishDateMappingData;
				case GanttColumnBindingSource.BaselineDuration: return TaskBaselineDurationMappingData;
				case GanttColumnBindingSource.ResourceLinks: return TaskResourceLinksSelectorData;
				// Any value outside the nine cases, including an integer cast to the enum, throws
				// InvalidOperationException with no message.
				default:
					throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// Maps a reserved unbound-column field name to its binding source. A C# switch on a string
		/// compares exactly and case-sensitively, so "DX$GanttProgress" gives Progress while
		/// "dx$ganttprogress" falls through. A null fieldName matches no case and also falls
		/// through.
		/// </summary>
		internal static GanttColumnBindingSource? GetMappingByUnboundColumnFieldName(string fieldName) {
			switch(fieldName) {
				case "DX$GanttStartDate": return GanttColumnBindingSource.StartDate;
				case "DX$GanttFinishDate": return GanttColumnBindingSource.FinishDate;
				case "DX$GanttDuration": return GanttColumnBindingSource.Duration;
				case "DX$GanttProgress": return GanttColumnBindingSource.Progress;
				case "DX$GanttName": return GanttColumnBindingSource.Name;
				case "DX$GanttBaselineStartDate": return GanttColumnBindingSource.BaselineStartDate;
				case "DX$GanttBaselineFinishDate": return GanttColumnBindingSource.BaselineFinishDate;
				case "DX$GanttBaselineDuration": return GanttColumnBindingSource.BaselineDuration;
				case "DX$GanttResourceLinks": return GanttColumnBindingSource.ResourceLinks;
			}
			// Null means the name is not one of the nine reserved unbound names. The nullable
			// return lets a caller tell an ordinary field apart from a Gantt-bound one without
			// catching an exception.
			return null;
		}
		/// <summary>
		/// Same lookup for calculated-column names, which carry "Calc" after the common prefix,
		/// e.g. "DX$GanttCalcDuration" gives Duration. Both name families resolve to the same nine
		/// values, so an unbound and a calculated column of the same kind reach the same mapping
		/// data through GetMappingData.
		/// </summary>
		internal static GanttColumnBindingSource? GetMappingByCalculatedColumnFieldName(string fieldName) {
			switch(fieldName) {
				case "DX$GanttCalcStartDate": return GanttColumnBindingSource.StartDate;
				case "DX$GanttCalcFinishDate": return GanttColumnBindingSource.FinishDate;
				case "DX$GanttCalcDuration": return GanttColumnBindingSource.Duration;
				case "DX$GanttCalcProgress": return GanttColumnBindingSource.Progress;
				case "DX$GanttCalcName": return GanttColumnBindingSource.Name;
				case "DX$GanttCalcBaselineStartDate": return GanttColumnBindingSource.BaselineStartDate;
				case "DX$GanttCalcBaselineFinishDate": return GanttColumnBindingSource.BaselineFinishDate;
				case "DX$GanttCalcBaselineDuration": return GanttColumnBindingSource.BaselineDuration;
				case "DX$GanttCalcResourceLinks": return GanttColumnBindingSource.ResourceLinks;
			}
			// Null for any name outside the nine calculated names. An unbound name such as
			// "DX$GanttDuration" also returns null here, because the two families are checked by
			// separate methods.
			return null;
		}
		/// <summary>
		/// Yields the nine source/mapping-data pairs, one new Mapping_MappingData per step, so
		/// callers never share an instance between enumerations. Each pair matches the
		/// corresponding GetMappingData case. Changing one list without the other makes a source
		/// resolve differently depending on which path is used.
		/// </summary>
		internal IEnumerable<Mapping_MappingData> GetColumnSourceMappings() {
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.StartDate, MappingData = TaskStartDateMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.FinishDate, MappingData = TaskFinishDateMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.Duration, MappingData = TaskDurationMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.Progress, MappingData = TaskProgressMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.Name, MappingData = TaskNameMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.BaselineStartDate, MappingData = TaskBaselineStartDateMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.BaselineFinishDate, MappingData = TaskBaselineFinishDateMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.BaselineDuration, MappingData = TaskBaselineDurationMappingData };
			yield return new Mapping_MappingData() { Mapping = GanttColumnBindingSource.ResourceLinks, MappingData = TaskResourceLinksSelectorData };
		}
		/// <summary>
		/// The getter unboxes to int, so the stored value must be an int. Nothing in the wrapper
		/// limits its range.
		/// </summary>
		[Description("Gets or sets the number of rulers displayed within the timescale. This is a dependency property."), Category("Appearance ")]
		public int TimescaleRulerCount { get { return (int)GetValue(TimescaleRulerCountProperty); } set { SetValue(TimescaleRulerCountProperty, value); } }
		/// <summary>
		/// A GridLength can be a pixel, star or auto value. The resolved width in pixels is exposed
		/// separately as ActualTreeListWidth.
		/// </summary>
		[Description("Gets or sets the tree list area width. This is a dependency property."), Category("Appearance ")]
		public GridLength TreeListWidth { get { return (GridLength)GetValue(TreeListWidthProperty); } set { SetValue(TreeListWidthProperty, value); } }
		/// <summary>
		/// The requested width; the width actually in effect is published as the read-only
		/// ActualSplitterWidth.
		/// </summary>
		[Description("Gets or sets the width of the splitter between the treelist area, and Gantt area."), Category("Appearance ")]
		public double SplitterWidth { get { return (double)GetValue(SplitterWidthProperty); } set { SetValue(SplitterWidthProperty, value); } }
		/// <summary>
		/// Uses the standard WPF ScrollBarVisibility values. It has a Description but no Category
		/// attribute, unlike its neighbours.
		/// </summary>
		[Description("Gets or sets the horizontal scroll bar visibility within the Gantt area. This is a dependency property.")]
		public ScrollBarVisibility GanttAreaHorizontalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(GanttAreaHorizontalScrollBarVisibilityProperty); } set { SetValue(GanttAreaHorizontalScrollBarVisibilityProperty, value); } }
		/// <summary>
		/// A TimeSpan value, presumably bounded by ZoomRange; the wrapper itself does not clamp it.
		/// </summary>
		[Description("Gets or sets the current zoom. This is a dependency property."), Category("Options Behavior")]
		public TimeSpan Zoom {
			get { return (TimeSpan)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}
		/// <summary>
		/// A plain DateTime; the wrapper does no conversion or validation of its Kind or range.
		/// </summary>
		[Description("Gets or sets the first date visible in the Gantt area. This is a dependency property."), Category("Options Behavior")]
		public DateTime FirstVisibleDate {
			get { return (DateTime)GetValue(FirstVisibleDateProperty); }
			set { SetValue(FirstVisibleDateProperty, value); }
		}
		/// <summary>
		/// Held as a TimeSpanRange, the same unit as Zoom.
		/// </summary>
		[Description("Gets or sets the zooming range. This is a dependency property."), Category("Options Behavior")]
		public TimeSpanRange ZoomRange {
			get { return (TimeSpanRange)GetValue(ZoomRangeProperty); }
			set { SetValue(ZoomRangeProperty, value); }
		}
		/// <summary>
		/// A double passed through unchanged; any bound on it is applied outside this getter and
		/// setter.
		/// </summary>
		[Description("Gets or sets the outer indents of the Gantt task area. This is a dependency property."), Category("Options Behavior")]
		public double ScrollMargin { get { return (double)GetValue(ScrollMarginProperty); } set { SetValue(ScrollMarginProperty, value); } }
		/// <summary>
		/// An enum-typed setting; the getter unboxes directly to GanttScrollMode.
		/// </summary>
		[Description("Specifies the current scroll mode. This is a dependency property."), Category("Options Behavior")]
		public GanttScrollMode ScrollMode { get { return (GanttScrollMode)GetValue(ScrollModeProperty); } set { SetValue(ScrollModeProperty, value); } }
		/// <summary>
		/// This and the three chart values below have private setters that write through property
		/// keys. Outside code can read and bind to them but cannot set them, and only this class
		/// updates them.
		/// </summary>
		public double ActualSplitterWidth { get { return (double)GetValue(ActualSplitterWidthProperty); } private set { SetValue(ActualSplitterWidthPropertyKey, value); } }
		public double ChartWidth { get { return (double)GetValue(ChartWidthProperty); } private set { SetValue(ChartWidthPropertyKey, value); } }
		public double ChartExtent { get { return (double)GetValue(ChartExtentProperty); } private set { SetValue(ChartExtentPropertyKey, value); } }
		public double ChartOffset { get { return (double)GetValue(ChartOffsetProperty); } private set { SetValue(ChartOffsetPropertyKey, value); } }
		/// <summary>
		/// Works with TaskContentIndent, TaskContentTemplate and TaskContentTemplateSelector, which
		/// follow the usual WPF template and template-selector pair.
		/// </summary>
		[Description("Gets or sets the position of task content. This is a dependency property."), Category("Appearance ")]
		public TaskContentPosition TaskContentPosition { get { return (TaskContentPosition)GetValue(TaskContentPositionProperty); } set { SetValue(TaskContentPositionProperty, value); } }
		[Description("Gets or sets the indent between a task and its content. This is a dependency property."), Category("Appearance ")]
		public double TaskContentIndent { get { return (double)GetValue(TaskContentIndentProperty); } set { SetValue(TaskContentIndentProperty, value); } }
		[Description("Gets or sets a template that defines the task content appearance. This is a dependency property."), Category("Appearance ")]
		public DataTemplate TaskContentTemplate { get { return (DataTemplate)GetValue(TaskContentTemplateProperty); } set { SetValue(TaskContentTemplateProperty, value); } }
		[Description("Gets or sets an object that applies the task content template according to custom logic. This is a dependency property."), Category("Appearance ")]
		public DataTemplateSelector TaskContentTemplateSelector { get { return (DataTemplateSelector)GetValue(TaskContentTemplateSelectorProperty); } set { SetValue(TaskContentTemplateSelectorProperty, value); } }
		/// <summary>
		/// A bool dependency property; the getter unboxes directly, so the stored value must be a
		/// bool.
		/// </summary>
		[Description("Gets or sets whether the control highlights summary tasks and their children using a semi-transparent rectangle. This is a dependency property."), Category("Appearance ")]
		public bool HighlightGroups { get { return (bool)GetValue(HighlightGroupsProperty); } set { SetValue(HighlightGroupsProperty, value); } }
		/// <summary>
		/// Turns baseline display on or off; the baseline mappings above supply the data it draws.
		/// </summary>
		[Description("Gets or sets whether the GanttControl should display task baselines. This is a dependency property."), Category("Options Behavior")]
		public bool ShowBaseline { get { return (bool)GetValue(ShowBaselineProperty); } set { SetValue(ShowBaselineProperty, value); } }
		/// <summary>
		/// Six Style properties follow for tasks, summary tasks, milestones and their baselines,
		/// then connectors, resources, rows and rulers. Each is a separate dependency property, so
		/// one element kind can be restyled without affecting the others.
		/// </summary>
		[Description("Gets or sets the style applied to tasks. This is a dependency property."), Category("Appearance ")]
		public Style TaskStyle { get { return (Style)GetValue(TaskStyleProperty); } set { SetValue(TaskStyleProperty, value); } }
		[Description("Gets or sets the style applied to summary tasks. This is a dependency property."), Category("Appearance ")]
		public Style SummaryTaskStyle { get { return (Style)GetValue(SummaryTaskStyleProperty); } set { SetValue(SummaryTaskStyleProperty, value); } }
		[Description("Gets or sets the style applied to milestones. This is a dependency property."), Category("Appearance ")]
		public Style MilestoneStyle { get { return (Style)GetValue(MilestoneStyleProperty); } set { SetValue(MilestoneStyleProperty, value); } }
		[Description("Gets or sets the style applied to task baselines. This is a dependency property."), Category("Appearance ")]
		public Style TaskBaselineStyle { get { return (Style)GetValue(TaskBaselineStyleProperty); } set { SetValue(TaskBaselineStyleProperty, value); } }
		[Description("Gets or sets the style applied to summary task baselines. This is a dependency property."), Category("Appearance ")]
		public Style SummaryTaskBaselineStyle { get { return (Style)GetValue(SummaryTaskBaselineStyleProperty); } set { SetValue(SummaryTaskBaselineStyleProperty, value); } }
		[Description("Gets or sets the style applied to milestone baselines. This is a dependency property."), Category("Appearance ")]
		public Style MilestoneBaselineStyle { get { return (Style)GetValue(MilestoneBaselineStyleProperty); } set { SetValue(MilestoneBaselineStyleProperty, value); } }
		[Description("Gets or sets the style applied to task connectors. This is a dependency property."), Category("Appearance ")]
		public Style ConnectorStyle { get { return (Style)GetValue(ConnectorStyleProperty); } set { SetValue(ConnectorStyleProperty, value); } }
		[Description("Gets or sets a style applied to resources. This is a dependency property."), Category("Appearance ")]
		public Style ResourceStyle { get { return (Style)GetValue(ResourceStyleProperty); } set { SetValue(ResourceStyleProperty, value); } }
		[Description("Gets or sets the style applied to gantt rows. This is a dependency property."), Category("Appearance ")]
		public Style GanttRowStyle { get { return (Style)GetValue(GanttRowStyleProperty); } set { SetValue(GanttRowStyleProperty, value); } }
		[Description("Gets or sets the style applied to timescale rulers. This is a dependency property."), Category("Appearance ")]
		public Style TimescaleRulerStyle { get { return (Style)GetValue(TimescaleRulerStyleProperty); } set { SetValue(TimescaleRulerStyleProperty, value); } }
		/// <summary>
		/// Declared as bool?, so it can hold null in addition to true and false. The getter casts
		/// to the nullable type, so a null value does not throw here.
		/// </summary>
		[Description("Gets or sets whether to display the names of assigned resources as the task content instead of task names. This is a dependency property."), Category("Appearance ")]
		public bool? UseResourcesAsTaskContent { get { return (bool?)GetValue(UseResourcesAsTaskContentProperty); } set { SetValue(UseResourcesAsTaskContentProperty, value); } }
		/// <summary>
		/// Hidden from the property grid and from IntelliSense by Browsable(false) and
		/// EditorBrowsable(Never), but still a public, settable dependency property.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public GanttResourcePalette ResourcePalette { get { return (GanttResourcePalette)GetValue(ResourcePaletteProperty); } set { SetValue(ResourcePaletteProperty, value); } }
		/// <summary>
		/// Shares the TimeIntervalDisplayMode type with NonworkingTimeDisplayMode, so the day and
		/// time intervals are configured independently with the same options.
		/// </summary>
		[Description("Gets or sets a value that specifies how nonworking days are displayed within the timeline. This is a dependency property."), Category("Work Intervals")]
		public TimeIntervalDisplayMode NonworkingDayDisplayMode { get { return (TimeIntervalDisplayMode)GetValue(NonworkingDayDisplayModeProperty); } set { SetValue(NonworkingDayDisplayModeProperty, value); } }
		[Description("Gets or sets a value that specifies how nonworking time intervals are displayed within the timeline. This is a dependency property."), Category("Work Intervals")]
		public TimeIntervalDisplayMode NonworkingTimeDisplayMode { get { return (TimeIntervalDisplayMode)GetValue(NonworkingTimeDisplayModeProperty); } set { SetValue(NonworkingTimeDisplayModeProperty, value); } }
		/// <summary>
		/// Workday rules follow the ItemsControl-style trio of source, template and template
		/// selector. The strip lines and working time rules below repeat that pattern.
		/// </summary>
		[Description("Gets or sets the source from which the GanttControl generates workday rules. This is a dependency property."), Category("Work Intervals")]
		public IEnumerable WorkdayRulesSource { get { return (IEnumerable)GetValue(WorkdayRulesSourceProperty); } set { SetValue(WorkdayRulesSourceProperty, value); } }
		[Description("Gets or sets a template that describes workday rules. This is a dependency property."), Category("Work Intervals")]
		public DataTemplate WorkdayRuleTemplate { get { return (DataTemplate)GetValue(WorkdayRuleTemplateProperty); } set { SetValue(WorkdayRuleTemplateProperty, value); } }
		[Description("Gets or sets the data template selector which chooses a template based on the rule’s type. This is a dependency property."), Category("Work Intervals")]
		public DataTemplateSelector WorkdayRuleTemplateSelector { get { return (DataTemplateSelector)GetValue(WorkdayRuleTemplateSelectorProperty); } set { SetValue(WorkdayRuleTemplateSelectorProperty, value); } }
		/// <summary>
		/// Another source, template and selector trio, this one for strip lines.
		/// </summary>
		[Description("Gets or sets the source from which the GanttControl generates strip lines. This is a dependency property."), Category("Strip Lines")]
		public IEnumerable StripLinesSource { get { return (IEnumerable)GetValue(StripLinesSourceProperty); } set { SetValue(StripLinesSourceProperty, value); } }
		[Description("Gets or sets a template that describes strip lines. This is a dependency property."), Category("Strip Lines")]
		public DataTemplate StripLineTemplate { get { return (DataTemplate)GetValue(StripLineTemplateProperty); } set { SetValue(StripLineTemplateProperty, value); } }
		[Description("Gets or sets the data template selector which chooses a template based on the strip line’s type. This is a dependency property."), Category("Strip Lines")]
		public DataTemplateSelector StripLineTemplateSelector { get { return (DataTemplateSelector)GetValue(StripLineTemplateSelectorProperty); } set { SetValue(StripLineTemplateSelectorProperty, value); } }
		/// <summary>
		/// Stored as an int count of milliseconds under the Strip Lines category; the wrapper
		/// accepts any int, including negative values.
		/// </summary>
		[Description("Gets or sets the amount of time, in milliseconds, the control waits before displaying a tooltip. This is a dependency property."), Category("Strip Lines")]
		public int StripLineShowToolTipDelay { get { return (int)GetValue(StripLineShowToolTipDelayProperty); } set { SetValue(StripLineShowToolTipDelayProperty, value); } }
		/// <summary>
		/// The third source, template and selector trio, this time for working time rules.
		/// </summary>
		[Description("Gets or sets the source from which the GanttControl generates working time rules. This is a dependency property."), Category("Work Intervals")]
		public IEnumerable WorkingTimeRulesSource { get { return (IEnumerable)GetValue(WorkingTimeRulesSourceProperty); } set { SetValue(WorkingTimeRulesSourceProperty, value); } }
		[Description("Gets or sets a template that describes working time rules. This is a dependency property."), Category("Work Intervals")]
		public DataTemplate WorkingTimeRuleTemplate { get { return (DataTemplate)GetValue(WorkingTimeRuleTemplateProperty); } set { SetValue(WorkingTimeRuleTemplateProperty, value); } }
		[Description("Gets or sets the data template selector which chooses a template based on the rule’s type. This is a dependency property."), Category("Work Intervals")]
		public DataTemplateSelector WorkingTimeRuleTemplateSelector { get { return (DataTemplateSelector)GetValue(WorkingTimeRuleTemplateSelectorProperty); } set { SetValue(WorkingTimeRuleTemplateSelectorProperty, value); } }
		/// <summary>
		/// Typed as object rather than IEnumerable, so the getter does no cast and any value is
		/// accepted. Interpreting it is left to the code that consumes the property.
		/// </summary>
		[Description("Gets or sets the source from which the GanttControl retrieves task dependencies. This is a dependency property."), Category("Data")]
		public object PredecessorLinksSource {
			get {
				return GetValue(PredecessorLinksSourceProperty);
			}
			set {
				SetValue(PredecessorLinksSourceProperty, value);
			}
		}
		/// <summary>
		/// Also typed as object with no cast, like PredecessorLinksSource and ResourcesSource.
		/// </summary>
		[Description("Gets or sets a source from which the GanttControl retrieves links to resources. This is a dependency property."), Category("Data")]
		public object ResourceLinksSource {
			get {
				return GetValue(ResourceLinksSourceProperty);
			}
			set {
				SetValue(ResourceLinksSourceProperty, value);
			}
		}
		/// <summary>
		/// Typed as object like the other data sources, so any value is stored as given.
		/// </summary>
		[Description("Gets or sets a source from which the GanttControl retrieves resources. This is a dependency property."), Category("Data")]
		public object ResourcesSource {
			get {
				return GetValue(ResourcesSourceProperty);
			}
			set {
				SetValue(ResourcesSourceProperty, value);
			}
		}
		/// <summary>
		/// An enum; the getter unboxes directly to ScheduleMode.
		/// </summary>
		[Description("Gets or sets a schedule mode (Forward or Backward) that specifies how the GanttControl recalculates task properties once a related task’s start date, progress, or duration has been modified. This is a dependency property."), Category("Options Behavior")]
		public ScheduleMode ScheduleMode { get { return (ScheduleMode)GetValue(ScheduleModeProperty); } set { SetValue(ScheduleModeProperty, value); } }
		/// <summary>
		/// Hidden from designers, with an internal setter that writes through a property key. Code
		/// inside the assembly can replace the whole collection, while outside code can only read
		/// it.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public TimescaleRulerCollection Timescales { get { return (TimescaleRulerCollection)GetValue(TimescalesProperty); } internal set { SetValue(TimescalesPropertyKey, value); } }
		/// <summary>
		/// The resolved pixel width counterpart of the GridLength TreeListWidth. It is settable
		/// only from within this class.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public double ActualTreeListWidth { get { return (double)GetValue(ActualTreeListWidthProperty); } private set { SetValue(ActualTreeListWidthPropertyKey, value); } }
		/// <summary>
		/// An enum read and written with no extra logic in the wrapper.
		/// </summary>
		[Description("Gets or sets how the Gantt control detects and highlights critical paths. This is a dependency property."), Category("Options Behavior")]
		public CriticalPathHighlightMode CriticalPathHighlightMode { get { return (CriticalPathHighlightMode)GetValue(CriticalPathHighlightModeProperty); } set { SetValue(CriticalPathHighlightModeProperty, value); } }
	}
}
