/*
 * Decides whether appointments, or a resource's time interval, may be edited, based on an ordered
 * list of time regions. Each check finds the regions that apply to the interval and resources,
 * then takes the answer from the Customize event or the region's Editable flag. Results have three
 * values: false forbids editing, true allows it, and null means no region decided. Recurring
 * patterns are checked only over a span capped by TimeRegionValidationInterval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Internal.Implementations;

namespace DevExpress.PeldaTia.Internal {
	internal class TimeRegionController {
		public TimeRegionController(IList<TimeRegion> timeRegion) {
			TimeRegions = timeRegion;
		}
		public TimeSpan TimeRegionValidationInterval { get; set; } = SchedulerOptionsBehavior.DefaultTimeRegionValidationInterval;
		public TimeZoneHelper TimeZoneHelper { get; set; }
		IList<TimeRegion> TimeRegions { get; set; }
		public event EventHandler<TimeRegionCustomizeEventArgs> Customize;
		/// <summary>
		/// The first false returns at once. The result is true if at least one appointment got
		/// true, and null when the collection is empty or no region applied to any appointment.
		/// </summary>
		public bool? CanEdit(AppointmentBaseCollection appointments) {
			bool hasAnyEditable = false;
			foreach (Appointment apt in appointments) {
				bool? appointmentCanEdit = CanEdit(apt);
				if (appointmentCanEdit == null)
					continue;
				if (appointmentCanEdit.Value == false)
					return appointmentCanEdit;
				hasAnyEditable = true;
			}
			return hasAnyEditable ? true : null;
		}
		public bool? CanEdit(Appointment apt) {
			if (TimeRegions.Count <= 0)
				return null;
			// For a recurring pattern the whole sequence is checked, but its duration is cut to
			// TimeRegionValidationInterval so an endless recurrence still has a finite span.
			if (apt.Type == AppointmentType.Pattern) {
				TimeInterval sequence = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo).CalcSequenceInterval(apt);
				if (sequence.Duration > TimeRegionValidationInterval)
					sequence.Duration = TimeRegionValidationInterval;
				return CanEditAppointment(apt, sequence, apt.ResourceIds);
			}
			return CanEditAppointment(apt, new TimeInterval(apt.Start, apt.End), apt.ResourceIds);
		}
		public bool? CanEdit(TimeInterval interval, Resource resource) {
			TimeInterval constrained = interval;
			AppointmentResourceIdCollection resourceIds = new AppointmentResourceIdCollection();
			resourceIds.Add(resource.Id);
			return CanEditAppointment(null, constrained, resourceIds);
		}
		/// <summary>
		/// Regions are walked from last to first, so a later region in the list decides before an
		/// earlier one. A region with no resource ids applies to every resource. A region that
		/// fully contains the interval decides the result; one that only overlaps returns false
		/// when its verdict is false and otherwise lets the search continue.
		/// </summary>
		bool? CanEditAppointment(Appointment appointment, TimeInterval interval, AppointmentResourceIdCollection resources) {
			foreach (TimeRegion timeRegion in TimeRegions.Reverse()) {
				if (timeRegion.ResourceIds.Count <= 0 || ResourceBase.InternalAreResourceIdsCollectionsIntersect(timeRegion.ResourceIds, resources)) {
					TimeInterval occInt = interval;
					OccurrenceCalculator calc = null;
					if (appointment != null && appointment.Type == AppointmentType.Pattern) {
						calc = OccurrenceCalculator.CreateInstance(appointment.RecurrenceInfo);
					}
					foreach (TimeInterval regInt in TimeRegionIntervalsCalculator.Calculate(timeRegion, interval, this.TimeZoneHelper)) {
						// Region intervals are converted from client time before being compared
						// with appointment times, unless no helper is set.
						TimeInterval regIntCl = TimeZoneHelper == null ? regInt : TimeZoneHelper.FromClientTime(regInt);
						if (calc != null) {
							// For a pattern, the tested interval becomes the occurrence found by
							// searching from one tick before the region start, with the
							// appointment's duration.
							int appIndex = calc.FindNearestOccurrenceIndex(appointment, regIntCl.Start.AddTicks(-1));
							DateTime minDate = calc.CalcOccurrenceStartTime(appIndex);
							occInt = new TimeInterval(minDate, appointment.Duration);
						}
						if (regIntCl.Contains(occInt))
							return RaiseTimeRegionCustomize(timeRegion, appointment, occInt, resources);
						else if (regIntCl.IntersectsWithExcludingBounds(occInt) && !RaiseTimeRegionCustomize(timeRegion, appointment, occInt, resources))
							return false;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Without subscribers the region's Editable flag is the answer; handlers receive it as the
		/// default value and may change it.
		/// </summary>
		bool RaiseTimeRegionCustomize(TimeRegion timeRegion, Appointment apt, TimeInterval interval, IList<object> resourceIds) {
			if (this.Customize == null)
				return timeRegion.Editable;
			TimeRegionCustomizeEventArgs e = new TimeRegionCustomizeEventArgs(timeRegion, apt, interval, resourceIds);
			e.Editable = timeRegion.Editable;
			Customize(this, e);
			return e.Editable;
		}
	}
}
