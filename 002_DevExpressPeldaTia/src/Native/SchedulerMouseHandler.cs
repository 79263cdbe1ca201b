using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia.Native {
	#region SchedulerMouseHandler
	/// <summary>
	/// Handles the mouse over the scheduler through its current state (the default state when
	/// nothing is going on); before each event it works out what the mouse is over.
	/// </summary>
	public abstract partial class SchedulerMouseHandler : MouseHandler {
		SchedulerMouseHandlerState state;
		protected SchedulerMouseHandler(InnerSchedulerControl control) {
			Control = control;
			CurrentHitInfo = SchedulerHitInfo.None;
		}
		public InnerSchedulerControl Control { get; private set; }
		/// <summary>What the mouse was over at its last event.</summary>
		public SchedulerHitInfo CurrentHitInfo { get; set; }
		public SchedulerMouseHandlerState State {
			get {
				if (state == null)
					SwitchToDefaultState();
				return state;
			}
		}
		/// <summary>What the client point hits in the active view.</summary>
		public abstract SchedulerHitInfo CalculateHitInfo(Point pt);
		protected abstract SchedulerMouseHandlerState CreateDefaultState();
		public void SwitchToDefaultState() {
			SwitchToState(CreateDefaultState());
		}
		/// <summary>Finishes the current state and starts the given one.</summary>
		public void SwitchToState(SchedulerMouseHandlerState newState) {
			if (state != null)
				state.Finish();
			state = newState;
			state.Start();
		}
		public override void OnMouseMove(PortableMouseEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(e.Location);
			State.OnMouseMove(e);
		}
		public override void OnMouseDown(PortableMouseEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(e.Location);
			State.OnMouseDown(e);
		}
		public override void OnMouseUp(PortableMouseEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(e.Location);
			State.OnMouseUp(e);
		}
		public override void OnMouseWheel(PortableMouseEventArgs e) {
			State.OnMouseWheel(e);
		}
		public virtual void OnMouseDoubleClick(PortableMouseEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(e.Location);
			State.OnMouseDoubleClick(e);
		}
	}
	#endregion
	#region SchedulerMouseHandlerState
	/// <summary>One state of the mouse handler; the base does nothing with the events.</summary>
	public partial class SchedulerMouseHandlerState {
		public SchedulerMouseHandlerState(SchedulerMouseHandler mouseHandler) {
			MouseHandler = mouseHandler;
		}
		public SchedulerMouseHandler MouseHandler { get; private set; }
		public InnerSchedulerControl Control { get { return MouseHandler.Control; } }
		public virtual void Start() {
		}
		public virtual void Finish() {
		}
		public virtual void OnMouseMove(PortableMouseEventArgs e) {
		}
		public virtual void OnMouseDown(PortableMouseEventArgs e) {
		}
		public virtual void OnMouseUp(PortableMouseEventArgs e) {
		}
		public virtual void OnMouseWheel(PortableMouseEventArgs e) {
		}
		public virtual void OnMouseDoubleClick(PortableMouseEventArgs e) {
		}
	}
	#endregion
	#region SchedulerDefaultMouseHandlerState
	/// <summary>
	/// Nothing is being dragged: a left press on an appointment selects it alone (a press on the
	/// edge of its start or end starts resizing it, and moving the held button past the drag size
	/// starts dragging it); on a cell it selects the cell and, while the button is held, the cells
	/// the mouse is dragged over (in the pressed cell's resource); a left click (press and release)
	/// on a more button brings the view to the appointments it stands for, on an enabled navigation
	/// button to the appointment it goes to.
	/// </summary>
	public class SchedulerDefaultMouseHandlerState : SchedulerMouseHandlerState {
		/// <summary>How close to an appointment's edge a press resizes it.</summary>
		const int ResizingEdgeSize = 4;
		SelectableIntervalViewInfo pressedCell;
		MoreButton pressedMoreButton;
		NavigationButton pressedNavigationButton;
		SchedulerHitInfo pressedAppointment;
		Point pressedPoint;
		public SchedulerDefaultMouseHandlerState(SchedulerMouseHandler mouseHandler) : base(mouseHandler) {
		}
		WinFormsSchedulerMouseHandler WinMouseHandler { get { return (WinFormsSchedulerMouseHandler)MouseHandler; } }
		public override void OnMouseDown(PortableMouseEventArgs e) {
			pressedCell = null;
			pressedMoreButton = null;
			pressedNavigationButton = null;
			pressedAppointment = null;
			if (e.Button != MouseButtons.Left)
				return;
			SchedulerHitInfo hitInfo = MouseHandler.CurrentHitInfo;
			pressedMoreButton = hitInfo.FindHitInfo(SchedulerHitTest.MoreButton).ViewInfo as MoreButton;
			if (pressedMoreButton != null)
				return;
			pressedNavigationButton = hitInfo.FindHitInfo(SchedulerHitTest.NavigationButton).ViewInfo as NavigationButton;
			if (pressedNavigationButton != null)
				return;
			IAppointmentView appointmentView = hitInfo.FindHitInfo(SchedulerHitTest.AppointmentContent).ViewInfo as IAppointmentView;
			SchedulerControl control = WinMouseHandler.WinControl;
			if (appointmentView != null) {
				control.AppointmentSelectionController.SelectSingleAppointment(appointmentView.Appointment);
				SchedulerHitInfo appointmentHitInfo = hitInfo.FindHitInfo(SchedulerHitTest.AppointmentContent);
				AppointmentResizingEdge? edge = CalculateResizingEdge(appointmentHitInfo.ViewInfo as AppointmentViewInfo, e.Location);
				DevExpress.PeldaTia.Services.Internal.AppointmentRestrictionService restrictions = Control.GetService<DevExpress.PeldaTia.Services.Internal.AppointmentRestrictionService>();
				if (edge.HasValue && (restrictions == null || restrictions.CanResizeAppointment(appointmentView.Appointment))) {
					MouseHandler.SwitchToResizeState(appointmentView.Appointment, edge.Value);
					return;
				}
				pressedAppointment = hitInfo;
				pressedPoint = e.Location;
				return;
			}
			SchedulerHitInfo cellHitInfo = hitInfo.FindHitInfo(SchedulerHitTest.Cell | SchedulerHitTest.AllDayArea | SchedulerHitTest.SelectionBarCell);
			if (cellHitInfo.HitTest == SchedulerHitTest.None)
				return;
			pressedCell = cellHitInfo.ViewInfo;
			control.AppointmentSelectionController.SelectSingleAppointment(null);
			SelectCells(pressedCell.Interval);
		}
		public override void OnMouseMove(PortableMouseEventArgs e) {
			if (pressedAppointment != null && e.Button == MouseButtons.Left && IsBeyondDragSize(e.Location)) {
				SchedulerHitInfo hitInfo = pressedAppointment;
				pressedAppointment = null;
				Appointment appointment = ((IAppointmentView)hitInfo.FindHitInfo(SchedulerHitTest.AppointmentContent).ViewInfo).Appointment;
				MouseHandler.SwitchToInternalDragState(pressedPoint, appointment, hitInfo, hitInfo);
				return;
			}
			if (pressedCell == null || e.Button != MouseButtons.Left)
				return;
			SchedulerHitInfo cellHitInfo = MouseHandler.CurrentHitInfo.FindHitInfo(SchedulerHitTest.Cell | SchedulerHitTest.AllDayArea | SchedulerHitTest.SelectionBarCell);
			if (cellHitInfo.HitTest == SchedulerHitTest.None)
				return;
			TimeInterval current = cellHitInfo.ViewInfo.Interval;
			TimeInterval pressed = pressedCell.Interval;
			SelectCells(new TimeInterval(pressed.Start < current.Start ? pressed.Start : current.Start, pressed.End > current.End ? pressed.End : current.End));
		}
		public override void OnMouseUp(PortableMouseEventArgs e) {
			pressedCell = null;
			pressedAppointment = null;
			MoreButton moreButton = pressedMoreButton;
			pressedMoreButton = null;
			NavigationButton navigationButton = pressedNavigationButton;
			pressedNavigationButton = null;
			if (navigationButton != null && e.Button == MouseButtons.Left && navigationButton.Enabled && MouseHandler.CurrentHitInfo.FindHitInfo(SchedulerHitTest.NavigationButton).ViewInfo == navigationButton) {
				WinMouseHandler.WinControl.OnNavigationButtonClick(navigationButton);
				return;
			}
			if (moreButton == null || e.Button != MouseButtons.Left || MouseHandler.CurrentHitInfo.FindHitInfo(SchedulerHitTest.MoreButton).ViewInfo != moreButton)
				return;
			SchedulerControl control = WinMouseHandler.WinControl;
			control.ActiveView.CreateNavigateMoreButtonCommand(moreButton.Interval, moreButton.Resource, moreButton.Interval.Start).Execute();
		}
		bool IsBeyondDragSize(Point pt) {
			Size dragSize = SystemInformation.DragSize;
			return Math.Abs(pt.X - pressedPoint.X) > dragSize.Width / 2 || Math.Abs(pt.Y - pressedPoint.Y) > dragSize.Height / 2;
		}
		/// <summary>
		/// The edge of the appointment's box that the point presses, if the box has it (a box cut
		/// off by the view has no border there): top and bottom in the day view's time cells, the
		/// left and right elsewhere (mirrored right to left).
		/// </summary>
		AppointmentResizingEdge? CalculateResizingEdge(AppointmentViewInfo viewInfo, Point pt) {
			if (viewInfo == null)
				return null;
			Rectangle bounds = viewInfo.GetVisualBounds();
			DayViewInfo dayViewInfo = WinMouseHandler.WinControl.ActiveView.ViewInfo as DayViewInfo;
			if (dayViewInfo != null && !dayViewInfo.AllDayAppointmentViewInfos.Contains(viewInfo)) {
				if (viewInfo.HasTopBorder && pt.Y < bounds.Top + ResizingEdgeSize)
					return AppointmentResizingEdge.Start;
				if (viewInfo.HasBottomBorder && pt.Y >= bounds.Bottom - ResizingEdgeSize)
					return AppointmentResizingEdge.End;
				return null;
			}
			bool rightToLeft = WinMouseHandler.WinControl.IsRightToLeft;
			if (viewInfo.HasLeftBorder && pt.X < bounds.Left + ResizingEdgeSize)
				return rightToLeft ? AppointmentResizingEdge.End : AppointmentResizingEdge.Start;
			if (viewInfo.HasRightBorder && pt.X >= bounds.Right - ResizingEdgeSize)
				return rightToLeft ? AppointmentResizingEdge.Start : AppointmentResizingEdge.End;
			return null;
		}
		void SelectCells(TimeInterval interval) {
			SchedulerControl control = WinMouseHandler.WinControl;
			control.ActiveView.CreateSetSelectionCommand(control.InnerControl, interval, pressedCell.Resource).Execute();
		}
	}
	#endregion
	#region WinFormsSchedulerMouseHandler
	/// <summary>
	/// The WinForms control's mouse handler: it keeps the view's record of what the mouse is over
	/// (for the context buttons of appointments), hands the mouse on to the context buttons first
	/// and scrolls the view and its resources for the hot zones of the auto-scroller.
	/// </summary>
	public class WinFormsSchedulerMouseHandler : SchedulerMouseHandler {
		readonly ContextButtonsMouseHandler contextButtonsMouseHandler;
		public WinFormsSchedulerMouseHandler(SchedulerControl control) : base(control.InnerControl) {
			WinControl = control;
			contextButtonsMouseHandler = new ContextButtonsMouseHandler(control);
		}
		public SchedulerControl WinControl { get; private set; }
		public override SchedulerHitInfo CalculateHitInfo(Point pt) {
			return WinControl.ActiveView.CalcHitInfo(pt, false);
		}
		protected override SchedulerMouseHandlerState CreateDefaultState() {
			return new SchedulerDefaultMouseHandlerState(this);
		}
		protected override AppointmentInternalDragMouseHandlerStateBase CreateInternalDragState(SafeAppointment appointment, ISchedulerHitInfo hitInfo, ISchedulerHitInfo prevHitInfo) {
			return new AppointmentInternalDragAndDropMouseHandlerState(appointment, this, hitInfo, prevHitInfo);
		}
		protected override AppointmentResizeMouseHandlerState CreateResizeState(Appointment appointment, AppointmentResizingEdge edge) {
			return new WinAppointmentResizeMouseHandlerState(this, appointment, edge);
		}
		protected override AppointmentExternalDragAndDropMouseHandlerState CreateExternalDragState(DragEventArgs e, ISchedulerHitInfo hitInfo) {
			return new AppointmentExternalDragAndDropMouseHandlerStateWin(e, this, hitInfo);
		}
		protected override SchedulerAutoScroller CreateAutoScroller() {
			return new SchedulerAutoScroller(this);
		}
		protected override Point ScreenToClient(Point screenPoint) {
			return WinControl.PointToClient(screenPoint);
		}
		public override void OnMouseMove(PortableMouseEventArgs e) {
			base.OnMouseMove(e);
			WinControl.ActiveView.ViewInfo.ContextItemHoverInfo = CurrentHitInfo;
			UpdateHotTrackedItem(CurrentHitInfo.ViewInfo);
			contextButtonsMouseHandler.OnMouseMove(e);
		}
		SelectableIntervalViewInfo hotTrackedItem;
		/// <summary>The item under the mouse that shows hot-tracked (a more button) is repainted so, and the one before it repainted as it was.</summary>
		void UpdateHotTrackedItem(SelectableIntervalViewInfo item) {
			if (item != null && !item.AllowHotTrack)
				item = null;
			if (item == hotTrackedItem)
				return;
			if (hotTrackedItem != null) {
				hotTrackedItem.HotTrackedInternal = false;
				WinControl.Invalidate(hotTrackedItem.Bounds);
			}
			hotTrackedItem = item;
			if (item != null) {
				item.HotTrackedInternal = true;
				WinControl.Invalidate(item.Bounds);
			}
		}
		public override void OnMouseDown(PortableMouseEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(e.Location);
			if (contextButtonsMouseHandler.OnMouseDown(e))
				return;
			State.OnMouseDown(e);
		}
		public override void OnMouseUp(PortableMouseEventArgs e) {
			CurrentHitInfo = CalculateHitInfo(e.Location);
			if (contextButtonsMouseHandler.OnMouseUp(e))
				return;
			State.OnMouseUp(e);
		}
		/// <summary>The mouse left the control: nothing is under it any more.</summary>
		public virtual void OnMouseLeave() {
			CurrentHitInfo = SchedulerHitInfo.None;
			UpdateHotTrackedItem(null);
			WinControl.ActiveView.ViewInfo.ContextItemHoverInfo = null;
			contextButtonsMouseHandler.OnMouseMove(new PortableMouseEventArgs(PortableMouseButtons.None, 0, -1, -1, 0));
		}
		/// <summary>Shows the next interval of the view (the hot zone at its far end).</summary>
		public void ScrollForward(PortableMouseEventArgs e) {
			ExecuteCommand(SchedulerCommandId.NavigateViewForward);
		}
		public void ScrollBackward(PortableMouseEventArgs e) {
			ExecuteCommand(SchedulerCommandId.NavigateViewBackward);
		}
		/// <summary>Shows the next resource of a view grouped by resource.</summary>
		public void ScrollResourceForward(PortableMouseEventArgs e) {
			ExecuteCommand(SchedulerCommandId.NavigateNextResource);
		}
		public void ScrollResourceBackward(PortableMouseEventArgs e) {
			ExecuteCommand(SchedulerCommandId.NavigatePrevResource);
		}
		/// <summary>The mouse has left the hot zones: the view is laid out for where scrolling stopped.</summary>
		public void ProcessStopScrolling() {
			WinControl.RefreshLayout();
		}
		void ExecuteCommand(SchedulerCommandId id) {
			SchedulerCommand command = WinControl.GetService<ISchedulerCommandFactoryService>().CreateCommand(id);
			if (command != null)
				command.Execute();
		}
	}
	#endregion
	#region AutoScrollerHotZoneCollection
	/// <summary>The hot zones a view gives the auto-scroller.</summary>
	public class AutoScrollerHotZoneCollection : List<AutoScrollerHotZone> {
	}
	#endregion
	#region SchedulerAutoScrollerHotZone
	/// <summary>A hot zone of the scheduler: it scrolls through the control's mouse handler.</summary>
	public abstract class SchedulerAutoScrollerHotZone : AutoScrollerHotZone {
		protected SchedulerAutoScrollerHotZone(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) {
		}
		public new WinFormsSchedulerMouseHandler MouseHandler { get { return (WinFormsSchedulerMouseHandler)base.MouseHandler; } }
	}
	#endregion
	#region SchedulerDayViewAutoScrollerHotZone
	/// <summary>A hot zone of the day view (or another view laid out by a day view info).</summary>
	public abstract class SchedulerDayViewAutoScrollerHotZone : SchedulerAutoScrollerHotZone {
		protected SchedulerDayViewAutoScrollerHotZone(WinFormsSchedulerMouseHandler mouseHandler) : base(mouseHandler) {
			ViewInfo = (DayViewInfo)mouseHandler.WinControl.ActiveView.ViewInfo;
		}
		public DayViewInfo ViewInfo { get; private set; }
	}
	#endregion
	#region IMouseHandlerServiceEx
	/// <summary>A mouse handler service that also takes double clicks.</summary>
	public interface IMouseHandlerServiceEx {
		void OnMouseDoubleClick(PortableMouseEventArgs e);
	}
	/// <summary>A mouse handler service whose handler can be put back into its default state.</summary>
	public interface IMouseHandlerServiceStateSupport {
		void ResetMouseHandlerState();
	}
	#endregion
}
