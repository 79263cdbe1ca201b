using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Animation.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class AnimationTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static void Host(SchedulerViewType viewType, Action<SchedulerControl, SchedulerAnimationManager> check) {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(10), "Door gap audit"));
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(36).AddHours(9), Day.AddDays(36).AddHours(10), "Seal scan"));
			using (Form form = new Form { ClientSize = new Size(700, 500) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, FirstDayOfWeek = DayOfWeek.Monday, ActiveViewType = viewType };
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				check(scheduler, (SchedulerAnimationManager)scheduler.AnimationManager);
			}
		}
		static Bitmap Frame(SchedulerAnimationEffect effect, float t) {
			Bitmap bitmap = new Bitmap(effect.Control.ClientSize.Width, effect.Control.ClientSize.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics))
				effect.OnPaint(cache, t);
			return bitmap;
		}
		static bool SameRow(Bitmap a, int ya, Bitmap b, int yb, Rectangle bounds) {
			for (int x = bounds.Left; x < bounds.Right; x += 3)
				if (a.GetPixel(x, ya).ToArgb() != b.GetPixel(x, yb).ToArgb())
					return false;
			return true;
		}
		// Moving the hosted month view on by five weeks scrolls the weeks up: the control paints the
		// effect's frames, from the old month (t = 0) with the old weeks moving up as the new ones come
		// in from below, to the new month (t = 1); the animator ends the effect and the control shows
		// the new month.
		[Fact]
		public void MonthViewMovedOnScrollsTheWeeksUpIntoTheNextMonth() {
			Host(SchedulerViewType.Month, (scheduler, manager) => {
				Assert.Null(manager.Effect);
				scheduler.Start = Day.AddDays(35);
				scheduler.Refresh();
				VerticalScrollEffect effect = Assert.IsType<VerticalScrollEffect>(manager.Effect);
				Rectangle cells = effect.ScrollBounds;
				Assert.Equal(-cells.Height, effect.ScrollDelta);
				Bitmap prev = effect.PrevAnimationInfo.BitmapInfo.Bitmap;
				Bitmap current = effect.CurrentAnimationInfo.BitmapInfo.Bitmap;
				int y = cells.Top + cells.Height / 5 + 5;
				Assert.False(SameRow(prev, y, current, y, cells));
				Assert.True(SameRow(Frame(effect, 0), y, prev, y, cells));
				Assert.True(SameRow(Frame(effect, 1), y, current, y, cells));
				// Halfway the old weeks have moved up by three quarters of the area.
				int moved = (int)Math.Round(cells.Height * 0.75);
				Assert.True(SameRow(Frame(effect, 0.5f), cells.Top + 3, prev, cells.Top + 3 + moved, cells));
				DateTime until = DateTime.Now.AddSeconds(3);
				while (manager.Effect != null && DateTime.Now < until)
					Application.DoEvents();
				Assert.Null(manager.Effect);
			});
		}
		// Which changes are animated and how: a change of grouping fades; in the month view a
		// change of the week count fades; a later date in the timeline (and the Gantt view) comes in
		// from the right, the cells moving by the days moved; nothing is animated while the
		// animation service is locked.
		[Fact]
		public void ChangesAnimateByTheEffectTheirViewGives() {
			Host(SchedulerViewType.Day, (scheduler, manager) => {
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.Refresh();
				Assert.IsType<FadeEffect>(manager.Effect);
				manager.CompleteAnimation();
				Assert.Null(manager.Effect);

				scheduler.ActiveViewType = SchedulerViewType.Month;
				scheduler.Refresh();
				Assert.Null(manager.Effect);
				scheduler.MonthView.WeekCount = 3;
				scheduler.Refresh();
				Assert.IsType<FadeEffect>(manager.Effect);
				manager.CompleteAnimation();

				foreach (SchedulerViewType viewType in new[] { SchedulerViewType.Timeline, SchedulerViewType.Gantt }) {
					scheduler.ActiveViewType = viewType;
					scheduler.Refresh();
					scheduler.Start = scheduler.Start.AddDays(7);
					scheduler.Refresh();
					HorizontalScrollEffect scroll = Assert.IsType<HorizontalScrollEffect>(manager.Effect);
					// The new first day was in view: the cells move on by the week, not by the whole
					// area, and at the end the days that came in from the right are the new ones.
					Assert.InRange(scroll.ScrollDelta, -scroll.ScrollBounds.Width + 1, -1);
					Rectangle cameIn = Rectangle.FromLTRB(scroll.ScrollBounds.Right + scroll.ScrollDelta, scroll.ScrollBounds.Top, scroll.ScrollBounds.Right, scroll.ScrollBounds.Bottom);
					int y = scroll.ScrollBounds.Top + 8;
					Assert.True(SameRow(Frame(scroll, 1), y, scroll.CurrentAnimationInfo.BitmapInfo.Bitmap, y, cameIn));
					manager.CompleteAnimation();
				}

				scheduler.GetService<IAnimationService>().Lock();
				scheduler.Start = scheduler.Start.AddDays(7);
				scheduler.Refresh();
				Assert.Null(manager.Effect);
			});
		}
	}
}
