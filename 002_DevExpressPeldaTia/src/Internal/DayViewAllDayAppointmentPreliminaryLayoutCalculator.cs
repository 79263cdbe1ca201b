/*
 * Builds the preliminary layout of the all-day area: it splits the all-day scroll container's
 * cells into runs by resource, finds the interval-resource entry for each run, and turns that
 * entry's appointments into layout infos. The run results are merged into one collection whose
 * MaxPosition is the largest of the runs. Appointments always snap to cells and are not stretched
 * here, and async mode is switched on when the base reports it as disabled. Any cancellation check
 * that fires returns an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.PeldaTia.Internal {
	#region DayViewAllDayAppointmentPreliminaryLayoutCalculator
	internal class DayViewAllDayAppointmentPreliminaryLayoutCalculator : AppointmentPreliminaryLayoutCalculator {
		public DayViewAllDayAppointmentPreliminaryLayoutCalculator(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		#region Properties
		protected override bool StretchAppointments {
			get { return false; }
		}
		protected override AppointmentSnapToCellsMode AppointmentsSnapToCells { get { return AppointmentSnapToCellsMode.Always; } }
		protected override SchedulerAsyncMode UseAsyncMode {
			get {
				SchedulerAsyncMode mode = base.UseAsyncMode;
				// Only Disabled is replaced, with AsyncWithOptimizedUpdate; every other mode
				// passes through unchanged.
				if (mode == SchedulerAsyncMode.Disabled) 
					return SchedulerAsyncMode.AsyncWithOptimizedUpdate;
				return mode;
			}
		}
		DayView DayView { get { return ViewInfo.View as DayView; } }
		#endregion
		protected override DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection GetCellContainers() {
			DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection containers = new DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection();
			containers.Add(DayView.ViewInfo.PreliminaryLayoutResult.AllDayAreaScrollContainer);
			return containers;
		}
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayoutInfoCollection(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			AppointmentLayoutInfoCollection layoutInfo = new AppointmentLayoutInfoCollection();
			IList<CellContainerLayoutInfo> containerInfos = CreateCellContainerLayoutInfos(cellContainer);
			foreach (CellContainerLayoutInfo containerInfo in containerInfos) {
				if (ViewInfo.CancellationToken.IsCancellationRequested)
					return new AppointmentLayoutInfoCollection();
				AppointmentLayoutInfoCollection currentLayoutInfo = CalculateAppointmentLayoutInfoCollection(containerInfo);
				layoutInfo.AddRange(currentLayoutInfo);
				// MaxPosition is not summed: each run is laid out on its own, so the merged value
				// is the deepest run.
				layoutInfo.MaxPosition = Math.Max(layoutInfo.MaxPosition, currentLayoutInfo.MaxPosition);
			}
			return layoutInfo;
		}
		internal override AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			AppointmentLayoutInfoCalculator layoutInitializer = base.CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			// Supplies the horizontal HTML element getter to the layout info calculator.
			layoutInitializer.GetAppointmentHtmlElement = ViewInfo.GetHorizontalAppointmentHtmlElement;
			return layoutInitializer;
		}
		AppointmentLayoutInfoCollection CalculateAppointmentLayoutInfoCollection(CellContainerLayoutInfo containerLayoutInfo) {
			AppointmentLayoutInfoCollection layoutInfo = new AppointmentLayoutInfoCollection();
			// A run with a negative cell index produces no layout infos.
			if (containerLayoutInfo.FirstCellIndex < 0 || containerLayoutInfo.LastCellIndex < 0)
				return layoutInfo;
			AppointmentLayoutInfoCalculator layoutInitializer = CreateAppointmentLayoutInfoCalculator(containerLayoutInfo);
			DateTime upperDateLimit = DateTime.MinValue;
			IntervalObject interval;
			// The entry is matched by resource category when the run has one, otherwise by
			// resource, and in both cases by an equal interval; the first match wins.
			if (containerLayoutInfo.ResourceCategory != null)
				interval = containerLayoutInfo.CellContainer.IntervalResources.FirstOrDefault(x => x.Object.Equals(containerLayoutInfo.ResourceCategory) && x.Interval.Equals(containerLayoutInfo.Interval));
			else
				interval = containerLayoutInfo.CellContainer.IntervalResources.FirstOrDefault(x => x.Object.Equals(containerLayoutInfo.Resource) && x.Interval.Equals(containerLayoutInfo.Interval));
			AppointmentLayoutInfoCollection currentLayoutInfo = layoutInitializer.CreateAppointmentLayoutInfoCollection(GetAppointments(interval, ViewInfo.CancellationToken.Token), upperDateLimit);
			layoutInfo.AddRange(currentLayoutInfo);
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return new AppointmentLayoutInfoCollection();
			// The layout infos gathered for this run are passed, together with the run's container
			// info, to CalculateAppointmentLayout.
			return CalculateAppointmentLayout(layoutInfo, containerLayoutInfo);
		}
		/// <summary>
		/// Cells are grouped into runs of consecutive indexes. A run breaks when a cell's resource
		/// differs from the prior one, and under resource grouping after every cell whose prior
		/// resource is not ResourceEmpty. For example, resources A,A,B give runs [0-1],[2] without
		/// resource grouping and [0],[1],[2] with it.
		/// </summary>
		IList<CellContainerLayoutInfo> CreateCellContainerLayoutInfos(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			IList<CellContainerLayoutInfo> result = new List<CellContainerLayoutInfo>();
			int count = cellContainer.Cells.Count;
			if (count == 0)
				return result;
			int firstCellIndex = 0;
			int lastCellIndex = 0;
			Resource priorResource;
			ResourceCategory resourceCategory = null;
			if (ViewInfo.ShowOnlySelectedResource)
				priorResource = cellContainer.Cells[0].ResourceCategory?.SelectedResource ?? cellContainer.Cells[0].Resource;
			else {
				priorResource = cellContainer.Cells[0].Resource;
				resourceCategory = cellContainer.Cells[0].ResourceCategory;
			}
			for (int i = 1; i < count; i++) {
				DevExpress.PeldaTia.Drawing.SchedulerViewCellBase cell = cellContainer.Cells[i];
				// The comparison uses cell.Resource even when priorResource came from a category's
				// selected resource.
				if (!cell.Resource.Equals(priorResource) || (ViewInfo.View.ActualGroupType == SchedulerGroupType.Resource && !priorResource.Equals(ResourceEmpty.Resource))) {
					result.Add(CreateCellContainerLayoutInfo(cellContainer, firstCellIndex, lastCellIndex, priorResource, resourceCategory));
					firstCellIndex = i;
					if (ViewInfo.ShowOnlySelectedResource)
						priorResource = cell.ResourceCategory?.SelectedResource ?? cell.Resource;
					else {
						priorResource = cell.Resource;
						resourceCategory = cell.ResourceCategory;
					}
				}
				lastCellIndex = i;
			}
			// The last run is closed after the loop, so a one-cell container yields one run,
			// [0-0].
			result.Add(CreateCellContainerLayoutInfo(cellContainer, firstCellIndex, lastCellIndex, priorResource, resourceCategory));
			return result;
		}
		CellContainerLayoutInfo CreateCellContainerLayoutInfo(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer, int firstIndex, int lastIndex, Resource resource, ResourceCategory resourceCategory) {
			CellContainerLayoutInfo cellContainerLayoutInfo = CreateCellContainerLayoutInfo(cellContainer);
			cellContainerLayoutInfo.FirstCellIndex = firstIndex;
			cellContainerLayoutInfo.LastCellIndex = lastIndex;
			cellContainerLayoutInfo.Resource = resource;
			cellContainerLayoutInfo.ResourceCategory = resourceCategory;
			return cellContainerLayoutInfo;
		}
	}
	#endregion
}
