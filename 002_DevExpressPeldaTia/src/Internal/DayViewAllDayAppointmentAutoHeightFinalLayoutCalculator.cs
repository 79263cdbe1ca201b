/*
 * Lays out all-day appointments in a day view so each gets a height from its measured content
 * instead of being stretched. The work runs in two passes. CalculateAllDayAreaHeight measures each
 * layout collection's MaxPosition, either sequentially or through the view's thread manager, and
 * CalculateFinalLayoutForCellInfo builds the final view infos for one cell container. Both passes
 * split appointments into optional custom groups, optionally sorted, and stack the groups
 * vertically. Inside a group, each appointment takes the first free vertical slot in a
 * per-resource AppointmentPositionCollection.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
	#region DayViewAllDayAppointmentAutoHeightFinalLayoutCalculator
	internal class DayViewAllDayAppointmentAutoHeightFinalLayoutCalculator : DayViewAllDayAppointmentFinalLayoutCalculator {
		public DayViewAllDayAppointmentAutoHeightFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		#region Properties
		protected override bool StretchAppointments { get { return false; } }
		/// <summary>
		/// Grouping, sorting and layout hooks are all read from the view's control.
		/// </summary>
		ISupportCustomAppointmentLayout CustomAppointmentLayout { get { return ViewInfo.View.Control; } }
		/// <summary>
		/// The minimum and maximum feed the height clamp in CreateViewInfo; a maximum of zero or
		/// less leaves the height unbounded.
		/// </summary>
		protected override int AppointmentMinHeight { get { return DayView.AppointmentDisplayOptions.AllDayAppointmentMinHeight; } }
		protected override int AppointmentMaxHeight { get { return DayView.AppointmentDisplayOptions.AllDayAppointmentMaxHeight; } }
		#endregion
		/// <summary>
		/// The control is subscribed to the content calculator's events only around the measuring
		/// pass, then unsubscribed.
		/// </summary>
		protected internal void CalculateAllDayAreaHeight() {
			ViewInfo.View.Control.SubscribeAppointmentContentLayoutCalculatorEvents(ContentCalculator);
			SchedulerViewCellContainerCollection cellContainers = GetCellContainers();
			// Any async mode other than Sync uses the parallel path.
			if (ViewInfo.UseAsyncMode != SchedulerAsyncMode.Sync)
				RunParallelAppointmentMaxPositionCalculation(ViewInfo, cellContainers);
			else
				RunSequentialAppointmentMaxPositionCalculation(ViewInfo, cellContainers);
			ViewInfo.View.Control.UnsubscribeAppointmentContentLayoutCalculatorEvents(ContentCalculator);
		}
		protected override AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			if (appointmentLayoutInfoCollection.Count == 0)
				return result;
			// Every cell's recorded maximum position is reset to -1 before this container's
			// appointments are placed and CalculatedMaxAppointmentPositionByCells updates them.
			cellContainer.MaxAppointmentPositionByCells = Enumerable.Repeat<double>(-1, cellContainer.Cells.Count).ToArray();
			CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
			IList<AppointmentLayoutInfoCollection> appointmentsCollectionsToProcess = CalculateCustomAppointmentCollection(appointmentLayoutInfoCollection);
			// Groups stack: after each group this becomes the highest MaxPosition among its
			// resource collections. For example, if group A fills down to 60, group B's busy
			// collections start at 60.
			int groupStartPosition = 0;
			foreach (AppointmentLayoutInfoCollection items in appointmentsCollectionsToProcess) {
				Dictionary<Resource, AppointmentPositionCollection> busyTimes = new Dictionary<Resource, AppointmentPositionCollection>();
				// Built from the whole input rather than the current group, so every group's
				// position collection sees the same time boundaries.
				DateTimeCollection allDateTimes = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection, cellContainerLayoutInfo);
				foreach (AppointmentLayoutInfo appointmentLayoutInfo in items) {
					// On cancellation an empty collection is returned instead of a partial layout.
					if (ViewInfo.CancellationToken.IsCancellationRequested)
						return new AppointmentViewInfoCollection();
					// Within a group there is one busy-time collection per resource, starting at
					// the group's start position.
					AppointmentPositionCollection busyTime = busyTimes.GetOrAdd(appointmentLayoutInfo.Resource, new AppointmentPositionCollection(allDateTimes, groupStartPosition, false));
					AppointmentViewInfo viewInfo = CreateAppointmentViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTime);
					// A null result means the appointment did not fit the visible cell height; it
					// is skipped, although its slot was already recorded in busyTime.
					if (viewInfo == null)
						continue;
					// Content is laid out only after CreateAppointmentViewInfo has set the final
					// bounds.
					ContentCalculator.CalculateViewInfoBounds(viewInfo);
					ContentCalculator.RecalcInnerBounds(viewInfo);
					ContentCalculator.CalculateFinalContentLayout(GetActualGraphicsCache(), viewInfo);
					CacheAppointmentViewInfosSkinElementInfo(viewInfo);
					result.Add(viewInfo);
				}
				groupStartPosition = busyTimes.Values.Max(x => x.MaxPosition);
			}
			// Checked again after the loop, because cancellation may arrive after the last
			// appointment was processed.
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return new AppointmentViewInfoCollection();
			return result;
		}
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			// Keeps the base position and width but uses Int32.MaxValue minus the top as the
			// height, the largest height for which top plus height does not overflow;
			// CreateViewInfo replaces the height later.
			Rectangle boundsRect = base.CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
			return RectUtils.GetTopSideRect(boundsRect, Int32.MaxValue - boundsRect.Y);
		}
		/// <summary>
		/// Uses the layout info's own Position and Span; for example, Position 2 and Span 3 give a
		/// top of 2 and a bottom of 5.
		/// </summary>
		internal override double CalculateTopPosition(AppointmentLayoutInfo appointmentLayoutInfo) {
			return appointmentLayoutInfo.Position;
		}
		internal override double CalculateBottomPosition(AppointmentLayoutInfo appointmentLayoutInfo) {
			return appointmentLayoutInfo.Position + appointmentLayoutInfo.Span;
		}
		internal override MoreButtonCollection CreateMoreButtons(AppointmentViewInfoCollection appointmentViewInfos, AppointmentLayoutInfoCollection intermediateViewInfos, SchedulerViewCellContainer cellContainer) {
			DayViewAllDayAreaMoreButtonsForAppointmentAutoHeightCalculator moreButtonsCalculator = new DayViewAllDayAreaMoreButtonsForAppointmentAutoHeightCalculator(ViewInfo);
			return moreButtonsCalculator.CreateMoreButtons(appointmentViewInfos, cellContainer);
		}
		/// <summary>
		/// With grouping on, the group event is raised once per appointment on a single reused args
		/// object, and appointments are bucketed by the integer GroupKey. Buckets are processed in
		/// ascending key order; keys 2, 0, 2 give [second] then [first, third]. Without grouping,
		/// the input itself is the only collection. Sorting then reorders each collection in place.
		/// </summary>
		IList<AppointmentLayoutInfoCollection> CalculateCustomAppointmentCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection) {
			IList<AppointmentLayoutInfoCollection> appointmentsCollectionsToProcess = new List<AppointmentLayoutInfoCollection>();
			if (CustomAppointmentLayout.ShouldRaiseCustomAppointmentGroup()) {
				IDictionary<object, AppointmentLayoutInfoCollection> customsAppointmentGroups = new Dictionary<object, AppointmentLayoutInfoCollection>();
				CustomAppointmentGroupEventArgs args = new CustomAppointmentGroupEventArgs(null);
				foreach (IAppointmentLayoutInfo appointmentLayoutInfo in appointmentLayoutInfoCollection) {
					args.SetValues(appointmentLayoutInfo);
					CustomAppointmentLayout.RaiseCustomAppointmentGroup(args);
					int appointmentGroup = args.GroupKey;
					if (!customsAppointmentGroups.ContainsKey(appointmentGroup))
						customsAppointmentGroups.Add(appointmentGroup, new AppointmentLayoutInfoCollection());
					customsAppointmentGroups[appointmentGroup].Add(appointmentLayoutInfo);
				}
				customsAppointmentGroups.OrderBy(x => x.Key).ToList().ForEach(x => appointmentsCollectionsToProcess.Add(x.Value));
			} else
				appointmentsCollectionsToProcess.Add(appointmentLayoutInfoCollection);
			if (CustomAppointmentLayout.ShouldRaiseCustomAppointmentSort()) {
				CustomAppointmentComparer comparer = new CustomAppointmentComparer(CustomAppointmentLayout);
				foreach (AppointmentLayoutInfoCollection items in appointmentsCollectionsToProcess)
					items.Sort(comparer);
			}
			return appointmentsCollectionsToProcess;
		}
		/// <summary>
		/// Collects the start and end of every appointment and sorts them ascending, so n
		/// appointments give 2n entries.
		/// </summary>
		DateTimeCollection CreateViewInfosDateTimeCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			int count = appointmentLayoutInfoCollection.Count;
			DateTimeCollection timeCollection = new DateTimeCollection();
			for (int i = 0; i < count; i++) {
				IAppointmentLayoutInfo appointmentLayoutInfo = appointmentLayoutInfoCollection[i];
				timeCollection.Add(appointmentLayoutInfo.Start);
				timeCollection.Add(appointmentLayoutInfo.End);
			}
			timeCollection.Sort(Comparer<DateTime>.Default);
			return timeCollection;
		}
		/// <summary>
		/// Places one appointment and records its busy slot and per-cell top. When the all-day
		/// scroll bar is hidden, it drops an appointment whose top leaves too little room and clips
		/// the height of one that fits.
		/// </summary>
		AppointmentViewInfo CreateAppointmentViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			AppointmentViewInfo appointmentViewInfo = CreateViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTimes);
			Rectangle cellContentBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
			bool isVisible = DayView.AllDayAreaScrollBarVisible;
			// The fit test uses the measured height when the scroll bar is visible or custom
			// layout is raised, and AppointmentViewInfoHeight otherwise.
			int appointmentHeight = (isVisible || CustomAppointmentLayout.ShouldRaiseCustomAppointmentLayout()) ? appointmentViewInfo.Bounds.Height : AppointmentViewInfoHeight;
			// The busy span reaches AppointmentOffset below the bottom, so the next overlapping
			// appointment leaves that gap.
			busyTimes.AddPosition(appointmentViewInfo.Interval.Start, appointmentViewInfo.Interval.End, new BusyPosition(appointmentViewInfo.Bounds.Top, appointmentViewInfo.Bounds.Bottom + AppointmentOffset));
			CalculatedMaxAppointmentPositionByCells(cellContainer, appointmentLayoutInfo, appointmentViewInfo.Bounds.Top);
			if (!isVisible) {
				// For example, with a content height of 100, a top of 80 and a height of 22, only
				// 20 remains, so null is returned.
				if (cellContentBounds.Height - appointmentViewInfo.Bounds.Top < appointmentHeight)
					return null;
			}
			int height = appointmentViewInfo.Bounds.Height;
			// For example, with a content height of 100, paddings of 2 and 2, a top of 70 and a
			// height of 30, the height becomes min(30, 26) = 26.
			if (!isVisible)
				height = Math.Min(height, cellContentBounds.Height - Painter.TopPadding - Painter.BottomPadding - appointmentViewInfo.Bounds.Top);
			int layoutYOffset = 0;
			// Positions so far are relative to the cell content; in Absolute mode they are shifted
			// into the cell's coordinates.
			if (cellContainer.AppointmentLayoutMode == AppointmentLayoutMode.Absolute)
				layoutYOffset = cellContentBounds.Top;
			// The final top also adds Painter.TopPadding, matching the padding subtracted from the
			// clipped height.
			appointmentViewInfo.Bounds = new Rectangle(appointmentViewInfo.Bounds.Left, appointmentViewInfo.Bounds.Top + layoutYOffset + Painter.TopPadding, appointmentViewInfo.Bounds.Width, height);
			return appointmentViewInfo;
		}
		/// <summary>
		/// Measures the preliminary content to get height = max(AppointmentMinHeight, content +
		/// frame), capped by a positive maximum. For example, a minimum of 20 with 14 + 4 gives 20,
		/// and a maximum of 16 cuts that to 16. The result is then placed at the first free
		/// position for its interval. This method does not record the slot; callers add it to
		/// busyTimes.
		/// </summary>
		AppointmentViewInfo CreateViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			AppointmentViewInfo appointment = CreateAppointmentViewInfo(appointmentLayoutInfo.Appointment, ViewInfo.TimeZoneHelper);
			appointment.Interval.Start = appointmentLayoutInfo.Start;
			appointment.Interval.End = appointmentLayoutInfo.End;
			appointment.Resource = appointmentLayoutInfo.Resource;
			appointment.ScrollContainer = cellContainer;
			CalculateViewInfoBorders(appointmentLayoutInfo, appointment);
			appointment.Bounds = CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
			CalculateViewInfoProperties(appointment);
			ContentCalculator.CalculatePreliminaryContentLayout(GetActualGraphicsCache(), appointment);
			int appointmentHeight = Math.Max(AppointmentMinHeight, CalculateViewInfoContentHeight(appointment) + CalculateViewInfoFrameHeight(appointment));
			if (AppointmentMaxHeight > 0)
				appointmentHeight = Math.Min(AppointmentMaxHeight, appointmentHeight);
			int freePosition = busyTimes.FindFreePosition(appointment.Interval.Start, appointment.Interval.End, appointmentHeight);
			appointment.Bounds = new Rectangle(appointment.Bounds.Left, freePosition, appointment.Bounds.Width, appointmentHeight);
			if (CustomAppointmentLayout.ShouldRaiseCustomAppointmentLayout()) {
				CustomAppointmentLayoutEventArgs args = new CustomAppointmentLayoutEventArgs(appointment, appointmentLayoutInfo, cellContainerLayoutInfo);
				CustomAppointmentLayout.RaiseCustomAppointmentLayout(args);
				// The layout event can change the appointment; content is re-measured only when
				// the handler requests it.
				if (args.ShouldRecalculateLayout)
					ContentCalculator.CalculatePreliminaryContentLayout(GetActualGraphicsCache(), appointment);
			}
			return appointment;
		}
		/// <summary>
		/// Each collection is matched to the container with the same resource and an equal
		/// interval; with no match, CalculateAppointmentMaxPosition yields 0.
		/// </summary>
		void RunSequentialAppointmentMaxPositionCalculation(SchedulerViewInfoBase viewInfoBase, SchedulerViewCellContainerCollection cellContainers) {
			foreach (AppointmentLayoutInfoCollection intermediateViewInfos in GetAppointmentLayoutInfoCollections()) {
				SchedulerViewCellContainer cell = cellContainers.FirstOrDefault(ci => ci.Resource == intermediateViewInfos.Resource && ci.Interval.Equals(intermediateViewInfos.Interval));
				intermediateViewInfos.MaxPosition = CalculateAppointmentMaxPosition(intermediateViewInfos, cell);
			}
		}
		void RunParallelAppointmentMaxPositionCalculation(SchedulerViewInfoBase viewInfoBase, SchedulerViewCellContainerCollection cellContainers) {
			ViewInfoThreadManager manager = viewInfoBase.View.ThreadManager;
			foreach (AppointmentLayoutInfoCollection intermediateViewInfos in GetAppointmentLayoutInfoCollections()) {
				// Each worker waits on its collection's signal handle before computing.
				manager.Run((data, parameter) => {
					ThreadUtils.WaitFor(data.Signal.WaitHandle);
					try {
						SchedulerViewCellContainer cell = parameter.FirstOrDefault(ci => ci.Resource == data.Resource && ci.Interval.Equals(data.Interval));
						data.MaxPosition = CalculateAppointmentMaxPosition(data, cell);
					} catch (Exception e) {
						// Exceptions raised after cancellation are swallowed; any other exception
						// is rethrown, wrapped with the same message.
						if (viewInfoBase.CancellationToken.IsCancellationRequested)
							return;
						throw new Exception(e.Message, e);
					}
				}, intermediateViewInfos, cellContainers);
			}
			// Blocks until every queued calculation finishes, so all MaxPosition values are set
			// when this method returns.
			ViewInfo.View.ThreadManager.WaitForAllThreads();
		}
		/// <summary>
		/// A measuring-only mirror of CalculateFinalLayoutForCellInfo: it uses the same grouping
		/// and busy collections but skips the fit test, clipping and final content layout. It
		/// returns the stacked bottom of all groups, or 0 for an empty collection, a missing
		/// container or cancellation.
		/// </summary>
		int CalculateAppointmentMaxPosition(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
			if (appointmentLayoutInfoCollection.Count == 0 || cellContainer == null || ViewInfo.CancellationToken.IsCancellationRequested)
				return 0;
			CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
			IList<AppointmentLayoutInfoCollection> appointmentsCollectionsToProcess = CalculateCustomAppointmentCollection(appointmentLayoutInfoCollection);
			int groupStartPosition = 0;
			foreach (AppointmentLayoutInfoCollection items in appointmentsCollectionsToProcess) {
				Dictionary<Resource, AppointmentPositionCollection> busyTimes = new Dictionary<Resource, AppointmentPositionCollection>();
				DateTimeCollection allDateTimes = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection, cellContainerLayoutInfo);
				foreach (AppointmentLayoutInfo appointmentLayoutInfo in items) {
					if (ViewInfo.CancellationToken.IsCancellationRequested)
						return 0;
					AppointmentPositionCollection busyTime = busyTimes.GetOrAdd(appointmentLayoutInfo.Resource, new AppointmentPositionCollection(allDateTimes, groupStartPosition, false));
					AppointmentViewInfo viewInfo = CreateViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTime);
					busyTime.AddPosition(viewInfo.Interval.Start, viewInfo.Interval.End, new BusyPosition(viewInfo.Bounds.Top, viewInfo.Bounds.Bottom + AppointmentOffset));
				}
				groupStartPosition = busyTimes.Values.Max(x => x.MaxPosition);
			}
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return 0;
			return groupStartPosition;
		}
	}
	#endregion
}
