/*
 * Fills a storage that runs no timers with appointments on one fixed day, refreshes the control's
 * layout, and checks the boxes, cells, day header and hit test of the day view's first column. One
 * test also paints the control into a bitmap, and another records which threads raise the layout
 * event. DayLayoutTests places its appointments through Add as well. Box and Cell match by subject
 * and by start time, so a test must keep both unique in the first column, or Single throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class DayViewLayoutTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		/// <summary>
		/// Hours are offsets from Day, so fractions give minutes and values past 24 reach the next
		/// day: 13 + 1 / 6.0 is 13:10, 8.5 is 08:30, and 0 to 48 spans two days.
		/// </summary>
		internal static Appointment Add(SchedulerDataStorage storage, string subject, double fromHour, double toHour) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(fromHour), Day.AddHours(toHour), subject);
			storage.Appointments.Add(appointment);
			return appointment;
		}
		static AppointmentViewInfo Box(DayViewInfo viewInfo, string subject) {
			return viewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.DisplayText == subject);
		}
		/// <summary>
		/// The match is on exact start time, so the hour passed must be one at which a cell starts,
		/// or Single throws.
		/// </summary>
		static SchedulerViewCellBase Cell(DayViewInfo viewInfo, double hour) {
			return viewInfo.CellContainers[0].Cells.Single(c => c.Interval.Start == Day.AddHours(hour));
		}
		// Overlapping appointments take the first free lane and widen into lanes to their right
		// that stay free; short ones fill their cells; a box cut by the top row has no top border.
		[Fact]
		public void AppointmentsTakeLanesWidenIntoFreeOnesAndSnapShortOnesToCells() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Long", 9, 12);
			Add(storage, "First", 9, 10);
			Add(storage, "Second", 9, 10);
			Add(storage, "Later", 10, 12);
			Add(storage, "Short", 13 + 1 / 6.0, 13.25);
			// Early starts at 07:00, before the 08:00 top row, so its box is cut at the column's
			// top and is checked to have no top border.
			Add(storage, "Early", 7, 8.5);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.DayView.AppointmentDisplayOptions.StatusDisplayType = AppointmentStatusDisplayType.Appointment;
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Rectangle first = Box(viewInfo, "First").Bounds, second = Box(viewInfo, "Second").Bounds, later = Box(viewInfo, "Later").Bounds;
				Assert.True(Box(viewInfo, "Long").Bounds.Right <= first.Left && first.Right <= second.Left);
				Assert.Equal(first.Left, later.Left);
				Assert.Equal(second.Right, later.Right);
				Assert.Equal(Cell(viewInfo, 9.5).ContentBounds.Bottom, first.Bottom);
				Assert.Equal(Cell(viewInfo, 10).Bounds.Top, later.Top);
				AppointmentViewInfo shortBox = Box(viewInfo, "Short");
				Assert.Equal(Cell(viewInfo, 13).ContentBounds.Height, shortBox.Bounds.Height);
				AppointmentViewInfoStatusItem status = (AppointmentViewInfoStatusItem)shortBox.StatusItems.Single();
				Assert.InRange(status.ForegroundViewInfo.Bounds.Height, 0, status.BackgroundViewInfo.Bounds.Height / 5);
				// First starts at 09:00 and Short's box at 13:00, eight rows lower, so each row
				// here covers half an hour.
				Assert.Equal(first.Top + viewInfo.RowHeight * 8, shortBox.Bounds.Top);
				AppointmentViewInfo early = Box(viewInfo, "Early");
				Assert.Equal(viewInfo.CellContainers[0].Bounds.Top, early.Bounds.Top);
				Assert.False(early.HasTopBorder);
				Assert.True(early.HasBottomBorder && shortBox.HasTopBorder);
				// A point just inside the all-day area's top-left corner must hit-test as that
				// area.
				Point allDay = new Point(viewInfo.AllDayAreaBounds.Left + 5, viewInfo.AllDayAreaBounds.Top + 2);
				Assert.Equal(SchedulerHitTest.AllDayArea, viewInfo.CalcHitInfo(allDay, false).HitTest);
			}
		}
		// The painters draw each appointment unless a custom draw handler draws it; the subject is
		// an item laid out inside the box's borders, and header rows are as high as their captions need.
		[Fact]
		public void CustomDrawHandlerReplacesTheAppointmentPainter() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Seal scan", 1, 3);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(500, 400), DataStorage = storage, Start = Day }) {
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				AppointmentViewInfo box = viewInfo.CellContainers[0].AppointmentViewInfos.Single();
				Rectangle subject = box.Items.OfType<ViewInfoTextItem>().Single().Bounds;
				Assert.True(box.InnerBounds.Contains(subject));
				SchedulerHeader header = viewInfo.DayHeaders.Single();
				Assert.True(header.Bounds.Contains(header.TextBounds) && header.TextBounds.Height >= scheduler.Font.Height);
				// Samples the box three pixels above its bottom, centred, once before and once
				// after the handler is added. The default painter leaves that pixel white; the
				// handler fills the box red and sets Handled.
				Point inside = new Point(box.Bounds.Left + box.Bounds.Width / 2, box.Bounds.Bottom - 3);
				Assert.Equal(Color.White.ToArgb(), Render(scheduler).GetPixel(inside.X, inside.Y).ToArgb());
				scheduler.CustomDrawAppointment += (sender, e) => {
					e.Cache.FillRectangle(Color.Red, e.Bounds);
					e.Handled = true;
				};
				Assert.Equal(Color.Red.ToArgb(), Render(scheduler).GetPixel(inside.X, inside.Y).ToArgb());
			}
		}
		/// <summary>
		/// Draws the whole control at its current size into a new bitmap, which the caller reads
		/// pixels from.
		/// </summary>
		static Bitmap Render(SchedulerControl scheduler) {
			Bitmap bitmap = new Bitmap(scheduler.Width, scheduler.Height);
			scheduler.DrawToBitmap(bitmap, new Rectangle(Point.Empty, scheduler.Size));
			return bitmap;
		}
		// The control lays out synchronously, so measuring the all-day area's heights raises the
		// layout event on the control's own thread, not on pool threads.
		[Fact]
		public void AllDayAutoHeightRaisesTheLayoutEventOnTheControlsThread() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment trip = Add(storage, "Seal week", 0, 48);
			trip.AllDay = true;
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				List<int> threads = new List<int>();
				// Records the managed id of each thread that raises the event; the lock keeps the
				// list consistent should calls come from several threads.
				scheduler.CustomAppointmentLayout += (sender, e) => { lock (threads) threads.Add(Thread.CurrentThread.ManagedThreadId); };
				scheduler.DayView.AppointmentDisplayOptions.AppointmentAutoHeight = true;
				scheduler.RefreshLayout();
				Assert.NotEmpty(threads);
				Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
			}
		}
	}
}
