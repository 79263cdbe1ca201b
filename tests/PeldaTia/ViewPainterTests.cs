using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class ViewPainterTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static Bitmap Paint(ViewPainter painter, SchedulerViewInfoBase viewInfo, Size size) {
			Bitmap bitmap = new Bitmap(size.Width, size.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				cache.FillRectangle(Color.White, new Rectangle(Point.Empty, size));
				painter.Draw(cache, viewInfo);
			}
			return bitmap;
		}
		// The painter of the day view draws the view the control laid out: headers, the columns of
		// time cells and the appointment boxes over them; a view that suppresses its appointments
		// (as the dragging animator asks) keeps its cells and headers but shows no box.
		[Fact]
		public void DayViewPainterDrawsTheLaidOutViewAndLeavesOutSuppressedAppointments() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment audit = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(11), "Door gap audit");
			storage.Appointments.Add(audit);
			using (Form form = new Form { ClientSize = new Size(600, 500) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day };
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.ActiveView.ViewInfo;
				Rectangle box = viewInfo.CellContainers.Single().AppointmentViewInfos.Single().Bounds;
				Point inBox = new Point(box.Left + box.Width / 2, box.Top + box.Height / 2);
				DayViewPainter painter = new DayViewPainterOffice2003(false);
				painter.Initialize();
				Color withAppointment, withoutAppointment;
				using (Bitmap bitmap = Paint(painter, viewInfo, scheduler.ClientSize))
					withAppointment = bitmap.GetPixel(inBox.X, inBox.Y);
				scheduler.ActiveView.SuppressDrawAppointments = true;
				using (Bitmap bitmap = Paint(painter, viewInfo, scheduler.ClientSize)) {
					withoutAppointment = bitmap.GetPixel(inBox.X, inBox.Y);
					Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(viewInfo.DateHeaders[0].Bounds.Left + 3, viewInfo.DateHeaders[0].Bounds.Top + 3).ToArgb());
				}
				Assert.NotEqual(withAppointment.ToArgb(), withoutAppointment.ToArgb());
				Assert.NotEqual(Color.White.ToArgb(), withoutAppointment.ToArgb());
			}
		}
	}
}
