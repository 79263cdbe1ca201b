/*
 * Gathers the option enums of the Gantt control: critical-path highlighting, column binding
 * sources, schedule direction, task bounds, task content placement, interval display, scroll mode,
 * timescale units, connector thumbs, hit-test areas, link actions and print areas. Every enum here
 * has implicit values that number from zero in declaration order, so reordering or inserting
 * members changes their integer values.
 */
using System;
using System.Windows;

namespace DevExpress.Garsator.Gantt {
	public enum CriticalPathHighlightMode {
		None, Single, Multiple
	}
	public enum GanttColumnBindingSource {
		StartDate,
		FinishDate,
		Duration,
		Progress,
		Name,
		BaselineStartDate,
		BaselineFinishDate,
		BaselineDuration,
		ResourceLinks
	}
	public enum ScheduleMode {
		Forward,
		Backward
	}
	/// <summary>
	/// Declared without an access modifier, so it is internal to the assembly, unlike the other
	/// enums in this file.
	/// </summary>
	enum TaskBoundsType {
		Actual,
		Baseline
	}
	public enum TaskContentPosition {
		Left,
		Top,
		Right,
		Bottom,
	}
	public enum TimeIntervalDisplayMode {
		Show,
		Hide,
		Cut
	}
	public enum GanttScrollMode {
		Page,
		Content,
	}
	/// <summary>
	/// Units run from the largest to the smallest, so a lower value means a coarser unit.
	/// </summary>
	public enum TimescaleUnit {
		Year,
		HalfYear,
		Quarter,
		Month,
		Week,
		Day,
		Hour,
		Minute,
		Second,
		Millisecond
	}
	public enum ConnectorThumbKind {
		None,
		Start,
		Finish,
		Both
	}
	public enum GanttViewHitTest {
		None,
		RowCell,
		Row,
		ColumnHeaderPanel,
		ColumnHeader,
		ColumnHeaderFilterButton,
		BandHeaderPanel,
		BandHeader,
		VerticalScrollBar,
		HorizontalScrollBar,
		FilterPanel,
		FilterPanelCloseButton,
		FilterPanelCustomizeButton,
		FilterPanelActiveButton,
		FilterPanelText,
		MRUFilterListComboBox,
		FilterPanelCollapseButton,
		FilterPanelExpandButton,
		TotalSummaryPanel,
		TotalSummary,
		FixedTotalSummary,
		DataArea,
		ColumnButton,
		BandButton,
		ColumnEdge,
		BandEdge,
		FixedLeftDiv,
		FixedRightDiv,
		RowIndicator,
		NodeIndent,
		ExpandButton,
		NodeImage,
		NodeCheckbox,
		DataNavigator,
		NodeFooterRow,
		NodeFooterSummary,
		Task,
		TaskContent,
		Connector,
		Timescale,
		Baseline,
		StripLine,
		Resource,
	}
	public enum PredecessorLinkAction {
		Create, Delete, Change
	}
	public enum PrintArea {
		Gantt, TreeList, EntireControl
	}
}
