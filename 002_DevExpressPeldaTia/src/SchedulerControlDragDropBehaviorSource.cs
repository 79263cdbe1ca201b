/*
 * Connects a SchedulerControl to the generic DragDropBehavior. Each drag event is forwarded to the
 * scheduler's mouse handler, and its results are copied back. A left press on appointment content
 * records the hit info and location, then starts DoDragDrop with the selected appointments' source
 * objects and GetPreview as the image callback. BeginDragDrop puts the mouse handler into internal
 * drag state, and DragEnter, DragOver and DragDrop pass through portable event args. A drop back
 * onto the same scheduler commits through EndInnerDrag. If the pointer left the scheduler,
 * EndDragDrop cancels the drag instead. The isInnerDrag and leaveSource flags carry state across
 * these calls and are cleared at the end of every drag.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
using DevExpress.Utils.Behaviors;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils.DragDrop.Internal;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.DragDrop;
using DevExpress.Portable.Input;
using DevExpress.Skins;

namespace DevExpress.PeldaTia {
	public class SchedulerControlDragDropBehaviorSource : DragDropBehaviorSourceBase<SchedulerControl> {
		/// <summary>
		/// Adds a factory so the behavior manager creates one of these for each SchedulerControl
		/// that gets a DragDropBehavior.
		/// </summary>
		static public void Register() {
			BehaviorManager.Register<SchedulerControl, DragDropBehavior, SchedulerControlDragDropBehaviorSource>(source => new SchedulerControlDragDropBehaviorSource(source));
		}
		static public void Suppress(Type componentType) {
			BehaviorManager.Suppress(componentType, typeof(SchedulerControlDragDropBehaviorSource));
		}
		Point mouseDownLocation;
		SchedulerHitInfo mouseDownHitInfo;
		bool isInnerDrag;
		bool leaveSource;
		/// <summary>
		/// Hooks MouseDown and attaches the scheduler's drag-drop support; OnDisposeCore undoes
		/// both in the same order.
		/// </summary>
		public SchedulerControlDragDropBehaviorSource(SchedulerControl source) : base(source) {
			Scheduler.MouseDown += OnSchedulerMouseDown;
			Scheduler.AttachDragDropBehavior();
		}
		protected override void OnDisposeCore() {
			Scheduler.MouseDown -= OnSchedulerMouseDown;
			Scheduler.DetachDragDropBehavior();
			base.OnDisposeCore();
		}
		public SchedulerControl Scheduler {
			get { return Owner; }
		}
		protected override IntPtr Handle {
			get { return Owner.Handle; }
		}
		protected override bool AllowSystemDrop {
			get { return false; }
		}
		protected override bool IsHandleCreated {
			get { return Owner.IsHandleCreated; }
		}
		/// <summary>
		/// Draws only the first matching view info, at its own size. If more are selected, it adds
		/// a legend showing the count of matching view infos. Returns null when nothing selected is
		/// visible in the active view.
		/// </summary>
		Image GetPreview() {
			AppointmentViewInfo[] viewInfos = GetSelectedAppointmentViewInfos();
			if (viewInfos.Length == 0) {
				return null;
			}
			AppointmentViewInfo main = viewInfos.FirstOrDefault();
			Size initialSize = main.Bounds.Size;
			bool hasLegend = viewInfos.Length > 1;
			using (var renderContext = new DragPreviewRenderContext(hasLegend)) {
				var cache = renderContext.Allocate(initialSize);
				Color backColor = GetPreviewBackColor();
				renderContext.Clear(backColor);
				GraphicsState state = cache.Graphics.Save();
				// Shifts drawing so the appointment's top-left corner lands at the image origin,
				// and clips to its bounds so neighbours are not drawn.
				cache.TranslateTransform(-main.Bounds.Location.X, -main.Bounds.Location.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
				cache.ClipInfo.MaximumBounds = main.Bounds;
				AppointmentPainter painter = Scheduler.ActiveView.ViewInfo.Painter.AppointmentPainter;
				ISupportAppointments prevISupportAppointments = painter.SupportAppointments;
				ISupportHtmlText prevISupportHtmlText = painter.SupportHtmlText;
				// The painter's data sources are swapped to the active view for this one draw,
				// then put back so normal painting is unaffected.
				painter.SupportAppointments = Scheduler.ActiveView.ViewInfo;
				painter.SupportHtmlText = Scheduler.ActiveView.ViewInfo;
				painter.DrawAppointment(cache, main, Scheduler, false);
				painter.SupportAppointments = prevISupportAppointments;
				painter.SupportHtmlText = prevISupportHtmlText;
				cache.Graphics.Restore(state);
				cache.ResetMatrix();
				if (hasLegend) {
					Size legendSize = renderContext.CalcLegendMinSize(cache, viewInfos.Length);
					// The legend sits at the top-right corner, or the top-left under right-to-left
					// layout. For example, an appointment 200 wide with a legend 40 wide gives x =
					// 160, or 0 in RTL.
					int x = Scheduler.IsRightToLeft ? 0 : initialSize.Width - legendSize.Width;
					Rectangle legendBounds = new Rectangle(x, 0, legendSize.Width, legendSize.Height);
					renderContext.DrawLegend(legendBounds, backColor, viewInfos.Length);
				}
				return renderContext.Render(0);
			}
		}
		Color GetPreviewBackColor() {
			return CommonSkins.GetSkin(Scheduler.LookAndFeel).GetSystemColor(SystemColors.Control);
		}
		Rectangle GetBoundingRect(AppointmentViewInfo[] viewInfos) {
			List<int> x = new List<int>();
			List<int> y = new List<int>();
			for (int i = 0; i < viewInfos.Length; i++) {
				AppointmentViewInfo viewInfo = viewInfos[i];
				x.Add(viewInfo.Bounds.X);
				x.Add(viewInfo.Bounds.Right);
				y.Add(viewInfo.Bounds.Y);
				y.Add(viewInfo.Bounds.Bottom);
			}
			Point minPoint = new Point(x.Min(), y.Min());
			Point maxPoint = new Point(x.Max(), y.Max());
			return new Rectangle(minPoint, new Size(maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y));
		}
		AppointmentViewInfo[] GetSelectedAppointmentViewInfos() {
			return Scheduler.ActiveView.ViewInfo.GetAllAppointmentViewInfos()
				.Where(vi => Scheduler.SelectedAppointments.Contains(vi.Appointment)).ToArray();
		}
		void OnSchedulerMouseDown(object sender, MouseEventArgs e) {
			if (!e.Button.HasLeft()) {
				return;
			}
			Point mouseDownLocation = e.Location;
			SchedulerHitInfo hitInfo = Scheduler.ActiveView.CalcHitInfo(e.Location, false);
			// Drags start only from appointment content; presses on resize edges, empty cells and
			// other areas are ignored.
			if (hitInfo.HitTest != SchedulerHitTest.AppointmentContent) {
				return;
			}
			mouseDownHitInfo = hitInfo;
			this.mouseDownLocation = mouseDownLocation;
			// The dragged data is the underlying source object of every selected appointment, not
			// only the one under the cursor.
			object[] objects = Scheduler.SelectedAppointments.Select(a => a.GetSourceObject(Scheduler.DataStorage)).ToArray();
			DoDragDrop(DoDragDropEventArgs.Create(Scheduler, objects, DragDropActions.All, GetPreview, false));
		}
		public override void BeginDragDrop(BeginDragDropEventArgs e) {
			base.BeginDragDrop(e);
			AppointmentViewInfo viewInfo = (AppointmentViewInfo)mouseDownHitInfo.ViewInfo;
			// The internal drag state is entered only if the mouse handler has not already created
			// drag data.
			if (Scheduler.MouseHandler.State.SchedulerDragData == null) {
				Scheduler.MouseHandler.SwitchToInternalDragState(mouseDownLocation, viewInfo.Appointment, mouseDownHitInfo, mouseDownHitInfo);
			}
			isInnerDrag = true;
		}
		public override void DragEnter(Utils.DragDrop.DragEnterEventArgs e) {
			PortableDragEventArgs portableArgs = ConvertToPortableDragEventArgs(e);
			Scheduler.MouseHandler.OnDragEnter(portableArgs);
			AssignArgsFromPortable(portableArgs, e);
			// Re-entering the scheduler clears the flag, so a drag that returns and ends here is
			// not cancelled by EndDragDrop.
			leaveSource = false;
		}
		public override void DragOver(DragOverEventArgs e) {
			PortableDragEventArgs portableArgs = ConvertToPortableDragEventArgs(e);
			Scheduler.MouseHandler.OnDragOver(portableArgs);
			AssignArgsFromPortable(portableArgs, e);
		}
		public override void DragDrop(Utils.DragDrop.DragDropEventArgs e) {
			PortableDragEventArgs portableArgs = ConvertToPortableDragEventArgs(e);
			Scheduler.MouseHandler.OnDragDrop(portableArgs);
			AssignArgsFromPortable(portableArgs, e);
			// Only drops whose source is this scheduler finish the appointment move here.
			if (IsInnerDrag(e.Source)) {
				EndInnerDrag(portableArgs.ToPlatform().Effect, portableArgs.Data.ToPlatform(), false);
			}
		}
		void EndInnerDrag(DragDropEffects effects, IDataObject data, bool cancel) {
			Scheduler.DraggingAnimator.StopDragging();
			try {
				// Commit applies the move or copy with the final effect; cancel restores the
				// appointments. Queued storage actions are then run at once, and the finally block
				// returns the mouse handler to default state even if committing throws.
				if (!cancel) {
					Scheduler.AppointmentChangeHelper.CommitDrag(effects, false, data);
				}
				else {
					Scheduler.AppointmentChangeHelper.CancelChanges();
				}
				SchedulerDataStorage storage = Scheduler.DataStorage;
				if (storage != null) {
					storage.ActionQueue.ForceRunAllQueuedActions();
				}
			}
			finally {
				Scheduler.MouseHandler.SwitchToDefaultState();
			}
		}
		public override void DragLeave(Utils.DragDrop.DragLeaveEventArgs e) {
			Scheduler.MouseHandler.OnDragLeave(EventArgs.Empty);
			leaveSource = true;
		}
		public override void EndDragDrop(EndDragDropEventArgs e) {
			// A drag that started here and ended outside the scheduler is cancelled, undoing the
			// in-place appointment changes.
			if (isInnerDrag && leaveSource) {
				EndInnerDrag(DragDropEffects.Move, null, true);
			}
			leaveSource = isInnerDrag = false;
		}
		public override void QueryDragPreviewImage(QueryDragPreviewImageEventArgs e) {
			// No generic preview image is shown while the pointer is over the scheduler itself.
			if (e.Target == Scheduler) {
				e.PreviewImage = null;
			}
		}
		bool IsInnerDrag(object dragSource) {
			return dragSource == Scheduler;
		}
		PortableDragEventArgs ConvertToPortableDragEventArgs(DXDragEventArgs e) {
			// The allowed effects are always All; the current action is converted to the proposed
			// effect.
			return new PortableDragEventArgs(new PortableDataObject(e.Data), (int)e.KeyState, e.Location.X, e.Location.Y, PortableDragDropEffects.All, ConvertDragDropActions(e.Action));
		}
		PortableDragDropEffects ConvertDragDropActions(DragDropActions dragDropActions) {
			switch (dragDropActions) {
				case DragDropActions.All:
					return PortableDragDropEffects.All;
				case DragDropActions.Link:
					return PortableDragDropEffects.Link;
				case DragDropActions.Copy:
					return PortableDragDropEffects.Copy;
				case DragDropActions.Move:
					return PortableDragDropEffects.Move;
				case DragDropActions.Scroll:
					return PortableDragDropEffects.Scroll;
				default:
					return PortableDragDropEffects.None;
			}
		}
		void AssignArgsFromPortable(PortableDragEventArgs source, DXDragEventArgs target) {
			// The effect the mouse handler picked is written back as the action, and any unlisted
			// effect becomes None.
			switch (source.Effect) {
				case PortableDragDropEffects.Scroll:
					target.Action = DragDropActions.Scroll;
					break;
				case PortableDragDropEffects.All:
					target.Action = DragDropActions.All;
					break;
				case PortableDragDropEffects.Copy:
					target.Action = DragDropActions.Copy;
					break;
				case PortableDragDropEffects.Move:
					target.Action = DragDropActions.Move;
					break;
				case PortableDragDropEffects.Link:
					target.Action = DragDropActions.Link;
					break;
				default:
					target.Action = DragDropActions.None;
					break;
			}
		}
	}
}
