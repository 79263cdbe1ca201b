using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia {
	#region NavigationButtonVisibility
	/// <summary>When a view shows the buttons to a resource's previous and next appointments: Auto, only while none of its appointments is in sight.</summary>
	public enum NavigationButtonVisibility { Auto, Always, Never }
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	#region ResourceAppointmentsPredicatePair
	/// <summary>A resource given buttons, with the test its appointments pass.</summary>
	public class ResourceAppointmentsPredicatePair {
		public ResourceAppointmentsPredicatePair(Resource resource, Predicate<Appointment> predicate) {
			Resource = resource;
			Predicate = predicate;
		}
		public Resource Resource { get; private set; }
		public Predicate<Appointment> Predicate { get; private set; }
	}
	public class ResourcePredicatePairCollection : List<ResourceAppointmentsPredicatePair> {
	}
	#endregion
	#region NavigationButtonsDataCriteriaCalculator
	/// <summary>
	/// Picks the resources that get navigation buttons: each visible resource (grouped by none, the one
	/// column of any resource, matching the appointments of the filtered resources); in the automatic
	/// mode only those with no appointment among the visible ones.
	/// </summary>
	public class NavigationButtonsDataCriteriaCalculator {
		public NavigationButtonsDataCriteriaCalculator(bool groupByNone) {
			GroupByNone = groupByNone;
		}
		public bool GroupByNone { get; private set; }
		public virtual ResourcePredicatePairCollection Calculate(ResourceBaseCollection visibleResources, ResourceBaseCollection filteredResources, AppointmentBaseCollection visibleAppointments, NavigationButtonVisibility visibility) {
			ResourcePredicatePairCollection result = new ResourcePredicatePairCollection();
			if (visibility == NavigationButtonVisibility.Never)
				return result;
			foreach (Resource resource in GroupByNone ? visibleResources.Take(1) : visibleResources) {
				Predicate<Appointment> predicate = CreatePredicate(resource, filteredResources);
				if (visibility == NavigationButtonVisibility.Auto && visibleAppointments.Any(x => predicate(x)))
					continue;
				result.Add(new ResourceAppointmentsPredicatePair(resource, predicate));
			}
			return result;
		}
		protected virtual Predicate<Appointment> CreatePredicate(Resource resource, ResourceBaseCollection filteredResources) {
			if (!GroupByNone || filteredResources.Count == 0)
				return x => ResourceBase.InternalMatchIdToResourceIdCollection(x.ResourceIds, resource.Id);
			return x => filteredResources.Any(r => ResourceBase.InternalMatchIdToResourceIdCollection(x.ResourceIds, r.Id));
		}
	}
	#endregion
	#region NavigationButtonCalculator
	/// <summary>
	/// Works out, for the resources of a view, the intervals of the nearest appointment before the
	/// visible dates and the nearest after them, and whether their buttons show.
	/// </summary>
	public abstract class NavigationButtonCalculator {
		/// <summary>How far the first search for an appointment reaches; each further one reaches twice as far.</summary>
		static readonly TimeSpan MinSearchSpan = TimeSpan.FromDays(7);
		protected NavigationButtonCalculator(InnerSchedulerControl innerControl, InnerSchedulerViewBase view) {
			InnerControl = innerControl;
			View = view;
		}
		protected internal InnerSchedulerControl InnerControl { get; private set; }
		protected internal InnerSchedulerViewBase View { get; private set; }
		public abstract PrevNextAppointmentIntervalPairCollection Calculate(PrevNextAppointmentIntervalPairCollection preliminaryResult, CancellationToken token);
		protected internal virtual bool CanShowNavigationButtons() {
			return View != null && InnerControl.Storage != null && CalculateActualNavigationButtonVisibility() != NavigationButtonVisibility.Never;
		}
		protected internal virtual NavigationButtonVisibility CalculateActualNavigationButtonVisibility() {
			return View.NavigationButtonVisibility;
		}
		protected internal abstract AppointmentBaseCollection GetVisibleAppointments();
		protected internal abstract bool UseGroupByNoneCriteriaCalculator();
		protected abstract int GetAppointmentsCount();
		protected internal virtual NavigationButtonsDataCriteriaCalculator CreateCriteriaCalculator() {
			return new NavigationButtonsDataCriteriaCalculator(UseGroupByNoneCriteriaCalculator());
		}
		/// <summary>For each resource of the pairs, the intervals of its nearest appointments out of sight before and after the visible dates (null where it has none); null once cancelled.</summary>
		protected internal virtual PrevNextAppointmentIntervalPairCollection CalculatePairs(ResourcePredicatePairCollection pairs, CancellationToken token) {
			PrevNextAppointmentIntervalPairCollection result = new PrevNextAppointmentIntervalPairCollection();
			// Grouped by none, an appointment in sight hides both buttons in the automatic mode.
			if (UseGroupByNoneCriteriaCalculator() && CalculateActualNavigationButtonVisibility() == NavigationButtonVisibility.Auto && GetAppointmentsCount() > 0)
				return result;
			TimeInterval visible = View.GetVisibleInterval();
			foreach (ResourceAppointmentsPredicatePair pair in pairs) {
				if (token.IsCancellationRequested)
					return null;
				result.Add(new PrevNextAppointmentIntervalPair(pair.Resource, FindPrevInterval(visible, pair.Predicate), FindNextInterval(visible, pair.Predicate)));
			}
			return result;
		}
		/// <summary>The interval of the latest-ending appointment that ends by the visible start, searched back in growing spans.</summary>
		protected virtual TimeInterval FindPrevInterval(TimeInterval visible, Predicate<Appointment> predicate) {
			TimeSpan span = MaxSpan(visible.Duration);
			DateTime end = visible.Start;
			while (end > DateTime.MinValue) {
				DateTime start = end - DateTime.MinValue > span ? end - span : DateTime.MinValue;
				TimeInterval found = GetClientIntervals(new TimeInterval(start, visible.Start), predicate).Where(x => x.End <= visible.Start).OrderByDescending(x => x.End).FirstOrDefault();
				if (found != null)
					return found;
				end = start;
				span = span + span;
			}
			return null;
		}
		/// <summary>The interval of the earliest-starting appointment that starts at or after the visible end, searched on in growing spans.</summary>
		protected virtual TimeInterval FindNextInterval(TimeInterval visible, Predicate<Appointment> predicate) {
			TimeSpan span = MaxSpan(visible.Duration);
			DateTime start = visible.End;
			while (start < DateTime.MaxValue) {
				DateTime end = DateTime.MaxValue - start > span ? start + span : DateTime.MaxValue;
				TimeInterval found = GetClientIntervals(new TimeInterval(visible.End, end), predicate).Where(x => x.Start >= visible.End).OrderBy(x => x.Start).FirstOrDefault();
				if (found != null)
					return found;
				start = end;
				span = span + span;
			}
			return null;
		}
		IEnumerable<TimeInterval> GetClientIntervals(TimeInterval interval, Predicate<Appointment> predicate) {
			TimeZoneHelper timeZoneHelper = InnerControl.TimeZoneHelper;
			return InnerControl.GetAppointments(interval).Where(x => predicate(x)).Select(x => timeZoneHelper.ToClientTime(new TimeInterval(x.Start, x.End))).ToList();
		}
		static TimeSpan MaxSpan(TimeSpan duration) {
			return duration > MinSearchSpan ? duration : MinSearchSpan;
		}
	}
	#endregion
}
