/*
 * Tests that the agenda view lists appointments in a grid hosted inside the scheduler. Each test
 * puts a SchedulerControl on a shown Form, pumps messages and refreshes, then reads the
 * AgendaViewInfo, whose GridControl sits among the scheduler's controls while the agenda is
 * active. Appointments come from Add, which counts hours from Day's midnight, so an hour past 24
 * lands on a later day. The tests read the grid's rows by handle, hit-test and focus a row, check
 * pixels of drawn pictures, and handle the custom draw, group and sort events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.Drawing;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Internal.Drawing;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class AgendaViewTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		/// <summary>
		/// Hours count from Day's midnight: 28 to 29 gives 4:00 to 5:00 on the next day, and 22 to
		/// 30 runs from 22:00 to 6:00 the next morning.
		/// </summary>
		static Appointment Add(SchedulerDataStorage storage, string subject, double fromHour, double toHour, object resourceId) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(fromHour), Day.AddHours(toHour), subject);
			appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		// A form hosts the control in the agenda view: its grid lists the visible days' appointments
		// under one row per day, in start order within a day; an appointment over midnight is listed
		// on both days it covers, with continue marks; clicking a row selects its appointment.
		[Fact]
		public void FormHostsTheSchedulerAndTheAgendaListsAppointmentsByDay() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			Add(storage, "Seal scan", 28, 29, 2);
			// Crosses midnight, so it is expected on both of the first two days, with an end mark
			// on the first and a start mark on the second.
			Add(storage, "Night shift", 22, 30, 1);
			Add(storage, "Door gap audit", 9, 10, 1);
			Add(storage, "Calibration", 49, 50, 2);
			// Starts on the fourth day, outside the three-day view, so it has no row.
			Add(storage, "Out of sight", 80, 81, 1);
			using (Form form = new Form { ClientSize = new Size(800, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day };
				scheduler.AgendaView.DayCount = 3;
				form.Controls.Add(scheduler);
				form.Show();
				// The agenda is chosen after the form is shown; DoEvents and Refresh then let the
				// layout and the grid be built before the view info is read.
				scheduler.ActiveViewType = SchedulerViewType.Agenda;
				Application.DoEvents();
				scheduler.Refresh();

				AgendaViewInfo viewInfo = (AgendaViewInfo)scheduler.ActiveView.ViewInfo;
				Assert.True(scheduler.Controls.Contains(viewInfo.GridControl));
				Assert.Equal(scheduler.ClientRectangle, viewInfo.GridControl.Bounds);
				GridView grid = (GridView)viewInfo.GridControl.MainView;
				List<string> rows = new List<string>();
				// Walks the visible rows in order: a group row yields its day as a DateTime, a
				// data row yields the AgendaAppointmentViewInfo bound to it.
				for (int i = 0; i < grid.RowCount; i++) {
					int handle = grid.GetVisibleRowHandle(i);
					if (grid.IsGroupRow(handle))
						rows.Add(((DateTime)grid.GetGroupRowValue(handle)).ToString("yyyy-MM-dd"));
					else {
						AgendaAppointmentViewInfo row = (AgendaAppointmentViewInfo)grid.GetRow(handle);
						rows.Add(row.Subject + " | " + row.ResourceText + (row.HasStartContinueItem ? " <" : "") + (row.HasEndContinueItem ? " >" : ""));
					}
				}
				// On the second day Night shift, from midnight, comes before Seal scan at 4:00.
				Assert.Equal(new[] {
					"2026-03-02", "Door gap audit | Gauge bench", "Night shift | Gauge bench >",
					"2026-03-03", "Night shift | Gauge bench <", "Seal scan | Seal line",
					"2026-03-04", "Calibration | Seal line" }, rows);
				AgendaAppointmentViewInfo nightOnFirstDay = viewInfo.AgendaAppointmentViewInfos.First(v => v.Subject == "Night shift");
				Assert.Equal(Day, nightOnFirstDay.Date);
				// The first day's part of Night shift ends at the next midnight, so its Time reads
				// the 22:00 start and that midnight in short time format.
				Assert.Equal(Day.AddHours(22).ToString("t") + " - " + Day.AddDays(1).ToString("t"), nightOnFirstDay.Time);

				// TotalBounds of the Seal scan data row; group rows have negative handles and are
				// skipped by the filter.
				Rectangle sealScanRow = grid.GetViewInfo() is DevExpress.DalratraGrid.Views.Grid.ViewInfo.GridViewInfo gridInfo
					? gridInfo.RowsInfo.Single(r => r.RowHandle >= 0 && ((AgendaAppointmentViewInfo)grid.GetRow(r.RowHandle)).Subject == "Seal scan").TotalBounds
					: Rectangle.Empty;
				// A point 5 pixels right of and 2 below the row's top left corner; the view's hit
				// test maps it to that row's appointment.
				SchedulerHitInfo hit = scheduler.ActiveView.CalcHitInfo(new Point(sealScanRow.Left + 5, sealScanRow.Top + 2), false);
				Assert.Equal("Seal scan", ((AppointmentViewInfo)hit.ViewInfo).Appointment.Subject);
				// The index in rows equals the visible index, since rows was filled in visible
				// order; focusing that row selects its appointment.
				grid.FocusedRowHandle = grid.GetVisibleRowHandle(rows.IndexOf("Seal scan | Seal line"));
				Assert.Equal("Seal scan", scheduler.SelectedAppointments.Single().Subject);

				// The control's own picture shows the grid: day rows with their caption, rows with
				// their resource.
				using (Bitmap picture = new Bitmap(scheduler.Width, scheduler.Height)) {
					scheduler.DrawToBitmap(picture, scheduler.ClientRectangle);
					GridViewInfo drawn = (GridViewInfo)grid.GetViewInfo();
					Rectangle dayCaption = drawn.RowsInfo.OfType<SchedulerGridGroupRowInfo>().First().Header.TextBounds;
					Rectangle resource = drawn.RowsInfo.OfType<GridDataRowInfo>().First().Cells.Single(c => c.Column.FieldName == "ResourceText").CellValueRect;
					// Each text area must hold at least one pixel darker than brightness 0.4,
					// showing that text was drawn there and not just background.
					foreach (Rectangle text in new[] { dayCaption, resource })
						Assert.Contains(Enumerable.Range(text.Left, text.Width), x => Enumerable.Range(text.Top, text.Height).Any(y => picture.GetPixel(x, y).GetBrightness() < 0.4));
				}
				scheduler.ActiveViewType = SchedulerViewType.Day;
				// Leaving the agenda takes the grid control out of the scheduler again.
				Assert.False(scheduler.Controls.Contains(viewInfo.GridControl));
			}
		}
		// The agenda's grid draws its rows through the scheduler's own painters, which the grid view's
		// registrator hands it: an appointment row raises the custom draw events (a handler that sets
		// Handled draws the row itself), and otherwise gets its cells, the status line at its leading
		// edge and the label mark left of the subject; the day rows are drawn as scheduler headers.
		[Fact]
		public void AgendaGridDrawsAppointmentRowsAndDayRowsThroughTheSchedulerPainters() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			// Add returns the new label's index; the appointment refers to the label through its
			// Id.
			int labelIndex = storage.Labels.Items.Add(Color.Orange, "Audit");
			// A status with a solid, non-white brush, so its line can be told apart among the
			// bitmap's pixels.
			AppointmentStatus status = storage.Statuses.Items.Cast<AppointmentStatus>().First(x => x.GetBrush() is SolidBrush && ((SolidBrush)x.GetBrush()).Color.ToArgb() != Color.White.ToArgb());
			Appointment audit = Add(storage, "Door gap audit", 9, 10, null);
			audit.LabelKey = storage.Labels.Items[labelIndex].Id;
			audit.StatusKey = status.Id;
			Add(storage, "Seal scan", 11, 12, null);
			using (Form form = new Form { ClientSize = new Size(600, 300) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, ActiveViewType = SchedulerViewType.Agenda };
				scheduler.AgendaView.DayCount = 1;
				// With Bounds display the status is drawn as a line on the row, checked by a pixel
				// below.
				scheduler.AgendaView.AppointmentDisplayOptions.StatusDisplayType = AppointmentStatusDisplayType.Bounds;
				List<string> drawn = new List<string>();
				// Records every appointment row the grid draws; for Seal scan it fills the bounds
				// with magenta and sets Handled, so the default drawing is skipped.
				scheduler.CustomDrawAppointment += (sender, e) => {
					AppointmentViewInfo box = (AppointmentViewInfo)e.ObjectInfo;
					drawn.Add(box.Appointment.Subject);
					if (box.Appointment.Subject == "Seal scan") {
						e.Cache.FillRectangle(Color.Magenta, e.Bounds);
						e.Handled = true;
					}
				};
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();

				AgendaViewInfo viewInfo = (AgendaViewInfo)scheduler.ActiveView.ViewInfo;
				SchedulerGridView grid = (SchedulerGridView)viewInfo.GridControl.MainView;
				Assert.IsType<AgendaGridViewPainter>(grid.Painter);
				GridViewInfo gridInfo = (GridViewInfo)grid.GetViewInfo();
				// Clears the subjects recorded while the form was shown, so only the direct
				// Painter.Draw call below is counted.
				drawn.Clear();
				using (Bitmap bitmap = new Bitmap(viewInfo.GridControl.Width, viewInfo.GridControl.Height))
				using (Graphics graphics = Graphics.FromImage(bitmap)) {
					using (GraphicsCache cache = new GraphicsCache(graphics))
						grid.Painter.Draw(new GridViewDrawArgs(cache, gridInfo, viewInfo.GridControl.ClientRectangle));
					// Both rows raise the event, in start order, including the one whose handler
					// draws it.
					Assert.Equal(new[] { "Door gap audit", "Seal scan" }, drawn);
					GridRowInfo auditRow = gridInfo.RowsInfo.Single(r => r.RowHandle >= 0 && ((AgendaAppointmentViewInfo)grid.GetRow(r.RowHandle)).Subject == "Door gap audit");
					GridRowInfo sealRow = gridInfo.RowsInfo.Single(r => r.RowHandle >= 0 && r != auditRow);
					// The row's center keeps the handler's magenta, so nothing was drawn over it
					// afterwards.
					Assert.Equal(Color.Magenta.ToArgb(), bitmap.GetPixel(sealRow.TotalBounds.X + sealRow.TotalBounds.Width / 2, sealRow.TotalBounds.Y + sealRow.TotalBounds.Height / 2).ToArgb());
					// One pixel right and two down inside StatusLinePadding from the audit row's
					// top left corner lies on the status line.
					Point statusLine = new Point(auditRow.TotalBounds.X + grid.StatusLinePadding.Left + 1, auditRow.TotalBounds.Y + grid.StatusLinePadding.Top + 2);
					Assert.Equal(((SolidBrush)status.GetBrush()).Color.ToArgb(), bitmap.GetPixel(statusLine.X, statusLine.Y).ToArgb());
					GridCellInfo subject = ((GridDataRowInfo)auditRow).Cells.Single(c => c.Column.FieldName == "Subject");
					// 12 pixels left of and 4 below the subject value's top left corner lies on
					// the label mark.
					Point label = new Point(subject.CellValueRect.X - 12, subject.CellValueRect.Y + 4);
					Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel(label.X, label.Y).ToArgb());
					SchedulerGridGroupRowInfo dayRow = gridInfo.RowsInfo.OfType<SchedulerGridGroupRowInfo>().Single();
					// The day row's caption is the day's long date string, with its text inside
					// the row.
					Assert.Equal(Day.ToLongDateString(), dayRow.Header.Caption);
					Assert.True(dayRow.TotalBounds.Contains(dayRow.Header.TextBounds));
				}
			}
		}
		// With CustomAppointmentGroup handled, entries come out by ascending group key whatever
		// order the keys first appear in, each day of a split appointment on its own, and
		// CustomAppointmentSort orders entries within a group only.
		[Fact]
		public void CustomGroupsComeOutByKeyAndSortStaysInsideAGroup() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			Add(storage, "Audit", 9, 10, 1);
			Add(storage, "Night shift", 22, 30, 1);
			Add(storage, "Calibration", 11, 12, 2);
			Add(storage, "Seal scan", 28, 29, 2);
			using (Form form = new Form { ClientSize = new Size(600, 400) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, ActiveViewType = SchedulerViewType.Agenda };
				scheduler.AgendaView.DayCount = 2;
				// Resource 2 gets key 0 and every other appointment key 1, so the Seal line
				// entries lead although an Audit entry for resource 1 was added first.
				scheduler.CustomAppointmentGroup += (sender, e) => e.GroupKey = Equals(e.AppointmentLayoutInfo.Appointment.ResourceId, 2) ? 0 : 1;
				// A negated ordinal comparison puts subjects in descending order within a group.
				scheduler.CustomAppointmentSort += (sender, e) => e.Result = -string.CompareOrdinal(e.AppointmentLayoutInfo1.Appointment.Subject, e.AppointmentLayoutInfo2.Appointment.Subject);
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				AgendaViewInfo viewInfo = (AgendaViewInfo)scheduler.ActiveView.ViewInfo;
				// Traced: group 0 holds Seal scan on day 3 and Calibration on day 2, and Seal scan
				// sorts after Calibration, so it leads despite its later date; group 1 holds Night
				// shift on both days, then Audit.
				Assert.Equal(new[] { "Seal scan 03", "Calibration 02", "Night shift 02", "Night shift 03", "Audit 02" },
					viewInfo.AgendaAppointmentViewInfos.Select(v => v.Subject + " " + v.Date.ToString("dd")));
			}
		}
	}
}
