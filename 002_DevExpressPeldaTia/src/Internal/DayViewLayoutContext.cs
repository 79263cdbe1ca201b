/*
 * Adapts the base layout context's appointment caching and filtering to a day view, which can
 * split appointments between an all-day strip and per-day time cells. Interval resources and
 * intervals come from the view's preliminary layout, with the all-day strip listed before the
 * time-cell columns when it is available. Appointment intervals are snapped either to daily blocks
 * of the visible time of day or to whole column intervals when that visible time spans more than a
 * day. Filtering then sends appointments longer than a day to the all-day strip and the rest to
 * time cells.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Utils;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Native;


	public class DayViewLayoutContext : LayoutContextBase {
		public DayViewLayoutContext(DayView view) : base(view) {
			DayView = view;
		}

		public DayView DayView { get; private set; }

		/// <summary>
		/// The strip counts only when it is shown and appointments are not forced into time cells;
		/// cleanup, snapping, container selection and filtering all branch on this.
		/// </summary>
		protected bool IsAllDayAreaAvailable {
			get { return !DayView.ShowAllAppointmentsAtTimeCells && DayView.ShowAllDayArea; }
		}

		public override void CleanUp() {
			if(!IsAllDayAreaAvailable) {
				base.CleanUp();
				return;
			}
			// Cache keys missing from the current resources mean the layout changed; if there are
			// none, nothing is cleared, otherwise the whole cache is cleared (keeping occurrences)
			// and storage appointments are resynchronized.
			var viewIntervalResources = GetViewBasedIntervalResources();
			var emptyVisibleAptCache = VisibleAppointmentsCache
				.Where(cacheEntry => !viewIntervalResources.Contains(cacheEntry.Key))
				.Select(cacheEntry => cacheEntry.Key).ToList();

			if(emptyVisibleAptCache.Count == 0)
				return;
			ClearCore(false);
			DataHelper.SynchronizeStorageAppointments();
		}

		public override void SortAppointmentCollection(IntervalResource ir) {
			base.SortAppointmentCollection(ir);
		}

		protected override void ClearCore(bool clearOccurrenceCache) {
			base.ClearCore(clearOccurrenceCache);
		}

		protected override List<IntervalObject> GetIntervalResourcesToFill() {
			// Only resources without a cache entry are returned, so already cached containers are
			// not filled again.
			return GetViewBasedIntervalResources().Where(ir => !VisibleAppointmentsCache.ContainsKey(ir)).ToList();
		}

		protected override void PutIntervalResourcesToCache(List<IntervalObject> intervalResources) {
			foreach(IntervalObject intervalResource in intervalResources)
				VisibleAppointmentsCache.GetOrAdd(intervalResource, new AsyncAppointmentsContainer(intervalResource));
		}

		protected override IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
			if(IsAllDayAreaAvailable) {
				AllDayAreaScrollContainer container = DayView.ViewInfo.PreliminaryLayoutResult.AllDayAreaScrollContainer;
				foreach(IntervalObject res in container.IntervalResources)
					yield return res;
			}
			foreach(DayViewColumn column in DayView.ViewInfo.PreliminaryLayoutResult.CellContainers) {
				foreach(IntervalObject res in column.IntervalResources)
					yield return res;
			}
		}

		protected override IEnumerable<TimeIntervalWrapper> GetViewBasedIntervals() {
			if(IsAllDayAreaAvailable) {
				AllDayAreaScrollContainer container = DayView.ViewInfo.PreliminaryLayoutResult.AllDayAreaScrollContainer;
				yield return new TimeIntervalWrapper(container.Interval);
			}
			foreach(TimeInterval interval in DayView.ViewInfo.VisibleIntervals)
				yield return new TimeIntervalWrapper(interval);
		}

		protected override IEnumerable<TimeInterval> SnapAppointmentIntervalToViewBasedBounds(TimeInterval interval) {
			// Appointments longer than a day map to the single all-day interval; when they miss it
			// the result is null, not an empty sequence.
			if(IsAllDayAreaAvailable && interval.LongerThanADay) {
				if(!DayView.ViewInfo.AllDayAreaScrollContainer.Interval.IntersectsWithExcludingBoundsEx(interval))
					return null;
				return new[] { DayView.ViewInfo.AllDayAreaScrollContainer.Interval.Clone(true) };
			}

			// A visible time of day of at most one day uses daily blocks; anything longer uses the
			// column intervals.
			if(DayView.ActualVisibleTime.Duration.TotalDays <= 1)
				return SnapAppointmentIntervalToNormalView(interval);
			return SnapAppointmentIntervalToProlongedView(interval);
		}

		protected override List<AsyncAppointmentsContainer> GetViewBasedIntervalResourcesFromAppointment(
			Appointment apt,
			TimeInterval interval,
			IEnumerable<AsyncAppointmentsContainer> appointmentContainers) {
			// The container list is narrowed to all-day or time-cell containers before the base
			// logic runs.
			if(IsAllDayAreaAvailable && apt.LongerThanADay) {
				return base.GetViewBasedIntervalResourcesFromAppointment(apt, interval,
					appointmentContainers.Where(x => x.Interval.AllDay));
			}
			return base.GetViewBasedIntervalResourcesFromAppointment(apt, interval,
				appointmentContainers.Where(x => !x.Interval.AllDay));
		}

		protected override TimeInterval GetViewActualVisibleTime() {
			TimeInterval visibleInterval = DayView.GetVisibleIntervals().Interval;
			TimeOfDayInterval actualVisibleTime = DayView.ActualVisibleTime;
			if(actualVisibleTime.Duration == TimeSpan.Zero)
				return visibleInterval;
			// With visible days Mon 00:00 to Wed 00:00 and time 08:00 to 18:00, the end becomes
			// Wed 00:00 minus 6 hours, giving Mon 08:00 to Tue 18:00.
			TimeSpan end = actualVisibleTime.End - TimeSpan.FromDays(1);
			return new TimeInterval(visibleInterval.Start.Date.Add(actualVisibleTime.Start),
				visibleInterval.End.Add(end));
		}

		IEnumerable<TimeInterval> SnapAppointmentIntervalToNormalView(TimeInterval interval) {
			TimeInterval viewInterval = GetViewActualVisibleTime();
			if(!interval.IntersectsWithExcludingBoundsEx(viewInterval))
				yield break;

			DateTime start;
			// An appointment starting before the daily start may still lie in the previous day's
			// block, though never earlier than the first visible day's block: with 08:00 to 18:00,
			// a Tue 06:00 start gives Mon 08:00.
			if(interval.Start.TimeOfDay >= DayView.ActualVisibleTime.Start)
				start = interval.Start.Date.Add(DayView.ActualVisibleTime.Start);
			else {
				DateTime currDateNotFirst = DayView.VisibleStart.Add(DayView.ActualVisibleTime.Start);
				DateTime prevDateNotFirst = interval.Start.Date.AddDays(-1).Add(DayView.ActualVisibleTime.Start);
				start = currDateNotFirst > prevDateNotFirst ? currDateNotFirst : prevDateNotFirst;
			}

			TimeInterval step = new TimeInterval(start, start.Add(DayView.ActualVisibleTime.Duration));
			// Each daily block overlapping both the appointment and the view is emitted; the loop
			// stops once the appointment ends inside a block or the block passes the view end.
			while(step.End <= viewInterval.End) {
				if(step.IntersectsWithExcludingBoundsEx(interval)
					&& step.IntersectsWithExcludingBoundsEx(viewInterval))
					yield return step.Clone(false);
				if(interval.End <= step.End)
					yield break;

				step.Start = step.Start.AddDays(1);
			}
		}

		IEnumerable<TimeInterval> SnapAppointmentIntervalToProlongedView(TimeInterval interval) {
			foreach(DayViewColumn col in DayView.ViewInfo.PreliminaryLayoutResult.CellContainers) {
				if(col.ActualInterval.IntersectsWithExcludingBoundsEx(interval))
					yield return col.ActualInterval;
			}
		}

		protected override AppointmentBaseCollection FilterAppointments(AppointmentBaseCollection appointments, IntervalObject intervalObject) {
			AppointmentBaseCollection unfilteredInApi = base.FilterAppointments(appointments, intervalObject);
			// The result is built in a new collection, so the base method's collection is left as
			// it is.
			AppointmentBaseCollection filteredInApi = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			var view = (DayView)ViewInfo.View;

			// The all-day strip keeps only appointments longer than a day. Time cells drop those
			// appointments only while the all-day strip takes them.
			if(intervalObject.Interval.AllDay) {
				foreach(Appointment apt in unfilteredInApi)
					if(apt.LongerThanADay)
						filteredInApi.Add(apt);
			} else {
				foreach(Appointment apt in unfilteredInApi)
					if(!IsAllDayAreaAvailable || !apt.LongerThanADay)
						filteredInApi.Add(apt);
			}

			return filteredInApi;
		}
	}
}
