using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services.Internal;

namespace DevExpress.PeldaTia {
	#region AppointmentDragInfo
	/// <summary>An appointment dragged: the one in the storage and the copy moved over the control.</summary>
	public class AppointmentDragInfo {
		public AppointmentDragInfo(Appointment sourceAppointment, Appointment editedAppointment) {
			SourceAppointment = sourceAppointment;
			EditedAppointment = editedAppointment;
		}
		public Appointment SourceAppointment { get; private set; }
		public Appointment EditedAppointment { get; private set; }
	}
	#endregion
	#region InnerSchedulerControl (changes and drag events)
	public partial class InnerSchedulerControl {
		protected internal virtual void RaiseAppointmentsDrag(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
		}
		protected internal virtual void RaiseAppointmentsDrop(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
		}
		protected internal virtual void RaiseAppointmentDropComplete(IList<Appointment> appointments) {
		}
	}
	#endregion
	#region AppointmentDragDropOptionsBase
	/// <summary>The drag-and-drop options; they start at their defaults.</summary>
	public abstract class AppointmentDragDropOptionsBase : SchedulerNotificationOptions {
		protected AppointmentDragDropOptionsBase() {
			ResetCore();
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	#region AppointmentResizingEdge
	/// <summary>The edge of an appointment dragged to resize it: the one of its start or of its end.</summary>
	public enum AppointmentResizingEdge { Start, End }
	#endregion
	#region IViewAsyncSupport
	/// <summary>A view whose layout mode a drag or resize can force for its duration.</summary>
	public interface IViewAsyncSupport {
		void ForceSyncMode(SchedulerAsyncMode mode);
		void ResetForceSyncMode();
	}
	#endregion
	#region IDataItemThumbnail
	/// <summary>A dragged appointment as a small coloured mark.</summary>
	public interface IDataItemThumbnail {
		Color Color { get; }
		Appointment Appointment { get; }
	}
	#endregion
	#region SafeAppointment
	/// <summary>An appointment held by a drag; it is valid while the appointment is not disposed.</summary>
	public class SafeAppointment {
		public SafeAppointment(Appointment appointment) {
			Appointment = appointment;
		}
		public Appointment Appointment { get; private set; }
		public bool IsValid { get { return Appointment != null && !Appointment.IsDisposed; } }
	}
	#endregion
	#region SchedulerDragData
	/// <summary>What a scheduler drags: its appointments, the one pressed first.</summary>
	public class SchedulerDragData {
		public SchedulerDragData(AppointmentBaseCollection appointments, Appointment primaryAppointment) {
			Appointments = appointments;
			PrimaryAppointment = primaryAppointment;
		}
		public AppointmentBaseCollection Appointments { get; private set; }
		public Appointment PrimaryAppointment { get; private set; }
		/// <summary>The control the appointments are dragged from.</summary>
		public InnerSchedulerControl SourceControl { get; set; }
	}
	#endregion
	#region SchedulerDragService
	/// <summary>Puts a scheduler's drag data into a data object and finds it there.</summary>
	public static class SchedulerDragService {
		public static IDataObject CreateDataObject(InnerSchedulerControl control, SchedulerDragData data) {
			DataObject result = new DataObject();
			result.SetData(typeof(SchedulerDragData), data);
			return result;
		}
		public static SchedulerDragData GetDragData(IDataObject data) {
			return data == null ? null : data.GetData(typeof(SchedulerDragData)) as SchedulerDragData;
		}
		/// <summary>
		/// Whether the data is a scheduler's drag: it holds drag data, or it is the data of the drag
		/// that the control's drag-drop behavior runs from its own appointments.
		/// </summary>
		public static bool GetPresent(InnerSchedulerControl control, IDataObject data) {
			if (data == null)
				return false;
			if (GetDragData(data) != null)
				return true;
			SchedulerControl owner = control.Owner as SchedulerControl;
			return owner != null && owner.IsAttachedDragDropBehavior && owner.MouseHandler.State.SchedulerDragData != null;
		}
	}
	#endregion
	#region DragPopupMenuInfo
	/// <summary>A drop kept for the menu shown after it (a right-button drop): its data and the appointments as dropped.</summary>
	public class DragPopupMenuInfo {
		readonly AppointmentBaseCollection changedAppointments = new AppointmentBaseCollection(DevExpress.Utils.DXCollectionUniquenessProviderType.None);
		public IDataObject Data { get; set; }
		public AppointmentBaseCollection ChangedAppointments { get { return changedAppointments; } }
	}
	#endregion
	#region SchedulerMouseHandler (drag and resize)
	public abstract partial class SchedulerMouseHandler {
		SchedulerAutoScroller autoScroller;
		/// <summary>Scrolls the view while a drag rests in one of its hot zones.</summary>
		public SchedulerAutoScroller AutoScroller {
			get {
				if (autoScroller == null)
					autoScroller = CreateAutoScroller();
				return autoScroller;
			}
		}
		protected virtual SchedulerAutoScroller CreateAutoScroller() {
			return null;
		}
		protected abstract AppointmentInternalDragMouseHandlerStateBase CreateInternalDragState(SafeAppointment appointment, ISchedulerHitInfo hitInfo, ISchedulerHitInfo prevHitInfo);
		protected abstract AppointmentResizeMouseHandlerState CreateResizeState(Appointment appointment, AppointmentResizingEdge edge);
		protected abstract AppointmentExternalDragAndDropMouseHandlerState CreateExternalDragState(DragEventArgs e, ISchedulerHitInfo hitInfo);
		/// <summary>Starts dragging the appointment pressed at the point (with the other selected ones).</summary>
		public void SwitchToInternalDragState(Point pt, Appointment appointment, ISchedulerHitInfo hitInfo, ISchedulerHitInfo prevHitInfo) {
			AppointmentInternalDragMouseHandlerStateBase newState = CreateInternalDragState(new SafeAppointment(appointment), hitInfo, prevHitInfo);
			SwitchToState(newState);
			newState.StartDrag(pt);
		}
		/// <summary>Starts resizing the appointment by the edge.</summary>
		public void SwitchToResizeState(Appointment appointment, AppointmentResizingEdge edge) {
			SwitchToState(CreateResizeState(appointment, edge));
		}
		/// <summary>The screen point of a drag event in the client, and what it hits there.</summary>
		protected virtual Point ScreenToClient(Point screenPoint) {
			return screenPoint;
		}
		void UpdateDragHitInfo(PortableDragEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(ScreenToClient(new Point(e.X, e.Y)));
		}
		public virtual void OnDragEnter(PortableDragEventArgs e) {
			UpdateDragHitInfo(e);
			if (State.SchedulerDragData == null && SchedulerDragService.GetDragData(e.Data.ToPlatform()) != null)
				SwitchToState(CreateExternalDragState(e.ToPlatform(), CurrentHitInfo));
			State.OnDragEnter(e);
		}
		public virtual void OnDragOver(PortableDragEventArgs e) {
			UpdateDragHitInfo(e);
			if (AutoScroller != null)
				AutoScroller.OnMouseMove(ScreenToClient(new Point(e.X, e.Y)));
			State.OnDragOver(e);
		}
		public virtual void OnDragDrop(PortableDragEventArgs e) {
			UpdateDragHitInfo(e);
			State.OnDragDrop(e);
		}
		public virtual void OnDragLeave(EventArgs e) {
			State.OnDragLeave();
		}
		public virtual void OnQueryContinueDrag(PortableQueryContinueDragEventArgs e) {
			State.OnQueryContinueDrag(e);
		}
	}
	public partial class SchedulerMouseHandlerState {
		/// <summary>What the state drags; null when it drags nothing.</summary>
		public virtual SchedulerDragData SchedulerDragData { get { return null; } }
		public virtual void OnDragEnter(PortableDragEventArgs e) {
		}
		public virtual void OnDragOver(PortableDragEventArgs e) {
		}
		public virtual void OnDragDrop(PortableDragEventArgs e) {
		}
		public virtual void OnDragLeave() {
		}
		public virtual void OnQueryContinueDrag(PortableQueryContinueDragEventArgs e) {
		}
		/// <summary>The keyboard handler while the state lasts; null keeps the control's own.</summary>
		protected internal virtual KeyboardHandler CreateKeyboardHandler() {
			return null;
		}
		protected SchedulerControl WinSchedulerControl { get { return (SchedulerControl)Control.Owner; } }
		protected AppointmentChangeHelper AppointmentChangeHelper { get { return WinSchedulerControl.AppointmentChangeHelper; } }
		/// <summary>The cell the hit info is over (the cell under an appointment too); null when it is over none.</summary>
		protected static ISelectableIntervalViewInfo FindCell(ISchedulerHitInfo hitInfo) {
			if (hitInfo == null)
				return null;
			ISchedulerHitInfo cell = hitInfo.FindHitInfo(SchedulerHitTest.Cell | SchedulerHitTest.AllDayArea | SchedulerHitTest.SelectionBarCell);
			return cell.HitTest == SchedulerHitTest.None ? null : cell.ViewInfo;
		}
		/// <summary>Lays the control out again and repaints it for the appointments as edited now.</summary>
		protected void Redraw() {
			Control.ApplyChangesCore(SchedulerControlChangeType.None, ChangeActions.Redraw | ChangeActions.Draw);
		}
	}
	#endregion
	#region AppointmentDragMouseHandlerStateBase
	/// <summary>
	/// Moves copies of the dragged appointments over the control: each takes the offset between
	/// the cell the drag started over and the cell it is over now (and that cell's resource, where
	/// the appointment may change resources); the effect is a copy while Ctrl is held, else a move.
	/// </summary>
	public abstract class AppointmentDragMouseHandlerStateBase : SchedulerMouseHandlerState {
		const int KeyStateControl = 8;
		AppointmentBaseCollection editedAppointments = new AppointmentBaseCollection(DevExpress.Utils.DXCollectionUniquenessProviderType.None);
		protected AppointmentDragMouseHandlerStateBase(SchedulerMouseHandler mouseHandler) : base(mouseHandler) {
		}
		/// <summary>The cell the drag is measured from.</summary>
		protected ISelectableIntervalViewInfo StartCell { get; set; }
		protected AppointmentBaseCollection EditedAppointments { get { return editedAppointments; } }
		public override void Start() {
			PrepareControlForDrag();
		}
		/// <summary>Copies still edited are dropped, and the control shows the appointments as they are.</summary>
		public override void Finish() {
			AppointmentChangeHelper.CancelChanges();
			PrepareControlAfterDrag();
			Redraw();
		}
		protected virtual void PrepareControlForDrag() {
		}
		protected virtual void PrepareControlAfterDrag() {
		}
		protected void BeginChanges(IEnumerable<Appointment> appointments) {
			editedAppointments = AppointmentChangeHelper.BeginChanges(appointments);
		}
		/// <summary>Moves the copies to the cell the hit info is over; false when it is over no cell.</summary>
		protected bool MoveEditedAppointments(ISchedulerHitInfo hitInfo) {
			ISelectableIntervalViewInfo cell = FindCell(hitInfo);
			TimeSpan? offsetOrNone = cell == null ? null : CalculateOffset(cell);
			if (offsetOrNone == null)
				return false;
			TimeSpan offset = offsetOrNone.Value;
			AppointmentRestrictionService restrictions = Control.GetService<AppointmentRestrictionService>();
			bool changeResource = ShouldChangeResource(cell);
			foreach (Appointment edited in editedAppointments) {
				Appointment source = AppointmentChangeHelper.GetCopySource(edited);
				TimeZoneHelper timeZoneHelper = Control.TimeZoneHelper;
				edited.Start = timeZoneHelper.FromClientTime(timeZoneHelper.ToClientTime(source.Start) + offset);
				if (changeResource && (restrictions == null || restrictions.CanDragAppointmentBetweenResources(source)))
					edited.ResourceId = cell.Resource.Id;
				else if (!Object.Equals(edited.ResourceId, source.ResourceId))
					((IInternalAppointment)edited).CopyResources(source);
			}
			return true;
		}
		/// <summary>How far the cell moves the appointments: from the cell the drag started over; none without it.</summary>
		protected virtual TimeSpan? CalculateOffset(ISelectableIntervalViewInfo cell) {
			if (StartCell == null)
				return null;
			return cell.Interval.Start - StartCell.Interval.Start;
		}
		/// <summary>Whether the appointments take the cell's resource: a resource other than the start cell's.</summary>
		protected virtual bool ShouldChangeResource(ISelectableIntervalViewInfo cell) {
			return cell.Resource != null && StartCell != null && StartCell.Resource != null && !Object.Equals(cell.Resource.Id, StartCell.Resource.Id) && !Object.Equals(cell.Resource.Id, EmptyResourceId.Id);
		}
		protected static PortableDragDropEffects CalculateEffect(PortableDragEventArgs e, bool overCell) {
			if (!overCell)
				return PortableDragDropEffects.None;
			PortableDragDropEffects effect = (e.KeyState & KeyStateControl) != 0 ? PortableDragDropEffects.Copy : PortableDragDropEffects.Move;
			return (e.AllowedEffect & effect) != 0 ? effect : PortableDragDropEffects.None;
		}
		protected List<AppointmentDragInfo> CreateDragInfos() {
			List<AppointmentDragInfo> result = new List<AppointmentDragInfo>();
			foreach (Appointment edited in editedAppointments)
				result.Add(new AppointmentDragInfo(AppointmentChangeHelper.GetCopySource(edited), edited));
			return result;
		}
	}
	#endregion
	#region AppointmentInternalDragMouseHandlerStateBase
	/// <summary>
	/// Drags the control's own appointments: the pressed one and the other selected ones that may
	/// be dragged. StartDrag makes their copies and runs the drag (StartDragCore); each drag over
	/// moves the copies, and the drop leaves them where they were dropped, to be committed.
	/// </summary>
	public abstract class AppointmentInternalDragMouseHandlerStateBase : AppointmentDragMouseHandlerStateBase {
		readonly DragPopupMenuInfo dragPopupMenuInfo = new DragPopupMenuInfo();
		SchedulerDragData dragData;
		protected AppointmentInternalDragMouseHandlerStateBase(SafeAppointment appointment, SchedulerMouseHandler mouseHandler, ISchedulerHitInfo hitInfo, ISchedulerHitInfo prevHitInfo) : base(mouseHandler) {
			Appointment = appointment;
			HitInfo = hitInfo;
			PrevHitInfo = prevHitInfo;
		}
		public SafeAppointment Appointment { get; private set; }
		public ISchedulerHitInfo HitInfo { get; private set; }
		public ISchedulerHitInfo PrevHitInfo { get; private set; }
		public override SchedulerDragData SchedulerDragData { get { return dragData; } }
		protected internal DragPopupMenuInfo DragPopupMenuInfo { get { return dragPopupMenuInfo; } }
		protected virtual bool CanStart(SchedulerHitTest schedulerHitTest) {
			return schedulerHitTest == SchedulerHitTest.AppointmentContent;
		}
		/// <summary>Makes the copies of the appointments to drag and runs the drag; with nothing to drag the handler goes back to its default state.</summary>
		public void StartDrag(Point pt) {
			AppointmentBaseCollection appointments = GetAppointmentsToDrag();
			if (HitInfo == null || !CanStart(HitInfo.HitTest) || appointments.Count == 0) {
				MouseHandler.SwitchToDefaultState();
				return;
			}
			StartCell = FindCell(HitInfo);
			BeginChanges(appointments);
			dragData = new SchedulerDragData(appointments, Appointment.Appointment) { SourceControl = Control };
			if (MouseHandler.AutoScroller != null && WinSchedulerControl.OptionsDragDrop.AutoScrollEnabled)
				MouseHandler.AutoScroller.Start(pt);
			StartDragCore(dragData, HitInfo, null);
		}
		AppointmentBaseCollection GetAppointmentsToDrag() {
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			if (!Appointment.IsValid)
				return result;
			AppointmentRestrictionService restrictions = Control.GetService<AppointmentRestrictionService>();
			List<Appointment> candidates = new List<Appointment> { Appointment.Appointment };
			foreach (Appointment selected in WinSchedulerControl.SelectedAppointments)
				if (!candidates.Contains(selected))
					candidates.Add(selected);
			foreach (Appointment appointment in candidates)
				if (restrictions == null || restrictions.CanDragAppointment(appointment))
					result.Add(appointment);
			return result;
		}
		public abstract void StartDragCore(SchedulerDragData data, ISchedulerHitInfo startHitInfo, IDataObject dataObject);
		/// <summary>Moves the copies to where the drag is and reports the effect the drop would have.</summary>
		protected void OnDragCore(PortableDragEventArgs e, ISchedulerHitInfo info) {
			bool overCell = MoveEditedAppointments(info);
			e.Effect = CalculateEffect(e, overCell);
			if (overCell)
				Control.RaiseAppointmentsDrag(CreateDragInfos(), new List<AppointmentDragInfo>(), e.Data.ToPlatform());
			Redraw();
		}
		/// <summary>
		/// The drop: the copies go where it is, and the effect is set for the commit. The copies
		/// whose infos an AppointmentsDrop handler took out of the lists stay where their
		/// appointments are; with none left the drop is refused (no effect).
		/// </summary>
		protected void DragAppointments(DragEventArgs e, ISchedulerHitInfo info) {
			PortableDragEventArgs args = new PortableDragEventArgs(e);
			OnDragCore(args, info);
			e.Effect = (DragDropEffects)args.Effect;
			if (args.Effect == PortableDragDropEffects.None)
				return;
			List<AppointmentDragInfo> primaryInfos = CreateDragInfos();
			List<AppointmentDragInfo> additionalInfos = new List<AppointmentDragInfo>();
			Control.RaiseAppointmentsDrop(primaryInfos, additionalInfos, e.Data);
			foreach (Appointment edited in EditedAppointments)
				if (!primaryInfos.Exists(i => i.EditedAppointment == edited) && !additionalInfos.Exists(i => i.EditedAppointment == edited))
					AppointmentChangeHelper.CancelChange(edited);
			if (AppointmentChangeHelper.GetEditedAppointments().Count == 0)
				e.Effect = DragDropEffects.None;
		}
		public virtual bool OnDragEnterToExternalControl(SchedulerDragData dragData) {
			return false;
		}
		public virtual bool OnDragOverExternalControl(SchedulerDragData dragData, AppointmentBaseCollection changedAppointments, bool copy, bool isDrop, IDataObject dataObject) {
			return false;
		}
		public virtual bool OnDragDropExternalControl(SchedulerDragData dragData, AppointmentBaseCollection changedAppointments, Point pt, bool copy, bool showPopupMenu, IDataObject dataObject) {
			return false;
		}
		public virtual void OnDragLeaveExternalControl() {
		}
		public override void Finish() {
			if (MouseHandler.AutoScroller != null)
				MouseHandler.AutoScroller.Stop();
			base.Finish();
		}
	}
	#endregion
	#region AppointmentExternalDragAndDropMouseHandlerState
	/// <summary>
	/// Appointments of another scheduler dragged over this one: copies of them are moved over this
	/// control's cells and handed to the drag of the control they
	/// come from, which commits them where they are dropped; when that drag is gone, a drop adds
	/// the copies to this control's storage.
	/// </summary>
	public class AppointmentExternalDragAndDropMouseHandlerState : AppointmentDragMouseHandlerStateBase {
		public AppointmentExternalDragAndDropMouseHandlerState(DragEventArgs dragEventArgs, SchedulerMouseHandler mouseHandler, ISchedulerHitInfo hitInfo) : base(mouseHandler) {
			DragData = SchedulerDragService.GetDragData(dragEventArgs.Data);
		}
		public SchedulerDragData DragData { get; private set; }
		/// <summary>The appointment pressed first starts at the cell under the mouse; the others keep their distance to it.</summary>
		protected override TimeSpan? CalculateOffset(ISelectableIntervalViewInfo cell) {
			if (DragData == null || DragData.PrimaryAppointment == null)
				return null;
			return cell.Interval.Start - Control.TimeZoneHelper.ToClientTime(DragData.PrimaryAppointment.Start);
		}
		/// <summary>The appointments take the resource of the cell under the mouse, where it has one.</summary>
		protected override bool ShouldChangeResource(ISelectableIntervalViewInfo cell) {
			return cell.Resource != null && !Object.Equals(cell.Resource.Id, EmptyResourceId.Id);
		}
		/// <summary>The drag of the control the appointments come from, while it runs.</summary>
		AppointmentInternalDragMouseHandlerStateBase SourceState {
			get {
				SchedulerControl source = DragData == null || DragData.SourceControl == null ? null : DragData.SourceControl.Owner as SchedulerControl;
				return source == null ? null : source.MouseHandler.State as AppointmentInternalDragMouseHandlerStateBase;
			}
		}
		public override void Start() {
			base.Start();
			if (DragData != null)
				BeginChanges(DragData.Appointments);
		}
		public override void OnDragEnter(PortableDragEventArgs e) {
			if (SourceState != null)
				SourceState.OnDragEnterToExternalControl(DragData);
			OnDragOver(e);
		}
		public override void OnDragOver(PortableDragEventArgs e) {
			bool overCell = MoveEditedAppointments(MouseHandler.CurrentHitInfo);
			e.Effect = CalculateEffect(e, overCell);
			if (overCell && SourceState != null)
				SourceState.OnDragOverExternalControl(DragData, EditedAppointments, e.Effect == PortableDragDropEffects.Copy, false, e.Data.ToPlatform());
			Redraw();
		}
		public override void OnDragDrop(PortableDragEventArgs e) {
			OnDragOver(e);
			if (e.Effect != PortableDragDropEffects.None) {
				AppointmentInternalDragMouseHandlerStateBase source = SourceState;
				bool handed = source != null && source.OnDragDropExternalControl(DragData, EditedAppointments, new Point(e.X, e.Y), e.Effect == PortableDragDropEffects.Copy, false, e.Data.ToPlatform());
				if (!handed)
					AppointmentChangeHelper.CommitChanges(EditedAppointments, true, WinSchedulerControl.DataStorage);
			}
			MouseHandler.SwitchToDefaultState();
		}
		public override void OnDragLeave() {
			if (SourceState != null)
				SourceState.OnDragLeaveExternalControl();
			MouseHandler.SwitchToDefaultState();
		}
	}
	#endregion
	#region AppointmentResizeMouseHandlerState
	/// <summary>
	/// Resizes an appointment by one edge: a copy of it follows the mouse (the edge goes to the
	/// start of the cell under the mouse for the start edge, to its end for the end edge, never past
	/// the other edge), and the release puts the copy's interval into the appointment.
	/// </summary>
	public class AppointmentResizeMouseHandlerState : SchedulerMouseHandlerState {
		Appointment edited;
		public AppointmentResizeMouseHandlerState(SchedulerMouseHandler mouseHandler, Appointment appointment, AppointmentResizingEdge appointmentResizingEdge) : base(mouseHandler) {
			Appointment = appointment;
			ResizingEdge = appointmentResizingEdge;
		}
		public Appointment Appointment { get; private set; }
		public AppointmentResizingEdge ResizingEdge { get; private set; }
		public override void Start() {
			PrepareControlForResize();
			edited = AppointmentChangeHelper.BeginChanges(new[] { Appointment })[0];
		}
		public override void Finish() {
			AppointmentChangeHelper.CancelChanges();
			PrepareControlAfterResize();
			Redraw();
		}
		protected virtual void PrepareControlForResize() {
		}
		protected virtual void PrepareControlAfterResize() {
		}
		public override void OnMouseMove(PortableMouseEventArgs e) {
			ISelectableIntervalViewInfo cell = FindCell(MouseHandler.CurrentHitInfo);
			if (cell == null)
				return;
			TimeZoneHelper timeZoneHelper = Control.TimeZoneHelper;
			DateTime start = timeZoneHelper.ToClientTime(edited.Start);
			DateTime end = timeZoneHelper.ToClientTime(edited.End);
			if (ResizingEdge == AppointmentResizingEdge.Start)
				start = cell.Interval.Start < end ? cell.Interval.Start : end;
			else
				end = cell.Interval.End > start ? cell.Interval.End : start;
			edited.Start = timeZoneHelper.FromClientTime(start);
			edited.End = timeZoneHelper.FromClientTime(end);
			Redraw();
		}
		public override void OnMouseUp(PortableMouseEventArgs e) {
			if (e.Button != MouseButtons.Left)
				return;
			OnMouseMove(e);
			AppointmentChangeHelper.CommitChanges(new[] { edited }, false, null);
			MouseHandler.SwitchToDefaultState();
			Redraw();
		}
	}
	#endregion
}
