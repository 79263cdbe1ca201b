using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;
using Xunit;

namespace Tests.PeldaTia {
	// The appointment flyout, the status band drawer and the header caption services.
	public class PrintStyleTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static T Find<T>(Control parent) where T : Control {
			foreach (Control child in parent.Controls) {
				T found = child as T ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}
		// Resting on an appointment shows its flyout beside it: subject, dates and (as the customize
		// handler asks) its location, drawn under a band the band drawer lays out; the flyout's height
		// follows its rows. A showing handler that cancels keeps it closed.
		[Fact]
		public void FlyoutShowsTheAppointmentBesideItUnlessTheShowingHandlerCancels() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(11), "Seal scan");
			appointment.Location = "Bay 3";
			storage.Appointments.Add(appointment);
			using (Form form = new Form { Size = new Size(700, 600), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) })
			using (SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day }) {
				form.Controls.Add(scheduler);
				form.Show();
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				AppointmentViewInfo box = ((DayViewInfo)scheduler.DayView.ViewInfo).CellContainers[0].AppointmentViewInfos.Single();
				bool cancel = true;
				scheduler.AppointmentFlyoutShowing += (sender, e) => e.Cancel = cancel;
				scheduler.CustomizeAppointmentFlyout += (sender, e) => e.ShowLocation = true;
				FlyoutController controller = new FlyoutController(scheduler);
				controller.ShowFlyout(box);
				Assert.Empty(form.OwnedForms);
				cancel = false;
				controller.ShowFlyout(box);
				Form flyoutForm = form.OwnedForms.Single();
				AppointmentFlyoutControl flyout = Find<AppointmentFlyoutControl>(flyoutForm);
				Assert.Equal("Seal scan", flyout.Subject);
				Assert.Equal("Bay 3", flyout.LocationText);
				Assert.Equal(Day.AddHours(9).ToShortTimeString(), flyout.StartTimeText);
				Assert.IsType<DefaultAppointmentBandDrawer>(flyout.AppointmentBandDrawer);
				Rectangle boxOnScreen = scheduler.RectangleToScreen(box.Bounds);
				Assert.Equal(boxOnScreen.Right, flyoutForm.Left);
				int withLocation = flyout.Height;
				Assert.Equal(flyout.CalcBestHeight(), withLocation);
				flyout.ShowLocationField = false;
				Assert.True(flyout.Height < withLocation, flyout.Height + " " + withLocation);
				Bitmap bitmap = new Bitmap(flyout.Width, flyout.Height);
				flyout.DrawToBitmap(bitmap, new Rectangle(Point.Empty, flyout.Size));
				AppointmentFlyoutControlViewInfo viewInfo = flyout.ViewInfo;
				Assert.True(viewInfo.BandRect.Height > 0 && viewInfo.StartDateTextRect.Top >= viewInfo.BandRect.Bottom, viewInfo.BandRect + " " + viewInfo.StartDateTextRect);
				Rectangle caption = viewInfo.StartDateCaptionRect;
				int background = bitmap.GetPixel(1, flyout.Height - 2).ToArgb();
				Assert.Contains(Enumerable.Range(caption.Left, caption.Width).SelectMany(x => Enumerable.Range(caption.Top, caption.Height).Select(y => bitmap.GetPixel(x, y).ToArgb())), argb => argb != background);
				controller.CloseAllFlyouts(true);
				Assert.Empty(form.OwnedForms);
			}
		}
			// A status strip along an appointment's side is cut by the skin's status mask: between its
		// ends the strip's outer edge (left, or right in right-to-left layouts) is cleared, and a
		// selected appointment's strip is cut wider by the skin's selection offset. The factory knows
		// only the left and top masks.
		[Fact]
		public void StatusStripIsMaskedAlongItsOuterEdge() {
			DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel = new DevExpress.LookAndFeel.UserLookAndFeel();
			DevExpress.Skins.Skin skin = DevExpress.Skins.Skin.Default;
			string name = DevExpress.Skins.SchedulerSkins.SkinAppointmentStatusLeftMask;
			DevExpress.Skins.SkinElement old = skin[name];
			skin[name] = new DevExpress.Skins.SkinElement(name) { Image = new DevExpress.Skins.SkinImage { Image = new Bitmap(4, 10) } };
			try {
				IAppointmentStatus status = SchedulerDataStorage.CreateWithoutTimers().Appointments.Statuses.GetByType(AppointmentStatusType.Busy);
				AppointmentViewInfoStatusItem item = new AppointmentViewInfoStatusItem(new AppointmentStatusViewInfo(status, Color.Black), new AppointmentStatusViewInfo(status, Color.Black));
				foreach (bool rightToLeft in new[] { false, true }) {
					AppointmentStatusImageCalculator calculator = new AppointmentStatusImageCalculatorFactory(lookAndFeel, rightToLeft).GetStatusImageCalculator(name);
					using (Bitmap strip = new Bitmap(6, 20)) {
						using (Graphics g = Graphics.FromImage(strip))
							g.Clear(Color.Blue);
						calculator.MaskStatusBitmap(strip, item, false);
						int outer = rightToLeft ? 5 : 0, inner = rightToLeft ? 4 : 1;
						Assert.All(Enumerable.Range(0, 20), y => Assert.Equal(0, strip.GetPixel(outer, y).A));
						Assert.All(Enumerable.Range(0, 20), y => Assert.Equal(255, strip.GetPixel(inner, y).A));
					}
				}
				Assert.ThrowsAny<Exception>(() => new AppointmentStatusImageCalculatorFactory(lookAndFeel, false).GetStatusImageCalculator("Other"));
			}
			finally {
				skin[name] = old;
			}
		}
	}
}
