/*
 * Runs an appointment drag-and-drop inside the WinForms scheduler control. StartDragCore calls
 * DoDragDrop, and once that returns it commits the result through the change helper, flushes the
 * storage's queued actions and puts the mouse handler back in its default state. While the drag
 * runs, the drag event overrides do the work: enter and over pass the current hit info to the
 * shared drag logic, and leave undoes tentative changes. Drop applies the changes, cancels them,
 * or, for a right-button drag, saves them for a popup menu. Two flags carry state into later
 * calls: rightMouseDrop is set in OnQueryContinueDrag and read at drop, and externalDrop is set
 * when another control takes the drop and is passed to the commit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Portable;
using DevExpress.Portable.Input;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services.Internal;
using Schedulers = DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Native {
	public class AppointmentInternalDragAndDropMouseHandlerState : AppointmentInternalDragMouseHandlerStateBase {
		/// <summary>
		/// Bit value 2 of the drag key state is the right mouse button; a KeyState of 10 (right
		/// button plus Ctrl) ANDed with 2 gives 2, so the drag counts as a right-button drag.
		/// </summary>
		const int KeyStateRightMouseButton = 2;
		#region Fields
		/// <summary>
		/// Set by OnDragDropExternalControl and handed to CommitDrag, so the commit knows whether
		/// another control received the drop.
		/// </summary>
		bool externalDrop;
		/// <summary>
		/// Holds the right-button state from the latest Continue step of the drag loop; OnDragDrop
		/// reads it to choose between the popup menu and a direct drop.
		/// </summary>
		bool rightMouseDrop;
		#endregion
		public AppointmentInternalDragAndDropMouseHandlerState(SafeAppointment appointment, SchedulerMouseHandler mouseHandler, ISchedulerHitInfo hitInfo, ISchedulerHitInfo prevHitInfo)
			: base(appointment, mouseHandler, hitInfo, prevHitInfo) {
		}
		#region Properties
		protected internal bool RightMouseDrop { get { return rightMouseDrop; } }
		/// <summary>
		/// The cast requires Control.Owner to be the WinForms SchedulerControl; any other owner
		/// raises InvalidCastException.
		/// </summary>
		DevExpress.PeldaTia.SchedulerControl WinControl { get { return (DevExpress.PeldaTia.SchedulerControl)Control.Owner; } }
		#endregion
		#region StartDragCore
		/// <summary>
		/// When an attached drag-drop behavior is active, it returns right after DoDragDrop,
		/// skipping the commit, the animator stop and the state switch.
		/// </summary>
		public override void StartDragCore(SchedulerDragData data, ISchedulerHitInfo startHitInfo, IDataObject dataObject) {
			DragDropEffects doDragResult = DoDragDrop(data, dataObject);
			if (WinControl.IsAttachedDragDropBehavior)
				return;
			WinControl.DraggingAnimator.StopDragging();
			try {
				// The effect returned by the drag loop, together with externalDrop, decides how
				// the tentative changes are committed.
				AppointmentChangeHelper.CommitDrag(doDragResult, externalDrop, dataObject);
				SchedulerDataStorage s = WinControl.DataStorage;
				// Queued storage actions are forced to run here, so they take effect before the
				// handler leaves the drag state.
				if (s != null)
					s.ActionQueue.ForceRunAllQueuedActions();
			} finally {
				// Runs in finally, so a failing commit still returns the mouse handler to its
				// default state.
				MouseHandler.SwitchToDefaultState();
			}
		}
		public override void OnDragOver(PortableDragEventArgs e) {
			ISchedulerHitInfo info = MouseHandler.CurrentHitInfo;
			OnDragCore(e, info);
		}
		/// <summary>
		/// The dragging animator starts on entry, before the first drag evaluation; StartDragCore
		/// stops it once the drag loop ends.
		/// </summary>
		public override void OnDragEnter(PortableDragEventArgs e) {
			ISchedulerHitInfo info = MouseHandler.CurrentHitInfo;
			WinControl.DraggingAnimator.StartDragging();
			OnDragCore(e, info);
		}
		#region External Drag and Drop support
		public override bool OnDragEnterToExternalControl(SchedulerDragData dragData) {
			return false;
		}
		/// <summary>
		/// If 3 appointments are dragged but only 2 changed copies are supplied, it returns false
		/// without touching anything. Otherwise the helper applies the drag, with isDrop marking
		/// the final step, and the control redraws.
		/// </summary>
		public override bool OnDragOverExternalControl(SchedulerDragData dragData, AppointmentBaseCollection changedAppointments, bool copy, bool isDrop, IDataObject dataObject) {
			if (dragData == null)
				Exceptions.ThrowArgumentNullException("dragData");
			if (changedAppointments == null)
				Exceptions.ThrowArgumentNullException("changedAppointments");
			if (dragData.Appointments.Count != changedAppointments.Count)
				return false;
			bool result = AppointmentChangeHelper.DragOnExternalControl(dragData, changedAppointments, copy, isDrop, dataObject);
			Control.ApplyChangesCore(SchedulerControlChangeType.None, Schedulers.ChangeActions.Redraw | Schedulers.ChangeActions.Draw | Schedulers.ChangeActions.RaiseControlChanged);
			return result;
		}
		public override bool OnDragDropExternalControl(SchedulerDragData dragData, AppointmentBaseCollection changedAppointments, Point pt, bool copy, bool showPopupMenu, IDataObject dataObject) {
			externalDrop = true;
			if (changedAppointments == null)
				return false;
			// With a popup menu pending, isDrop is passed as false, so the changes stay tentative
			// until a menu choice is made.
			bool success = OnDragOverExternalControl(dragData, changedAppointments, copy, !showPopupMenu, dataObject);
			if ((showPopupMenu) && (success)) {
				DragPopupMenuInfo.Data = dataObject;
				// The changed appointments are copied into the popup info before CancelChanges, so
				// the menu can still apply them.
				DragPopupMenuInfo.ChangedAppointments.AddRange(AppointmentChangeHelper.GetChangedAppointments());
				AppointmentChangeHelper.CancelChanges();
				Control.ApplyChangesCore(SchedulerControlChangeType.None, Schedulers.ChangeActions.Redraw | Schedulers.ChangeActions.Draw | Schedulers.ChangeActions.RaiseControlChanged);
				// pt is in screen coordinates and is converted to client coordinates for the menu;
				// returning false reports the drop as not yet completed.
				Point p = WinControl.PointToClient(pt);
				WinControl.OnPopupMenu(p);
				return false;
			}
			return success;
		}
		#endregion
		public override void OnDragDrop(PortableDragEventArgs e) {
			// Auto-scrolling is stopped first, so the view does not keep scrolling while the drop
			// is handled.
			MouseHandler?.AutoScroller?.Deactivate();
			if (RightMouseDrop) {
				DragPopupMenuInfo.Data = e.Data.ToPlatform();
				DragPopupMenuInfo.ChangedAppointments.AddRange(AppointmentChangeHelper.GetChangedAppointments());
				AppointmentChangeHelper.CancelChanges();
				Control.ApplyChangesCore(SchedulerControlChangeType.None, Schedulers.ChangeActions.Redraw | Schedulers.ChangeActions.Draw | Schedulers.ChangeActions.RaiseControlChanged);
				Point pt = WinControl.PointToClient(new Point(e.X, e.Y));
				WinControl.OnPopupMenu(pt);
				// Effect None leaves the drag source with nothing committed; the menu handles the
				// saved changes.
				e.Effect = PortableDragDropEffects.None;
				return;
			}
			// Only data the drag service reports as present is dropped; anything else cancels the
			// changes and disables the change stacks.
			if (SchedulerDragService.GetPresent(Control, e.Data.ToPlatform())) {
				ISchedulerHitInfo info = MouseHandler.CurrentHitInfo;
				DragEventArgs extensionDragEvenArgsToPlatform = e.ToPlatform();
				DragAppointments(extensionDragEvenArgsToPlatform, info);
				// The drop runs on the platform event args, and the resulting effect is copied
				// back to the portable args.
				e.CopyFrom(extensionDragEvenArgsToPlatform);
			} else {
				AppointmentChangeHelper.CancelChanges();
				Control.ApplyChangesCore(SchedulerControlChangeType.None, Schedulers.ChangeActions.DisableChangeStacks);
				e.Effect = PortableDragDropEffects.None;
			}
		}
		public override void OnDragLeave() {
			// Leaving the control undoes the tentative changes and asks for a redraw, visible
			// selection, edit form handling and a drag-over-control change notification.
			AppointmentChangeHelper.UndoChanges();
			Control.ApplyChangesCore(SchedulerControlChangeType.None, Schedulers.ChangeActions.Redraw | Schedulers.ChangeActions.Draw | Schedulers.ChangeActions.EnsureSelectionVisible | Schedulers.ChangeActions.ShowEditForm |
				Schedulers.ChangeActions.RaiseDragIsOverControlChanged);
		}
		public override void OnDragLeaveExternalControl() {
			AppointmentChangeHelper.UndoChanges();
			Control.ApplyChangesCore(SchedulerControlChangeType.None, Schedulers.ChangeActions.Redraw | Schedulers.ChangeActions.Draw | Schedulers.ChangeActions.RaiseControlChanged);
		}
		/// <summary>
		/// Escape turns the action into Cancel. The right-button flag is only updated while the
		/// action is Continue, so the value from the last Continue step carries over to the drop.
		/// </summary>
		public override void OnQueryContinueDrag(PortableQueryContinueDragEventArgs e) {
			if (e.EscapePressed)
				e.Action = PortableDragAction.Cancel;
			if (e.Action == PortableDragAction.Continue)
				rightMouseDrop = (e.KeyState & AppointmentInternalDragAndDropMouseHandlerState.KeyStateRightMouseButton) != 0;
		}
		#endregion
		#region CreateKeyboardHandler
		protected internal override KeyboardHandler CreateKeyboardHandler() {
			// An empty handler keeps key presses from acting on the scheduler during the drag.
			return new EmptyKeyboardHandler();
		}
		#endregion
		/// <summary>
		/// It uses the supplied data object or builds one from the drag data. Animations are
		/// restricted for the whole call and lifted in finally; with an attached behavior it
		/// returns All without starting the platform drag.
		/// </summary>
		protected virtual DragDropEffects DoDragDrop(SchedulerDragData schedulerDragData, IDataObject data) {
			IDataObject dataObject = data ?? SchedulerDragService.CreateDataObject(Control, schedulerDragData);
			WinControl.AnimationManager.SetRestrictions();
			try {
				if (WinControl.IsAttachedDragDropBehavior)
					return DragDropEffects.All;
				return WinControl.DoDragDrop(dataObject, DragDropEffects.All);
			} finally {
				WinControl.AnimationManager.RemoveRestrictions(true);
			}
		}
		/// <summary>
		/// Forces the active view into synchronous mode for the drag, and PrepareControlAfterDrag
		/// resets it; with no active view both steps do nothing.
		/// </summary>
		protected override void PrepareControlForDrag() {
			base.PrepareControlForDrag();
			IViewAsyncSupport platformView = WinControl.ActiveView;
			if (platformView == null)
				return;
			platformView.ForceSyncMode(SchedulerAsyncMode.EnableSyncMode);
		}
		protected override void PrepareControlAfterDrag() {
			base.PrepareControlAfterDrag();
			IViewAsyncSupport platformView = WinControl.ActiveView;
			if (platformView == null)
				return;
			platformView.ResetForceSyncMode();
		}
	}
	/// <summary>
	/// The remote-desktop variant lets a drag start on any hit test and undoes pending changes
	/// before the drag starts and after each entry into the control.
	/// </summary>
	public class AppointmentRemoteDesktopInternalDragAndDropMouseHandlerState : AppointmentInternalDragAndDropMouseHandlerState {
		#region Constructors
		public AppointmentRemoteDesktopInternalDragAndDropMouseHandlerState(SafeAppointment appointment, SchedulerMouseHandler mouseHandler, ISchedulerHitInfo hitInfo, ISchedulerHitInfo prevHitInfo)
			: base(appointment, mouseHandler, hitInfo, prevHitInfo) {
		}
		#endregion
		public override void OnDragEnter(PortableDragEventArgs e) {
			base.OnDragEnter(e);
			AppointmentChangeHelper.UndoChanges();
		}
		protected override bool CanStart(SchedulerHitTest schedulerHitTest) {
			return true;
		}
		protected override DragDropEffects DoDragDrop(SchedulerDragData data, IDataObject dataObject) {
			AppointmentChangeHelper.UndoChanges();
			return base.DoDragDrop(data, dataObject);
		}
	}
}
