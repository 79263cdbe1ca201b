using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Services;
using Xunit;

namespace Tests.PeldaTia {
	public class InplaceEditorTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		// Raises a protected event method of a control as WinForms would (OnKeyPress, OnMouseDown...).
		static void Raise(Control control, string method, EventArgs e) {
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
		}
		static void Click(SchedulerControl scheduler, Rectangle bounds) {
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2, 0);
			Raise(scheduler, "OnMouseDown", e);
			Raise(scheduler, "OnMouseUp", e);
		}
		static TextBox Editor(SchedulerControl scheduler) {
			return scheduler.Controls.OfType<TextBox>().SingleOrDefault();
		}
		static bool IsEditorOpened(SchedulerControl scheduler) {
			return scheduler.GetService<ISchedulerStateService>().IsInplaceEditorOpened;
		}
		static SchedulerControl CreateScheduler(out Appointment appointment) {
			return DragDropTests.CreateScheduler(out appointment);
		}
		// A character typed on a selected cell of the day view opens a text box over the cell with
		// it; Enter makes a new appointment of the cell's time with the text typed.
		[Fact]
		public void TypingOnASelectedCellMakesANewAppointmentOnEnter() {
			Appointment existing;
			using (SchedulerControl scheduler = CreateScheduler(out existing)) {
				Rectangle cell = scheduler.DayView.ViewInfo.CellContainers[0].Cells.First(c => c.Interval.Start == Day.AddHours(11)).Bounds;
				Click(scheduler, cell);
				Assert.Equal(new TimeInterval(Day.AddHours(11), Day.AddHours(11.5)), scheduler.Selection.Interval);
				Raise(scheduler, "OnKeyPress", new KeyPressEventArgs('G'));
				TextBox editor = Editor(scheduler);
				Assert.Equal("G", editor.Text);
				Assert.Equal(cell, editor.Bounds);
				Assert.True(IsEditorOpened(scheduler));
				Assert.Equal(1, scheduler.DataStorage.Appointments.Count);
				editor.Text += "auge test";
				Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
				Assert.Null(Editor(scheduler));
				Assert.False(IsEditorOpened(scheduler));
				Appointment created = scheduler.DataStorage.Appointments.Items.Single(a => a != existing);
				Assert.Equal("Gauge test", created.Subject);
				Assert.Equal(Day.AddHours(11), created.Start);
				Assert.Equal(Day.AddHours(11.5), created.End);
			}
		}
		// On a selected appointment the editor opens with its subject and the character typed;
		// Escape leaves the subject as it was, losing focus commits the text.
		[Fact]
		public void TypingOnASelectedAppointmentEditsItsSubjectEscapeCancelsLosingFocusCommits() {
			Appointment appointment;
			using (SchedulerControl scheduler = CreateScheduler(out appointment)) {
				Click(scheduler, scheduler.DayView.ViewInfo.AppointmentViewInfos.Single().Bounds);
				Assert.Same(appointment, scheduler.SelectedAppointments.Single());
				Raise(scheduler, "OnKeyPress", new KeyPressEventArgs('!'));
				Assert.Equal("Seal check!", Editor(scheduler).Text);
				Raise(Editor(scheduler), "OnKeyDown", new KeyEventArgs(Keys.Escape));
				Assert.Null(Editor(scheduler));
				Assert.Equal("Seal check", appointment.Subject);
				Raise(scheduler, "OnKeyPress", new KeyPressEventArgs('s'));
				TextBox editor = Editor(scheduler);
				Raise(editor, "OnLostFocus", EventArgs.Empty);
				Assert.Equal("Seal checks", appointment.Subject);
				Assert.Equal(1, scheduler.DataStorage.Appointments.Count);
				Assert.False(IsEditorOpened(scheduler));
			}
		}
		// No editor opens in the year view (it has none), nor where an InplaceEditorShowing handler
		// takes the editor away.
		[Fact]
		public void NoEditorOpensInTheYearViewOrWhenAHandlerDropsIt() {
			Appointment appointment;
			using (SchedulerControl scheduler = CreateScheduler(out appointment)) {
				scheduler.InplaceEditorShowing += (s, e) => e.InplaceEditor = null;
				scheduler.Selection.Interval = new TimeInterval(Day.AddHours(11), Day.AddHours(11.5));
				Raise(scheduler, "OnKeyPress", new KeyPressEventArgs('x'));
				Assert.Null(Editor(scheduler));
				Assert.False(IsEditorOpened(scheduler));
			}
			using (SchedulerControl scheduler = CreateScheduler(out appointment)) {
				scheduler.ActiveViewType = SchedulerViewType.Year;
				scheduler.RefreshLayout();
				scheduler.Selection.Interval = new TimeInterval(Day, TimeSpan.FromDays(1));
				Raise(scheduler, "OnKeyPress", new KeyPressEventArgs('x'));
				Assert.Null(Editor(scheduler));
			}
		}
	}
}
