/*
 * Drives a scripted appointment drag through the scheduler's mouse handler without real mouse
 * input. Calls must run in order: StartDrag attaches the drag-drop behavior and enters the
 * internal drag state from the center of the appointment's visual bounds, DoDrag raises drag-over
 * events at offsets from that start point, and CommitDrag applies a move and then restores the
 * default mouse state and detaches the behavior.
 */
namespace DevExpress.PeldaTia.Services.Internal.Implementation {
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using DevExpress.Utils.Extensions;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.PeldaTia.Native;
	internal class SchedulerDragDropTestService : IDragDropTestService {
		public SchedulerDragDropTestService(SchedulerControl scheduler) {
			Scheduler = scheduler;
		}
		SchedulerControl Scheduler { get; }
		System.Drawing.Point StartLocation { get; set; }
		public void StartDrag(Appointment appointment) {
			Scheduler.AttachDragDropBehavior();
			// First throws InvalidOperationException if no view info in the active view refers to
			// this exact appointment instance, compared by reference rather than Equals.
			AppointmentViewInfo info = Scheduler.ActiveView.ViewInfo.CopyAllAppointmentViewInfos().First(x => ReferenceEquals(x.Appointment, appointment));
			Point startLocation = RectUtils.CalcMiddleCenterPoint(info.GetVisualBounds());
			Scheduler.MouseHandler.CurrentHitInfo = Scheduler.MouseHandler.CalculateHitInfo(startLocation);
			StartLocation = startLocation;
			var info2 = Scheduler.ActiveView.ViewInfo.CalcHitInfo(startLocation, false);
			Scheduler.MouseHandler.SwitchToInternalDragState(startLocation, appointment, info2, info2);
		}
		public void DoDrag(Point location) {
			// location is an offset from the drag start in client coordinates; for example, start
			// (100,50) plus (0,30) gives client (100,80), which is then converted to screen
			// coordinates.
			location = Scheduler.PointToScreen(StartLocation.WithOffset(location));
			Portable.Input.PortableDragEventArgs ea = new Portable.Input.PortableDragEventArgs(null, 0, location.X, location.Y,
				(Portable.Input.PortableDragDropEffects)(DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move), (Portable.Input.PortableDragDropEffects)DragDropEffects.Move);
			Scheduler.MouseHandler.OnDragOver(ea);
		}
		public void CommitDrag() {
			Scheduler.DraggingAnimator.StopDragging();
			try {
				Scheduler.AppointmentChangeHelper.CommitDrag(System.Windows.Forms.DragDropEffects.Move, false, null);
				// Queued storage actions are run at once, so the committed change is applied
				// before the method returns.
				if (Scheduler.DataStorage is SchedulerDataStorage storage)
					storage.ActionQueue.ForceRunAllQueuedActions();
			} finally {
				Scheduler.MouseHandler.SwitchToDefaultState();
				Scheduler.DetachDragDropBehavior();
			}
		}
	}
}
