/*
 * Hosts a grid inside a scheduler control and makes it behave as part of that scheduler. The
 * default view is a SchedulerGridView built around the scheduler, and a
 * SchedulerGridInfoRegistrator is added to the view registry. Selected input window messages are
 * copied, their coordinates re-mapped from grid client space to scheduler client space, and sent
 * to the scheduler. Click events are re-raised on the scheduler with translated coordinates.
 * Mouse-down and the Up/Down keys only move row focus; with scheduler accessibility enabled,
 * focusing a row also announces that row's appointment as focused.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Linq;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DevExpress.Accessibility;
	using DevExpress.DalratraGrid;
	using DevExpress.DalratraGrid.Registrator;
	using DevExpress.DalratraGrid.Views.Base;
	using DevExpress.DalratraGrid.Views.Grid;
	using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.LookAndFeel;
	using System.Drawing;
	using DevExpress.Utils.Design;
	using DevExpress.DalratraEditors;
	using DevExpress.Skins;
	using DevExpress.Utils;
	using DevExpress.DalratraEditors.DXErrorProvider;
	#region AgendaGridControl
	[ToolboxItem(false)]
#pragma warning disable DX0101
	public class AgendaGridControl : GridControl
#pragma warning restore DX0101
	{
		SchedulerControl scheduler;
		/// <summary>
		/// Starts true through its field initializer. RegisterAvailableViewsCore clears it once it
		/// has added a registrator for a non-null scheduler, and the constructor adds its own
		/// registrator only while it is still true.
		/// </summary>
		bool shouldRegisterInConstructor = true;
		public AgendaGridControl(SchedulerControl scheduler) {
			this.scheduler = scheduler;
			if (shouldRegisterInConstructor)
				AvailableViews.Add(new SchedulerGridInfoRegistrator(scheduler));
		}
		/// <summary>
		/// Both tooltip-controller overrides are empty, so the grid never joins or leaves the
		/// default tooltip controller.
		/// </summary>
		protected override void AddToDefaultTooltipController() {
		}
		protected override void RemoveFromDefaultTooltipController() {
		}
		AgendaGridControl() {
		}
		public SchedulerControl Scheduler { get { return scheduler; } }
		public override RightToLeft RightToLeft {
			get {
				return base.RightToLeft;
			}
			set {
				base.RightToLeft = value;
				// A direction change needs the view's skin-dependent properties refreshed; this
				// does nothing unless MainView is a SchedulerGridView.
				UpdateSkinProperties();
			}
		}
		protected override BaseView CreateDefaultView() {
			return new SchedulerGridView(scheduler);
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			SchedulerGridView view = MainView as SchedulerGridView;
			if (view == null)
				return;
			// Base handling is never called, so only Up and Down do anything here. && binds
			// tighter than ||, so Down moves only when not on the last row and Up only when not on
			// the first; e.g. with focus on handle 3, Up gives 2.
			if (e.KeyCode == Keys.Down && !view.IsLastRow || e.KeyCode == Keys.Up && !view.IsFirstRow)
				view.FocusedRowHandle = (e.KeyCode == Keys.Up) ? view.FocusedRowHandle - 1 : view.FocusedRowHandle + 1;
		}
		protected override void OnMouseDown(MouseEventArgs ev) {
			// Base mouse-down handling is skipped, so a press only focuses the row under the
			// cursor.
			FocusRowByPoint(ev.Location);
		}
		protected override void OnMouseUp(MouseEventArgs ev) {
		}
		protected override void OnClick(EventArgs ev) {
			Scheduler.RaiseClick(ev);
		}
		protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e) {
			// Coordinates arrive in grid client space and are converted by PatchMouseEventArgs
			// before the scheduler raises its own event.
			scheduler.RaiseMouseClick(PatchMouseEventArgs(e));
		}
		protected override void OnDoubleClick(EventArgs ev) {
			Scheduler.RaiseDoubleClick(ev);
		}
		protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e) {
			scheduler.RaiseMouseDoubleClick(PatchMouseEventArgs(e));
		}
		protected override void WndProc(ref Message m) {
			// Codes listed in both lists (0x104, 0x105, 0x2A3) reach only the scheduler, not base
			// handling. 0x7b is dropped without being forwarded. The copy is patched, so m itself
			// reaches base unchanged.
			if (ShouldProcessMessage(m)) {
				Message msg = Message.Create(m.HWnd, m.Msg, m.WParam, m.LParam);
				PatchClientAreaMessageLParam(ref msg, this, scheduler);
				NativeUtils.SendMessage(scheduler, msg);
			}
			if (ShouldDispatchMessage(m))
				base.WndProc(ref m);
		}
		protected override void RegisterAvailableViewsCore(InfoCollection collection) {
			base.RegisterAvailableViewsCore(collection);
			// While the scheduler is unset, nothing is added and the constructor flag stays set.
			if (Scheduler == null)
				return;
			collection.Add(new SchedulerGridInfoRegistrator(scheduler));
			this.shouldRegisterInConstructor = false;
		}
		protected override void OnLookAndFeelChanged(LookAndFeelChangedEventArgs args) {
			base.OnLookAndFeelChanged(args);
			UpdateSkinProperties();
		}
		protected override void OnPaint(PaintEventArgs e) {
			// Painting is skipped while the scheduler's active view has no ViewInfo. DrawToBitmap
			// goes through here too, so it draws nothing in that state.
			if (scheduler.ActiveView.ViewInfo == null)
				return ;
			base.OnPaint(e);
		}
		protected override AccessibleObject CreateAccessibilityInstance() {
			return null;
		}
		protected internal void DrawToBitmap(System.Drawing.Graphics graphics, Rectangle rectangle) {
			this.OnPaint(new PaintEventArgs(graphics, rectangle));
		}
		MouseEventArgs PatchMouseEventArgs(MouseEventArgs e) {
			// Maps through screen coordinates. If the grid's client origin lies at (10, 20) in the
			// scheduler's client area, (5, 5) becomes (15, 25). Button, click count and wheel
			// delta are kept.
			Point pt = Scheduler.PointToClient(PointToScreen(new Point(e.X, e.Y)));
			return new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta);
		}
		bool ShouldProcessMessage(System.Windows.Forms.Message m) {
			switch (m.Msg) {
				case 0x100 :
				case 0x101 :
				case 0x104 :
				case 0x105 :
				case 0x201 :
				case 0x202 :
				case 0x203 :
				case 0x204 :
				case 0x205 :
				case 0x206 :
				case 0x207 :
				case 0x208 :
				case 0x209 :
				case 0x20A :
				case 0x20B :
				case 0x20C :
				case 0x20D :
				case 0x2A3 :
					return true;
			}
			return false;
		}
		bool ShouldDispatchMessage(System.Windows.Forms.Message m) {
			switch (m.Msg) {
				case 0x7b:
				case 0x0104:
				case 0x0105:
				case 0x02a3 :
					return false;
			}
			return true;
		}
		void PatchClientAreaMessageLParam(ref Message m, Control source, Control target) {
			// Only codes in this list get their lParam rewritten. Other forwarded codes, including
			// 0x20A and the keyboard codes, keep their original lParam.
			switch (m.Msg) {
				case 0x0201 :
				case 0x0202 :
				case 0x0203 :
				case 0x0204 :
				case 0x0205 :
				case 0x0206 :
				case 0x0207 :
				case 0x0208 :
				case 0x0209 :
				case 0x020B :
				case 0x020C :
				case 0x020D :
				case 0x02A3 :
					// The position is read as signed words, so negative coordinates survive the
					// mapping.
					Point pt = new Point(NativeUtils.SignedLOWORD(m.LParam), NativeUtils.SignedHIWORD(m.LParam));
					Point target_pt = target.PointToClient(source.PointToScreen(pt));
					m.LParam = NativeUtils.MakeLParam(target_pt);
					break;
			}
		}
		void UpdateSkinProperties() {
			SchedulerGridView gridView = MainView as SchedulerGridView;
			if (gridView != null)
				gridView.UpdateSkinProperties();
		}
		void FocusRowByPoint(Point point) {
			var view = MainView as SchedulerGridView;
			if (view == null)
				return;
			var viewInfo = MainView.GetViewInfo() as GridViewInfo;
			if (viewInfo == null)
				return;
			// TotalBounds is tested against the point in grid client coordinates. The first
			// matching row wins, and a miss leaves focus unchanged.
			GridRowInfo dataRow = viewInfo.RowsInfo.Find(ri => ri.TotalBounds.Contains(point));
			if (dataRow != null)
				view.FocusedRowHandle = dataRow.RowHandle;
			// Notification only happens for a SchedulerGridDataRowInfo whose appointment the
			// scheduler's accessible tree can find; in any other case the method returns quietly.
			if (this.scheduler.AccessibleEnabled) {
				var schedulerDataRow = dataRow as SchedulerGridDataRowInfo;
				if (schedulerDataRow == null)
					return;
				var appointmentViewInfo = schedulerDataRow.AppointmentViewInfo;
				if (appointmentViewInfo == null)
					return;
				var appointmentAccessible = scheduler.SchedulerControlAccessible.FindByAppointment(appointmentViewInfo.Appointment);
				if (appointmentAccessible == null)
					return;
				appointmentAccessible.AdditionalState = AccessibleStates.Focused | AccessibleStates.Focusable | AccessibleStates.Selectable;
				scheduler.AccessibleNotifyClients(AccessibleEvents.Focus, appointmentAccessible);
			}
		}
	}
	#endregion
}
