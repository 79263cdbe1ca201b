/*
 * Hands the control's Windows Forms drag events to its mouse handler, turning the arguments into
 * portable ones where needed and writing the resulting effect or action back. The static
 * constructor registers the drag-drop behavior source, and attached behaviors are counted, with an
 * attach also switching AllowDrop on. A right-button drop shows a menu that commits the
 * appointments held by the current internal drag state as a move or a copy. Views can keep a
 * forced layout mode while a drag lasts. View infos list their appointment boxes and answer HTML
 * text queries from the view and the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.PeldaTia.Animation.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// Appointments are dragged with the mouse: the control hands the drag events to its mouse
	/// handler. A drag-drop behavior attached to the control (its source is registered for the
	/// control's type) runs the drag itself instead of the system drag loop.
	/// </summary>
	public partial class SchedulerControl {
		/// <summary>
		/// A static constructor runs before the first instance is made or a static member is used,
		/// so the source is registered before any control exists.
		/// </summary>
		static SchedulerControl() {
			SchedulerControlDragDropBehaviorSource.Register();
		}
		readonly AppointmentDragDropOptions optionsDragDrop = new AppointmentDragDropOptions();
		/// <summary>
		/// A count rather than a flag: two attaches and one detach leave 1, so
		/// IsAttachedDragDropBehavior stays true until every attach has a matching detach.
		/// </summary>
		int dragDropBehaviorCount;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppointmentDragDropOptions OptionsDragDrop { get { return optionsDragDrop; } }
		/// <summary>Whether a drag-drop behavior runs the control's drags.</summary>
		[Browsable(false)]
		public bool IsAttachedDragDropBehavior { get { return dragDropBehaviorCount > 0; } }
		internal void AttachDragDropBehavior() {
			dragDropBehaviorCount++;
			// Windows Forms raises drag events on a control only while AllowDrop is set; detaching
			// leaves it set.
			AllowDrop = true;
		}
		internal void DetachDragDropBehavior() {
			// The guard keeps an unmatched detach from taking the count below zero.
			if (dragDropBehaviorCount > 0)
				dragDropBehaviorCount--;
		}
		public event EventHandler<AppointmentsDragEventArgs> AppointmentsDrag;
		public event EventHandler<AppointmentsDragEventArgs> AppointmentsDrop;
		public event EventHandler<AppointmentDropCompleteEventArgs> AppointmentDropComplete;
		internal void RaiseAppointmentsDrag(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
			if (AppointmentsDrag != null)
				AppointmentsDrag(this, new AppointmentsDragEventArgs(primaryInfos, additionalInfos, dataObject));
		}
		internal void RaiseAppointmentsDrop(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
			if (AppointmentsDrop != null)
				AppointmentsDrop(this, new AppointmentsDragEventArgs(primaryInfos, additionalInfos, dataObject));
		}
		internal void RaiseAppointmentDropComplete(IList<Appointment> appointments) {
			if (AppointmentDropComplete != null)
				AppointmentDropComplete(this, new AppointmentDropCompleteEventArgs(appointments));
		}
		/// <summary>
		/// The menu of a right-button drop, at the client point: the appointments as dropped (kept by
		/// the drag) are moved or copied there, or the drop is cancelled.
		/// </summary>
		internal void OnPopupMenu(Point pt) {
			DragPopupMenuInfo info = GetDragPopupMenuInfo();
			// With no drag state, or with nothing changed by it, no menu opens.
			if (info == null || info.ChangedAppointments.Count == 0)
				return;
			// The changed appointments are gathered into a new collection now, so the menu
			// handlers don't read the drag state when an item is clicked later.
			AppointmentBaseCollection dropped = new AppointmentBaseCollection(DevExpress.Utils.DXCollectionUniquenessProviderType.None);
			dropped.AddRange(info.ChangedAppointments);
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Move Here", null, (sender, e) => AppointmentChangeHelper.CommitChanges(dropped, false, DataStorage));
			menu.Items.Add("Copy Here", null, (sender, e) => AppointmentChangeHelper.CommitChanges(dropped, true, DataStorage));
			// Cancel has no handler: choosing it only closes the menu and commits nothing.
			menu.Items.Add("Cancel");
			menu.Closed += (sender, e) => BeginInvokeIfCreated(menu.Dispose);
			menu.Show(this, pt);
		}
		DragPopupMenuInfo GetDragPopupMenuInfo() {
			AppointmentInternalDragMouseHandlerStateBase state = MouseHandler.State as AppointmentInternalDragMouseHandlerStateBase;
			return state == null ? null : state.DragPopupMenuInfo;
		}
		/// <summary>
		/// BeginInvoke needs a window handle; with one, the action runs after the current message,
		/// so the menu is not disposed inside its own Closed event.
		/// </summary>
		void BeginInvokeIfCreated(Action action) {
			if (IsHandleCreated)
				BeginInvoke(action);
			else
				action();
		}
		protected override void OnDragEnter(DragEventArgs e) {
			base.OnDragEnter(e);
			PortableDragEventArgs args = new PortableDragEventArgs(e);
			MouseHandler.OnDragEnter(args);
			// The effect is written back after base has raised DragEnter, so the mouse handler's
			// effect is the one the drag uses.
			e.Effect = (DragDropEffects)args.Effect;
		}
		protected override void OnDragOver(DragEventArgs e) {
			base.OnDragOver(e);
			PortableDragEventArgs args = new PortableDragEventArgs(e);
			MouseHandler.OnDragOver(args);
			e.Effect = (DragDropEffects)args.Effect;
		}
		protected override void OnDragDrop(DragEventArgs e) {
			base.OnDragDrop(e);
			PortableDragEventArgs args = new PortableDragEventArgs(e);
			MouseHandler.OnDragDrop(args);
			e.Effect = (DragDropEffects)args.Effect;
		}
		protected override void OnDragLeave(EventArgs e) {
			base.OnDragLeave(e);
			MouseHandler.OnDragLeave(e);
		}
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e) {
			base.OnQueryContinueDrag(e);
			// The action the mouse handler leaves in args tells the system drag loop whether to
			// continue, drop or cancel.
			PortableQueryContinueDragEventArgs args = new PortableQueryContinueDragEventArgs(e.KeyState, e.EscapePressed, (PortableDragAction)e.Action);
			MouseHandler.OnQueryContinueDrag(args);
			e.Action = (DragAction)args.Action;
		}
	}
	#endregion
	#region SchedulerViewBase
	public abstract partial class SchedulerViewBase : IViewAsyncSupport {
		/// <summary>The layout mode a drag or resize forces while it runs; null when none is forced.</summary>
		public SchedulerAsyncMode? ForcedAsyncMode { get; private set; }
		/// <summary>
		/// The mode stays in force until ResetForceSyncMode sets it back to null.
		/// </summary>
		public void ForceSyncMode(SchedulerAsyncMode mode) {
			ForcedAsyncMode = mode;
		}
		public void ResetForceSyncMode() {
			ForcedAsyncMode = null;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	public abstract partial class SchedulerViewInfoBase : ISupportHtmlText {
		/// <summary>The view's appointment boxes, those of the all-day area too.</summary>
		public IEnumerable<AppointmentViewInfo> GetAllAppointmentViewInfos() {
			// OfType leaves out layer items that are not appointment boxes, and any nulls.
			return GetAppointmentLayerItems().OfType<AppointmentViewInfo>();
		}
		object ISupportHtmlText.HtmlImages { get { return View.Control.HtmlImages; } }
		/// <summary>
		/// Whether HTML markup in text is honoured is left to the view, while the images it refers
		/// to come from the control's HtmlImages.
		/// </summary>
		bool ISupportHtmlText.AllowHtmlText { get { return View.GetAllowHtmlText(); } }
		bool ISupportHtmlText.AllowPartiallyVisibleTextRows { get { return false; } }
	}
}
