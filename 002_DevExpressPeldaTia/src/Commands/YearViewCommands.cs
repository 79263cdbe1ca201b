/*
 * Keyboard selection commands for the year view. Each command computes a one-day selection
 * interval moved by a day or by a month. It also computes an offset by which the visible intervals
 * shift when the new selection nears the edge of the shown range, and tests whether an interval
 * lies fully inside the visible intervals. Each "Extend" subclass only turns ExtendSelection on,
 * so it reuses its parent's movement. The shared base supplies a day time scale and the year-typed
 * view.
 */
using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Commands;
namespace DevExpress.PeldaTia.Commands {
	#region #YearViewMoveDownCommand
	public class YearViewMoveDownCommand : YearViewSelectionCommand {
		public YearViewMoveDownCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.YearViewMoveDown; } }
		/// <summary>
		/// Keeps the selection's day offset from RoundToStartForSelection and applies it to the
		/// next month, starting from where its last day rounds to. If the result falls outside that
		/// month, it is replaced by whichever of the month's first or last day is nearer.
		/// </summary>
		protected internal override TimeInterval CalcNewSelectionInterval(TimeInterval selectionInterval) {
			DevExpress.PeldaTia.FatMonthIntervalCollection fatMonthIntervals = (FatMonthIntervalCollection)View.InnerVisibleIntervals;
			DateTime selectionDate = selectionInterval.Start;
			DateTime roundedToStart = fatMonthIntervals.RoundToStartForSelection(selectionDate);
			DateTime roundedToEnd = fatMonthIntervals.RoundToEndForSelection(selectionDate);
			DateTime newMonthBeginOfMonth = DateTimeHelper.GetBeginOfMonth(selectionDate.AddMonths(1));
			DateTime newMonthEndOfMonth = DateTimeHelper.GetEndOfMonth(newMonthBeginOfMonth);
			DateTime newMonthDate = fatMonthIntervals.RoundToStartForSelection(newMonthEndOfMonth).Add(selectionDate - roundedToStart);
			if (newMonthDate.Month != newMonthBeginOfMonth.Month) {
				if (newMonthDate - newMonthBeginOfMonth > newMonthEndOfMonth - newMonthDate)
					newMonthDate = newMonthEndOfMonth;
				else
					newMonthDate = newMonthBeginOfMonth;
			}
			// The new selection is always a single day, starting at the computed date.
			return new TimeInterval(newMonthDate, DateTimeHelper.DaySpan);
		}
		protected internal override TimeSpan CalcVisibleIntervalsOffset() {
			// Shifts the visible range forward one week once the new selection ends after the
			// first day of the month containing the visible end.
			if (NewSelectionInterval.End > DateTimeHelper.GetBeginOfMonth(View.InnerVisibleIntervals.End))
				return DateTimeHelper.WeekSpan;
			else
				return TimeSpan.Zero;
		}
		/// <summary>
		/// Both bounds are inclusive: an interval touching the visible start or end still counts as
		/// contained.
		/// </summary>
		protected internal override bool IsViewVisibleIntervalsContainInterval(TimeInterval interval) {
			if (interval.Start < View.InnerVisibleIntervals.Start)
				return false;
			if (interval.End > View.InnerVisibleIntervals.End)
				return false;
			return true;
		}
	}
	#endregion #YearViewMoveDownCommand
	/// <summary>
	/// Moves down like its parent but with ExtendSelection true, so the selection is extended
	/// rather than replaced.
	/// </summary>
	public class YearViewExtendMoveDownCommand : YearViewMoveDownCommand {
		public YearViewExtendMoveDownCommand(ISchedulerCommandTarget target) : base(target) { }
		protected internal override bool ExtendSelection { get { return true; } }
	}
	#region #YearViewMoveNextDayCommand
	public class YearViewMoveNextDayCommand : YearViewSelectionCommand {
		public YearViewMoveNextDayCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.YearViewMoveNextDay; } }
		protected internal override TimeInterval CalcNewSelectionInterval(TimeInterval selectionInterval) {
			// Selects the day after the current selection start, as a one-day interval.
			return new TimeInterval(selectionInterval.Start + DateTimeHelper.DaySpan, DateTimeHelper.DaySpan);
		}
		protected internal override TimeSpan CalcVisibleIntervalsOffset() {
			// Scrolls forward one day once the new start reaches the first day of the month that
			// contains the visible end.
			if (NewSelectionInterval.Start >= DateTimeHelper.GetBeginOfMonth(View.InnerVisibleIntervals.End))
				return DateTimeHelper.DaySpan;
			else
				return TimeSpan.Zero;
		}
		protected internal override bool IsViewVisibleIntervalsContainInterval(TimeInterval interval) {
			if (interval.Start < View.InnerVisibleIntervals.Start)
				return false;
			if (interval.End > View.InnerVisibleIntervals.End)
				return false;
			return true;
		}
	}
	#endregion #YearViewMoveNextDayCommand
	public class YearViewExtendMoveNextDayCommand : YearViewMoveNextDayCommand {
		public YearViewExtendMoveNextDayCommand(ISchedulerCommandTarget target) : base(target) { }
		protected internal override bool ExtendSelection { get { return true; } }
	}
	#region #YearViewMovePrevDayCommand
	public class YearViewMovePrevDayCommand : YearViewSelectionCommand {
		public YearViewMovePrevDayCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.YearViewMovePrevDay; } }
		protected internal override TimeInterval CalcNewSelectionInterval(TimeInterval selectionInterval) {
			return new TimeInterval(selectionInterval.Start - DateTimeHelper.DaySpan, DateTimeHelper.DaySpan);
		}
		protected internal override TimeSpan CalcVisibleIntervalsOffset() {
			// Adding 15 days moves into the first fully shown month. For example, a visible start
			// of Jan 28 gives Feb 12, then Feb 1, so any start before Feb 1 scrolls back one day.
			if (NewSelectionInterval.Start < DateTimeHelper.GetBeginOfMonth(View.InnerVisibleIntervals.Start.AddDays(15)))
				return -DateTimeHelper.DaySpan;
			else
				return TimeSpan.Zero;
		}
		protected internal override bool IsViewVisibleIntervalsContainInterval(TimeInterval interval) {
			if (interval.Start < View.InnerVisibleIntervals.Start)
				return false;
			if (interval.End > View.InnerVisibleIntervals.End)
				return false;
			return true;
		}
	}
	#endregion #YearViewMovePrevDayCommand
	public class YearViewExtendMovePrevDayCommand : YearViewMovePrevDayCommand {
		public YearViewExtendMovePrevDayCommand(ISchedulerCommandTarget target) : base(target) { }
		protected internal override bool ExtendSelection { get { return true; } }
	}
	#region #YearViewMoveUpCommand
	public class YearViewMoveUpCommand : YearViewSelectionCommand {
		public YearViewMoveUpCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.YearViewMoveUp; } }
		/// <summary>
		/// Mirrors the move-down calculation for the previous month, but starts from where that
		/// month's first day rounds to. Out-of-month results are snapped to the nearer month
		/// boundary.
		/// </summary>
		protected internal override TimeInterval CalcNewSelectionInterval(TimeInterval selectionInterval) {
			DevExpress.PeldaTia.FatMonthIntervalCollection fatMonthIntervals = (FatMonthIntervalCollection)View.InnerVisibleIntervals;
			DateTime selectionDate = selectionInterval.Start;
			DateTime roundedToStart = fatMonthIntervals.RoundToStartForSelection(selectionDate);
			DateTime roundedToEnd = fatMonthIntervals.RoundToEndForSelection(selectionDate);
			DateTime newMonthBeginOfMonth = DateTimeHelper.GetBeginOfMonth(selectionDate.AddMonths(-1));
			DateTime newMonthEndOfMonth = DateTimeHelper.GetEndOfMonth(newMonthBeginOfMonth);
			DateTime newMonthDate = fatMonthIntervals.RoundToStartForSelection(newMonthBeginOfMonth).Add(selectionDate - roundedToStart);
			if (newMonthDate.Month != newMonthBeginOfMonth.Month) {
				if (newMonthDate - newMonthBeginOfMonth > newMonthEndOfMonth - newMonthDate)
					newMonthDate = newMonthEndOfMonth;
				else
					newMonthDate = newMonthBeginOfMonth;
			}
			return new TimeInterval(newMonthDate, DateTimeHelper.DaySpan);
		}
		protected internal override TimeSpan CalcVisibleIntervalsOffset() {
			// Uses the same 15-day test as moving to the previous day, but scrolls back a whole
			// week.
			if (NewSelectionInterval.Start < DateTimeHelper.GetBeginOfMonth(View.InnerVisibleIntervals.Start.AddDays(15)))
				return -DateTimeHelper.WeekSpan;
			else
				return TimeSpan.Zero;
		}
		protected internal override bool IsViewVisibleIntervalsContainInterval(TimeInterval interval) {
			if (interval.Start < View.InnerVisibleIntervals.Start)
				return false;
			if (interval.End > View.InnerVisibleIntervals.End)
				return false;
			return true;
		}
	}
	#endregion #YearViewMoveUpCommand
	public class YearViewExtendMoveUpCommand : YearViewMoveUpCommand {
		public YearViewExtendMoveUpCommand(ISchedulerCommandTarget target) : base(target) { }
		protected internal override bool ExtendSelection { get { return true; } }
	}
	#region #YearViewSelectionCommand
	public abstract class YearViewSelectionCommand : SelectionCommand {
		protected YearViewSelectionCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// Narrows the base view to InnerYearView; the cast throws if the command targets another
		/// view type.
		/// </summary>
		protected internal InnerYearView View { get { return (InnerYearView)base.View; } }
		/// <summary>
		/// Selection steps in the year view are measured in whole days.
		/// </summary>
		protected internal override TimeScale CreateScale() {
			return new TimeScaleDay();
		}
	}
	#endregion #YearViewSelectionCommand
}
