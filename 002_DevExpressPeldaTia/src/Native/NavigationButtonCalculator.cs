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
		/// <summary>
		/// For each resource of the pairs, the intervals of its nearest appointments out of sight
		/// before and after the visible dates (null where it has none), as the storage finds them for
		/// the filtered resources; null once cancelled.
		/// </summary>
		protected internal virtual PrevNextAppointmentIntervalPairCollection CalculatePairs(ResourcePredicatePairCollection pairs, CancellationToken token) {
			PrevNextAppointmentIntervalPairCollection result = new PrevNextAppointmentIntervalPairCollection();
			// Grouped by none, an appointment in sight hides both buttons in the automatic mode.
			if (UseGroupByNoneCriteriaCalculator() && CalculateActualNavigationButtonVisibility() == NavigationButtonVisibility.Auto && GetAppointmentsCount() > 0)
				return result;
			IInternalSchedulerStorageBase storage = InnerControl.Storage as IInternalSchedulerStorageBase;
			if (storage == null)
				return result;
			TimeZoneHelper timeZoneHelper = InnerControl.TimeZoneHelper;
			TimeInterval searchInterval = timeZoneHelper.FromClientTime(View.GetVisibleInterval());
			string timeZoneId = ((ITimeZoneHost)InnerControl).TimeZone.Id;
			ResourceBaseCollection resources = new ResourceBaseCollection(View.FilteredResources);
			resources.Add(ResourceBase.Empty);
			AppointmentResourcesMatchFilter filter = InnerControl.CreateAppointmentResourcesMatchFilter(resources);
			Dictionary<object, Appointment> prev = storage.FindNearestAppointmentInterval(searchInterval, timeZoneId, filter, true, token);
			Dictionary<object, Appointment> next = storage.FindNearestAppointmentInterval(searchInterval, timeZoneId, filter, false, token);
			foreach (ResourceAppointmentsPredicatePair pair in pairs) {
				if (token.IsCancellationRequested)
					return null;
				Appointment prevAppointment = prev == null ? null : prev.Values.Where(x => pair.Predicate(x)).OrderByDescending(x => x.End).FirstOrDefault();
				Appointment nextAppointment = next == null ? null : next.Values.Where(x => pair.Predicate(x)).OrderBy(x => x.Start).FirstOrDefault();
				result.Add(new PrevNextAppointmentIntervalPair(pair.Resource, ToClientInterval(prevAppointment), ToClientInterval(nextAppointment)));
			}
			return result;
		}
		TimeInterval ToClientInterval(Appointment appointment) {
			return appointment == null ? null : InnerControl.TimeZoneHelper.ToClientTime(new TimeInterval(appointment.Start, appointment.End));
		}
	}
	#endregion
}
