/*
 * Lays out month-view appointments whose height follows their content, stacking them top-down
 * inside each cell container. CalculateFinalLayoutForCellInfo splits the appointments into
 * optional custom groups, each optionally sorted. It then walks every appointment through
 * CreateAppointmentViewInfo, which uses CreateViewInfo to size it and find a free vertical slot in
 * a shared AppointmentPositionCollection, then clips it to the cell or drops it. The per-cell
 * arrays on the container collect overflow data for the more buttons, and candidates that may
 * overlap a button are shrunk or hidden last. The weekend subclass also shortens multi-cell
 * appointments that do not fit their end cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
	#region MonthViewAppointmentAutoHeightFinalLayoutCalculator
	internal class MonthViewAppointmentAutoHeightFinalLayoutCalculator : MonthViewAppointmentFinalLayoutCalculator {
		public MonthViewAppointmentAutoHeightFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		/// <summary>
		/// Appointments keep their computed content height instead of being stretched.
		/// </summary>
		protected override bool StretchAppointments { get { return false; } }
		protected override int AppointmentMinHeight { get { return MonthView.AppointmentDisplayOptions.AppointmentMinHeight; } }
		protected override int AppointmentMaxHeight { get { return MonthView.AppointmentDisplayOptions.AppointmentMaxHeight; } }
		/// <summary>
		/// Returns an empty collection for no input or on cancellation; in both cancel checks, any
		/// view infos built so far are disposed first.
		/// </summary>
		protected override AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			if (appointmentLayoutInfoCollection.Count == 0)
				return result;
			// Every cell starts with a max position of -1 so that later updates can only raise it.
			cellContainer.MaxAppointmentPositionByCells = Enumerable.Repeat<Double>(-1.0, cellContainer.Cells.Count).ToArray();
			List<AppointmentViewInfoLayoutInfoPair> moreButtonIntersectionCandidates = null;
			// The invisible counts and the candidate list are only created when more buttons show
			// numbers; otherwise the candidate list stays null and nothing is added to it.
			if (ViewInfo.ShowNumbersInMoreButtons) {
				cellContainer.InvisibleAppointmentCountByCells = new int[cellContainer.Cells.Count];
				moreButtonIntersectionCandidates = new List<AppointmentViewInfoLayoutInfoPair>();
			}
			CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
			IList<AppointmentLayoutInfoCollection> customAppointmentCollections = CalculateCustomAppointmentCollection(appointmentLayoutInfoCollection);
			int maxAppointmentPosition = 0;
			// Each group gets its own busy-time collection, seeded with the highest position
			// reached by the previous group, so later groups are placed relative to earlier ones.
			foreach (AppointmentLayoutInfoCollection appLayoutCollection in customAppointmentCollections) {
				DateTimeCollection localDate = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection, cellContainerLayoutInfo);
				AppointmentPositionCollection busyTimes = new AppointmentPositionCollection(localDate, maxAppointmentPosition, false);
				foreach (AppointmentLayoutInfo appointmentLayoutInfo in appLayoutCollection) {
					// Checked before each appointment so a long layout can stop early.
					if (ViewInfo.CancellationToken.IsCancellationRequested) {
						result.ForEach(x => x.Dispose());
						return new AppointmentViewInfoCollection();
					}
					bool canIntersectWithMoreButton;
					AppointmentViewInfo appViewInfo = CreateAppointmentViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, 
						busyTimes, out canIntersectWithMoreButton);
					// A null view info means the appointment did not fit and no scroll bar is
					// shown; it is left out of the result.
					if (appViewInfo == null)
						continue;
					if (canIntersectWithMoreButton)
						if (moreButtonIntersectionCandidates != null)
							moreButtonIntersectionCandidates.Add(new AppointmentViewInfoLayoutInfoPair(appViewInfo, appointmentLayoutInfo));
					// Bounds and content are recomputed here because CreateAppointmentViewInfo has
					// already moved and clipped the rectangle.
					ContentCalculator.CalculateViewInfoBounds(appViewInfo);
					ContentCalculator.RecalcInnerBounds(appViewInfo);
					ContentCalculator.CalculateFinalContentLayout(GetActualGraphicsCache(), appViewInfo);
					result.Add(appViewInfo);
				}
				maxAppointmentPosition = busyTimes.MaxPosition;
			}
			if (ViewInfo.CancellationToken.IsCancellationRequested) {
				result.ForEach(x => x.Dispose());
				return new AppointmentViewInfoCollection();
			}
			// Runs after all groups so every appointment's final bounds are known.
			HideAppointmentsIntersectedWithMoreButtons(moreButtonIntersectionCandidates, cellContainerLayoutInfo);
			return result;
		}
		/// <summary>
		/// Shrinks an appointment so it ends above the more button, or hides it through the base
		/// method when too little room is left.
		/// </summary>
		protected override void HideAppointmentIntersectedWithMoreButton(SchedulerViewCellContainer cellContainer, AppointmentViewInfoLayoutInfoPair layoutPair) {
			AppointmentLayoutInfo appointmentLayoutInfo = layoutPair.LayoutInfo;
			AppointmentViewInfo appointmentViewInfo = layoutPair.ViewInfo;
			Rectangle cellBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
			int appVerticalOffset = GetAppointmentVerticalOffset(cellBounds);
			// Indent is the appointment's top relative to the padded cell top. Example: cell top
			// 100, top padding 2 and appointment top 140 give an offset of 102 and an indent of
			// 38.
			int indent = appointmentViewInfo.Bounds.Top - appVerticalOffset;
			// Continuing the example, a cell height of 100, a more button of 20, interspacing 2
			// and bottom padding 2 leave 100 - 38 - 20 - 2 - 2 = 38 pixels.
			int maxAvailableHeight = cellBounds.Height - indent - MoreButtonHeight - Painter.VerticalInterspacing - Painter.BottomPadding;
			if (maxAvailableHeight < AppointmentViewInfoHeight) {  
				base.HideAppointmentIntersectedWithMoreButton(cellContainer, layoutPair);
				return;
			}
			// The new height is never below AppointmentViewInfoHeight, and the content is laid out
			// again for the shorter bounds.
			appointmentViewInfo.Bounds = appointmentViewInfo.Bounds.WithHeight(Math.Max(AppointmentViewInfoHeight, maxAvailableHeight));
			ContentCalculator.CalculateViewInfoBounds(appointmentViewInfo);
			ContentCalculator.RecalcInnerBounds(appointmentViewInfo);
			ContentCalculator.CalculateFinalContentLayout(GetActualGraphicsCache(), appointmentViewInfo);
		}
		/// <summary>
		/// Returns a list of one or more collections that are laid out in order.
		/// </summary>
		IList<AppointmentLayoutInfoCollection> CalculateCustomAppointmentCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection) {
			IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = new List<AppointmentLayoutInfoCollection>();
			ISupportCustomAppointmentLayout owner = ViewInfo.View.Control;
			// The same event args object is reused for every item, so only its GroupKey value is
			// read after each raise.
			if (owner != null && owner.ShouldRaiseCustomAppointmentGroup()) {
				IDictionary<object, AppointmentLayoutInfoCollection> keyToCollection = new Dictionary<object, AppointmentLayoutInfoCollection>();
				CustomAppointmentGroupEventArgs customAppointmentGroupEventArgs = new CustomAppointmentGroupEventArgs(null);
				foreach (IAppointmentLayoutInfo item in appointmentLayoutInfoCollection) {
					customAppointmentGroupEventArgs.SetValues(item);
					owner.RaiseCustomAppointmentGroup(customAppointmentGroupEventArgs);
					int key = customAppointmentGroupEventArgs.GroupKey;
					if (!keyToCollection.ContainsKey(key))
						keyToCollection.Add(key, new AppointmentLayoutInfoCollection());
					keyToCollection[key].Add(item);
				}
				// Groups are emitted in ascending key order, not in the order keys first appeared.
				keyToCollection.OrderBy(x => x.Key).ToList().ForEach(x => appointmentLayoutInfoCollections.Add(x.Value));
			}
			else
				appointmentLayoutInfoCollections.Add(appointmentLayoutInfoCollection);
			if (owner != null && owner.ShouldRaiseCustomAppointmentSort()) {
				CustomAppointmentComparer comparer = new CustomAppointmentComparer(owner);
				foreach (var item in appointmentLayoutInfoCollections) {
					item.Sort(comparer);
				}
			}
			return appointmentLayoutInfoCollections;
		}
		/// <summary>
		/// Gathers every start and end time into one ascending list.
		/// </summary>
		protected virtual DateTimeCollection CreateViewInfosDateTimeCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			int count = appointmentLayoutInfoCollection.Count;
			DateTimeCollection result = new DateTimeCollection();
			for (int i = 0; i < count; i++) {
				IAppointmentLayoutInfo appLayoutInfo = appointmentLayoutInfoCollection[i];
				result.Add(appLayoutInfo.Start);
				result.Add(appLayoutInfo.End);
			}
			result.Sort(Comparer<DateTime>.Default);
			return result;
		}
		/// <summary>
		/// Returns null when the appointment starts too low in its cell and no container scroll bar
		/// is shown. Otherwise the Y is converted from cell-relative to absolute coordinates.
		/// </summary>
		protected virtual AppointmentViewInfo CreateAppointmentViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes, out bool canIntersectWithMoreButton) {
			canIntersectWithMoreButton = false;
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			AppointmentViewInfo result = CreateViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTimes);
			Rectangle cellBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
			// A non-fitting appointment still reserves its slot and updates the max-position and
			// invisible-count data, so the more button reflects it.
			if ((cellBounds.Height - result.Bounds.Top) < AppointmentViewInfoHeight) {
				busyTimes.AddPosition(result.Interval.Start, result.Interval.End, new BusyPosition(result.Bounds.Top, result.Bounds.Bottom + AppointmentOffset));
				CalculatedMaxAppointmentPositionByCells(cellContainer, appointmentLayoutInfo, result.Bounds.Top);
				CalculatedInvisibleAppointmentCountByCells(cellContainer, appointmentLayoutInfo);
				if (!ViewInfo.ShouldShowContainerScrollBar())
					return null;
			}
			// The height is clipped to the space left below the top. Example: cell height 100,
			// paddings 2 and 2, top 80 and height 30 give min(30, 16) = 16.
			int height = Math.Min(result.Bounds.Height, cellBounds.Height - Painter.TopPadding - Painter.BottomPadding - result.Bounds.Top);
			// With a more button of 15, 100 - 80 - 15 = 5 < 16, so the appointment is marked as a
			// more-button candidate.
			if (cellBounds.Height - result.Bounds.Top - MoreButtonHeight < height)
				canIntersectWithMoreButton = true;
			// The busy slot uses the unclipped bottom plus AppointmentOffset, keeping later
			// appointments below the full height.
			busyTimes.AddPosition(result.Interval.Start, result.Interval.End, new BusyPosition(result.Bounds.Top, result.Bounds.Bottom + AppointmentOffset));
			int appVerticalOffset = GetAppointmentVerticalOffset(cellBounds);
			result.Bounds = new Rectangle(result.Bounds.Left, result.Bounds.Top + appVerticalOffset, result.Bounds.Width, height);
			return result;
		}
		protected int GetAppointmentVerticalOffset(Rectangle cellBounds) {
			return cellBounds.Top + Painter.TopPadding;
		}
		/// <summary>
		/// Bounds.Y is relative to the cell content top until the caller adds the vertical offset.
		/// </summary>
		internal AppointmentViewInfo CreateViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			AppointmentViewInfo result = CreateAppointmentViewInfo(appointmentLayoutInfo.Appointment, ViewInfo.TimeZoneHelper);
			result.Interval.Start = appointmentLayoutInfo.Start;
			result.Interval.End = appointmentLayoutInfo.End;
			result.Resource = appointmentLayoutInfo.Resource;
			result.ScrollContainer = cellContainer;
			CalculateViewInfoBorders(appointmentLayoutInfo, result);
			result.Bounds = CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
			CalculateViewInfoProperties(result);
			ContentCalculator.CalculatePreliminaryContentLayout(GetActualGraphicsCache(), result);
			// Example: a minimum of 20, content 30 and frame 4 give 34. A maximum of 25 caps it at
			// 25, while a maximum of 0 or less applies no cap.
			int height = Math.Max(AppointmentMinHeight, CalculateViewInfoContentHeight(result) + CalculateViewInfoFrameHeight(result));
			if (AppointmentMaxHeight > 0)
				height = Math.Min(AppointmentMaxHeight, height);
			// The busy-time collection chooses the first Y where this height is free across the
			// appointment's interval.
			int yPos = busyTimes.FindFreePosition(result.Interval.Start, result.Interval.End, height);
			result.Bounds = new Rectangle(result.Bounds.Left, yPos, result.Bounds.Width, height);
			return result;
		}
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			Rectangle bounds = base.CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
			// The height makes Y + Height equal int.MaxValue, leaving the bottom open-ended
			// without overflowing Bottom.
			return RectUtils.GetTopSideRect(bounds, int.MaxValue - bounds.Y);
		}
	}
	#endregion
	#region MonthViewCompressWeekendAppointmentAutoHeightFinalLayoutCalculator
	/// <summary>
	/// Uses the same layout but rebuilds multi-cell appointments that overrun their end cell so
	/// they end one cell earlier.
	/// </summary>
	internal class MonthViewCompressWeekendAppointmentAutoHeightFinalLayoutCalculator : MonthViewAppointmentAutoHeightFinalLayoutCalculator {
		public MonthViewCompressWeekendAppointmentAutoHeightFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		/// <summary>
		/// The end of the first cell that starts on a Friday is added as an extra boundary time.
		/// The list is sorted again because the base already sorted it before the addition.
		/// </summary>
		protected override DateTimeCollection CreateViewInfosDateTimeCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			DateTimeCollection result = base.CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection, cellContainerLayoutInfo);
			SchedulerViewCellBaseCollection cells = cellContainerLayoutInfo.CellContainer.Cells;
			for (int i = 0; i < cells.Count; i++) {
				TimeInterval interval = cells[i].Interval;
				if (interval.Start.DayOfWeek == DayOfWeek.Friday) {
					result.Add(interval.End);
					break;
				}
			}
			result.Sort(Comparer<DateTime>.Default);
			return result;
		}
		protected override AppointmentViewInfo CreateAppointmentViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes, out bool canIntersectWithMoreButton) {
			canIntersectWithMoreButton = false;
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			AppointmentViewInfo result = CreateViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTimes);
			FitIntoCellResult fit = CanFitIntoCells(appointmentLayoutInfo, result, cellContainerLayoutInfo);
			// As in the base class, this path increments the invisible-appointment counts
			// for an appointment that does not fit.
			if (fit == FitIntoCellResult.NotFitted) {
				busyTimes.AddPosition(result.Interval.Start, result.Interval.End, new BusyPosition(result.Bounds.Top, result.Bounds.Bottom + AppointmentOffset));
				CalculatedMaxAppointmentPositionByCells(cellContainerLayoutInfo.CellContainer, appointmentLayoutInfo, result.Bounds.Top);
				CalculatedInvisibleAppointmentCountByCells(cellContainerLayoutInfo.CellContainer, appointmentLayoutInfo);
				if (!ViewInfo.ShouldShowContainerScrollBar())
					return null;
			}
			// Truncated appointments record their top in the end cell's max position when more
			// buttons are shown, then are rebuilt one cell shorter; the rebuild searches for a
			// free slot again, so the Y can change.
			if (fit == FitIntoCellResult.Truncated) {
				if (ShowMoreButtons)
					cellContainer.MaxAppointmentPositionByCells[appointmentLayoutInfo.EndCellIndex] = Math.Max(cellContainer.MaxAppointmentPositionByCells[appointmentLayoutInfo.EndCellIndex], result.Bounds.Top);
				AppointmentLayoutInfo compressAppointmentLayoutInfo = CompressAppointmentLayoutInfo(appointmentLayoutInfo, cellContainerLayoutInfo);
				result = CreateViewInfo(compressAppointmentLayoutInfo, cellContainerLayoutInfo, busyTimes);
			}
			Rectangle cellBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
			// Same clipping as the base class, but the busy slot below reserves only the clipped
			// height.
			int height = Math.Min(result.Bounds.Height, cellBounds.Height - Painter.TopPadding - Painter.BottomPadding - result.Bounds.Top);
			busyTimes.AddPosition(result.Interval.Start, result.Interval.End, new BusyPosition(result.Bounds.Top, result.Bounds.Top + height + AppointmentOffset));
			int appVerticalOffset = GetAppointmentVerticalOffset(cellBounds);
			result.Bounds = new Rectangle(result.Bounds.Left, result.Bounds.Top + appVerticalOffset, result.Bounds.Width, height);
			return result;
		}
		/// <summary>
		/// Example: start cell 3, end cell 5 becomes end cell 4, with End taken from cell 4's
		/// interval end. Truncated is only returned when the start and end cells differ.
		/// </summary>
		AppointmentLayoutInfo CompressAppointmentLayoutInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			AppointmentLayoutInfo result = appointmentLayoutInfo.Clone();
			result.EndCellIndex--;
			result.End = cellContainerLayoutInfo.GetCellIntervalByIndex(result.EndCellIndex).End;
			return result;
		}
		/// <summary>
		/// Bounds are still cell-relative here, since the vertical offset is added later.
		/// </summary>
		FitIntoCellResult CanFitIntoCells(AppointmentLayoutInfo appointmentLayoutInfo, AppointmentViewInfo appViewInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			if (((cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds.Height - appViewInfo.Bounds.Top) < AppointmentViewInfoHeight))
				return FitIntoCellResult.NotFitted;
			// A single-cell appointment that passed the first check always fits.
			if (appointmentLayoutInfo.StartCellIndex == appointmentLayoutInfo.EndCellIndex)
				return FitIntoCellResult.Fitted;
			Rectangle endCellBounds = cellContainer.Cells[appointmentLayoutInfo.EndCellIndex].ContentBounds;
			// Example: with an end cell height of 100 and bottom padding 2, a bottom of 90 fits
			// (92 < 100), while a bottom of 99 is truncated.
			if (appViewInfo.Bounds.Bottom + Painter.BottomPadding < endCellBounds.Height)
				return FitIntoCellResult.Fitted;
			else
				return FitIntoCellResult.Truncated;
		}
	}
	#endregion
}
