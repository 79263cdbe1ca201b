using System;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class GanttViewTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static Appointment Add(SchedulerDataStorage storage, string subject, int startDay, int days, int percentComplete) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(startDay), Day.AddDays(startDay + days), subject);
			appointment.PercentComplete = percentComplete;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		static SchedulerControl Gantt(SchedulerDataStorage storage) {
			SchedulerControl scheduler = new SchedulerControl { Size = new Size(840, 400), DataStorage = storage, Start = Day };
			scheduler.ActiveViewType = SchedulerViewType.Gantt;
			scheduler.RefreshLayout();
			return scheduler;
		}
		static AppointmentViewInfo Box(SchedulerControl scheduler, string subject) {
			return scheduler.GanttView.ViewInfo.CellContainers.SelectMany(c => c.AppointmentViewInfos).Single(a => a.DisplayText == subject);
		}
		static Bitmap Render(SchedulerControl scheduler) {
			Bitmap bitmap = new Bitmap(scheduler.Width, scheduler.Height);
			scheduler.DrawToBitmap(bitmap, new Rectangle(Point.Empty, scheduler.Size));
			return bitmap;
		}
		// A Gantt bar fills its completed share, from its start, in a darker shade of its back
		// colour; the rest keeps the back colour.
		[Fact]
		public void GanttBarShowsItsPercentComplete() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Seal scan", 1, 5, 40);
			using (SchedulerControl scheduler = Gantt(storage))
			using (Bitmap bitmap = Render(scheduler)) {
				Rectangle bar = Box(scheduler, "Seal scan").Bounds;
				int y = bar.Bottom - 3;
				Color back = bitmap.GetPixel(bar.Left + bar.Width * 3 / 4, y);
				Assert.Equal(GanttViewAppointmentPainter.GetBackColorForPercentComplete(back).ToArgb(), bitmap.GetPixel(bar.Left + bar.Width / 4, y).ToArgb());
				Assert.Equal(GanttViewAppointmentPainter.GetBackColorForPercentComplete(back).ToArgb(), bitmap.GetPixel(bar.Left + bar.Width * 2 / 5 - 2, y).ToArgb());
				Assert.Equal(back.ToArgb(), bitmap.GetPixel(bar.Left + bar.Width * 2 / 5 + 2, y).ToArgb());
			}
		}
	}
}
