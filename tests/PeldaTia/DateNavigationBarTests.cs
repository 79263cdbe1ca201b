/*
 * Drives a date navigation bar attached to a scheduler in a shown form, as a user would, and
 * checks the scheduler and the bar's caption after each step. Find digs the bar's buttons and
 * label out of its panel by type and name. Steps run in one order and each starts from the dates
 * and view the previous step left, so moving or removing one changes what the later asserts
 * expect.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.DalratraBars;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.Controls;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Design;
using DevExpress.Utils.Menu;
using Xunit;

namespace Tests.PeldaTia {
	public class DateNavigationBarTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		/// <summary>
		/// Depth-first: a control is checked before its children, and the first match wins; null
		/// comes back when nothing matches.
		/// </summary>
		static T Find<T>(Control parent, string name) where T : Control {
			foreach (Control control in parent.Controls) {
				if (control is T && control.Name == name)
					return (T)control;
				T inner = Find<T>(control, name);
				if (inner != null)
					return inner;
			}
			return null;
		}
		// A form hosts a scheduler with a date navigation bar bound to it: the bar sits above the view
		// and shows the visible dates as its caption; its forward, back and today buttons move the
		// scheduler through the command factory, and the caption follows (a range in the work week view);
		// its calendar button drops a date navigator down that selects the visible days and shows the
		// days holding appointments in bold; its view selector drops the views down and switches to the one picked.
		[Fact]
		public void BarShowsTheVisibleDatesAndItsButtonsMoveTheScheduler() {
			// Captions such as "March 2, 2026" depend on the thread's culture, so en-US is set
			// here and the old culture is put back in the finally block for tests that run later
			// on this thread.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			try {
				using (Form form = new Form { ClientSize = new Size(800, 600) }) {
					SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
					storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(3).AddHours(9), Day.AddDays(3).AddHours(10), "Door gap audit"));
					SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day };
					scheduler.DateNavigationBar = new SchedulerDateNavigationBar(scheduler) { ShowTodayButton = true };
					scheduler.DateNavigationBar.CalendarButton.Show = true;
					scheduler.DateNavigationBar.ShowViewSelectorButton = true;
					form.Controls.Add(scheduler);
					form.Show();
					// Lets the shown form lay out, so the panel's bounds and the caption are set
					// before they are read.
					Application.DoEvents();
					scheduler.Refresh();

					Control panel = scheduler.DateNavigationBar.Panel;
					SchedulerLabelControl caption = Find<SchedulerLabelControl>(panel, "lblInterval");
					SchedulerSimpleCommandButton next = Find<SchedulerSimpleCommandButton>(panel, "btnNext");
					SchedulerSimpleCommandButton prev = Find<SchedulerSimpleCommandButton>(panel, "btnPrev");
					SchedulerSimpleCommandButton today = Find<SchedulerSimpleCommandButton>(panel, "btnToday");
					Assert.Same(scheduler, panel.Parent);
					Assert.Equal("March 2, 2026", caption.Text);
					Assert.True(today.Visible);
					// The bar sits at the top of the scheduler, and the view starts below its
					// bottom edge.
					Assert.Equal(0, panel.Top);
					Assert.True(panel.Height > 0);
					Assert.True(scheduler.ViewBounds.Top >= panel.Bottom);
					Assert.True(next.Bounds.Left > prev.Bounds.Right);

					next.PerformClick();
					scheduler.Refresh();
					Assert.Equal(Day.AddDays(1), scheduler.Start);
					Assert.Equal("March 3, 2026", caption.Text);

					// Only the view changes here: the work week holding March 3 (a Tuesday) runs
					// Monday March 2 to Friday March 6.
					scheduler.ActiveViewType = SchedulerViewType.WorkWeek;
					scheduler.Refresh();
					Assert.Equal("March 2 - 6, 2026", caption.Text);

					DropDownButton calendarButton = Find<DropDownButton>(panel, "btnDateNavigator");
					Assert.True(calendarButton.Visible);
					calendarButton.ShowDropDown();
					DateNavigator calendar = (DateNavigator)((PopupControlContainer)calendarButton.DropDownControl).Controls[0];
					Assert.Equal(Day, calendar.SelectionStart);
					// The five selected work days, March 2 to 6, give a largest end date of March
					// 7.
					Assert.Equal(Day.AddDays(5), calendar.SelectedRanges.Cast<DateRange>().Max(r => r.EndDate));
					// Only March 5 holds an appointment, so March 6 must not be bold.
					Assert.True(calendar.SpecialDateProvider.IsSpecialDate(Day.AddDays(3), DateEditCalendarViewType.MonthInfo));
					Assert.False(calendar.SpecialDateProvider.IsSpecialDate(Day.AddDays(4), DateEditCalendarViewType.MonthInfo));
					calendarButton.HideDropDown();
					Application.DoEvents();
					// Hiding the drop-down takes the navigator back out of its container.
					Assert.Empty(((PopupControlContainer)calendarButton.DropDownControl).Controls);

					// Back moves a whole week: March 2 - 6 becomes February 23 - 27.
					prev.PerformClick();
					scheduler.Refresh();
					Assert.Equal("February 23 - 27, 2026", caption.Text);

					DropDownButton viewSelector = Find<DropDownButton>(panel, "btnViewSelector");
					Assert.Equal("WorkWeek", viewSelector.Text);
					viewSelector.ShowDropDown();
					DXPopupMenu views = (DXPopupMenu)viewSelector.DropDownControl;
					// The menu's click handler is called directly with the item captioned "Month".
					views.OnItemClick(views.Items.First(i => i.Caption == "Month"));
					Assert.Equal(SchedulerViewType.Month, scheduler.ActiveViewType);
					Assert.Equal("Month", viewSelector.Text);

					today.PerformClick();
					scheduler.Refresh();
					// The month view spans several weeks, so the test only needs today's date to
					// be among the start dates of its visible intervals.
					Assert.Contains(DateTime.Today, scheduler.ActiveView.GetVisibleIntervals().Select(i => i.Start.Date));
				}
			}
			finally {
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
