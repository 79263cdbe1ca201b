using System;
using System.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Services.Internal;
using Xunit;

namespace Tests.PeldaTia {
	public class TimeRegionTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static Appointment Add(SchedulerDataStorage storage, AppointmentType type, DateTime start, TimeSpan duration, object resourceId) {
			Appointment appointment = storage.CreateAppointment(type, start, duration, "Check");
			appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		static void Host(SchedulerDataStorage storage, Action<SchedulerControl, AppointmentRestrictionService> check) {
			storage.TimeZoneId = "UTC";
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				scheduler.InnerControl.ClientTimeZone = TimeZoneInfo.Utc;
				check(scheduler, scheduler.GetService<AppointmentRestrictionService>());
			}
		}
		// A daily read-only lunch region of one resource locks that resource's appointments in
		// any day's lunch hour, but not another resource's, nor the hours around it, nor a day
		// that is an exception of the region.
		[Fact]
		public void RecurringRegionLocksItsResourcesAppointmentsOnEveryDay() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			Appointment lunchCheck = Add(storage, AppointmentType.Normal, Day.AddDays(3).AddHours(12.25), TimeSpan.FromMinutes(30), 1);
			Appointment otherBench = Add(storage, AppointmentType.Normal, Day.AddDays(3).AddHours(12.25), TimeSpan.FromMinutes(30), 2);
			Appointment morningCheck = Add(storage, AppointmentType.Normal, Day.AddDays(3).AddHours(9), TimeSpan.FromHours(1), 1);
			Host(storage, (scheduler, restrictions) => {
				TimeRegion lunch = new TimeRegion { Start = Day.AddHours(12), End = Day.AddHours(13), Editable = false };
				lunch.Recurrence = new RecurrenceInfo { Start = Day.AddHours(12), Type = RecurrenceType.Daily, Periodicity = 1, Range = RecurrenceRange.NoEndDate };
				lunch.ResourceIds.Add(1);
				scheduler.TimeRegions.Add(lunch);
				Assert.False(restrictions.CanEditAppointment(lunchCheck));
				Assert.True(restrictions.CanEditAppointment(otherBench));
				Assert.True(restrictions.CanEditAppointment(morningCheck));
				lunch.ExceptionDates.Add(Day.AddDays(3).AddHours(12));
				Assert.True(restrictions.CanEditAppointment(lunchCheck));
			});
		}
		// An appointment partly in a read-only region is locked, partly in an editable one it is
		// left to the other rules; a later region that holds it wholly decides over an earlier
		// one; a recurring appointment is locked when one of its occurrences meets a read-only
		// region.
		[Fact]
		public void OverlapsLaterRegionsAndRecurringAppointmentsAreDecided() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment review = Add(storage, AppointmentType.Normal, Day.AddHours(9), TimeSpan.FromHours(2), null);
			Appointment daily = Add(storage, AppointmentType.Pattern, Day.AddHours(9), TimeSpan.FromMinutes(30), null);
			RecurrenceInfo rule = (RecurrenceInfo)daily.RecurrenceInfo;
			rule.Type = RecurrenceType.Daily;
			rule.Range = RecurrenceRange.OccurrenceCount;
			rule.OccurrenceCount = 5;
			Host(storage, (scheduler, restrictions) => {
				TimeRegion morning = new TimeRegion { Start = Day.AddHours(8), End = Day.AddHours(10), Editable = false };
				scheduler.TimeRegions.Add(morning);
				Assert.False(restrictions.CanEditAppointment(review));
				morning.Editable = true;
				Assert.True(restrictions.CanEditAppointment(review));
				morning.Editable = false;
				scheduler.TimeRegions.Add(new TimeRegion { Start = Day.AddHours(8), End = Day.AddHours(12), Editable = true });
				Assert.True(restrictions.CanEditAppointment(review));

				scheduler.TimeRegions.Clear();
				TimeRegion audit = new TimeRegion { Start = Day.AddDays(2).AddHours(14), End = Day.AddDays(2).AddHours(15), Editable = false };
				scheduler.TimeRegions.Add(audit);
				Assert.True(restrictions.CanEditAppointment(daily));
				audit.Start = Day.AddDays(2).AddHours(8);
				audit.End = Day.AddDays(2).AddHours(10);
				Assert.False(restrictions.CanEditAppointment(daily));
			});
		}
	}
}
