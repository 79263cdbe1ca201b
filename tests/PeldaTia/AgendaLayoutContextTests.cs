/*
 * Checks that a layout context caches, per visible day, the appointments a view shows.
 * DaysLayoutContext feeds LayoutContextBase one interval per visible day through its three
 * overrides, all built from the Days property. The test fills a storage, sets the day view's Start
 * and DayCount, builds the context on that view and calls UpdateVisibleAppointmentsCache. Only
 * then does it read each day through Subjects, so every read comes from the filled cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using Xunit;

namespace Tests.PeldaTia {
	public class AgendaLayoutContextTests {
		// A layout context with one interval per day the view shows, for any resource, so that the
		// test lays the base out by itself.
		class DaysLayoutContext : LayoutContextBase {
			public DaysLayoutContext(SchedulerViewBase view) : base(view) { }
			/// <summary>
			/// Read anew from the view on each access, so the overrides follow the view's current
			/// Start and DayCount.
			/// </summary>
			IEnumerable<TimeInterval> Days { get { return View.GetVisibleIntervals().Cast<TimeInterval>().ToList(); } }
			protected override IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
				// Each day is paired with a null resource, so the same day intervals serve every
				// resource.
				return Days.Select(day => IntervalObject.Create(day, null));
			}
			protected override IEnumerable<TimeIntervalWrapper> GetViewBasedIntervals() {
				return Days.Select(day => new TimeIntervalWrapper(day));
			}
			/// <summary>
			/// An appointment that overlaps no visible day gets no interval here, as with the one
			/// five days on.
			/// </summary>
			protected override IEnumerable<TimeInterval> SnapAppointmentIntervalToViewBasedBounds(TimeInterval interval) {
				return Days.Where(day => day.IntersectsWithExcludingBoundsEx(interval)).ToList();
			}
		}
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static string[] Subjects(LayoutContextBase context, int dayIndex) {
			// A whole day from midnight: dayIndex 1 covers the 24 hours starting one day after
			// Day.
			TimeInterval day = new TimeInterval(Day.AddDays(dayIndex), TimeSpan.FromDays(1));
			return context.GetAppointments(day, null, CancellationToken.None).Cast<Appointment>().Select(apt => apt.Subject).ToArray();
		}
		// The context loads the storage's appointments of each day the view shows, in time order,
		// with a daily pattern's occurrences (not its deleted one) and nothing outside the view;
		// an appointment added later goes to its day.
		[Fact]
		public void LayoutContextCachesTheAppointmentsOfEachVisibleDay() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(10), "Review"));
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(2).AddHours(13), Day.AddDays(2).AddHours(14), "Audit"));
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(5).AddHours(9), Day.AddDays(5).AddHours(10), "Later"));
			// Daily from 7:00 for 15 minutes with five occurrences, one on each of the first five
			// days; with the third deleted below, the three visible days hold it on days 0 and 1
			// only.
			Appointment daily = storage.CreateAppointment(AppointmentType.Pattern, Day.AddHours(7), TimeSpan.FromMinutes(15), "Calibration");
			RecurrenceInfo rule = (RecurrenceInfo)daily.RecurrenceInfo;
			rule.Type = RecurrenceType.Daily;
			rule.Range = RecurrenceRange.OccurrenceCount;
			rule.OccurrenceCount = 5;
			storage.Appointments.Add(daily);
			daily.CreateException(AppointmentType.DeletedOccurrence, 2);
			// The deleted occurrence is stored as its own item, after the pattern it belongs to.
			storage.Appointments.Add(daily.FindException(2));
			using (SchedulerControl scheduler = new SchedulerControl { DataStorage = storage }) {
				scheduler.Start = Day;
				scheduler.DayView.DayCount = 3;
				// Built after Start and DayCount are set, since Days reads them from the view.
				DaysLayoutContext context = new DaysLayoutContext(scheduler.DayView);
				context.UpdateVisibleAppointmentsCache();
				// Time order: Calibration at 7:00 comes before Review at 9:00.
				Assert.Equal(new[] { "Calibration", "Review" }, Subjects(context, 0));
				Assert.Equal(new[] { "Calibration" }, Subjects(context, 1));
				Assert.Equal(new[] { "Audit" }, Subjects(context, 2));
				// Four items: two Calibration occurrences, Review and Audit; Later, five days on,
				// lies outside the view.
				Assert.Equal(4, context.GetAllAppointmentsAndWait().Count);
				Assert.Empty(Subjects(context, 5));
				// Added to the context only, not to the storage; at 11:00 it sorts after the 7:00
				// Calibration.
				context.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(1).AddHours(11), Day.AddDays(1).AddHours(12), "Walkthrough"));
				Assert.Equal(new[] { "Calibration", "Walkthrough" }, Subjects(context, 1));
			}
		}
	}
}
