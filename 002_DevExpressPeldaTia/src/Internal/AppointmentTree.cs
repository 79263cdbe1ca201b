/*
 * Finds a storage's appointments in a time interval and caches the occurrences of recurring
 * series. AppointmentTreeController holds normal appointments and patterns. A query returns the
 * normal ones that meet the interval, and for each pattern either the pattern itself or its
 * calculated occurrences with its exceptions in their place. Passing an OccurrenceCache makes
 * repeated queries return the same occurrence objects and raise its events. The nearest searches
 * run the same query over a fixed window before or after an interval and keep one appointment per
 * resource id. DataTableDataHelper serves a DataTable's rows as a data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Internal {
	#region OccurrenceCache
	public class OccurrenceCacheEventArgs : EventArgs {
		public OccurrenceCacheEventArgs(Appointment occurrence) {
			Occurrence = occurrence;
		}
		public Appointment Occurrence { get; private set; }
	}
	/// <summary>
	/// Keeps each generated occurrence, by its series and index, so a query returns the same object
	/// every time (and an edit on it can be followed). Announces what is added and removed.
	/// </summary>
	public class OccurrenceCache {
		/// <summary>
		/// Two levels of keys: the series' RecurrenceInfo.Id, then the occurrence's
		/// RecurrenceIndex, so each index of a series holds at most one object.
		/// </summary>
		readonly Dictionary<object, Dictionary<int, Appointment>> cache = new Dictionary<object, Dictionary<int, Appointment>>();
		public event EventHandler<OccurrenceCacheEventArgs> OccurrenceAdded;
		public event EventHandler<OccurrenceCacheEventArgs> OccurrenceRemoved;
		public Appointment GetOccurrence(Appointment pattern, int recurrenceIndex, DateTime start) {
			Dictionary<int, Appointment> series;
			Appointment occurrence;
			object id = pattern.RecurrenceInfo.Id;
			// A cached entry is reused only while its Type is still Occurrence; otherwise a new
			// occurrence is created and AddOccurrence stores it.
			if (cache.TryGetValue(id, out series) && series.TryGetValue(recurrenceIndex, out occurrence) && occurrence.Type == AppointmentType.Occurrence)
				return occurrence;
			occurrence = ((IInternalAppointment)pattern).RecurrenceChain.CreateOccurrence(start, recurrenceIndex);
			AddOccurrence(occurrence);
			return occurrence;
		}
		public void AddOccurrence(Appointment occurrence) {
			// An item without recurrence info cannot be keyed, so it is skipped and no event is
			// raised.
			if (occurrence.RecurrenceInfo == null)
				return;
			object id = occurrence.RecurrenceInfo.Id;
			Dictionary<int, Appointment> series;
			if (!cache.TryGetValue(id, out series))
				cache[id] = series = new Dictionary<int, Appointment>();
			// Overwrites any object already stored at this index without raising OccurrenceRemoved
			// for it; OccurrenceAdded is raised on every add.
			series[occurrence.RecurrenceIndex] = occurrence;
			if (OccurrenceAdded != null)
				OccurrenceAdded(this, new OccurrenceCacheEventArgs(occurrence));
		}
		public void RemoveOccurrence(Appointment occurrence) {
			foreach (Dictionary<int, Appointment> series in cache.Values)
				foreach (KeyValuePair<int, Appointment> pair in series)
					if (ReferenceEquals(pair.Value, occurrence)) {
						// Matching is by reference, not equality, and only the first match is
						// removed; returning at once also stops the loop from enumerating a
						// dictionary it has just changed, which would throw.
						series.Remove(pair.Key);
						RaiseRemoved(occurrence);
						return;
					}
		}
		public void RemoveOccurrences(object recurrenceInfoId) {
			Dictionary<int, Appointment> series;
			if (recurrenceInfoId == null || !cache.TryGetValue(recurrenceInfoId, out series))
				return;
			// The series is dropped before any event fires, so handlers already see the cache
			// without it.
			cache.Remove(recurrenceInfoId);
			foreach (Appointment occurrence in series.Values)
				RaiseRemoved(occurrence);
		}
		public void Clear() {
			// All occurrences are copied out first, so the cache is empty before handlers run and
			// a handler that changes the cache cannot disturb the loop over the copy.
			List<Appointment> all = cache.Values.SelectMany(x => x.Values).ToList();
			cache.Clear();
			all.ForEach(RaiseRemoved);
		}
		void RaiseRemoved(Appointment occurrence) {
			if (OccurrenceRemoved != null)
				OccurrenceRemoved(this, new OccurrenceCacheEventArgs(occurrence));
		}
	}
	#endregion
	#region AppointmentTreeController
	/// <summary>
	/// Finds the appointments of a storage in a time interval: normal appointments, and the
	/// occurrences of each pattern with its exceptions in their place (deleted ones left out).
	/// </summary>
	public class AppointmentTreeController {
		static readonly TimeSpan NearestSearchSpan = TimeSpan.FromDays(3660);
		readonly List<Appointment> items = new List<Appointment>();
		public AppointmentTreeController(SchedulerDataStorage storage) {
			Storage = storage;
		}
		protected SchedulerDataStorage Storage { get; private set; }
		/// <summary>Only normal appointments and patterns are held; exceptions are reached through their pattern.</summary>
		public void Add(Appointment apt) {
			// The Contains check makes a repeated Add of the same object do nothing; it scans the
			// list linearly.
			if (apt != null && apt.IsBase && !items.Contains(apt))
				items.Add(apt);
		}
		public void Remove(Appointment apt) {
			if (apt != null)
				items.Remove(apt);
		}
		public void ClearAll() {
			items.Clear();
		}
		public void LoadAppointments(AppointmentCollection appointments) {
			// The held set is replaced as a whole, and each appointment still passes through Add's
			// checks.
			items.Clear();
			foreach (Appointment apt in appointments)
				Add(apt);
		}
		public IEnumerable<Appointment> GetAppointments(TimeInterval interval, string timeZoneId, bool expandPatterns, OccurrenceCache cache) {
			return GetAppointments(interval, timeZoneId, expandPatterns, cache, CancellationToken.None);
		}
		public IEnumerable<Appointment> GetAppointments(TimeInterval interval, string timeZoneId, bool expandPatterns, OccurrenceCache cache, CancellationToken token) {
			List<Appointment> result = new List<Appointment>();
			// The loop runs over a copy, so a change to the list during the query, such as from an
			// OccurrenceAdded handler, cannot break it.
			foreach (Appointment apt in items.ToArray()) {
				// Cancellation returns what was gathered so far, not an empty result.
				if (token.IsCancellationRequested)
					break;
				if (apt.Type == AppointmentType.Normal) {
					if (Intersects(apt, interval))
						result.Add(apt);
				}
				else if (apt.Type == AppointmentType.Pattern) {
					// With expandPatterns false the pattern is returned whatever its own interval
					// is.
					if (expandPatterns)
						AddOccurrences(apt, interval, cache, result);
					else
						result.Add(apt);
				}
			}
			return result;
		}
		static bool Intersects(Appointment apt, TimeInterval interval) {
			TimeInterval aptInterval = new TimeInterval(apt.Start, apt.End);
			// Tested in both directions, so a hit seen from either interval counts.
			return aptInterval.IntersectsWithExcludingBoundsEx(interval) || interval.IntersectsWithExcludingBoundsEx(aptInterval);
		}
		void AddOccurrences(Appointment pattern, TimeInterval interval, OccurrenceCache cache, List<Appointment> result) {
			OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(pattern.RecurrenceInfo);
			// Every exception index, changed or deleted, is recorded so its calculated occurrence
			// is skipped; only changed exceptions that meet the interval are added, which leaves
			// deleted occurrences out.
			HashSet<int> exceptionIndexes = new HashSet<int>();
			foreach (Appointment exception in pattern.GetExceptions()) {
				exceptionIndexes.Add(exception.RecurrenceIndex);
				if (exception.Type == AppointmentType.ChangedOccurrence && Intersects(exception, interval))
					result.Add(exception);
			}
			// Each pair is recurrence index and start. With indexes 1 to 3 in range and an
			// exception at index 2, only 1 and 3 become occurrences, plus exception 2 if it is
			// changed and meets the interval.
			foreach (KeyValuePair<int, DateTime> occurrence in calculator.CalcOccurrences(interval, pattern.Duration)) {
				if (exceptionIndexes.Contains(occurrence.Key))
					continue;
				// Without a cache every query creates new occurrence objects, so two queries give
				// different instances for one index.
				result.Add(cache != null ? cache.GetOccurrence(pattern, occurrence.Key, occurrence.Value) : ((IInternalAppointment)pattern).RecurrenceChain.CreateOccurrence(occurrence.Value, occurrence.Key));
			}
		}
		/// <summary>The days (dates) on which an appointment of the filter's resources falls.</summary>
		public IList<DateTime> GetAppointmentDates(TimeInterval interval, string timeZoneId, AppointmentResourcesMatchFilter filter) {
			// The SortedSet holds each date once and returns them in ascending order.
			SortedSet<DateTime> dates = new SortedSet<DateTime>();
			foreach (Appointment apt in GetAppointments(interval, timeZoneId, true, null)) {
				if (filter != null && !filter.MatchAppointmentResourceIds(apt))
					continue;
				// Steps through whole days while the day is before End; the start-date clause
				// keeps a zero-length appointment's own day. From 22:00 on day 10 to 00:00 on day
				// 12 gives days 10 and 11.
				for (DateTime day = apt.Start.Date; day < apt.End || day == apt.Start.Date; day = day.AddDays(1))
					if (interval.Contains(day) || day == interval.Start.Date)
						dates.Add(day);
			}
			return dates.ToList();
		}
		/// <summary>Per resource, the appointment that ends last before the interval starts.</summary>
		public Dictionary<object, Appointment> GetNearestEarlierThanEndAppointments(TimeInterval searchInterval, string timeZoneId, AppointmentResourcesMatchFilter filter, CancellationToken token) {
			// The window ends where the interval starts; the Where then keeps only appointments
			// finished by then.
			TimeInterval range = new TimeInterval(searchInterval.Start - NearestSearchSpan, searchInterval.Start);
			return Nearest(GetAppointments(range, timeZoneId, true, null, token).Where(x => x.End <= searchInterval.Start), filter, (x, y) => x.End > y.End);
		}
		/// <summary>Per resource, the appointment that starts first after the interval ends.</summary>
		public Dictionary<object, Appointment> GetNearestLaterThanStartAppointments(TimeInterval searchInterval, string timeZoneId, AppointmentResourcesMatchFilter filter, CancellationToken token) {
			TimeInterval range = new TimeInterval(searchInterval.End, searchInterval.End + NearestSearchSpan);
			return Nearest(GetAppointments(range, timeZoneId, true, null, token).Where(x => x.Start >= searchInterval.End), filter, (x, y) => x.Start < y.Start);
		}
		/// <summary>
		/// better must be strict for a newcomer to win, so on a tie the appointment met first
		/// stays.
		/// </summary>
		static Dictionary<object, Appointment> Nearest(IEnumerable<Appointment> candidates, AppointmentResourcesMatchFilter filter, Func<Appointment, Appointment, bool> better) {
			Dictionary<object, Appointment> result = new Dictionary<object, Appointment>();
			foreach (Appointment apt in candidates) {
				if (filter != null && !filter.MatchAppointmentResourceIds(apt))
					continue;
				// An appointment competes under each of its resource ids, so one appointment can
				// win for several resources.
				foreach (object id in apt.ResourceIds) {
					Appointment current;
					if (!result.TryGetValue(id, out current) || better(apt, current))
						result[id] = apt;
				}
			}
			return result;
		}
	}
	#endregion
	/// <summary>The appointments' data helper interfaces, one per kind of item.</summary>
	interface IAppointmentDataHelper : IDataHelper<Appointment> { }
	interface IResourceDataHelper : IDataHelper<Resource> { }
	interface IAppointmentDependencyDataHelper : IDataHelper<AppointmentDependency> { }
	interface IAppointmentLabelDataHelper : IDataHelper<AppointmentLabel> { }
	interface IAppointmentStatusDataHelper : IDataHelper<AppointmentStatus> { }
}
namespace DevExpress.PeldaTia.Internal.Native {
	/// <summary>Rows of a DataTable, seen through its default view (rows read and write via their column descriptors).</summary>
	abstract class DataTableDataHelper : EnumerableDataHelper {
		readonly System.Data.DataTable table;
		/// <summary>
		/// The base enumerates the table's DefaultView, so items are DataRowView objects; the table
		/// is kept to reach its Rows.
		/// </summary>
		protected DataTableDataHelper(System.Data.DataTable table) : base(table.DefaultView) {
			this.table = table;
		}
		/// <summary>A row made through AddNew is already in the table.</summary>
		public override object AddToSource(object sourceObject) {
			System.Data.DataRowView view = sourceObject as System.Data.DataRowView;
			// Only a Detached row is added, so a row already in the table is not added twice; an
			// object that is not a DataRowView is returned untouched.
			if (view != null && view.Row.RowState == System.Data.DataRowState.Detached)
				table.Rows.Add(view.Row);
			return sourceObject;
		}
		public override object InsertToSource(object sourceObject, int index) {
			// The position is not used; the row is added as AddToSource does.
			return AddToSource(sourceObject);
		}
		public override int RemoveFromSource(object sourceObject) {
			System.Data.DataRowView view = sourceObject as System.Data.DataRowView;
			if (view == null)
				return -1;
			// The index is read before Delete, because deleting a newly added row removes it from
			// Rows and it could no longer be found; -1 marks an object that is not a row view.
			int index = table.Rows.IndexOf(view.Row);
			view.Delete();
			return index;
		}
		public override void EndEdit(object sourceObject) {
			System.Data.DataRowView view = sourceObject as System.Data.DataRowView;
			// Commits the edit begun on the row view; other objects are ignored.
			if (view != null)
				view.EndEdit();
		}
	}
}
