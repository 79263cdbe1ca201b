/*
 * Keeps the appointments a scheduler view shows in two caches and fills them on demand. The first
 * cache maps each interval-and-resource key to an AsyncAppointmentsContainer, whose event is set
 * once loading ends. The second maps each time interval to the raw query result, so every key
 * sharing an interval reuses one query. UpdateVisibleAppointmentsCache runs CleanUp (cancel, wait,
 * dispose, trim), adds empty containers for new keys and fills them. Readers block on a
 * container's event before reading it. GetAllAppointments memoizes a merged collection, and every
 * method that mutates the caches resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using System.Threading;

namespace DevExpress.PeldaTia.Internal {
	/// <summary>
	/// Subclasses supply the keys the view shows, the intervals to query and how an appointment
	/// interval is snapped to view bounds.
	/// </summary>
	public abstract class LayoutContextBase {
		#region Fields
		SchedulerViewBase view;
		LayoutContextDataHelper dataHelper;
		/// <summary>
		/// Memoized result of GetAllAppointments; null means stale, and every mutating method sets
		/// it back to null.
		/// </summary>
		AppointmentBaseCollection getAllAppointmentsCachedResult;
		#endregion
		/// <summary>
		/// The caches are created before CreateDataHelper runs. All three factory calls are
		/// virtual, so overrides in subclasses run before the subclass constructor body.
		/// </summary>
		protected LayoutContextBase(SchedulerViewBase view) {
			this.view = view;
			this.DataThreadManager  = new ViewInfoThreadManager();
			this.VisibleAppointmentsCache = CreateVisibleAppointmentsCache();
			this.VisibleIntervalAppointmentsCache = CreateVisibleIntervalAppointmentsCache();
			this.dataHelper = CreateDataHelper();
		}
		#region Properties
		internal ViewInfoThreadManager DataThreadManager { get; private set; }
		public SchedulerViewBase View { get { return view; } }
		public SchedulerViewInfoBase ViewInfo { get { return View.ViewInfo; } }
		public SchedulerControl Control { get { return View.Control; } }
		protected Dictionary<IntervalObject, AsyncAppointmentsContainer> VisibleAppointmentsCache { get; private set; }
		/// <summary>
		/// Query results keyed by time interval only, shared by all resource keys over that
		/// interval and trimmed by CleanUp to GetViewBasedIntervals.
		/// </summary>
		protected Dictionary<TimeIntervalWrapper, List<Appointment>> VisibleIntervalAppointmentsCache { get; private set; }
		protected LayoutContextDataHelper DataHelper { get { return dataHelper; } }
		#endregion
		#region Events
		internal event EventHandler VisibleAppointmentsChanged;
		#endregion
		/// <summary>
		/// CleanUp runs first so keys the view dropped are cancelled and disposed before new ones
		/// are added. With nothing new, the method returns without raising the event; the memo is
		/// reset only if CleanUp removed something.
		/// </summary>
		public void UpdateVisibleAppointmentsCache() {
			CleanUp();
			List<IntervalObject> intervalResources = GetIntervalResourcesToFill();
			if (intervalResources.Count == 0)
				return;
			this.getAllAppointmentsCachedResult = null;
			PutIntervalResourcesToCache(intervalResources);
			FillAppointmentsByIntervals(intervalResources);
			RaiseVisibleAppointmentsChanged();
		}
		/// <summary>
		/// Waits on every container's event so that GetAllAppointments sees finished loads rather
		/// than skipping containers still loading.
		/// </summary>
		public AppointmentBaseCollection GetAllAppointmentsAndWait() {
			if (this.getAllAppointmentsCachedResult != null)
				return this.getAllAppointmentsCachedResult;
			Dictionary<IntervalObject, AsyncAppointmentsContainer> cache = GetAllVisibleAppointmentCaches();
			foreach (KeyValuePair<IntervalObject, AsyncAppointmentsContainer> pair in cache)
				pair.Value.LoadedEventSynchronization.Wait();
			return GetAllAppointments();
		}
		public AppointmentBaseCollection GetAllAppointments() {
			if (this.getAllAppointmentsCachedResult != null)
				return this.getAllAppointmentsCachedResult;
			// Reference uniqueness matters because one appointment can sit in several containers,
			// for example under two resources or in two snapped interval pieces.
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.UniqueReferences);
			Dictionary<IntervalObject, AsyncAppointmentsContainer> cache = GetAllVisibleAppointmentCaches();
			// The capacity sums loaded counts including duplicates, so it is an upper bound on the
			// final size.
			result.Capacity = GetAllAppointmentsCountApproximately();
			foreach (AsyncAppointmentsContainer container in cache.Values) {
				// Containers not yet loaded contribute nothing, yet the partial result is still
				// memoized until some mutation resets the field.
				if(container.IsLoaded)
					result.AddRange(container.Appointments);
			}
			this.getAllAppointmentsCachedResult = result;
			return result;
		}
		/// <summary>
		/// Counts each container separately, so an appointment stored under three keys counts three
		/// times.
		/// </summary>
		internal int GetAllAppointmentsCountApproximately() {
			Dictionary<IntervalObject, AsyncAppointmentsContainer>  cache = GetAllVisibleAppointmentCaches();
			return cache
				.Where(x => x.Value.IsLoaded)
				.Sum(vac => vac.Value.Appointments.Count);
		}
		public virtual AppointmentBaseCollection GetAppointments(TimeInterval interval, object someObject, CancellationToken token) {
			IntervalObject io = IntervalObject.Create(interval, someObject);
			return GetAppointments(io, token);
		}
		/// <summary>
		/// Blocks until either the key's load signals or the token is cancelled. Unknown keys
		/// return an empty collection immediately.
		/// </summary>
		public virtual AppointmentBaseCollection GetAppointments(IntervalObject intervalObject, CancellationToken token) {
			AsyncAppointmentsContainer loadingState = VisibleAppointmentsCache.Get(intervalObject);
			if (loadingState == null)
				return new AppointmentBaseCollection();
			ManualResetEventSlim loadedEvent = loadingState.LoadedEventSynchronization;
			ThreadUtils.WaitFor(loadedEvent.WaitHandle, token.WaitHandle);
			// The cache is re-read after the wait because CleanUp or ClearCore may have removed or
			// unloaded the entry meanwhile.
			AsyncAppointmentsContainer currentState = VisibleAppointmentsCache.Get(intervalObject);
			if (token.IsCancellationRequested || currentState == null || !currentState.IsLoaded)
				return new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			AppointmentBaseCollection appointments = currentState.Appointments;
			// Returns a copy so callers such as GetAppointmentsWithEdited can remove and add items
			// without changing the cached container.
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			if (appointments == null)
				return result;
			result.Capacity = appointments.Count;
			result.AddRange(appointments);
			return result;
		}
		/// <summary>
		/// Overlays in-progress edits on the cached list. The source of each edited appointment is
		/// removed, then the edited copies that FilterAppointments accepts for this key are added,
		/// and the list is re-sorted with the view's comparer.
		/// </summary>
		internal virtual AppointmentBaseCollection GetAppointmentsWithEdited(IntervalObject intervalObject, CancellationToken token) {
			AppointmentBaseCollection appointments = GetAppointments(intervalObject, token);
			AppointmentChangeHelper appointmentChangeHelper = Control.AppointmentChangeHelper;
			AppointmentBaseCollection editedAppointments = appointmentChangeHelper.GetEditedAppointments();
			if (editedAppointments.Count == 0)
				return appointments;
			foreach (Appointment apt in editedAppointments) {
				Appointment ac = appointmentChangeHelper.GetSourceAppointment(apt);
				if (ac != null)
					appointments.Remove(ac);
			}
			AppointmentBaseCollection filtered = FilterAppointments(editedAppointments, intervalObject);
			if (filtered.Count == 0)
				return appointments;
			appointments.AddRange(filtered);
			appointments.Sort(CreateAppointmentComparer());
			return appointments;
		}
		/// <summary>
		/// An appointment passes if the key has no resource or shares a resource with it, and if
		/// its client-time interval belongs to the key's interval.
		/// </summary>
		protected virtual AppointmentBaseCollection FilterAppointments(AppointmentBaseCollection appointments, IntervalObject intervalObject) {
			AppointmentBaseCollection filtered = new AppointmentBaseCollection();
			filtered.UniquenessProviderType = DXCollectionUniquenessProviderType.None;
			int count = appointments.Count;
			for (int i = 0; i < count; i++) {
				Appointment apt = appointments[i];
				if (intervalObject.IsEmptyResource() || intervalObject.Intersects(apt.ResourceIds)) {
					TimeInterval aptInterval = ViewInfo.TimeZoneHelper.ToClientTime(((IInternalAppointment)apt).CreateInterval(), true);
					if (IsAppointmentBelongsToCells(aptInterval, intervalObject.Interval))
						filtered.Add(apt);
				}
			}
			return filtered;
		}
		/// <summary>
		/// Only a zero-length intersection needs rules. For cells 9:00–10:00, an appointment
		/// 10:00–11:00 meets at 10:00 = interval.End, so it is rejected. An appointment 8:00–9:00
		/// meets at 9:00 = interval.Start but starts earlier, so it is rejected. A zero-length
		/// appointment at 9:00 starts at interval.Start and is kept. An intersection starting at
		/// DateTime.MinValue is treated as disjoint.
		/// </summary>
		bool IsAppointmentBelongsToCells(TimeInterval appointmentInterval, TimeInterval interval) {
			TimeInterval intersect = TimeInterval.Intersect(interval, appointmentInterval);
			if (intersect.Duration == TimeSpan.Zero) {
				if (intersect.Start == DateTime.MinValue)
					return false;
				if (intersect.Start == interval.End)
					return false;
				if (intersect.Start == interval.Start && appointmentInterval.Start != interval.Start)
					return false;
			}
			return true;
		}
		public virtual void CleanUp() {
			IEnumerable<IntervalObject> intervals = GetViewBasedIntervalResources();
			HashSet<IntervalObject> intervalResourceSet = new HashSet<IntervalObject>(intervals);
			// Stale keys are collected first because the dictionary cannot be modified while it is
			// being enumerated.
			List<KeyValuePair<IntervalObject,AsyncAppointmentsContainer>> itemsToRemove = VisibleAppointmentsCache
				.Where(vac => !intervalResourceSet.Contains(vac.Key))
				.ToList()
			;
			if (itemsToRemove.Count != 0) {
				// All cancellations are issued before any wait, so each pending load is already
				// told to stop by the time the second loop blocks on it.
				foreach (KeyValuePair<IntervalObject, AsyncAppointmentsContainer> kvp in itemsToRemove) {
					AsyncAppointmentsContainer value = kvp.Value;
					DataHelper.CancelAppointmentQuery(value.Interval);
					value.CancellationTokenSource.Cancel();
				}
				foreach (KeyValuePair<IntervalObject, AsyncAppointmentsContainer> kvp in itemsToRemove) {
					AsyncAppointmentsContainer value = kvp.Value;
					// Waits for the load to set its event before disposing, so appointments are
					// not disposed while a fill may still be adding to them.
					ThreadUtils.WaitFor(value.LoadedEventSynchronization.WaitHandle);
					if (value.IsLoaded)
						DataHelper.DisposeAppointments(value.Appointments);
					value.IsLoaded = false;
					VisibleAppointmentsCache.Remove(value.IntervalObject);
				}
				this.getAllAppointmentsCachedResult = null;
			}
			// The interval-level cache is trimmed separately, against the view's time intervals
			// rather than its interval-resource keys.
			HashSet<TimeIntervalWrapper> intervalSet = new HashSet<TimeIntervalWrapper>(GetViewBasedIntervals());
			List<KeyValuePair<TimeIntervalWrapper,List<Appointment>>> intervalItemsToRemove = VisibleIntervalAppointmentsCache
				.Where(x => !intervalSet.Contains(x.Key))
				.ToList()
			;
			foreach (KeyValuePair<TimeIntervalWrapper, List<Appointment>> kvp in intervalItemsToRemove) {
				VisibleIntervalAppointmentsCache.Remove(kvp.Key);
			}
			DataHelper.SynchronizeStorageAppointments();
		}
		public void Clear() {
			this.getAllAppointmentsCachedResult = null;
			ClearCore(true);
		}
		/// <summary>
		/// Waits for data threads so the containers are not mutated during a background fill. The
		/// result is true when no container accepted the appointment (see
		/// AddAppointmentToCacheCore).
		/// </summary>
		public virtual bool Add(Appointment appointment) {
			this.getAllAppointmentsCachedResult = null;
			DataThreadManager.WaitForAllThreads();
			return UpdateAppointmentCacheCore(appointment);
		}
		/// <summary>
		/// Removes the appointment from every container it might be in, since one appointment can
		/// be stored under several keys.
		/// </summary>
		public virtual void Remove(Appointment apt) {
			this.getAllAppointmentsCachedResult = null;
			DataThreadManager.WaitForAllThreads();
			Dictionary<IntervalObject, AsyncAppointmentsContainer> cache = GetAllVisibleAppointmentCaches();
			foreach (AsyncAppointmentsContainer container in cache.Values)
				container.Appointments.Remove(apt);
		}
		/// <summary>
		/// Remove then Add puts the appointment under the keys that match its current time and
		/// resources, dropping it from keys it no longer matches.
		/// </summary>
		public virtual void UpdateAppointment(Appointment apt) {
			this.getAllAppointmentsCachedResult = null;
			Remove(apt);
			Add(apt);
		}
		public virtual void SortAppointmentCollection(IntervalResource ir) {
			AsyncAppointmentsContainer loadingState = VisibleAppointmentsCache.Get(ir);
			AppointmentBaseCollection appointments = loadingState.Appointments;
			if (appointments != null)
				appointments.Sort(CreateAppointmentComparer());
		}
		#region AsyncAppointmentsContainer
		/// <summary>
		/// A container starts unloaded with its event unset. Readers block on the event, and each
		/// container owns the token source that cancels its load.
		/// </summary>
		public class AsyncAppointmentsContainer {
			public AsyncAppointmentsContainer(IntervalObject intervalObject) {
				this.IntervalObject = intervalObject;
				this.LoadedEventSynchronization = new ManualResetEventSlim(false);
				this.Appointments = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.UniqueReferences);
				this.CancellationTokenSource = new CancellationTokenSource();
			}
			public IntervalObject IntervalObject { get; }
			public Object Object { get { return this.IntervalObject.Object; } }
			public TimeInterval Interval { get { return this.IntervalObject.Interval; } }
			public AppointmentBaseCollection Appointments { get; set; }
			public bool IsLoaded { get; set; }
			public ManualResetEventSlim LoadedEventSynchronization { get; private set; }
			public CancellationTokenSource CancellationTokenSource { get; private set; }
		}
		#endregion
		/// <summary>
		/// The first pass cancels every container and disposes loaded appointments. The second
		/// marks them unloaded and sets each event, so any thread blocked in GetAppointments or
		/// CleanUp wakes and sees IsLoaded false. Both dictionaries are then emptied.
		/// </summary>
		protected virtual void ClearCore(bool clearOccurrenceCache) {
			if (clearOccurrenceCache)
				DataHelper.ClearOccurrenceCache();
			foreach (KeyValuePair <IntervalObject, AsyncAppointmentsContainer> container in VisibleAppointmentsCache) {
				container.Value.CancellationTokenSource.Cancel();
				if (container.Value.IsLoaded)
					DataHelper.DisposeAppointments(container.Value.Appointments);
			}
			foreach (KeyValuePair <IntervalObject, AsyncAppointmentsContainer> container in VisibleAppointmentsCache) {
				container.Value.IsLoaded = false;
				container.Value.CancellationTokenSource.Cancel();
				container.Value.LoadedEventSynchronization.Set();
			}
			VisibleAppointmentsCache.Clear();
			VisibleIntervalAppointmentsCache.Clear();
		}
		protected virtual LayoutContextDataHelper CreateDataHelper() {
			return new LayoutContextDataHelper(this);
		}
		protected virtual List<IntervalObject> GetIntervalResourcesToFill() {
			// Only keys absent from the cache are returned, so containers loaded by earlier
			// updates are kept and not queried again.
			return GetViewBasedIntervalResources().Where(ir => !VisibleAppointmentsCache.ContainsKey(ir)).ToList();
		}
		protected virtual void PutIntervalResourcesToCache(List<IntervalObject> intervalResources) {
			foreach (IntervalObject intervalResource in intervalResources)
				VisibleAppointmentsCache.GetOrAdd(intervalResource, new AsyncAppointmentsContainer(intervalResource));
		}
		protected abstract IEnumerable<IntervalObject> GetViewBasedIntervalResources();
		protected abstract IEnumerable<TimeIntervalWrapper> GetViewBasedIntervals();
		protected bool UpdateAppointmentCacheCore(Appointment apt) {
			if (apt.Type == AppointmentType.Pattern)
				return AddPatternToCache(apt);
			else
				return AddAppointmentToCache(apt);
		}
		/// <summary>
		/// Fill-time overload: it targets the given containers instead of deriving keys from the
		/// view.
		/// </summary>
		protected void UpdateAppointmentCacheCore(Appointment apt, TimeInterval interval, HashSet<AsyncAppointmentsContainer> appointmentsContainers) {
			if (apt.Type == AppointmentType.Pattern)
				AddPatternToCache(apt, interval, appointmentsContainers);
			else
				AddAppointmentToCache(apt, interval, appointmentsContainers);
		}
		protected virtual Dictionary<IntervalObject, AsyncAppointmentsContainer> CreateVisibleAppointmentsCache() {
			return new Dictionary<IntervalObject, AsyncAppointmentsContainer>();
		}
		Dictionary<TimeIntervalWrapper, List<Appointment>> CreateVisibleIntervalAppointmentsCache() {
			return new Dictionary<TimeIntervalWrapper, List<Appointment>>();
		}
		protected virtual bool AddAppointmentToCache(Appointment apt) {
			List<IntervalResource> intervalResources = GetViewBasedIntervalResourcesFromAppointment(apt);
			return AddAppointmentToCacheCore(apt, intervalResources);
		}
		protected virtual bool AddAppointmentToCache(Appointment apt, TimeInterval interval, HashSet<AsyncAppointmentsContainer> appointmentsContainers) {
			List<AsyncAppointmentsContainer> intervalResources = GetViewBasedIntervalResourcesFromAppointment(apt, interval, appointmentsContainers);
			return AddAppointmentToCacheCore(apt, intervalResources);
		}
		/// <summary>
		/// Builds one key per snapped interval piece per matching resource. Example: two snapped
		/// pieces, with visible resources A and B and the appointment assigned to A and C (C
		/// hidden), yield two keys, both under A. An ungrouped view, or an unassigned appointment
		/// with no visible resources, uses the empty resource. An unassigned appointment in a
		/// grouped view goes to every visible resource.
		/// </summary>
		protected virtual List<IntervalResource> GetViewBasedIntervalResourcesFromAppointment(Appointment apt) {
			List<IntervalResource> result = new List<IntervalResource>(apt.ResourceIds.Count);
			IEnumerable<TimeInterval> intervals = SnapAppointmentIntervalToViewBasedBounds(PrepareAppointmentInterval(apt));
			if (intervals == null)
				return result;
			if ((apt.ResourceId == ResourceEmpty.Id && View.VisibleResources.Count == 0) ||
				View.ActualGroupType == SchedulerGroupType.None) {
				result.AddRange(intervals.Select(interval => new IntervalResource(interval, ResourceEmpty.Resource)));
				return result;
			}
			IEnumerable<Resource> rc = apt.ResourceId != ResourceEmpty.Id ?
				apt.ResourceIds.Where(id => View.VisibleResources.ResourceExists(id)).Select(id => View.VisibleResources.GetResourceById(id)) :
				View.VisibleResources;
			foreach (TimeInterval interval in intervals)
				result.AddRange(rc.Select(res => new IntervalResource(interval, res)));
			return result;
		}
		/// <summary>
		/// In an ungrouped view, in an Agenda view, or for an unassigned appointment with no
		/// visible resources, only the first container receives the appointment. Otherwise an
		/// unassigned appointment goes to every container, and an assigned one goes to containers
		/// whose key shares one of its resources.
		/// </summary>
		protected virtual List<AsyncAppointmentsContainer> GetViewBasedIntervalResourcesFromAppointment(Appointment apt, TimeInterval interval, IEnumerable<AsyncAppointmentsContainer> appointmentContainers) {
			List<AsyncAppointmentsContainer> appointmentsBuckets = new List<AsyncAppointmentsContainer>(apt.ResourceIds.Count);
			if ((apt.ResourceId == ResourceEmpty.Id && View.VisibleResources.Count == 0) ||
				View.ActualGroupType == SchedulerGroupType.None || View.Type == SchedulerViewType.Agenda) {
				AsyncAppointmentsContainer firstBucket = appointmentContainers.FirstOrDefault();
				if (firstBucket != null)
					appointmentsBuckets.Add(firstBucket);
				return appointmentsBuckets;
			}
			if (apt.ResourceId == ResourceEmpty.Id)
				appointmentsBuckets.AddRange(appointmentContainers);
			else
				appointmentsBuckets.AddRange(appointmentContainers.Where(container => container.IntervalObject.Intersects(apt.ResourceIds)));
			return appointmentsBuckets;
		}
		protected TimeInterval PrepareAppointmentInterval(Appointment apt) {
			return Control.TimeZoneHelper.ToClientTime(((IInternalAppointment)apt).GetInterval(), true);
		}
		protected abstract IEnumerable<TimeInterval> SnapAppointmentIntervalToViewBasedBounds(TimeInterval interval);
		protected virtual TimeInterval GetViewActualVisibleTime() {
			return View.GetVisibleIntervals().Interval;
		}
		/// <summary>
		/// Keys are filled in order of start time, each with its own single-container set. Keys
		/// sharing an interval still query once thanks to VisibleIntervalAppointmentsCache.
		/// </summary>
		protected virtual void FillAppointmentsByIntervals(List<IntervalObject> intervalObject) {
			var sortedIntervals = intervalObject.OrderBy(x => x.Interval.Start);
			foreach(IntervalObject intrv in sortedIntervals) {
				HashSet<AsyncAppointmentsContainer> indexedCache = new HashSet<AsyncAppointmentsContainer>();
				indexedCache.Add(VisibleAppointmentsCache[intrv]);
				FillAppointmentsContainerForInterval(intrv.Interval, indexedCache, View.FilteredResources);
			}
		}
		protected virtual void FillAppointmentsContainerForInterval(TimeInterval interval, HashSet<AsyncAppointmentsContainer> cacheItems, ResourceBaseCollection filteredResources) {
			// IsAllowAsyncLayoutContext returns false, so filling runs synchronously on the
			// caller's thread.
			if (IsAllowAsyncLayoutContext())
				DataThreadManager.Run(FillAppointmentsByIntervalsCore, interval, cacheItems, filteredResources);
			else
				FillAppointmentsByIntervalsCore(interval, cacheItems, filteredResources);
		}
		/// <summary>
		/// Collects the resource ids of the target containers into an index. An index holding only
		/// the empty id accepts every appointment. Otherwise an appointment is accepted when any of
		/// its ids is the empty id or is in the index; a single-id index is compared with Equals
		/// directly.
		/// </summary>
		protected internal virtual void SortOutAppointmentsForInterval(TimeInterval interval, HashSet<AsyncAppointmentsContainer> appointmentsContainers, System.Collections.IEnumerable appointments, CancellationToken token) {
			HashSet<object> index = new HashSet<object>();
			foreach (AsyncAppointmentsContainer container in appointmentsContainers)
				container.IntervalObject.Write(index);
			bool onlyIndexedResource = index.Count == 1;
			object indexedResource = index.First();
			bool isEmptyResource = onlyIndexedResource && ReferenceEquals(indexedResource, EmptyResourceId.Id);
			foreach (Appointment apt in appointments) {
				bool shouldUpdateCache = true;
				if (!isEmptyResource) {
					shouldUpdateCache = false;
					foreach (object resource in apt.ResourceIds) {
						if (ReferenceEquals(resource, EmptyResourceId.Id)) {
							shouldUpdateCache = true;
							break;
						}
						else if (onlyIndexedResource) {
							if (!indexedResource.Equals(resource))
								continue;
							shouldUpdateCache = true;
							break;
						}
						else if (index.Contains(resource)) {
							shouldUpdateCache = true;
							break;
						}
					}
				}
				// The token is checked for each appointment, so a cancelled fill stops partway and
				// leaves the containers partly populated.
				if (token.IsCancellationRequested)
					return;
				if (shouldUpdateCache) {
					UpdateAppointmentCacheCore(apt, interval, appointmentsContainers);
				}
			}
		}
		protected virtual Dictionary<IntervalObject, AsyncAppointmentsContainer> GetAllVisibleAppointmentCaches() {
			return VisibleAppointmentsCache;
		}
		/// <summary>
		/// Uses the default comparer when there is no view info.
		/// </summary>
		protected internal virtual AppointmentBaseComparer CreateAppointmentComparer() {
			ISupportAppointmentsBase viewInfo = ViewInfo;
			return viewInfo == null ? AppointmentComparerProvider.CreateDefaultAppointmentComparer() : viewInfo.AppointmentComparerProvider.CreateAppointmentComparer();
		}
		bool IsAllowAsyncLayoutContext() {
			return false;
		}
		/// <summary>
		/// A new key gets a container created already loaded, with its event set, so readers do not
		/// block on it. An existing container receives the appointment unless it was cancelled. The
		/// result is true when nothing was added, including for an empty key list.
		/// </summary>
		bool AddAppointmentToCacheCore(Appointment apt, List<IntervalResource> intervalResources) {
			bool wasCanceled = true;
			foreach (IntervalResource intervalResourceObject in intervalResources) {
				AsyncAppointmentsContainer created = new AsyncAppointmentsContainer(intervalResourceObject) { IsLoaded = true };
				AsyncAppointmentsContainer state = VisibleAppointmentsCache.GetOrAdd(intervalResourceObject, created);
				if (ReferenceEquals(state, created))
					created.LoadedEventSynchronization.Set();
				if (state.CancellationTokenSource.IsCancellationRequested)
					continue;
				AppointmentBaseCollection appointments = state.Appointments;
				appointments.Add(apt);
				wasCanceled = false;
			}
			return wasCanceled;
		}
		/// <summary>
		/// Same contract as the overload above, but it only adds to existing containers and never
		/// creates keys.
		/// </summary>
		bool AddAppointmentToCacheCore(Appointment apt, List<AsyncAppointmentsContainer> appointmentsBuckets) {
			bool wasCanceled = true;
			foreach (AsyncAppointmentsContainer bucket in appointmentsBuckets) {
				if (bucket.CancellationTokenSource.IsCancellationRequested)
					continue;
				bucket.Appointments.Add(apt);
				wasCanceled = false;
			}
			return wasCanceled;
		}
		protected virtual void FillAppointmentsByIntervalsCore(TimeInterval interval, HashSet<AsyncAppointmentsContainer> appointmentsContainers, ResourceBaseCollection filteredResources) {
			// The linked token is cancelled as soon as any target container's source is, so
			// cancelling one key stops the shared fill.
			List<CancellationToken> tokens = appointmentsContainers.Select(x => x.CancellationTokenSource.Token).ToList();
			CancellationToken token = CancellationTokenSource.CreateLinkedTokenSource(tokens.ToArray()).Token;
			List<Appointment> appointments = null;
			// Reuses a query result for an interval already fetched, and otherwise queries the
			// data helper and stores the list for later keys.
			VisibleIntervalAppointmentsCache.TryGetValue(new TimeIntervalWrapper(interval), out appointments);
			if (appointments == null) {
				appointments = DataHelper.GetAppointments(interval, filteredResources, token).ToList();
				VisibleIntervalAppointmentsCache.Add(new TimeIntervalWrapper(interval), appointments);
			}
			if (!token.IsCancellationRequested)
				SortOutAppointmentsForInterval(interval, appointmentsContainers, appointments, token);
			// Every container's event is set whether or not the fill was cancelled, so waiters
			// always wake; IsLoaded tells them whether the data is usable.
			foreach (AsyncAppointmentsContainer container in appointmentsContainers) {
				if (token.IsCancellationRequested) {
					container.IsLoaded = false;
					container.LoadedEventSynchronization.Set();
				}
				else {
					container.IsLoaded = true;
					container.LoadedEventSynchronization.Set();
				}
			}
		}
		/// <summary>
		/// The pattern is expanded over the view's whole visible time, and each occurrence is
		/// placed separately. The result is true if any occurrence found no accepting container.
		/// </summary>
		bool AddPatternToCache(Appointment pattern) {
			AppointmentBaseCollection appointments = new DevExpress.PeldaTia.Native.AppointmentPatternExpander(pattern).Expand(GetViewActualVisibleTime());
			bool res = false;
			foreach(Appointment apt in appointments)
				res |= AddAppointmentToCache(apt);
			return res;
		}
		/// <summary>
		/// Expands the pattern only over the interval being filled, so occurrences outside it are
		/// not created.
		/// </summary>
		void AddPatternToCache(Appointment pattern, TimeInterval interval, HashSet<AsyncAppointmentsContainer> appointmentsContainers) {
			AppointmentBaseCollection appointments = new DevExpress.PeldaTia.Native.AppointmentPatternExpander(pattern).Expand(interval);
			foreach (Appointment apt in appointments)
				AddAppointmentToCache(apt, interval, appointmentsContainers);
		}
		void RaiseVisibleAppointmentsChanged() {
			if (VisibleAppointmentsChanged == null) return;
			VisibleAppointmentsChanged(this, EventArgs.Empty);
		}
	}
}
