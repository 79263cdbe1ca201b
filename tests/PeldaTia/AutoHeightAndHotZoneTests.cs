using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using Xunit;

namespace Tests.PeldaTia {
	public class AutoHeightAndHotZoneTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		// The control lays out synchronously, so measuring the all-day area's heights raises the
		// layout event on the control's own thread, not on pool threads.
		[Fact]
		public void AllDayAutoHeightRaisesTheLayoutEventOnTheControlsThread() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment trip = DayViewLayoutTests.Add(storage, "Seal week", 0, 48);
			trip.AllDay = true;
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				List<int> threads = new List<int>();
				scheduler.CustomAppointmentLayout += (sender, e) => { lock (threads) threads.Add(Thread.CurrentThread.ManagedThreadId); };
				scheduler.DayView.AppointmentDisplayOptions.AppointmentAutoHeight = true;
				scheduler.RefreshLayout();
				Assert.NotEmpty(threads);
				Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
			}
		}
		// The timeline's resource hot zone scrolls on every third call, forcing the query only
		// while it scrolls: the flag has its old value again afterwards.
		[Fact]
		public void TimelineResourceHotZoneGivesTheForcedQueryItsOldValueBack() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			for (int i = 0; i < 10; i++)
				storage.Resources.Add(i, "Gauge " + i);
			using (Form form = new Form { ClientSize = new Size(840, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, GroupType = SchedulerGroupType.Resource };
				scheduler.ActiveViewType = SchedulerViewType.Timeline;
				scheduler.TimelineView.ResourcesPerPage = 3;
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				SchedulerTimelineViewScrollResourceForwardHotZone zone = new SchedulerTimelineViewScrollResourceForwardHotZone(scheduler.MouseHandler);
				for (int i = 0; i < 3; i++)
					zone.PerformAutoScroll();
				Assert.Equal(1, scheduler.TimelineView.FirstVisibleResourceIndex);
				Assert.False(scheduler.InnerControl.ForceQueryAppointments);
			}
		}
	}
}
