/*
 * Turns left-button mouse input on a task bar thumb into three bubbling routed events: begin edit
 * on press, changing on every move, and finish edit on release. Each event carries the pointer's X
 * position relative to the thumb's visual parent. Ancestors handle these events to drive the edit,
 * and losing mouse capture is reported straight to the view. GanttDragThumbPanel lays such thumbs
 * out across its full height. Ordinary thumbs are placed by their horizontal alignment, and a
 * progress thumb is centred on the Progress fraction of the width.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Mvvm.UI.Native;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;
using System.Windows.Media;
using DevExpress.Garsator.Core.Native;
namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// Value is the pointer's X coordinate at the moment the event was raised.
	/// </summary>
	public sealed class TaskValueChangingEventArgs : RoutedEventArgs {
		public double Value { get; }
		internal TaskValueChangingEventArgs(RoutedEvent routedEvent, object source, double value)
		: base(routedEvent, source) {
			Value = value;
		}
	}
	public class GanttTaskDragThumb : EventsTarget {
		public static readonly RoutedEvent TaskValueChangingEvent;
		public static readonly RoutedEvent TaskValueBeginEditEvent;
		public static readonly RoutedEvent TaskValueFinishEditEvent;
		/// <summary>
		/// All three events share one handler type and bubble, so any ancestor, such as the
		/// interaction adorner, can handle them for every thumb inside it. ThumbKind defaults to
		/// null.
		/// </summary>
		static GanttTaskDragThumb() {
			TaskValueChangingEvent = EventManager.RegisterRoutedEvent("TaskValueChanging", RoutingStrategy.Bubble,
				typeof(TaskValueChangingEventHandler), typeof(GanttTaskDragThumb));
			TaskValueBeginEditEvent = EventManager.RegisterRoutedEvent("TaskValueBeginEdit", RoutingStrategy.Bubble,
				typeof(TaskValueChangingEventHandler), typeof(GanttTaskDragThumb));
			TaskValueFinishEditEvent = EventManager.RegisterRoutedEvent("TaskValueFinishEdit", RoutingStrategy.Bubble,
				typeof(TaskValueChangingEventHandler), typeof(GanttTaskDragThumb));
			DependencyPropertyRegistrator<GanttTaskDragThumb>.New()
			.Register("ThumbKind", out ThumbKindProperty, (TaskEditKind)null)
			.OverrideDefaultStyleKey();
		}
		public event TaskValueChangingEventHandler TaskValueChanging {
			add { AddHandler(TaskValueChangingEvent, value); }
			remove { RemoveHandler(TaskValueChangingEvent, value); }
		}
		public event TaskValueChangingEventHandler TaskValueBeginEdit {
			add { AddHandler(TaskValueBeginEditEvent, value); }
			remove { RemoveHandler(TaskValueBeginEditEvent, value); }
		}
		public event TaskValueChangingEventHandler TaskValueFinishEdit {
			add { AddHandler(TaskValueFinishEditEvent, value); }
			remove { RemoveHandler(TaskValueFinishEditEvent, value); }
		}
		#region OnMouse
		/// <summary>
		/// Press starts the edit sequence that the move and release handlers continue.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			base.OnMouseDown(e);
			RaiseDragDeltaEvent(TaskValueBeginEditEvent, e);
		}
		void RaiseDragDeltaEvent(RoutedEvent routedEvent, MouseEventArgs mouseEventArgs) {
			// The position is taken relative to the visual parent, so every thumb in the same
			// panel reports X in the same coordinates. The cast requires that parent to be a
			// UIElement.
			RaiseEvent(new TaskValueChangingEventArgs(routedEvent, this, mouseEventArgs.GetPosition((UIElement)VisualParent).X));
		}
		/// <summary>
		/// Moves are raised whether or not a button is down, so handlers decide whether an edit is
		/// active.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			RaiseDragDeltaEvent(TaskValueChangingEvent, e);
		}
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseUp(e);
			RaiseDragDeltaEvent(TaskValueFinishEditEvent, e);
		}
		/// <summary>
		/// The view is told whether the left button is still pressed when capture is lost. With no
		/// view found, nothing happens.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e) {
			base.OnLostMouseCapture(e);
			this.View()?.ViewLostMouseCapture(e.LeftButton);
		}
		#endregion
		#region ThumbKind
		public static readonly DependencyProperty ThumbKindProperty;
		public TaskEditKind ThumbKind {
			get { return (TaskEditKind)GetValue(ThumbKindProperty); }
			set { SetValue(ThumbKindProperty, value); }
		}
		#endregion
	}
	/// <summary>
	/// Arranges thumbs over the panel's full height. Children flagged as progress thumbs follow the
	/// Progress fraction, and all others follow their horizontal alignment.
	/// </summary>
	public class GanttDragThumbPanel : Panel {
		public static readonly DependencyProperty ProgressProperty;
		public static readonly DependencyProperty IsProgressThumbProperty;
		static GanttDragThumbPanel() {
			DependencyPropertyRegistrator<GanttDragThumbPanel>.New()
				.Register("Progress", out ProgressProperty, 0d, FrameworkPropertyMetadataOptions.AffectsArrange)
				.RegisterAttached<FrameworkElement, bool>("GetIsProgressThumb", out IsProgressThumbProperty, false, FrameworkPropertyMetadataOptions.AffectsArrange);
		}
		public double Progress { get { return (double)GetValue(ProgressProperty); } set { SetValue(ProgressProperty, value); } }
		protected override Size MeasureOverride(Size availableSize) {
			// Measuring with infinite space makes each child's DesiredSize its natural size, which
			// the arrange calculations below use.
			Children.Cast<UIElement>().ForEach(x => x.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity)));
			return base.MeasureOverride(availableSize);
		}
		/// <summary>
		/// A non-stretch child keeps its desired width only if it fits. For example, a Left child
		/// with desired width 8 in a 100-wide panel gets 8. A Stretch child gets 100, and so does a
		/// child with desired width 120.
		/// </summary>
		double CalculateThumbWidth(FrameworkElement child, double finalWidth) {
			return child.HorizontalAlignment != HorizontalAlignment.Stretch && finalWidth >= child.DesiredSize.Width ?
				child.DesiredSize.Width : finalWidth;
		}
		/// <summary>
		/// Center can produce a negative left when the child is wider than the panel. Right is
		/// clamped at 0, and Left or Stretch start at 0.
		/// </summary>
		double CalculateThumbLeft(FrameworkElement child, double finalWidth) {
			switch(child.HorizontalAlignment) {
				case HorizontalAlignment.Center: return finalWidth / 2 - child.DesiredSize.Width / 2;
				case HorizontalAlignment.Right: return Math.Max(0, finalWidth - child.DesiredSize.Width);
				default: return 0;
			}
		}
		double CalculateProgressThumbWidth(FrameworkElement child, double finalWidth) {
			// The progress thumb is never wider than half the panel.
			return Math.Min(child.DesiredSize.Width, finalWidth / 2);
		}
		/// <summary>
		/// Centres the thumb on the progress point and keeps it inside the panel. For example, with
		/// width 200, Progress 0.5 and desired width 10, left is 95. Progress 0 gives max(0, -5) =
		/// 0, and Progress 1 gives min(190, 195) = 190.
		/// </summary>
		double CalculateProgressThumbLeft(FrameworkElement child, double finalWidth) {
			var offset = finalWidth * Progress;
			var width = CalculateProgressThumbWidth(child, finalWidth);
			return Math.Min(finalWidth - width, Math.Max(0, offset - width / 2));
		}
		Rect CalculateArrangeRect(FrameworkElement child, Size finalSize, Func<FrameworkElement, double, double> calculateLeft, Func<FrameworkElement, double, double> calculateWidth) {
			return new Rect(calculateLeft(child, finalSize.Width), 0, calculateWidth(child, finalSize.Width), finalSize.Height);
		}
		Rect CalculateArrangeRect(FrameworkElement child, Size finalSize) {
			return GetIsProgressThumb(child) ?
					CalculateArrangeRect(child, finalSize, CalculateProgressThumbLeft, CalculateProgressThumbWidth) :
					CalculateArrangeRect(child, finalSize, CalculateThumbLeft, CalculateThumbWidth);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			// Cast requires every child to be a FrameworkElement and throws otherwise.
			Children.Cast<FrameworkElement>().ForEach(x => x.Arrange(CalculateArrangeRect(x, finalSize)));
			return finalSize;
		}
		#region IsProgressThumb
		public static bool GetIsProgressThumb(FrameworkElement d) {
			return (bool)d.GetValue(IsProgressThumbProperty);
		}
		public static void SetIsProgressThumb(FrameworkElement d, bool value) {
			d.SetValue(IsProgressThumbProperty, value);
		}
		#endregion
	}
}
