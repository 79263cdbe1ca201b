/*
 * Computes the preliminary placement of appointments for a scheduler view's cell containers,
 * either on the calling thread or as one task per container on the view's thread manager.
 * CalculatePreliminaryLayout first drops containers that have no cells, can be reused, or already
 * have a result for the same resource (or resource category) and interval. It then produces one
 * AppointmentLayoutInfoCollection per remaining container, in input order. For each container,
 * appointments are fetched for each interval resource, optionally regrouped and sorted through the
 * control's custom group and sort events, laid out by an AppointmentLayoutInfoCalculator, and
 * merged with summed MaxPosition. When all containers finish without cancellation,
 * PreliminaryLayoutResult.Calculated is set.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Utils;
	using DevExpress.PeldaTia.Drawing;
	using System.Threading;
	using DevExpress.PeldaTia.Native;
	abstract class AppointmentPreliminaryLayoutCalculator {
		SchedulerViewInfoBase viewInfo;
		public AppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) {
			Guard.ArgumentNotNull(viewInfo, "viewInfo");
			this.viewInfo = viewInfo;
		}
		protected SchedulerViewInfoBase ViewInfo { get { return viewInfo; } }
		protected virtual AppointmentSnapToCellsMode AppointmentsSnapToCells { get { return ViewInfo.AppointmentDisplayOptions.SnapToCellsMode; } }
		/// <summary>
		/// False here, so CalculateAppointmentLayout does not ask the calculator to stretch
		/// appointments unless a derived class overrides this.
		/// </summary>
		protected virtual bool StretchAppointments { get { return false; } }
		protected virtual SchedulerAsyncMode UseAsyncMode { get { return ViewInfo.UseAsyncMode; } }
		public List<AppointmentLayoutInfoCollection> CalculatePreliminaryLayout() {
			SchedulerViewCellContainerCollection cellContainers = GetCellContainers();
			SchedulerViewCellContainerCollection calculationCellContainers = new SchedulerViewCellContainerCollection();
			foreach (SchedulerViewCellContainer cellContainer in cellContainers)
				if (cellContainer.Cells.Count > 0 && !CanReusePrevContainerCalculation(cellContainer)) {
					// With a resource category, existing results are matched by category Id and
					// interval; without one, by the same Resource reference and interval.
					if (cellContainer.ResourceCategory != null) {
						if (ViewInfo.PreliminaryLayoutResult.AppointmentLayoutInfoCollections.Find(par => par.ResourceCategory.Id == cellContainer.ResourceCategory.Id && par.Interval.Equals(cellContainer.Interval)) != null)
							continue;
					} else {
						if (ViewInfo.PreliminaryLayoutResult.AppointmentLayoutInfoCollections.Find(par => par.Resource == cellContainer.Resource && par.Interval.Equals(cellContainer.Interval)) != null)
							continue;
					}
					calculationCellContainers.Add(cellContainer);
				}
			// Sequential mode computes on the calling thread; any other mode goes through the
			// thread manager.
			if (UseAsyncMode == SchedulerAsyncMode.Sequential)
				return CalculatePreliminaryLayoutCoreSequential(calculationCellContainers);
			return CalculatePreliminaryLayoutCoreParallel(calculationCellContainers);
		}
		protected virtual SchedulerViewCellContainerCollection GetCellContainers() {
			return ViewInfo.PreliminaryLayoutResult.CellContainers;
		}
		protected virtual bool CanReusePrevContainerCalculation(SchedulerViewCellContainer container) { return false; }
		List<AppointmentLayoutInfoCollection> CalculatePreliminaryLayoutCoreSequential(SchedulerViewCellContainerCollection cellContainers) { 
			List<AppointmentLayoutInfoCollection> res = new List<AppointmentLayoutInfoCollection>();
			foreach (SchedulerViewCellContainer cellContainer in cellContainers) {
				AppointmentLayoutInfoCollection calculatedRes = new AppointmentLayoutInfoCollection(cellContainer.Interval, cellContainer.Resource, cellContainer.ResourceCategory);
				AppointmentLayoutInfoCollection appointmentLayoutInfoCollection = CalculateAppointmentLayoutInfoCollection(cellContainer);
				calculatedRes.AddRange(appointmentLayoutInfoCollection);
				calculatedRes.MaxPosition += appointmentLayoutInfoCollection.MaxPosition;
				// Signal is set right away because the collection is already complete when it is
				// added.
				calculatedRes.Signal.Set();
				res.Add(calculatedRes);
			}
			AfterPreliminaryLayoutCalculation(CancellationToken.None);
			return res;
		}
		List<AppointmentLayoutInfoCollection> CalculatePreliminaryLayoutCoreParallel(SchedulerViewCellContainerCollection cellContainers) {
			List<AppointmentLayoutInfoCollection> res = new List<AppointmentLayoutInfoCollection>();
			// ViewInfo is used through its IViewAsyncAccessor interface to reach the view's thread
			// manager; a null ViewInfo yields an empty list.
			IViewAsyncAccessor viewAsyncAccessor = ViewInfo;
			if (viewAsyncAccessor == null) {
				return res;
			}
			// Shared by all tasks and only changed under lastCalculationLockObject, so just one
			// task sees the count reach the total. E.g. with 3 containers finishing in any order,
			// the increments give 1, 2, 3, and only the task reaching 3 calls
			// AfterPreliminaryLayoutCalculation.
			int calculatedPreparedAppointmentsCount = 0;
			int preparedAppointmentsToCalculateCount = cellContainers.Count;
			object lastCalculationLockObject = new object();
			foreach (SchedulerViewCellContainer cellContainer in cellContainers) {
				AppointmentLayoutInfoCollection calculatedRes = new AppointmentLayoutInfoCollection(cellContainer.Interval, cellContainer.Resource, cellContainer.ResourceCategory);
				// Each collection is added before its task runs, so the list keeps container order
				// whatever order tasks finish in; the tasks fill the collections in place.
				res.Add(calculatedRes);
				// The foreach variable is scoped per iteration, so each task captures its own
				// cellContainer.
				viewAsyncAccessor.View.ThreadManager.Run(iRes => {
					try {
						iRes.Signal.Reset();
						AppointmentLayoutInfoCollection appointmentLayoutInfoCollection = CalculateAppointmentLayoutInfoCollection(cellContainer);
						iRes.AddRange(appointmentLayoutInfoCollection);
						iRes.MaxPosition += appointmentLayoutInfoCollection.MaxPosition;
						// A cancelled task invalidates the preliminary layout and leaves without
						// counting itself. The count then never reaches the total, so Calculated
						// is not set by this run.
						if (ViewInfo.CancellationToken.IsCancellationRequested) {
							ViewInfo.InvalidatePreliminaryLayout();
							return;
						}
						bool shouldDoCallback = false;
						lock (lastCalculationLockObject) {
							calculatedPreparedAppointmentsCount++;
							shouldDoCallback = calculatedPreparedAppointmentsCount == preparedAppointmentsToCalculateCount && !ViewInfo.CancellationToken.IsCancellationRequested;
						}
						if (shouldDoCallback) {
							AfterPreliminaryLayoutCalculation(ViewInfo.CancellationToken.Token);
						}
					} catch (Exception e) {
						// Failures after cancellation are dropped; other failures are rethrown,
						// wrapping the original as the inner exception.
						if (ViewInfo.CancellationToken.IsCancellationRequested) {
							return;
						}
						throw new Exception(e.Message, e);
					} finally {
						// Runs on every exit, including cancellation and exceptions, so anything
						// waiting on this collection's Signal is released.
						iRes.Signal.Set();
					}
				}, calculatedRes);
			}
			// With no containers no task runs, so the result is marked calculated here unless
			// cancellation was requested.
			if (preparedAppointmentsToCalculateCount == 0 && !ViewInfo.CancellationToken.IsCancellationRequested) {
				AfterPreliminaryLayoutCalculation(ViewInfo.CancellationToken.Token);
			}
			// By default only Threaded mode waits. In other parallel modes the returned
			// collections may still be filling, and each one's Signal is set when its task ends.
			if (NeedWaitForAllThreads())
				viewAsyncAccessor.View.ThreadManager.WaitForAllThreads();
			return res;
		}
		protected virtual bool NeedWaitForAllThreads() { return UseAsyncMode == SchedulerAsyncMode.Threaded; }
		protected virtual AppointmentLayoutInfoCollection CalculateAppointmentLayoutInfoCollection(SchedulerViewCellContainer cellContainer) {
			CellContainerLayoutInfo appointmentLayoutInfo = CreateCellContainerLayoutInfo(cellContainer);
			AppointmentLayoutInfoCalculator calculator = CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			AppointmentLayoutInfoCollection layoutInfoCollection = new AppointmentLayoutInfoCollection();
			// The first interval resource gets DateTime.MinValue as top; each later one gets the
			// previous item's interval end. E.g. items 9:00–10:00 and 10:00–11:00 are passed
			// MinValue, then 10:00.
			DateTime top = DateTime.MinValue;
			foreach (IntervalObject item in cellContainer.IntervalResources) {
				AppointmentLayoutInfoCollection tempLayoutInfoCollection = calculator.CreateAppointmentLayoutInfoCollection(GetAppointments(item, ViewInfo.CancellationToken.Token), top);
				layoutInfoCollection.AddRange(tempLayoutInfoCollection);
				top = item.Interval.End;
			}
			// On cancellation, any partial layout infos are discarded and an empty collection is
			// returned.
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return new AppointmentLayoutInfoCollection();
			return CalculateAppointmentLayout(layoutInfoCollection, appointmentLayoutInfo);
		}
		protected virtual CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer) {
			CellContainerLayoutInfo layout = new CellContainerLayoutInfo(cellContainer);
			layout.Token = ViewInfo.CancellationToken.Token;
			layout.TimeZoneHelper = ViewInfo.TimeZoneHelper;
			layout.AppointmentSnapToCells = AppointmentsSnapToCells;
			return layout;
		}
		protected virtual AppointmentLayoutInfoCollection CalculateAppointmentLayout(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = new List<AppointmentLayoutInfoCollection>();
			ISupportCustomAppointmentLayout customAppointmentLayoutControl = ViewInfo.View.Control;
			// The event is raised once per layout info, reusing one args object, and items are
			// bucketed by the returned integer GroupKey. Groups come out in ascending key order
			// and keep item order within each group; e.g. keys 2, 0, 2 for A, B, C give groups [B]
			// and [A, C].
			if (customAppointmentLayoutControl != null && customAppointmentLayoutControl.ShouldRaiseCustomAppointmentGroup()) {
				IDictionary<object, AppointmentLayoutInfoCollection> appointmentLayoutDic = new Dictionary<object, AppointmentLayoutInfoCollection>();
				CustomAppointmentGroupEventArgs e = new CustomAppointmentGroupEventArgs(null);
				foreach (IAppointmentLayoutInfo layoutInfo in appointmentLayoutInfoCollection) {
					e.SetValues(layoutInfo);
					customAppointmentLayoutControl.RaiseCustomAppointmentGroup(e);
					int groupKey = e.GroupKey;
					if (!appointmentLayoutDic.ContainsKey(groupKey))
						appointmentLayoutDic.Add(groupKey, new AppointmentLayoutInfoCollection());
					appointmentLayoutDic[groupKey].Add(layoutInfo);
				}
				appointmentLayoutDic.OrderBy(x => x.Key).ToList().ForEach(x => appointmentLayoutInfoCollections.Add(x.Value));
			} else {
				appointmentLayoutInfoCollections.Add(appointmentLayoutInfoCollection);
			}
			// Sorting runs within each group after grouping, so it never moves an appointment
			// between groups.
			if (customAppointmentLayoutControl != null && customAppointmentLayoutControl.ShouldRaiseCustomAppointmentSort()) {
				var comparer = new CustomAppointmentComparer(customAppointmentLayoutControl);
				foreach (var item in appointmentLayoutInfoCollections)
					item.Sort(comparer);
			}
			// A fresh calculator lays out all groups together, with StretchAppointments passed
			// through.
			AppointmentLayoutInfoCalculator calculator = CreateAppointmentLayoutInfoCalculator(cellContainerLayoutInfo);
			calculator.CalculateLayout(appointmentLayoutInfoCollections, StretchAppointments);
			AppointmentLayoutInfoCollection res = new AppointmentLayoutInfoCollection();
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return res;
			else {
				// Groups are concatenated in order and their MaxPosition values are summed.
				// Cancellation at any point returns an empty collection instead of a partial one.
				foreach (AppointmentLayoutInfoCollection layoutInfoCollection in appointmentLayoutInfoCollections) {
					if (ViewInfo.CancellationToken.IsCancellationRequested)
						return new AppointmentLayoutInfoCollection();
					res.AddRange(layoutInfoCollection);
					res.MaxPosition += layoutInfoCollection.MaxPosition;
				}
			}
			return res;
		}
		internal AppointmentBaseCollection GetAppointments(IntervalObject intervalResource, CancellationToken token) {
			// Appointments come from the view's layout context for the given interval resource,
			// and include ones currently being edited.
			return ViewInfo.View.LayoutContext.GetAppointmentsWithEdited(intervalResource, token);
		}
		internal virtual AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			return new AppointmentLayoutInfoCalculator(appointmentLayoutInfo);
		}
		/// <summary>
		/// Marks PreliminaryLayoutResult as calculated whenever ViewInfo is present.
		/// </summary>
		void AfterPreliminaryLayoutCalculation(CancellationToken token) {
			if (ViewInfo != null) {
				ViewInfo.PreliminaryLayoutResult.Calculated = true;
			}
		}
	}
}
