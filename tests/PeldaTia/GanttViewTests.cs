using System;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Native;
using Xunit;

namespace Tests.PeldaTia {
	public class GanttViewTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static Appointment Add(SchedulerDataStorage storage, string subject, int startDay, int days, int percentComplete, object resourceId = null) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(startDay), Day.AddDays(startDay + days), subject);
			appointment.PercentComplete = percentComplete;
			if (resourceId != null)
				appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		static SchedulerControl Gantt(SchedulerDataStorage storage, SchedulerGroupType groupType = SchedulerGroupType.None) {
			SchedulerControl scheduler = new SchedulerControl { Size = new Size(840, 400), DataStorage = storage, Start = Day, GroupType = groupType };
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
			// A connector's vertical run keeps clear of the bars between its two: it moves past the
		// left of one that is in its way, where it ends at the dependent's start; and the
		// connectors that meet at a bar lead from one dependency on to the next (the path tracer
		// follows them from a dependency to a bar further down the chain); connectors are drawn
		// in the view's dependency appearance.
		[Fact]
		public void DependencyConnectorsGoAroundOtherBarsAndChain() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			for (int i = 1; i <= 4; i++)
				storage.Resources.Add(i, "Line " + i);
			Appointment calibration = Add(storage, "Calibration", 0, 2, 0, 1);
			Add(storage, "Audit", 1, 4, 0, 2);
			Appointment scan = Add(storage, "Seal scan", 4, 2, 0, 3);
			Appointment report = Add(storage, "Report", 7, 1, 0, 4);
			storage.SetAppointmentId(calibration, 10);
			storage.SetAppointmentId(scan, 11);
			storage.SetAppointmentId(report, 12);
			storage.AppointmentDependencies.Add(10, 11);
			storage.AppointmentDependencies.Add(11, 12);
			using (SchedulerControl scheduler = Gantt(storage, SchedulerGroupType.Resource)) {
				GanttViewInfo viewInfo = scheduler.GanttView.ViewInfo;
				Rectangle audit = Box(scheduler, "Audit").Bounds;
				DependencyViewInfo first = viewInfo.DependencyViewInfos[0], second = viewInfo.DependencyViewInfos[1];
				Rectangle from = first.Parent.Bounds, to = first.Dependent.Bounds;
				Assert.Equal(new Point(from.Right, from.Top + from.Height / 2), first.Points.First());
				Assert.Equal(new Point(to.Left, to.Top + to.Height / 2), first.Points.Last());
				Assert.Equal(first.Points[1].X, first.Points[2].X);
				Assert.Equal(audit.Left, first.Points[1].X);
				Assert.Equal((second.Parent.Bounds.Right + second.Dependent.Bounds.Left) / 2, second.Points[1].X);

				GanttAppointmentViewInfoWrapper reportBar = second.EndGanttViewInfo;
				Assert.Equal(new[] { first, second }, new DependencyViewInfoPathTracer(first, reportBar).FindPath());
				Assert.Empty(new DependencyViewInfoPathTracer(second, new GanttAppointmentViewInfoWrapper(Box(scheduler, "Audit"))).FindPath());
				scheduler.GanttView.Appearance.Dependency.ForeColor = Color.Red;
				using (Bitmap bitmap = Render(scheduler))
					Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(second.Points[1].X, (second.Points[1].Y + second.Points[2].Y) / 2).ToArgb());
			}
		}
	}
}
