/*
 * Implements progress dragging on a task bar. The drag date is clamped into the task's start to
 * finish range and turned into a fraction of the task's on-screen length, rounded to two decimals.
 * While dragging, the view-info path applies scroll correction and lets progress-moving handlers
 * adjust the value before the preview offset is derived. On commit, the value is recomputed
 * against the visible range and applied through the view, with the base strategy driving the raise
 * and cancel hooks.
 */
using System;
using System.Windows;
namespace DevExpress.Garsator.Gantt.Native {
	internal sealed class ProgressEditingStrategy : GanttEditingStrategyBase<double> {
		/// <summary>
		/// One shared instance is used because the strategy keeps no state of its own.
		/// </summary>
		public static IGanttEditingStrategy Instance = new ProgressEditingStrategy();
		ProgressEditingStrategy() { }
		DateTime CalculateDragDate(EditInfo editInfo) {
			// Clamps the drag date into the task's start to finish range, so progress cannot leave
			// 0 to 1 on date alone.
			return DateTimeExtensions.Max(DateTimeExtensions.Min(editInfo.DragDate(), editInfo.FinishDate()), editInfo.StartDate());
		}
		double CalculateProgress(EditInfo editInfo, DateTime dragDate, double taskLength) {
			var screenOffset = editInfo.DistanceToStart(dragDate);
			// For example, a 37.456 offset on a 100-long task gives 0.37456, which rounds to 0.37.
			// The result is also clamped to 0 to 1.
			return Math.Round(Math.Max(0, Math.Min(1, screenOffset / taskLength)), 2);
		}
		protected override TaskEditViewInfo CalculateViewInfo(EditInfo editInfo) {
			var taskLength = editInfo.TaskLength();
			// A task with no on-screen length gets an empty view info and no preview.
			if (!taskLength.HasValue) return TaskEditViewInfo.Empty;
			var dragDate = CalculateDragDate(editInfo);
			var scrollStep = editInfo.CalculateScrollOffset(dragDate);
			var progress = CalculateProgress(editInfo, editInfo.CorrectDateTime(dragDate, scrollStep), taskLength.Value);
			// Handlers can change progress by reference, and the preview uses the changed value.
			editInfo.View.RaiseProgressMoving(editInfo.Node, ref progress);
			// The offset is zero or negative and shrinks the preview from the right. For example,
			// progress 0.25 on a length of 200 gives -150.
			var previewMaxOffset = (progress - 1) * taskLength.Value;
			return new TaskEditViewInfo(0, previewMaxOffset, scrollStep, progress, HorizontalAlignment.Right);
		}
		protected override void RaiseBeginValueEdit(EditInfo editInfo) {
			editInfo.View.RaiseBeginProgressMove(editInfo.Node);
		}
		protected override double CalculateEditValue(EditInfo editInfo) {
			var taskLength = editInfo.TaskLength();
			// Without a length, the node keeps its current progress.
			if (!taskLength.HasValue) return editInfo.Node.Progress;
			var dragDate = CalculateDragDate(editInfo);
			return CalculateProgress(editInfo, editInfo.CoerceDateTimeByVisibleRange(dragDate), taskLength.Value);
		}
		protected override void EditValue(GanttView view, double value) {
			view.ChangeCurrentTaskProgress(value);
		}
		protected override void RaiseValueEdited(EditInfo editInfo, ref double value, ref bool cancel) {
			editInfo.View.RaiseProgressMoved(editInfo.Node, ref value, ref cancel);
		}
		protected override void RaiseCancelEdit(GanttView view, GanttNode node) {
			view.RaiseProgressMoveCanceled(node);
		}
	}
}
