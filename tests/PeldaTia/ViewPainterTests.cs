/*
 * Tests of view painting and header tab layout, run on a scheduler subclass that registers one
 * paint style of its own. That style creates an initialized painter for each view type except the
 * year view. Painting goes through the Paint helper, which fills a bitmap with white and lets a
 * painter draw a view info that the hosted control has laid out; the tests then read pixels at
 * known bounds. The tab tests work on a graphics cache over a small bitmap: a preliminary layout
 * measures the captions, and CalcLayout then fits the tabs to their bounds.
 */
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
		// The Office 2003 look for the views whose painters are in the build.
		class Office2003Style : SchedulerPaintStyle {
			public override string Name { get { return "Office2003"; } }
			/// <summary>
			/// Each factory method runs the painter through this helper, so every painter is
			/// initialized before it is returned.
			/// </summary>
			static ViewPainter Initialized(ViewPainter painter) { painter.Initialize(); return painter; }
			public override ViewPainter CreateDayViewPainter(bool rightToLeft) { return Initialized(new DayViewPainterOffice2003(rightToLeft)); }
			public override ViewPainter CreateWorkWeekViewPainter(bool rightToLeft) { return Initialized(new WorkWeekViewPainterOffice2003(rightToLeft)); }
			public override ViewPainter CreateWeekViewPainter(bool rightToLeft) { return Initialized(new WeekViewPainterOffice2003(rightToLeft)); }
			public override ViewPainter CreateMonthViewPainter(bool rightToLeft) { return Initialized(new MonthViewPainterOffice2003(rightToLeft)); }
			public override ViewPainter CreateTimelineViewPainter(bool rightToLeft) { return Initialized(new TimelineViewPainterOffice2003(rightToLeft)); }
			public override ViewPainter CreateGanttViewPainter(bool rightToLeft) { return Initialized(new GanttViewPainterOffice2003(rightToLeft)); }
			public override ViewPainter CreateYearViewPainter(bool rightToLeft) { return null; }
			public override ViewPainter CreateAgendaViewPainter(bool rightToLeft) { return Initialized(new DevExpress.PeldaTia.Drawing.Internal.AgendaViewPainterOffice2003(rightToLeft)); }
			public override DateNavigationBarPainter CreateDateNavigationBarPainter() { return new DateNavigationBarPainter(false); }
			protected override DevExpress.LookAndFeel.UserLookAndFeel CreateUserLookAndFeel() { return new DevExpress.LookAndFeel.UserLookAndFeel(); }
		}
		class Office2003Scheduler : SchedulerControl {
			/// <summary>
			/// The base method is not called, so the style above is the only one this control
			/// registers.
			/// </summary>
			protected override void RegisterPaintStyles() {
				RegisterPaintStyle(new Office2003Style());
			}
		}
		/// <summary>
		/// The white fill makes any pixel the painter leaves untouched read as white, which is what
		/// the assertions compare against.
		/// </summary>
		static Bitmap Paint(ViewPainter painter, SchedulerViewInfoBase viewInfo, Size size) {
			Bitmap bitmap = new Bitmap(size.Width, size.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				cache.FillRectangle(Color.White, new Rectangle(Point.Empty, size));
				painter.Draw(cache, viewInfo);
			}
			return bitmap;
		}
		// The control's paint style gives the day view its painter, which draws the view the control
		// laid out: headers, the columns of time cells and the appointment boxes over them; a view
		// that suppresses its appointments (as the dragging animator asks) keeps its cells and
		// headers but shows no box.
		[Fact]
		public void DayViewPainterDrawsTheLaidOutViewAndLeavesOutSuppressedAppointments() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment audit = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(11), "Door gap audit");
			storage.Appointments.Add(audit);
			using (Form form = new Form { ClientSize = new Size(600, 500) }) {
				SchedulerControl scheduler = new Office2003Scheduler { Dock = DockStyle.Fill, DataStorage = storage, Start = Day };
				// The shown rows start at 8:00, so the 9:00 to 11:00 appointment lies in sight.
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				// Layout is refreshed after the form is shown and its messages are pumped, so the
				// view info holds the final bounds of the shown control.
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.ActiveView.ViewInfo;
				Rectangle box = viewInfo.CellContainers.Single().AppointmentViewInfos.Single().Bounds;
				// The centre of the appointment box is the pixel both drawings are probed at.
				Point inBox = new Point(box.Left + box.Width / 2, box.Top + box.Height / 2);
				DayViewPainter painter = Assert.IsType<DayViewPainterOffice2003>(viewInfo.Painter);
				Color withAppointment, withoutAppointment;
				using (Bitmap bitmap = Paint(painter, viewInfo, scheduler.ClientSize))
					withAppointment = bitmap.GetPixel(inBox.X, inBox.Y);
				// Only this flag changes between the drawings; the same view info and the same
				// painter draw again.
				scheduler.ActiveView.SuppressDrawAppointments = true;
				using (Bitmap bitmap = Paint(painter, viewInfo, scheduler.ClientSize)) {
					withoutAppointment = bitmap.GetPixel(inBox.X, inBox.Y);
					// A point 3 pixels inside the first date header must still be painted, so
					// headers are kept when appointments are suppressed.
					Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(viewInfo.DateHeaders[0].Bounds.Left + 3, viewInfo.DateHeaders[0].Bounds.Top + 3).ToArgb());
				}
				// The centre pixel differs between the two drawings and is still not white, so the
				// cell under the box is painted once the box is gone.
				Assert.NotEqual(withAppointment.ToArgb(), withoutAppointment.ToArgb());
				Assert.NotEqual(Color.White.ToArgb(), withoutAppointment.ToArgb());
			}
		}
		// A resource tab takes the width its caption, paddings and borders need, and no more than
		// the bounds the tab area gives it.
		[Fact]
		public void HeaderTabTakesTheWidthOfItsCaptionWithinItsBounds() {
			using (SchedulerControl scheduler = new Office2003Scheduler())
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				// Bounds of 500 by 30 give more room than the caption needs, so the tab narrows to
				// its own width.
				SchedulerHeaderTab tab = new SchedulerHeaderTab(new BaseHeaderAppearance(), new SchedulerResourceHeaderOptions(), scheduler.DayView) { Caption = "Gauge bench" };
				SchedulerHeaderTabPainter painter = new SchedulerHeaderTabPainter(false, null);
				tab.Bounds = new Rectangle(10, 0, 500, 30);
				// Measures the caption; CalcLayout then sets the final bounds from this result.
				SchedulerHeaderPreliminaryLayoutResult result = tab.CalculateHeaderPreliminaryLayout(cache, painter);
				tab.CalcLayout(cache, result);
				Assert.True(result.TextSize.Width > result.TextSize.Height, "the caption of a tab runs along it");
				// The expected width is the text width, plus 6 pixels of padding and 1 pixel of
				// border on each side, plus the separator and its padding on both sides. The left
				// edge and the height stay as given.
				Assert.Equal(new Rectangle(10, 0, result.TextSize.Width + 6 + 6 + 1 + 1 + painter.HeaderSeparatorWidth + 2 * painter.HeaderSeparatorPadding, 30), tab.Bounds);
				Assert.True(tab.ContentBounds.Width >= result.TextSize.Width);
				// The same measurement is reused with bounds narrower than the tab needs; the
				// width stays at 20, the limit the bounds set.
				tab.Bounds = new Rectangle(10, 0, 20, 30);
				tab.CalcLayout(cache, result);
				Assert.Equal(20, tab.Bounds.Width);
			}
		}
		/// <summary>
		/// Lays out three tabs with captions of falling length in a 40-pixel-high area at (5, 5) of
		/// the given width, and returns their bounds in order. The painter comes from the day view,
		/// so the tab area painter belongs to the registered style.
		/// </summary>
		static Rectangle[] LayOutTabs(SchedulerControl scheduler, GraphicsCache cache, int width) {
			DayViewPainter painter = (DayViewPainter)scheduler.DayView.ViewInfo.Painter;
			TabArea area = new TabArea(new BaseHeaderAppearance(), scheduler.DayView);
			foreach (string caption in new[] { "Gauge bench and seal line", "Seal line", "Arm" })
				area.HeaderTabs.Add(new SchedulerHeaderTab(new BaseHeaderAppearance(), new SchedulerResourceHeaderOptions(), scheduler.DayView) { Caption = caption });
			area.Bounds = new Rectangle(5, 5, width, 40);
			area.CalcLayout(cache, area.CalculateHeaderPreliminaryLayout(cache, painter.TabAreaPainter));
			return area.HeaderTabs.Select(x => x.Bounds).ToArray();
		}
		// The tab area places its tabs side by side from its left edge, each as wide as its caption
		// needs; where they do not all fit, the tabs wider than an equal share give up width and the
		// narrow ones keep theirs.
		[Fact]
		public void TabAreaFitsItsTabsByShrinkingTheWideOnes() {
			using (SchedulerControl scheduler = new Office2003Scheduler())
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				// At 600 pixels all three tabs fit at the widths their captions need.
				Rectangle[] wide = LayOutTabs(scheduler, cache, 600);
				Assert.InRange(wide[0].Left, 5, 10);
				Assert.True(wide[0].Width > wide[1].Width && wide[1].Width > wide[2].Width);
				Assert.True(wide[1].Left >= wide[0].Right - 1 && wide[2].Left >= wide[1].Right - 1, "tabs stand side by side");
				// At 200 pixels they do not fit, so the widest tab gives up width while the
				// shortest keeps the width it had in the wide layout.
				Rectangle[] narrow = LayOutTabs(scheduler, cache, 200);
				// The last tab still ends inside the area's right edge, at 5 plus 200, which is
				// 205.
				Assert.True(narrow[2].Right <= 5 + 200);
				Assert.True(narrow[0].Width < wide[0].Width);
				Assert.Equal(wide[2].Width, narrow[2].Width);
			}
		}
	}
}
