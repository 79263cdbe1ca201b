/*
 * Strategies turn the drag state in EditInfo into a preview (TaskEditViewInfo) and a committed
 * change on the view. The base class fixes the call order. CalculateInitialViewInfo raises the
 * begin event and then computes the first preview. CalculateViewInfo recomputes the preview during
 * the drag. EditValue computes the final value, lets the edited-event handlers change or cancel
 * it, and only then applies it. CancelEdit raises the canceled event. Each concrete strategy is a
 * stateless singleton with a private constructor. Previews use scroll-corrected dates, while
 * committed values are limited to the visible range.
 */
using System;
using DevExpress.Mvvm;
namespace DevExpress.Garsator.Gantt.Native {
	interface IGanttEditingStrategy {
		TaskEditViewInfo CalculateViewInfo(EditInfo editInfo);
		bool EditValue(EditInfo editInfo);
		TaskEditViewInfo CalculateInitialViewInfo(EditInfo editInfo);
		void CancelEdit(GanttView view, GanttNode node);
	}
	/// <summary>
	/// TEditValue is what a strategy commits: a whole range for moves and new tasks, a single date
	/// for milestones and resizes.
	/// </summary>
	abstract class GanttEditingStrategyBase<TEditValue> : IGanttEditingStrategy {
		protected abstract TaskEditViewInfo CalculateViewInfo(EditInfo editInfo);
		TaskEditViewInfo IGanttEditingStrategy.CalculateViewInfo(EditInfo editInfo) {
			return CalculateViewInfo(editInfo);
		}
		protected abstract void RaiseCancelEdit(GanttView view, GanttNode node);
		protected abstract void RaiseBeginValueEdit(EditInfo editInfo);
		protected abstract void RaiseValueEdited(EditInfo editInfo, ref TEditValue value, ref bool cancel);
		protected abstract TEditValue CalculateEditValue(EditInfo editInfo);
		protected abstract void EditValue(GanttView view, TEditValue value);
		/// <summary>
		/// Returns false and applies nothing when a handler sets cancel. Otherwise it applies the
		/// value, which handlers may have replaced through ref.
		/// </summary>
		bool IGanttEditingStrategy.EditValue(EditInfo editInfo) {
			var value = CalculateEditValue(editInfo);
			bool cancel = false;
			RaiseValueEdited(editInfo, ref value, ref cancel);
			if (cancel)
				return false;
			EditValue(editInfo.View, value);
			return true;
		}
		/// <summary>
		/// The begin event must come before the first preview; NewTaskEditingStrategy sets the
		/// node's start date in it, and the preview then reads that date.
		/// </summary>
		TaskEditViewInfo IGanttEditingStrategy.CalculateInitialViewInfo(EditInfo editInfo) {
			RaiseBeginValueEdit(editInfo);
			return CalculateViewInfo(editInfo);
		}
		void IGanttEditingStrategy.CancelEdit(GanttView view, GanttNode node) {
			RaiseCancelEdit(view, node);
		}
	}
	/// <summary>
	/// Moves a whole task, keeping its duration in working time.
	/// </summary>
	sealed class StartDateEditingStrategy : GanttEditingStrategyBase<DateTimeRange> {
		StartDateEditingStrategy() { }
		/// <summary>
		/// Caps the finish at MaxSupportedDate, rounded backward to working time. When the uncapped
		/// finish reaches that maximum, the start is recomputed by going the task's duration back
		/// from the capped finish, so the duration is kept.
		/// </summary>
		DateTimeRange CorrectDesiredRange(EditInfo editInfo, DateTime startDate, DateTime finishDate) {
			var maxFinishDate = DateTimeExtensions.MaxSupportedDate;
			var correctedFinishDate = editInfo.GetWorkingDateAbsolute(DateTimeExtensions.Min(finishDate, maxFinishDate), TimeDirection.Backward);
			var correctedStartDate = finishDate < maxFinishDate
				? startDate
				: editInfo.AddAbsoluteDuration(correctedFinishDate, -editInfo.Duration(), TimeDirection.Forward);
			return new DateTimeRange(correctedStartDate, correctedFinishDate);
		}
		/// <summary>
		/// Used after handlers may have replaced the start date; the finish is always derived again
		/// from the new start.
		/// </summary>
		DateTimeRange CalculateWorkingRangeByStartDate(EditInfo editInfo, DateTime startDate) {
			var finishDate = editInfo.AddAbsoluteDuration(startDate, editInfo.Duration(), TimeDirection.Backward);
			return CorrectDesiredRange(editInfo, startDate, finishDate);
		}
		/// <summary>
		/// Taking InitialValue back off the drag date leaves the node start moved by ValueChange.
		/// That start is snapped, rounded forward to working time, and the finish follows from the
		/// duration.
		/// </summary>
		DateTimeRange CalculateWorkingRangeByDragDate(EditInfo editInfo, DateTime dragDate) {
			// NOTE: StartDate = dragDate - initialValue
			var startDate = editInfo.SnapDateTime(editInfo.AddScreenOffset(dragDate, -editInfo.InitialValue));
			var workingStartDate = editInfo.GetWorkingDate(startDate, TimeDirection.Forward);
			var finishDate = editInfo.AddAbsoluteDuration(workingStartDate, editInfo.Duration(), TimeDirection.Backward);
			return CorrectDesiredRange(editInfo, workingStartDate, finishDate);
		}
		protected override void RaiseBeginValueEdit(EditInfo editInfo) {
			editInfo.View.RaiseBeginTaskMove(editInfo.Node);
		}
		/// <summary>
		/// The range is computed twice. The first pass follows the cursor. The TaskMoving handlers
		/// may then replace the start, and the second pass rebuilds the range from that start.
		/// Offsets are measured against the node's current start and finish, and the cursor offset
		/// from the later of the window start and the new start.
		/// </summary>
		protected override TaskEditViewInfo CalculateViewInfo(EditInfo editInfo) {
			var dragDate = editInfo.DragDate();
			var scrollOffset = editInfo.CalculateScrollOffset(dragDate);
			var correctedWorkingCursorDate = editInfo.CorrectDateTime(dragDate, scrollOffset);
			var workingRange = CalculateWorkingRangeByDragDate(editInfo, correctedWorkingCursorDate);
			var newDate = workingRange.Start;
			editInfo.View.RaiseTaskMoving(editInfo.Node, ref newDate);
			workingRange = CalculateWorkingRangeByStartDate(editInfo, newDate);
			var screenStartOffset = editInfo.DistanceToStart(workingRange.Start);
			var screenEndOffset = editInfo.DistanceToFinish(workingRange.End);
			var screenCursorOffset = editInfo.ScreenLength(correctedWorkingCursorDate
				, DateTimeExtensions.Max(editInfo.WindowStartDate(scrollOffset), workingRange.Start));
			return new TaskEditViewInfo(screenStartOffset, screenEndOffset
				, scrollOffset, workingRange, System.Windows.HorizontalAlignment.Left, screenCursorOffset);
		}
		/// <summary>
		/// Unlike the preview, the commit limits the drag date to the visible range instead of
		/// applying the scroll correction.
		/// </summary>
		protected override DateTimeRange CalculateEditValue(EditInfo editInfo) {
			var unlimitedDate = editInfo.DragDate();
			var dragDate = editInfo.CoerceDateTimeByVisibleRange(unlimitedDate);
			return CalculateWorkingRangeByDragDate(editInfo, dragDate);
		}
		protected override void EditValue(GanttView view, DateTimeRange value) {
			view.MoveCurrentTask(value.Start);
		}
		/// <summary>
		/// Handlers may replace the start (and set cancel); the finish is recomputed from it, so
		/// the duration is kept.
		/// </summary>
		protected override void RaiseValueEdited(EditInfo editInfo, ref DateTimeRange value, ref bool cancel) {
			var newStartDate = value.Start;
			editInfo.View.RaiseTaskMoved(editInfo.Node, ref newStartDate, ref cancel);
			value = CalculateWorkingRangeByStartDate(editInfo, newStartDate);
		}
		protected override void RaiseCancelEdit(GanttView view, GanttNode node) {
			view.RaiseTaskMoveCanceled(node);
		}
		public static IGanttEditingStrategy Instance = new StartDateEditingStrategy();
	}
	/// <summary>
	/// A milestone is one point in time, so both offsets are equal and the preview is centered;
	/// only ValueChange is added to the start.
	/// </summary>
	sealed class MilestoneStartDateEditingStrategy : GanttEditingStrategyBase<DateTime> {
		MilestoneStartDateEditingStrategy() { }
		protected override TaskEditViewInfo CalculateViewInfo(EditInfo editInfo) {
			var date = editInfo.AddToStart(editInfo.ValueChange);
			var scrollOffset = editInfo.CalculateScrollOffset(date);
			var workingDate = editInfo.GetWorkingDateInsideVisibleRange(date, scrollOffset, TimeDirection.Forward);
			editInfo.View.RaiseTaskMoving(editInfo.Node, ref workingDate);
			var screenOffset = editInfo.DistanceToStart(workingDate);
			return new TaskEditViewInfo(screenOffset, screenOffset, scrollOffset,
				workingDate, System.Windows.HorizontalAlignment.Center, 0);
		}
		protected override void RaiseBeginValueEdit(EditInfo editInfo) {
			editInfo.View.RaiseBeginTaskMove(editInfo.Node);
		}
		protected override DateTime CalculateEditValue(EditInfo editInfo) {
			var date = editInfo.AddToStart(editInfo.ValueChange);
			return editInfo.GetWorkingDateInsideVisibleRange(date, TimeDirection.Forward);
		}
		protected override void EditValue(GanttView view, DateTime value) {
			view.MoveCurrentTask(value);
		}
		protected override void RaiseValueEdited(EditInfo editInfo, ref DateTime value, ref bool cancel) {
			editInfo.View.RaiseTaskMoved(editInfo.Node, ref value, ref cancel);
		}
		protected override void RaiseCancelEdit(GanttView view, GanttNode node) {
			view.RaiseTaskMoveCanceled(node);
		}
		public static IGanttEditingStrategy Instance = new MilestoneStartDateEditingStrategy();
	}
	/// <summary>
	/// Moves only the finish. CalculateFinishDate never goes below MinFinishDate, so the task
	/// cannot shrink below one snap unit (or one timescale scale). Finishes round backward to
	/// working time.
	/// </summary>
	sealed class DurationEditingStrategy : GanttEditingStrategyBase<DateTime> {
		DurationEditingStrategy() { }
		DateTime CalculateFinishDate(EditInfo editInfo) {
			var date = editInfo.AddToFinish(editInfo.ValueChange);
			return DateTimeExtensions.Max(date, editInfo.MinFinishDate());
		}
		protected override void RaiseBeginValueEdit(EditInfo editInfo) {
			editInfo.View.RaiseBeginTaskFinishDateMove(editInfo.Node);
		}
		protected override TaskEditViewInfo CalculateViewInfo(EditInfo editInfo) {
			var date = CalculateFinishDate(editInfo);
			var scrollOffset = editInfo.CalculateScrollOffset(date);
			var workingFinishDate = editInfo.GetWorkingDateInsideVisibleRange(date, scrollOffset, TimeDirection.Backward);
			editInfo.View.RaiseTaskFinishDateMoving(editInfo.Node, ref workingFinishDate);
			var screenLength = editInfo.DistanceToFinish(workingFinishDate);
			return new TaskEditViewInfo(0, screenLength, scrollOffset,
				workingFinishDate, System.Windows.HorizontalAlignment.Right, 0);
		}
		protected override DateTime CalculateEditValue(EditInfo editInfo) {
			var finishDate = CalculateFinishDate(editInfo);
			return editInfo.GetWorkingDateInsideVisibleRange(finishDate, TimeDirection.Backward);
		}
		protected override void EditValue(GanttView view, DateTime value) {
			view.ResizeCurrentTask(value);
		}
		protected override void RaiseValueEdited(EditInfo editInfo, ref DateTime value, ref bool cancel) {
			editInfo.View.RaiseTaskFinishDateMoved(editInfo.Node, ref value, ref cancel);
		}
		protected override void RaiseCancelEdit(GanttView view, GanttNode node) {
			view.RaiseTaskFinishDateMoveCanceled(node);
		}
		public static IGanttEditingStrategy Instance = new DurationEditingStrategy();
	}
	/// <summary>
	/// The start is fixed once, at the beginning of the draw, from InitialValue; the drag then
	/// moves only the finish.
	/// </summary>
	sealed class NewTaskEditingStrategy : GanttEditingStrategyBase<DateTimeRange> {
		NewTaskEditingStrategy() { }
		/// <summary>
		/// A start at or past the supported maximum, or at or before the minimum, is replaced by
		/// that bound adjusted through a zero-length working-time addition. Forward is used at the
		/// minimum and backward at the maximum.
		/// </summary>
		DateTime CalculateStartDate(EditInfo editInfo) {
			var startDate = editInfo.GetWorkingDateInsideVisibleRange(editInfo.AddToStart(editInfo.InitialValue), TimeDirection.Forward);
			var maxStartDate = DateTimeExtensions.MaxSupportedDate;
			if (startDate >= maxStartDate) {
				return editInfo.AddAbsoluteDuration(maxStartDate, TimeSpan.Zero, TimeDirection.Backward);
			}
			var minStartDate = DateTimeExtensions.MinSupportedDate;
			return startDate <= minStartDate
				? editInfo.AddAbsoluteDuration(minStartDate, TimeSpan.Zero, TimeDirection.Forward)
				: startDate;
		}
		DateTime CalculateFinishDate(EditInfo editInfo) {
			// A negative change counts as 0, so dragging left of the start never yields a finish
			// before it.
			return editInfo.AddToStart(Math.Max(0, editInfo.ValueChange));
		}
		/// <summary>
		/// Uses the raw ValueChange, but the later of the two dates, so dragging left scrolls no
		/// further back than the start.
		/// </summary>
		DateTime CalculateScrollDate(EditInfo editInfo, DateTime startDate) {
			var finishDate = editInfo.AddToStart(editInfo.ValueChange);
			return DateTimeExtensions.Max(finishDate, startDate);
		}
		protected override void RaiseBeginValueEdit(EditInfo editInfo) {
			var startDate = CalculateStartDate(editInfo);
			editInfo.View.RaiseBeginNewTaskDraw(ref startDate);
			// Stores the start on the node; StartDate() reads it in every later call.
			editInfo.Node.StartDate = startDate;
		}
		protected override TaskEditViewInfo CalculateViewInfo(EditInfo editInfo) {
			var startDate = editInfo.StartDate();
			var scrollDate = CalculateScrollDate(editInfo, startDate);
			var scrollOffset = editInfo.CalculateScrollOffset(scrollDate);
			var finishDate = CalculateFinishDate(editInfo);
			// Backward working-time rounding could land before the start; Max keeps the finish at
			// or after it.
			finishDate = DateTimeExtensions.Max(editInfo.GetWorkingDateInsideVisibleRange(finishDate, scrollOffset, TimeDirection.Backward), startDate);
			editInfo.View.RaiseNewTaskDrawing(startDate, ref finishDate);
			var screenCursorLength = editInfo.DistanceToFinish(finishDate);
			return new TaskEditViewInfo(0, screenCursorLength, scrollOffset,
				new DateTimeRange(startDate, finishDate), System.Windows.HorizontalAlignment.Right, 0);
		}
		protected override DateTimeRange CalculateEditValue(EditInfo editInfo) {
			var startDate = editInfo.StartDate();
			var finishDate = CalculateFinishDate(editInfo);
			finishDate = DateTimeExtensions.Max(editInfo.GetWorkingDateInsideVisibleRange(finishDate, TimeDirection.Backward), startDate);
			return new DateTimeRange(startDate, finishDate);
		}
		protected override void EditValue(GanttView view, DateTimeRange value) {
			view.AddNewTask(value);
		}
		/// <summary>
		/// Handlers can change only the finish (or cancel); the start from the begin step is kept.
		/// </summary>
		protected override void RaiseValueEdited(EditInfo editInfo, ref DateTimeRange value, ref bool cancel) {
			var startDate = value.Start;
			var finishDate = value.End;
			editInfo.View.RaiseNewTaskDrawn(startDate, ref finishDate, ref cancel);
			value = new DateTimeRange(startDate, finishDate);
		}
		protected override void RaiseCancelEdit(GanttView view, GanttNode node) {
			view.RaiseNewTaskDrawCanceled();
		}
		public static IGanttEditingStrategy Instance = new NewTaskEditingStrategy();
	}
}
