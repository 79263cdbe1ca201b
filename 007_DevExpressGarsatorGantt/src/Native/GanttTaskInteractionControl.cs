/*
 * Presents a task bar and manages two adorners over it. The first is a preview shown while a task
 * value is being edited, with a tooltip. The second is an interaction adorner, switched by
 * ShowInteractionAdorner, that holds the drag thumbs. Thumb events bubbling up to the interaction
 * adorner are marked handled and forwarded to the view as begin, change and finish of a task value
 * edit. Both adorners size themselves to the height of the attachment target element.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Gantt.Localization;
using DevExpress.Garsator.Grid.Hierarchy;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Core;
using DevExpress.Mvvm.Native;
using System.Windows.Interop;
using DevExpress.Garsator.Utils.Themes;
using DevExpress.Garsator.Grid.Native;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using System.Windows.Automation.Peers;
using DevExpress.Garsator.Gantt.Themes;
namespace DevExpress.Garsator.Gantt.Native {
	public class GanttTaskInteractionControl : System.Windows.Controls.ContentPresenter, ILogicalChildrenContainer {
		/// <summary>
		/// Holds the edit preview, which the view shows, updates and hides through the internal
		/// methods.
		/// </summary>
		private readonly GanttAdornerContainer<GanttTaskInteractionControl, TaskPreviewControlBase> previewAdornerContainer;
		private readonly GanttAdornerContainer<GanttTaskInteractionControl, GanttTaskInteractionAdornerControl> interactionAdorner;
		public static readonly DependencyProperty ShowInteractionAdornerProperty;
		/// <summary>
		/// Changing ShowInteractionAdorner creates or removes the adorner through the change
		/// callback.
		/// </summary>
		static GanttTaskInteractionControl() {
			DependencyPropertyRegistrator<GanttTaskInteractionControl>.New()
				.Register("ShowInteractionAdorner", out ShowInteractionAdornerProperty, false, (d, o, n) => d.ShowInteractionAdornerChanged(n));
		}
		public GanttTaskInteractionControl() {
			previewAdornerContainer =
				new GanttAdornerContainer<GanttTaskInteractionControl, TaskPreviewControlBase>(this);
			interactionAdorner =
				new GanttAdornerContainer<GanttTaskInteractionControl, GanttTaskInteractionAdornerControl>(this);
		}
		internal void ShowPreviewAdorner(TaskEditViewInfo viewInfo, TaskEditKind valueKind, GanttNode node) {
			// The preview element comes from the edit kind's factory for this node. Tooltip
			// content and layout are recomputed from viewInfo.
			previewAdornerContainer.Show(() => valueKind.CreatePreviewControl(node), true, null,
				x => CreateToolTipContent(x, viewInfo, valueKind, node),
				AdornerZOrder.Middle,
				finalSize => CalculatePreviewLayout(finalSize, viewInfo));
		}
		/// <summary>
		/// Uses the height of the element marked as attachment target, and falls back to this
		/// control's own height when none is found.
		/// </summary>
		double GetAttachmentTargetHeight() {
			var target = LayoutHelper.FindElement(this, x => GanttConnector.GetIsAttachmentTarget(x));
			return target.Return(x => x.RenderSize.Height, () => RenderSize.Height);
		}
		/// <summary>
		/// The preview is shifted by PreviewMinOffset and resized by PreviewMaxOffset, never below
		/// zero width. For example, progress 0.7 on a 100-wide task gives a max offset of -30. With
		/// a final width of 100 and a min offset of 0, the preview is 70 wide.
		/// </summary>
		Rect CalculatePreviewLayout(Size finalSize, TaskEditViewInfo viewInfo) {
			var height = GetAttachmentTargetHeight();
			return new Rect(viewInfo.PreviewMinOffset, 0,
				Math.Max(0, finalSize.Width - viewInfo.PreviewMinOffset + viewInfo.PreviewMaxOffset),
				height);
		}
		internal void UpdatePreviewAdorner(TaskEditViewInfo viewInfo, TaskEditKind valueKind, GanttNode node) {
			// The no-op element action leaves the existing preview element alone and refreshes
			// only its tooltip and layout.
			previewAdornerContainer.Update(_ => { }, x => CreateToolTipContent(x, viewInfo, valueKind, node),
				finalSize => CalculatePreviewLayout(finalSize, viewInfo));
		}
		internal void HidePreviewAdorner() {
			previewAdornerContainer.Hide();
		}
		/// <summary>
		/// Marking the event handled stops it bubbling past this control. OriginalSource must be
		/// the GanttTaskDragThumb that raised it, since the view receives that thumb together with
		/// this control.
		/// </summary>
		void BeginTaskValueEdit(object sender, TaskValueChangingEventArgs e) {
			e.Handled = true;
			this.View().TaskValueBeginEdit((GanttTaskDragThumb)e.OriginalSource, this, e.Value);
		}
		void TaskValueChanging(object sender, TaskValueChangingEventArgs e) {
			e.Handled = true;
			this.View().TaskValueChanging(e.Value);
		}
		void FinishTaskValueEdit(object sender, TaskValueChangingEventArgs e) {
			e.Handled = true;
			this.View().TaskValueFinishEdit(e.Value);
		}
		void SubscribeDragThumbEvents(GanttTaskInteractionAdornerControl eventsSource) {
			eventsSource.AddHandler(GanttTaskDragThumb.TaskValueChangingEvent, new TaskValueChangingEventHandler(TaskValueChanging));
			eventsSource.AddHandler(GanttTaskDragThumb.TaskValueBeginEditEvent, new TaskValueChangingEventHandler(BeginTaskValueEdit));
			eventsSource.AddHandler(GanttTaskDragThumb.TaskValueFinishEditEvent, new TaskValueChangingEventHandler(FinishTaskValueEdit));
			// Also subscribes the adorner with this control's first visual child, or null when
			// there is none.
			EventsSubscribe.Subscribe(eventsSource, VisualChildrenCount > 0 ? GetVisualChild(0) as FrameworkElement : null);
		}
		GanttTaskEditToolTipInfo CreateToolTipContent(UIElement visualChild, TaskEditViewInfo viewInfo, TaskEditKind editKind, GanttNode node) {
			// A node that IsEmpty reports is a task still being created, so its tooltip shows the
			// localized placeholder instead of a name.
			var nodeName = node.IsEmpty() ? GanttControlLocalizer.GetString(GanttControlStringId.NewTaskCreating) : node.Name;
			return new GanttTaskEditToolTipInfo(viewInfo.ToolTipContent, node, editKind, viewInfo.ToolTipHorizontalAlignment, visualChild, nodeName, viewInfo.ToolTipHorizontalOffset);
		}
		void ShowInteractionAdornerChanged(bool show) {
			// When shown, the adorner is created on demand. The callback then gives it this
			// control's row handle and hooks up the thumb events. Its layout spans the full width
			// at the attachment target's height.
			interactionAdorner.UpdateVisibility(show, () => new GanttTaskInteractionAdornerControl(),
				true, (parent, child) => {
					parent.ProvideRowHandleForElement(child);
					parent.SubscribeDragThumbEvents(child);
				}, null, finalSize => new Rect(new Point(), new Size(finalSize.Width, GetAttachmentTargetHeight())));
		}
		/// <summary>
		/// Reapplies the row handle to an existing interaction adorner, leaving its tooltip and
		/// layout untouched.
		/// </summary>
		internal void ProvideRowHandleForChild() {
			interactionAdorner.Update(x => this.ProvideRowHandleForElement(x), null, null);
		}
		/// <summary>
		/// These forward to FrameworkElement's protected methods so that adorner containers can
		/// register their elements as logical children of this control.
		/// </summary>
		void ILogicalChildrenContainer.AddLogicalChild(object child) {
			AddLogicalChild(child);
		}
		void ILogicalChildrenContainer.RemoveLogicalChild(object child) {
			RemoveLogicalChild(child);
		}
		public bool ShowInteractionAdorner {
			get { return (bool)GetValue(ShowInteractionAdornerProperty); }
			set { SetValue(ShowInteractionAdornerProperty, value); }
		}
	}
}
