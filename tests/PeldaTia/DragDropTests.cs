using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.Utils.Behaviors;
using DevExpress.Utils.DragDrop;
using Xunit;

namespace Tests.PeldaTia {
	public class DragDropTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		// Raises a mouse event on the control as WinForms would (OnMouseDown and the like).
		static void Mouse(SchedulerControl scheduler, string method, MouseButtons button, Point pt) {
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(scheduler, new object[] { new MouseEventArgs(button, 1, pt.X, pt.Y, 0) });
		}
		static Point Center(Rectangle bounds) {
			return new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
		}
		static Point CellCenter(SchedulerControl scheduler, double hour) {
			return Center(scheduler.DayView.ViewInfo.CellContainers[0].Cells.First(c => c.Interval.Start == Day.AddHours(hour)).Bounds);
		}
		static Rectangle Box(SchedulerControl scheduler, Appointment appointment) {
			scheduler.RefreshLayout();
			return scheduler.DayView.ViewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.Appointment == appointment).Bounds;
		}
		internal static SchedulerControl CreateScheduler(out Appointment appointment) {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(10), "Seal check");
			storage.Appointments.Add(appointment);
			SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day };
			scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
			scheduler.RefreshLayout();
			return scheduler;
		}
		// Dragging the bottom edge of an appointment in the day view down to the 11:30 cell makes it
		// end with that cell; dragging its top edge past its end stops the start at the end.
		[Fact]
		public void DraggingAnAppointmentEdgeResizesIt() {
			Appointment appointment;
			using (SchedulerControl scheduler = CreateScheduler(out appointment)) {
				Rectangle box = Box(scheduler, appointment);
				Point bottomEdge = new Point(box.Left + box.Width / 2, box.Bottom - 2);
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, bottomEdge);
				Assert.IsType<WinAppointmentResizeMouseHandlerState>(scheduler.MouseHandler.State);
				Mouse(scheduler, "OnMouseMove", MouseButtons.Left, CellCenter(scheduler, 11.5));
				Assert.Equal(Day.AddHours(10), appointment.End);
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, CellCenter(scheduler, 11.5));
				Assert.Equal(Day.AddHours(9), appointment.Start);
				Assert.Equal(Day.AddHours(12), appointment.End);
				Assert.IsType<SchedulerDefaultMouseHandlerState>(scheduler.MouseHandler.State);
				box = Box(scheduler, appointment);
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, new Point(box.Left + box.Width / 2, box.Top + 1));
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, CellCenter(scheduler, 14));
				Assert.Equal(Day.AddHours(12), appointment.Start);
				Assert.Equal(Day.AddHours(12), appointment.End);
			}
		}
		// With the drag-drop behavior attached, pressing on an appointment and moving the mouse four
		// hours down drags it there (the view shows it there meanwhile) and the release drops it
		// (same duration); a drag released
		// outside the control leaves the appointment where it was; the control's drag test service
		// drags it back.
		[Fact]
		public void DraggingAnAppointmentWithTheMouseMovesItToTheDroppedTime() {
			Appointment appointment;
			using (SchedulerControl scheduler = CreateScheduler(out appointment))
			using (BehaviorManager behaviors = new BehaviorManager(null)) {
				behaviors.Attach<DragDropBehavior>(scheduler);
				Assert.True(scheduler.IsAttachedDragDropBehavior);
				Point start = Center(Box(scheduler, appointment));
				Point target = new Point(start.X, start.Y + (CellCenter(scheduler, 13).Y - CellCenter(scheduler, 9).Y));
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, start);
				Mouse(scheduler, "OnMouseMove", MouseButtons.Left, new Point(start.X, start.Y + 20));
				Assert.NotNull(scheduler.MouseHandler.State.SchedulerDragData);
				Mouse(scheduler, "OnMouseMove", MouseButtons.Left, target);
				Assert.Equal(Day.AddHours(9), appointment.Start);
				scheduler.RefreshLayout();
				AppointmentViewInfo dragged = Assert.Single(scheduler.DayView.ViewInfo.AppointmentViewInfos);
				Assert.Equal(Day.AddHours(13), dragged.Interval.Start);
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, target);
				Assert.Equal(Day.AddHours(13), appointment.Start);
				Assert.Equal(Day.AddHours(14), appointment.End);
				Assert.Null(scheduler.MouseHandler.State.SchedulerDragData);
				start = Center(Box(scheduler, appointment));
				Mouse(scheduler, "OnMouseDown", MouseButtons.Left, start);
				Mouse(scheduler, "OnMouseMove", MouseButtons.Left, CellCenter(scheduler, 10));
				Mouse(scheduler, "OnMouseMove", MouseButtons.Left, new Point(-20, -20));
				Mouse(scheduler, "OnMouseUp", MouseButtons.Left, new Point(-20, -20));
				Assert.Equal(Day.AddHours(13), appointment.Start);
				Assert.IsType<SchedulerDefaultMouseHandlerState>(scheduler.MouseHandler.State);
				IDragDropTestService dragService = scheduler.GetService<IDragDropTestService>();
				dragService.StartDrag(appointment);
				dragService.DoDrag(new Point(0, CellCenter(scheduler, 9).Y - CellCenter(scheduler, 13).Y));
				dragService.CommitDrag();
				Assert.Equal(Day.AddHours(9), appointment.Start);
			}
		}
		// A mouse drag in the hosted day view raises AppointmentsDrag while it moves and
		// AppointmentsDrop at the drop; a drop handler that takes the appointment's info out of the
		// list refuses the drop (the appointment stays, no drop completes); else the drop completes
		// with the moved appointment once it is committed.
		[Fact]
		public void AnAppointmentsDropHandlerRefusesTheDropOrTheDropCompletesAfterTheCommit() {
			Appointment appointment;
			using (SchedulerControl scheduler = CreateScheduler(out appointment))
			using (BehaviorManager behaviors = new BehaviorManager(null)) {
				behaviors.Attach<DragDropBehavior>(scheduler);
				int drags = 0;
				bool refuse = true;
				List<DateTime> completed = new List<DateTime>();
				scheduler.AppointmentsDrag += (sender, e) => drags++;
				scheduler.AppointmentsDrop += (sender, e) => {
					Assert.Equal(Day.AddHours(13), e.PrimaryAppointmentInfos.Single().EditedAppointment.Start);
					if (refuse)
						e.PrimaryAppointmentInfos.Clear();
				};
				scheduler.AppointmentDropComplete += (sender, e) => {
					Assert.Same(appointment, Assert.Single(e.Appointments));
					completed.Add(appointment.Start);
				};
				for (int i = 0; i < 2; i++) {
					Point start = Center(Box(scheduler, appointment));
					Point target = new Point(start.X, start.Y + (CellCenter(scheduler, 13).Y - CellCenter(scheduler, 9).Y));
					Mouse(scheduler, "OnMouseDown", MouseButtons.Left, start);
					Mouse(scheduler, "OnMouseMove", MouseButtons.Left, new Point(start.X, start.Y + 20));
					Mouse(scheduler, "OnMouseMove", MouseButtons.Left, target);
					Mouse(scheduler, "OnMouseUp", MouseButtons.Left, target);
					Assert.True(drags > 0);
					Assert.Equal(Day.AddHours(refuse ? 9 : 13), appointment.Start);
					Assert.Equal(refuse ? new DateTime[0] : new[] { Day.AddHours(13) }, completed);
					refuse = false;
				}
			}
		}
		// Dragged from one scheduler into another on the same storage, the appointment goes to the
		// cell it is dropped on there: the drop is handed back to the drag of the control it came from.
		[Fact]
		public void DroppingIntoAnotherSchedulerMovesTheAppointmentToTheDroppedCell() {
			Appointment appointment;
			using (SchedulerControl source = CreateScheduler(out appointment))
			using (SchedulerControl target = new SchedulerControl { Size = new Size(700, 900), DataStorage = source.DataStorage, Start = Day.AddDays(1) }) {
				target.DayView.TopRowTime = TimeSpan.FromHours(8);
				target.RefreshLayout();
				IDragDropTestService dragService = source.GetService<IDragDropTestService>();
				dragService.StartDrag(appointment);
				IDataObject data = SchedulerDragService.CreateDataObject(source.InnerControl, source.MouseHandler.State.SchedulerDragData);
				Point cell = target.PointToScreen(Center(target.DayView.ViewInfo.CellContainers[0].Cells.First(c => c.Interval.Start == Day.AddDays(1).AddHours(15)).Bounds));
				foreach (string method in new[] { "OnDragEnter", "OnDragOver", "OnDragDrop" })
					typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(DragEventArgs) }, null)
						.Invoke(target, new object[] { new DragEventArgs(data, 0, cell.X, cell.Y, DragDropEffects.All, DragDropEffects.Move) });
				dragService.CommitDrag();
				Assert.Equal(Day.AddDays(1).AddHours(15), appointment.Start);
				Assert.Equal(Day.AddDays(1).AddHours(16), appointment.End);
				Assert.Equal(1, source.DataStorage.Appointments.Count);
			}
		}
	}
}
