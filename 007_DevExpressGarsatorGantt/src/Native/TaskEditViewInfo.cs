/*
 * Carries one step of a task edit's display state: the preview's left and right offset
 * adjustments, the scroll step, and the tooltip content, alignment and offset. The progress
 * strategy, for example, passes a zero min offset and a non-positive max offset, with progress as
 * the tooltip content.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using System.Windows;
namespace DevExpress.Garsator.Gantt.Native {
	class TaskEditViewInfo {
		/// <summary>
		/// Each read returns a new instance with zero offsets, no scroll, a blank string as tooltip
		/// content and left alignment.
		/// </summary>
		public static TaskEditViewInfo Empty { get { return new TaskEditViewInfo(0, 0, 0, string.Empty, HorizontalAlignment.Left); } }
		public double PreviewMinOffset { get; }
		public double PreviewMaxOffset { get; }
		public double ScrollStep { get; }
		public object ToolTipContent { get; }
		public HorizontalAlignment ToolTipHorizontalAlignment { get; }
		public double ToolTipHorizontalOffset { get; }
		public TaskEditViewInfo(double previewMinOffset, double previewMaxOffset,
			double scrollStep, object toolTipContent, HorizontalAlignment toolTipHorizontalAlignment, double toolTipHorizontalOffset = 0) {
			PreviewMinOffset = previewMinOffset;
			PreviewMaxOffset = previewMaxOffset;
			ScrollStep = scrollStep;
			ToolTipContent = toolTipContent;
			ToolTipHorizontalAlignment = toolTipHorizontalAlignment;
			ToolTipHorizontalOffset = toolTipHorizontalOffset;
		}
	}
}
