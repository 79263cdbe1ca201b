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
	}
}
