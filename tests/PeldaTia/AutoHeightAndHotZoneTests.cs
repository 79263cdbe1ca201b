using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;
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
		// Each brush gets its own brushed copy of a skin element: the skin's element and the
		// entries of other brushes keep their own images.
		[Fact]
		public void BrushedSkinElementsAreCopiesOfTheSkinsElement() {
			using (SchedulerControl scheduler = new SchedulerControl())
			using (Brush red = new SolidBrush(Color.Red))
			using (Brush blue = new SolidBrush(Color.Blue)) {
				Type cacheType = typeof(SchedulerControl).Assembly.GetType("DevExpress.PeldaTia.Native.ColoredSkinElementCache");
				object cache = Activator.CreateInstance(cacheType, true);
				MethodInfo get = cacheType.GetMethod("GetBrushedSkinElementInfo");
				Func<Brush, SkinElementInfo> brushed = brush => (SkinElementInfo)get.Invoke(cache, new object[] { SchedulerSkins.SkinLabelCircle, brush, Color.White, scheduler.LookAndFeel, new Rectangle(0, 0, 8, 8) });
				SkinElementInfo redInfo = brushed(red);
				brushed(blue);
				Assert.Equal(Color.Red.ToArgb(), ((Bitmap)redInfo.GetActualImage()).GetPixel(4, 4).ToArgb());
				Assert.Null(Skin.Default[SchedulerSkins.SkinLabelCircle].GetActualImage());
			}
		}
	}
}
