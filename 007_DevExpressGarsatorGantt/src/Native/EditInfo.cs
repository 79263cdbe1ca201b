/*
 * Describes a task drag and turns it into dates. Each TaskEditKind instance bundles, for one kind
 * of edit, a per-node strategy picker, the view and node permission checks, a preview-control
 * factory and an action factory. EditInfo holds one drag's state: the view, the node, the initial
 * screen offset, the accumulated screen change, and a visible range and snap unit that are fixed
 * once in its constructor. The extension methods convert screen offsets to dates and back, snap
 * dates to the snap unit, limit them to the visible range, round them to working time and compute
 * an auto-scroll offset. The editing strategies combine these to build previews and final values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// The constructor is private, so the four static fields below are the only instances.
	/// </summary>
	public sealed class TaskEditKind {
		/// <summary>
		/// Chosen per node rather than per kind, so StartDate can send milestones to a separate
		/// strategy.
		/// </summary>
		internal readonly Func<GanttNode, IGanttEditingStrategy> Strategy;
		internal readonly Func<GanttView, GanttNode, bool> CanEditFields;
		/// <summary>
		/// Returns a nullable flag, which view.AllowEditAction interprets in CanEditValue.
		/// </summary>
		internal readonly Func<GanttView, bool?> AllowEdit;
		internal readonly Func<GanttNode, TaskPreviewControlBase> CreatePreviewControl;
		internal readonly Func<TaskEditActions> Action;
		TaskEditKind(Func<GanttNode, IGanttEditingStrategy> strategy, Func<GanttView, GanttNode, bool> canEditFields
				, Func<GanttView, bool?> allowEdit, Func<GanttNode, TaskPreviewControlBase> createPreviewControl
				, Func<TaskEditActions> action, double minDragDistance = 0) {
			Strategy = strategy;
			CanEditFields = canEditFields;
			AllowEdit = allowEdit;
			CreatePreviewControl = createPreviewControl;
			Action = action;
			MinDragDistance = minDragDistance;
		}
		/// <summary>
		/// Only StartDate sets this, to the system's minimum horizontal drag distance; the other
		/// kinds use 0.
		/// </summary>
		internal double MinDragDistance { get; }
		/// <summary>
		/// Milestones get the milestone strategy and preview, summary tasks a summary preview, and
		/// every other task the regular ones.
		/// </summary>
		public static readonly TaskEditKind StartDate = new TaskEditKind(node =>
				node.TaskKind == GanttTaskKind.Milestone
					? (IGanttEditingStrategy)MilestoneStartDateEditingStrategy.Instance
					: StartDateEditingStrategy.Instance
			, (view, node) => view.CanMoveTask(node)
			, view => view.AllowTaskMove
			, node => {
				switch (node.TaskKind) {
					case GanttTaskKind.Milestone:
						return new GanttMilestoneEditPreviewControl();
					case GanttTaskKind.Summary:
						return new GanttSummaryTaskEditPreviewControl();
					default:
						return new GanttTaskEditPreviewControl();
				}
			}
			, () => TaskEditActions.StartDateOnly()
			, minDragDistance: System.Windows.SystemParameters.MinimumHorizontalDragDistance);
		/// <summary>
		/// All nodes share one strategy; only summary tasks get a different preview control.
		/// </summary>
		public static readonly TaskEditKind Duration = new TaskEditKind(kind => DurationEditingStrategy.Instance
			, (view, node) => view.CanResizeTask(node)
			, view => view.AllowTaskFinishDateMove
			, node => {
				switch (node.TaskKind) {
					case GanttTaskKind.Summary:
						return new GanttSummaryTaskEditPreviewControl();
					default:
						return new GanttTaskEditPreviewControl();
				}
			}
			, () => TaskEditActions.DurationOnly()
			, minDragDistance: 0);
		/// <summary>
		/// Editable only where no node exists (node is null), because drawing creates the task.
		/// </summary>
		public static readonly TaskEditKind NewTask = new TaskEditKind(kind => NewTaskEditingStrategy.Instance
			, (view, node) => node == null
			, view => view.AllowDrawNewTask
			, kind => new GanttTaskEditPreviewControl()
			, () => TaskEditActions.NewTaskOnly()
			, minDragDistance: 0);
		public static readonly TaskEditKind Progress = new TaskEditKind(_ => ProgressEditingStrategy.Instance
			, (view, node) => view.CanChangeTaskProgress(node)
			, view => view.AllowTaskProgressMove
			, node => node.TaskKind == GanttTaskKind.Summary
				? new GanttSummaryTaskProgressEditPreviewControl()
				: new GanttTaskProgressEditPreviewControl()
			, () => TaskEditActions.ProgressOnly()
			, minDragDistance: 0);
	}
	static class TaskEditKindExtensions {
		/// <summary>
		/// Both the view-level permission and the node-specific check must pass; &amp;&amp; skips
		/// the node check when the first one fails.
		/// </summary>
		public static bool CanEditValue(this TaskEditKind kind, GanttView view, GanttNode node) {
			return view.AllowEditAction(kind.AllowEdit) && kind.CanEditFields(view, node);
		}
	}
	internal class EditInfo {
		public GanttView View { get; }
		public GanttNode Node { get; }
		/// <summary>
		/// Screen offsets, not dates: DragDate adds InitialValue + ValueChange to the node's start
		/// date on screen.
		/// </summary>
		public double InitialValue { get; }
		public double ValueChange { get; }
		public DateTimeRange VisibleRange { get; }
		public TimeSpan SnapUnit { get; }
		public EditInfo(GanttView view, GanttNode node, double initialValue, double valueChange, double? scrollPadding = null) {
			View = view;
			Node = node;
			InitialValue = initialValue;
			ValueChange = valueChange;
			// Computed once per EditInfo from the navigation controller's visible range, adjusted
			// by the optional scroll padding, which is passed negated to EnlargeRange.
			VisibleRange = view.InflateHorizontalScrollBounds(_ => view.NavigationController.VisibleRange
				, (range, padding) => view.EnlargeRange(range, -padding), scrollPadding);
			// With snapping off the unit is one tick, so SnapDateTime only rounds to whole ticks.
			SnapUnit = view.SnapTaskDateTimeOnEditing
				? GanttEditInfoExtensions.SelectSnapUnit(view.Zoom)
				: TimeSpan.FromTicks(1);
		}
	}
	internal static class GanttEditInfoExtensions {
		/// <summary>
		/// Sorted from largest to smallest (27 entries), so the binary search below needs a
		/// reversed comparer.
		/// </summary>
		static readonly TimeSpan[] SnapScales = {
			TimeSpan.FromDays(7), TimeSpan.FromDays(1), 
			TimeSpan.FromHours(8), TimeSpan.FromHours(4), TimeSpan.FromHours(2), TimeSpan.FromHours(1), TimeSpan.FromMinutes(30), 
			TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(1), 
			TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(1), 
			TimeSpan.FromMilliseconds(500), TimeSpan.FromMilliseconds(250), TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(20), 
			TimeSpan.FromMilliseconds(10), TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(2), TimeSpan.FromMilliseconds(1)
		};
		/// <summary>
		/// Picks the smallest scale that is at least the zoom, clamped to the array. Example: 3h is
		/// not found, and its insertion index in descending order is 4 (before 2h), so ~idx - 1 = 3
		/// gives 4h. A zoom above 7 days gives max(-1, 0) = 0, which is 7 days. A zoom below 1 ms
		/// gives 26, which is 1 ms.
		/// </summary>
		public static TimeSpan SelectSnapUnit(TimeSpan zoom) {
			var idx = Array.BinarySearch(SnapScales, zoom, Comparer<TimeSpan>.Create((x, y) => -x.CompareTo(y)));
			idx = idx < 0 ? Math.Max(~idx - 1, 0) : idx;
			return SnapScales[idx];
		}
		/// <summary>
		/// A fractional count of snap units since DateTime.MinValue, so snapping aligns to a global
		/// grid.
		/// </summary>
		static double SnapUnitCount(this EditInfo editInfo, System.DateTime dateTime) {
			return (dateTime - DateTime.MinValue).Divide(editInfo.SnapUnit);
		}
		/// <summary>
		/// Rounds to the nearest unit. With limits, a rounded value outside them is floored or
		/// ceiled to the last whole unit inside. Example with a 1h unit: 10:40 rounds to 11:00, but
		/// if the limit ends at 10:50 the maximum is 10.83 units, which is floored to 10:00.
		/// </summary>
		public static DateTime SnapDateTime(this EditInfo editInfo, DateTime dateTime, DateTimeRange? limits = null) {
			var numUnits = Math.Round(SnapUnitCount(editInfo, dateTime));
			if (limits.HasValue) {
				var maxUnits = SnapUnitCount(editInfo, limits.Value.End);
				var minUnits = SnapUnitCount(editInfo, limits.Value.Start);
				if (numUnits > maxUnits)
					numUnits = Math.Floor(maxUnits);
				if (numUnits < minUnits)
					numUnits = Math.Ceiling(minUnits);
			}
			return DateTime.MinValue.AddSafe(editInfo.SnapUnit.MultiplyExact(numUnits));
		}
		public static DateTime GetWorkingDate(this EditInfo editInfo, DateTime dateTime, TimeDirection zeroDurationRoundingDirection) {
			return editInfo.View.RoundDateTimeToWorkingTime(dateTime, zeroDurationRoundingDirection, range: editInfo.VisibleRange);
		}
		/// <summary>
		/// This is the commit path: the date is snapped within VisibleRange, then rounded to
		/// working time.
		/// </summary>
		public static DateTime GetWorkingDateInsideVisibleRange(this EditInfo editInfo, DateTime dateTime, TimeDirection zeroDurationRoundingDirection) {
			var snappedDateTime = SnapDateTime(editInfo, dateTime, editInfo.VisibleRange);
			return GetWorkingDate(editInfo, snappedDateTime, zeroDurationRoundingDirection);
		}
		/// <summary>
		/// This is the preview path: the date is first held at the scroll margin by
		/// CorrectDateTime, then snapped without limits, because the view may be scrolling past
		/// VisibleRange.
		/// </summary>
		public static DateTime GetWorkingDateInsideVisibleRange(this EditInfo editInfo, DateTime dateTime
				, double scrollOffset, TimeDirection zeroDurationRoundingDirection) {
			var correctedDateTime = CorrectDateTime(editInfo, dateTime, scrollOffset);
			var snappedDateTime = SnapDateTime(editInfo, correctedDateTime);
			return GetWorkingDate(editInfo, snappedDateTime, zeroDurationRoundingDirection);
		}
		/// <summary>
		/// A positive margin (scrolling right) caps the date at the visible end moved by the
		/// margin. A negative margin floors it at the visible start moved by the margin. Zero
		/// leaves the date unchanged.
		/// </summary>
		public static DateTime CorrectDateTime(this EditInfo editInfo, DateTime dateTime, double scrollMargin) {
			return scrollMargin > 0 ? DateTimeExtensions.Min(dateTime, AddScreenOffset(editInfo, editInfo.VisibleRange.End, scrollMargin))
				: (scrollMargin < 0 ? DateTimeExtensions.Max(dateTime, AddScreenOffset(editInfo, editInfo.VisibleRange.Start, scrollMargin)) : dateTime);
		}
		/// <summary>
		/// Scales the overshoot past the edge into a scroll step: 200 px past the end gives
		/// round(200 × 0.05) = 10.
		/// </summary>
		const double scrollAcceleration = .05;
		static double CalculateScrollOffset(GanttView view, DateTime dateTime, DateTime relativeTo) {
			return Math.Round(view.DateTimeToScreenOffset(dateTime, relativeTo) * scrollAcceleration);
		}
		/// <summary>
		/// Once the date is outside the range, the step is at least 1 or at most -1, so small
		/// overshoots still scroll. The end counts as outside (&gt;=); the start does not (&lt;).
		/// </summary>
		public static double CalculateScrollOffset(this EditInfo editInfo, DateTime dateTime) {
			if (dateTime >= editInfo.VisibleRange.End)
				return Math.Max(CalculateScrollOffset(editInfo.View, dateTime, editInfo.VisibleRange.End), 1);
			if (dateTime < editInfo.VisibleRange.Start)
				return Math.Min(CalculateScrollOffset(editInfo.View, dateTime, editInfo.VisibleRange.Start), -1);
			return 0;
		}
		public static double ScreenLength(this EditInfo editInfo, DateTime dateTime, DateTime relativeTo) {
			return editInfo.View.DateTimeToScreenOffset(dateTime, relativeTo);
		}
		public static DateTime CoerceDateTimeByVisibleRange(this EditInfo editInfo, DateTime dateTime) {
			return editInfo.VisibleRange.LimitValue(dateTime);
		}
		/// <summary>
		/// Reads Nullable.Value, so it throws when the node has no start date;
		/// NewTaskEditingStrategy sets it before reading.
		/// </summary>
		public static DateTime StartDate(this EditInfo editInfo) {
			return editInfo.Node.StartDate.Value;
		}
		public static DateTime FinishDate(this EditInfo editInfo) {
			return editInfo.Node.FinishDate.Value;
		}
		public static TimeSpan Duration(this EditInfo editInfo) {
			return editInfo.Node.Duration;
		}
		public static DateTime AddToStart(this EditInfo editInfo, double value) {
			return AddScreenOffset(editInfo, StartDate(editInfo), value);
		}
		public static DateTime AddToFinish(this EditInfo editInfo, double value) {
			return AddScreenOffset(editInfo, FinishDate(editInfo), value);
		}
		public static double DistanceToStart(this EditInfo editInfo, DateTime dateTime) {
			return ScreenLength(editInfo, dateTime, StartDate(editInfo));
		}
		public static double DistanceToFinish(this EditInfo editInfo, DateTime dateTime) {
			return ScreenLength(editInfo, dateTime, FinishDate(editInfo));
		}
		/// <summary>
		/// This is the date under the cursor: the task start plus the grab offset plus the drag
		/// distance, all in screen units.
		/// </summary>
		public static DateTime DragDate(this EditInfo editInfo) {
			return AddToStart(editInfo, editInfo.InitialValue + editInfo.ValueChange);
		}
		/// <summary>
		/// Adds duration while skipping holidays and nonworking time, by way of the view.
		/// </summary>
		public static DateTime AddAbsoluteDuration(this EditInfo editInfo, DateTime dateTime, TimeSpan duration, TimeDirection shiftingDirection) {
			return editInfo.View.AddDuration(dateTime, duration, shiftingDirection, true, DurationKind.WithoutHolidaysAndNonworkingTime);
		}
		public static TimeSpan AbsoluteDuration(this EditInfo editInfo, DateTime startDate, DateTime finishDate) {
			return editInfo.View.Duration(startDate, finishDate, DurationKind.WithoutHolidaysAndNonworkingTime);
		}
		public static DateTime GetWorkingDateAbsolute(this EditInfo editInfo, DateTime dateTime, TimeDirection zeroDurationRoundingDirection) {
			return editInfo.View.RoundDateTimeToWorkingTime(dateTime, zeroDurationRoundingDirection, DurationKind.WithoutHolidaysAndNonworkingTime);
		}
		public static DateTime AddScreenOffset(this EditInfo editInfo, DateTime dateTime, double screenOffset) {
			return editInfo.View.AddScreenOffset(dateTime, screenOffset);
		}
		/// <summary>
		/// Null when the node's date range is invalid; otherwise the on-screen width of its range.
		/// </summary>
		public static double? TaskLength(this EditInfo editInfo) {
			var range = editInfo.Node.GetDateTimeRange();
			return range.IsValid
				? Range.Delta(editInfo.View.DateTimeRangeToScreenOffsets(range))
				: (double?)null;
		}
		/// <summary>
		/// The smallest allowed duration is one snap unit when snapping is on, and the timescale
		/// scale otherwise. It is added to the start in working time, then snapped.
		/// </summary>
		public static DateTime MinFinishDate(this EditInfo editInfo) {
			var minDuration = editInfo.View.SnapTaskDateTimeOnEditing
				? editInfo.SnapUnit
				: editInfo.View.TimescaleController.Scale;
			return SnapDateTime(editInfo, AddAbsoluteDuration(editInfo, StartDate(editInfo), minDuration, TimeDirection.Forward));
		}
		/// <summary>
		/// This is the date at the rows panel's left window edge shifted by the scroll offset. When
		/// no left position is available it falls back to DateTime.MinValue.
		/// </summary>
		public static DateTime WindowStartDate(this EditInfo editInfo, double scrollOffset) {
			return editInfo.View.GanttRowsPanelContainerControl
				.GetLeftRelativeToWindow()
				.Return(x => editInfo.AddScreenOffset(editInfo.View.FirstVisibleDate, scrollOffset - x.Value), () => DateTime.MinValue);
		}
	}

}
