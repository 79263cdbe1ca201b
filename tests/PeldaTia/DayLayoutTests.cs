using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class DayLayoutTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static Appointment Add(SchedulerDataStorage storage, string subject, double fromHour, double toHour) {
			return DayViewLayoutTests.Add(storage, subject, fromHour, toHour);
		}
		static Rectangle Box(DayViewInfo viewInfo, string subject) {
			return viewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.DisplayText == subject).Bounds;
		}
		// The day view's columns take their appointments from the view's layout context and lay
		// them out with the day view's preliminary and final calculators: the options of the
		// appointment display reach the boxes (lanes stretched or not, column padding).
		[Fact]
		public void TimeCellAppointmentsFollowTheStretchAndPaddingOptions() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "First", 9, 10);
			Add(storage, "Second", 9, 10);
			Add(storage, "Later", 10, 11);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Assert.Equal(Box(viewInfo, "Second").Right, Box(viewInfo, "Later").Right);
				int stretchedLeft = Box(viewInfo, "First").Left;

				scheduler.DayView.AppointmentDisplayOptions.StretchAppointments = false;
				scheduler.DayView.AppointmentDisplayOptions.ColumnPadding = new Padding(20, 0, 0, 0);
				scheduler.RefreshLayout();
				viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Rectangle first = Box(viewInfo, "First"), later = Box(viewInfo, "Later");
				Assert.Equal(stretchedLeft + 20, first.Left);
				Assert.Equal(first.Left, later.Left);
				Assert.True(later.Right <= Box(viewInfo, "Second").Left, "an unstretched box keeps its one lane");
			}
		}
		// An appointment of a whole day goes to the all-day area only, laid by the all-day
		// calculators across the days it covers, overlapping ones in lines of their own; where all
		// appointments are shown at the time cells, the layout context hands it to its column.
		[Fact]
		public void DayLongAppointmentsGoToTheAllDayAreaOrToTheTimeCells() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment allDay = Add(storage, "Audit day", 0, 24);
			allDay.AllDay = true;
			Appointment sealWeek = Add(storage, "Seal week", 0, 48);
			sealWeek.AllDay = true;
			Add(storage, "Seal scan", 9, 10);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				scheduler.DayView.DayCount = 2;
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Assert.Equal(new[] { "Audit day", "Seal week" }, viewInfo.AllDayAppointmentViewInfos.Select(a => a.DisplayText).OrderBy(x => x));
				Rectangle audit = viewInfo.AllDayAppointmentViewInfos.Single(a => a.DisplayText == "Audit day").Bounds;
				Rectangle week = viewInfo.AllDayAppointmentViewInfos.Single(a => a.DisplayText == "Seal week").Bounds;
				Assert.True(audit.Bottom <= week.Top || week.Bottom <= audit.Top, "overlapping all-day appointments take lines of their own");
				Assert.True(week.Left < viewInfo.CellContainers[0].Bounds.Right && week.Right > viewInfo.CellContainers[1].Bounds.Left, "a two-day appointment spans both days");
				Assert.True(audit.Right <= viewInfo.CellContainers[1].Bounds.Left);
				Assert.True(viewInfo.AllDayAreaBounds.Contains(audit) && viewInfo.AllDayAreaBounds.Contains(week));
				Assert.Equal(new[] { "Seal scan" }, viewInfo.CellContainers[0].AppointmentViewInfos.Select(a => a.DisplayText));

				// Boxes as high as their content: a subject wrapped over lines makes its box and the area higher.
				int lineHeight = week.Height, areaHeight = viewInfo.AllDayAreaBounds.Height;
				sealWeek.Subject = "Seal week: the door seals of every vehicle of the line are scanned again";
				scheduler.DayView.AppointmentDisplayOptions.AppointmentAutoHeight = true;
				scheduler.Width = 300;
				scheduler.RefreshLayout();
				viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				week = viewInfo.AllDayAppointmentViewInfos.Single(a => a.DisplayText.StartsWith("Seal week")).Bounds;
				Assert.True(week.Height > lineHeight, "a wrapped subject makes its box higher");
				Assert.True(viewInfo.AllDayAreaBounds.Height > areaHeight && viewInfo.AllDayAreaBounds.Contains(week));

				scheduler.DayView.ShowAllAppointmentsAtTimeCells = true;
				scheduler.RefreshLayout();
				viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Assert.Empty(viewInfo.AllDayAppointmentViewInfos);
				Assert.Equal(new[] { "Audit day", "Seal scan", "Seal week" }, viewInfo.CellContainers[0].AppointmentViewInfos.Select(a => a.DisplayText.Substring(0, Math.Min(9, a.DisplayText.Length))).OrderBy(x => x));
			}
		}
	}
}
