/*
 * Lays out appointments in a scheduler month view, with variants that keep the weekend cells
 * apart. The preliminary calculators turn appointments into row-and-cell layout infos; the weekend
 * variant lays out the cells up to Saturday, the cell after it, and any remaining cells as
 * separate groups, so rows are numbered per group. The final calculators turn those infos into
 * positioned view infos, truncate or hide appointments that end on Sunday or Monday and overflow,
 * and write per-cell results into the container's MaxAppointmentPositionByCells and
 * InvisibleAppointmentCountByCells arrays. MonthViewMoreButtonsCalculator then reads those arrays
 * to place a more button in each cell that has a recorded value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Html;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
	/// <summary>
	/// Final layout for the weekend-compressed month view. An appointment that fits its first cell
	/// but overflows the last one loses that last cell instead of being hidden outright.
	/// </summary>
	internal class MonthViewCompressWeekendAppointmentFinalLayoutCalculator : MonthViewAppointmentFinalLayoutCalculator {
		public MonthViewCompressWeekendAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		/// <summary>
		/// Builds view infos in layout order, skipping or truncating appointments that do not fit,
		/// then runs a second pass over those that may sit under a more button.
		/// </summary>
		protected override AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			// With no layout infos the per-cell arrays are not reset here.
			if (appointmentLayoutInfoCollection.Count == 0)
				return result;
			// Each cell starts at -1, which MonthViewMoreButtonsCalculator reads as "no more
			// button". Any hidden or truncated appointment raises its cells to at least its row.
			cellContainer.MaxAppointmentPositionByCells = Enumerable.Repeat(-1d, cellContainer.Cells.Count).ToArray();
			List<AppointmentViewInfoLayoutInfoPair> mayHideByMoreButtonAppointments = null;
			// The count array exists only when numbers are shown. The pending list is also created
			// only then, and only if ShouldForceInvisibleAppointmentCalculation is false, which
			// the month view base always returns. A null list makes the hide pass do nothing.
			if (this.ViewInfo.ShowNumbersInMoreButtons) {
				cellContainer.InvisibleAppointmentCountByCells = new int[cellContainer.Cells.Count];
				mayHideByMoreButtonAppointments = ShouldForceInvisibleAppointmentCalculation ? 
					null : new List<AppointmentViewInfoLayoutInfoPair>();
			}
			// Both row limits come from the first visible cell's content height. The second limit
			// leaves room for a more button at the cell bottom.
			int largestAppointmentIndex = CalculateAppointmentMaxIndex(cellContainer.Cells[cellContainer.FirstVisibleIndex].ContentBounds.Height);
			int largestAppointmentMoreButtonIndex = CalculateAppointmentMaxIndex(cellContainer.Cells[cellContainer.FirstVisibleIndex].ContentBounds.Height - this.MoreButtonHeight);
			var cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
			cellContainerLayoutInfo.MaxAppointmentPosition = appointmentLayoutInfoCollection.MaxPosition;
			foreach (AppointmentLayoutInfo appointmentLayoutInfo in appointmentLayoutInfoCollection) {
				// On cancellation, view infos already created are disposed and an empty collection
				// is returned, so no partial layout reaches the caller.
				if (ViewInfo.CancellationToken.IsCancellationRequested) {
					result.ForEach((AppointmentViewInfo x) => x.Dispose());
					return new AppointmentViewInfoCollection();
				}
				// Rows past the limit get no view info. They only add to their cells' hidden count
				// and maximum hidden row.
				if (appointmentLayoutInfo.Position > largestAppointmentIndex) {
					CalculatedInvisibleAppointmentCountByCells(cellContainer, appointmentLayoutInfo);
					CalculatedMaxAppointmentPositionByCells(cellContainer, appointmentLayoutInfo, appointmentLayoutInfo.Position);
					continue;
				}
				FitIntoCellResult fittedCellResult = CanFitIntoCells(appointmentLayoutInfo, cellContainerLayoutInfo, out bool canBeOverlappedByMoreButton);
				if (fittedCellResult == FitIntoCellResult.NotFitted) {
					CalculatedInvisibleAppointmentCountByCells(cellContainer, appointmentLayoutInfo);
					CalculatedMaxAppointmentPositionByCells(cellContainer, appointmentLayoutInfo, appointmentLayoutInfo.Position);
					continue;
				}
				AppointmentLayoutInfo layoutInfoPartForCreation = appointmentLayoutInfo;
				// A truncated appointment gives up its end cell. That cell is marked for a more
				// button and its hidden count goes up through the single-cell overload.
				if (fittedCellResult == FitIntoCellResult.Truncated) {
					if (ShowMoreButtons) {
						cellContainer.MaxAppointmentPositionByCells[appointmentLayoutInfo.EndCellIndex] = 
							Math.Max(cellContainer.MaxAppointmentPositionByCells[appointmentLayoutInfo.EndCellIndex], appointmentLayoutInfo.Position);
						if (cellContainer.InvisibleAppointmentCountByCells != null) 
							CalculatedInvisibleAppointmentCountByCells(cellContainer, appointmentLayoutInfo.EndCellIndex);
					}
					layoutInfoPartForCreation = CompressAppointmentLayoutInfo(appointmentLayoutInfo, cellContainerLayoutInfo);
					// The flag is cleared so a truncated appointment enters the hide pass only
					// when its row exceeds the more-button limit.
					canBeOverlappedByMoreButton = false;
				}
				AppointmentViewInfo viewInfo = CreateAppointmentViewInfo(layoutInfoPartForCreation, cellContainerLayoutInfo);
				result.Add(viewInfo);
				// Stores the layout as created, so the hide pass checks only the cells the
				// appointment still spans after any truncation.
				if ((layoutInfoPartForCreation.Position > largestAppointmentMoreButtonIndex || canBeOverlappedByMoreButton) && mayHideByMoreButtonAppointments != null)
					mayHideByMoreButtonAppointments.Add(new AppointmentViewInfoLayoutInfoPair(viewInfo, layoutInfoPartForCreation));
			}
			// Checked again after the loop, so cancellation during the last iteration still skips
			// the hide pass.
			if (ViewInfo.CancellationToken.IsCancellationRequested) {
				result.ForEach((AppointmentViewInfo x) => x.Dispose());
				return new AppointmentViewInfoCollection();
			}
			HideAppointmentsIntersectedWithMoreButtons(mayHideByMoreButtonAppointments, cellContainerLayoutInfo);
			return result;
		}
		/// <summary>
		/// For each pending appointment, checks whether any cell it spans has a recorded maximum
		/// hidden row above zero. A value of exactly 0 does not count as intersecting.
		/// </summary>
		protected override void HideAppointmentsIntersectedWithMoreButtons(List<AppointmentViewInfoLayoutInfoPair> mayHideByMoreButtonAppointments, CellContainerLayoutInfo cellContainerLayoutInfo) {
			if (mayHideByMoreButtonAppointments == null)
				return;
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			foreach (AppointmentViewInfoLayoutInfoPair pair in mayHideByMoreButtonAppointments) {
				bool isIntersect = false;
				AppointmentLayoutInfo layoutInfo = pair.LayoutInfo;
				// Start and end cells of different height are treated as lying on different rows
				// of weeks. For one cell both heights are equal, so the compress branch always has
				// at least two cells.
				bool isOnDifferentWeeks = cellContainer.Cells[layoutInfo.StartCellIndex].Bounds.Height != cellContainer.Cells[layoutInfo.EndCellIndex].Bounds.Height;
				for (int i = layoutInfo.StartCellIndex; i <= layoutInfo.EndCellIndex; i++) {
					if (cellContainer.MaxAppointmentPositionByCells[i] > 0) {
						isIntersect = true;
						break;
					}
				}
				if (isIntersect) {
					// Here only the end cell is given up, as in truncation, and the existing view
					// info is updated in place.
					if (isOnDifferentWeeks) {
						CalculatedInvisibleAppointmentCountByCells(cellContainer, layoutInfo.EndCellIndex);
						layoutInfo = CompressAppointmentLayoutInfo(layoutInfo, cellContainerLayoutInfo);
						UpdateAppointmentViewInfo(pair.ViewInfo, layoutInfo, cellContainerLayoutInfo);
					} else {
						// Otherwise the whole appointment is hidden. Its row is recorded in each
						// cell it spans, it is counted as invisible, and its view info is flagged
						// as hidden by a more button.
						CalculatedMaxAppointmentPositionByCells(cellContainer, layoutInfo, layoutInfo.Position);
						CalculatedInvisibleAppointmentCountByCells(cellContainer, layoutInfo);
						pair.ViewInfo.Visibility.InvisibleMoreButton = true;
					}
				}
			}
		}
		/// <summary>
		/// Works on a clone, so the caller's layout info, and the one stored in the pending pair,
		/// keep their original span. For example, cells 3..5 become 3..4, and End becomes the end
		/// of cell 4's interval. Both callers only reach this when start and end cells differ, so
		/// EndCellIndex never drops below StartCellIndex.
		/// </summary>
		AppointmentLayoutInfo CompressAppointmentLayoutInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			AppointmentLayoutInfo result = appointmentLayoutInfo.Clone();
			result.EndCellIndex--;
			result.End = cellContainerLayoutInfo.GetCellIntervalByIndex(result.EndCellIndex).End;
			return result;
		}
		FitIntoCellResult CanFitIntoCells(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, out bool canBeOverlappedByMoreButton) {
			canBeOverlappedByMoreButton = false;
			// Only appointments whose End falls on Sunday or Monday are measured. All others count
			// as fitted without checking height.
			if (appointmentLayoutInfo.End.DayOfWeek != DayOfWeek.Sunday && appointmentLayoutInfo.End.DayOfWeek != DayOfWeek.Monday)
				return FitIntoCellResult.Fitted;
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			double appointmentHeight = AppointmentViewInfoHeight + AppointmentOffset;
			Rectangle contentBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
			// The bottom is measured from the start cell's top. For example, with a view info
			// height of 20, an offset of 2 (step 22), row 3, span 1 and a top of 100, it is 100 +
			// 66 + 22 - 2 = 186.
			int appointmentBottom = contentBounds.Top + (int)(appointmentLayoutInfo.Position * appointmentHeight) + (int)(appointmentLayoutInfo.Span * appointmentHeight) - AppointmentOffset;
			// The overlap flag is set when the bottom reaches into the more-button strip. This
			// applies only when more buttons with numbers are shown.
			if (ShowMoreButtons && ViewInfo.ShowNumbersInMoreButtons) {
				int largestAppointmentBottom = contentBounds.Bottom - MoreButtonHeight;
				if (appointmentBottom > largestAppointmentBottom)
					canBeOverlappedByMoreButton = true;
			}
			// Overflowing the start cell hides the appointment entirely.
			if (appointmentBottom > contentBounds.Bottom) 
				return FitIntoCellResult.NotFitted;
			if (appointmentLayoutInfo.StartCellIndex == appointmentLayoutInfo.EndCellIndex)
				return FitIntoCellResult.Fitted;
			Rectangle lastContentBounds = cellContainer.Cells[appointmentLayoutInfo.EndCellIndex].ContentBounds;
			if (ShowMoreButtons && ViewInfo.ShowNumbersInMoreButtons) {
				int largestAppointmentBottom = lastContentBounds.Bottom - MoreButtonHeight;
				if (appointmentBottom > largestAppointmentBottom)
					canBeOverlappedByMoreButton = true;
			}
			// Fits the start cell but not the end cell, so the caller truncates.
			if (appointmentBottom <= lastContentBounds.Bottom) 
				return FitIntoCellResult.Fitted;
			return FitIntoCellResult.Truncated;
		}
	}
	/// <summary>
	/// Preliminary layout for the weekend-compressed month view. It lays out each group of cells
	/// independently and concatenates the results, keeping the largest MaxPosition of the groups.
	/// </summary>
	internal class MonthViewCompressWeekendAppointmentPreliminaryLayoutCalculator : MonthViewAppointmentPreliminaryLayoutCalculator {
		public MonthViewCompressWeekendAppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayoutInfoCollection(SchedulerViewCellContainer cellContainer) {
			AppointmentLayoutInfoCollection result = new AppointmentLayoutInfoCollection();
			IList<CellContainerLayoutInfo> containers = CreateCellContainerLayoutInfos(cellContainer);
			foreach (CellContainerLayoutInfo containerLayoutInfo in containers) {
				// Cancellation discards the groups already computed.
				if (ViewInfo.CancellationToken.IsCancellationRequested)
					return new AppointmentLayoutInfoCollection();
				AppointmentLayoutInfoCollection layoutInfo = CalculateAppointmentLayoutInfoCollection(containerLayoutInfo);
				result.AddRange(layoutInfo);
				result.MaxPosition = Math.Max(result.MaxPosition, layoutInfo.MaxPosition);
			}
			return result;
		}
		/// <summary>
		/// Lays out one group of cells. A group with a negative index yields an empty collection.
		/// </summary>
		AppointmentLayoutInfoCollection CalculateAppointmentLayoutInfoCollection(CellContainerLayoutInfo containerLayoutInfo) {
			AppointmentLayoutInfoCollection result = new AppointmentLayoutInfoCollection();
			if (containerLayoutInfo.FirstCellIndex < 0 || containerLayoutInfo.LastCellIndex < 0)
				return result;
			AppointmentLayoutInfoCalculator layoutCalculator = CreateAppointmentLayoutInfoCalculator(containerLayoutInfo);
			// Appointments are filtered by resource category when the group has one, and by
			// resource otherwise.
			IntervalObject filterInterval = containerLayoutInfo.ResourceCategory != null ?
				new IntervalCategory(containerLayoutInfo.Interval, containerLayoutInfo.ResourceCategory) :
				new IntervalResource(containerLayoutInfo.Interval, containerLayoutInfo.Resource);
			AppointmentLayoutInfoCollection layoutInfoCollection = layoutCalculator.CreateAppointmentLayoutInfoCollection(GetAppointments(filterInterval, ViewInfo.CancellationToken.Token), DateTime.MinValue);
			result.AddRange(layoutInfoCollection);
			if (ViewInfo.CancellationToken.IsCancellationRequested)
				return new AppointmentLayoutInfoCollection();
			return CalculateAppointmentLayout(result, containerLayoutInfo);
		}
		/// <summary>
		/// Finds the first cell starting on Saturday. If none does, saturdayIndex stays 0, so the
		/// first group is cell 0 alone and the second is cell 1. For seven cells from Monday,
		/// Saturday is index 5, giving groups 0..5 and 6..6, and no third group because 6 is not
		/// below 6.
		/// </summary>
		IList<CellContainerLayoutInfo> CreateCellContainerLayoutInfos(SchedulerViewCellContainer cellContainer) {
			List<CellContainerLayoutInfo> containers = new List<CellContainerLayoutInfo>();
			int saturdayIndex = 0;
			int cellCount = cellContainer.Cells.Count;
			for (int i = 0; i < cellCount; i++) {
				SchedulerViewCellBase cell = cellContainer.Cells[i];
				DayOfWeek dayOfWeek = cell.Interval.Start.DayOfWeek;
				if (dayOfWeek == DayOfWeek.Saturday) {
					saturdayIndex = i;
					break;
				}
			}
			int sundayIndex = saturdayIndex + 1;
			containers.Add(CreateCellContainerLayoutInfo(cellContainer, 0, saturdayIndex));
			containers.Add(CreateCellContainerLayoutInfo(cellContainer, sundayIndex, sundayIndex));
			if (sundayIndex < cellCount - 1)
				containers.Add(CreateCellContainerLayoutInfo(cellContainer, sundayIndex + 1, cellCount - 1));
			return containers;
		}
		/// <summary>
		/// Uses the base overload for the shared setup, then narrows the info to the given cell
		/// range.
		/// </summary>
		CellContainerLayoutInfo CreateCellContainerLayoutInfo(SchedulerViewCellContainer cellContainer, int firstIndex, int lastIndex) {
			CellContainerLayoutInfo result = CreateCellContainerLayoutInfo(cellContainer);
			result.FirstCellIndex = firstIndex;
			result.LastCellIndex = lastIndex;
			return result;
		}
	}
	/// <summary>
	/// Auto-height variant of the weekend preliminary layout. It returns the layout infos as
	/// created, skipping the overridden layout step.
	/// </summary>
	internal class MonthViewCompressWeekendAppointmentAutoHeightPreliminaryLayoutCalculator : MonthViewCompressWeekendAppointmentPreliminaryLayoutCalculator {
		public MonthViewCompressWeekendAppointmentAutoHeightPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayout(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			return appointmentLayoutInfoCollection;
		}
	}
	/// <summary>
	/// Auto-height month preliminary layout. It likewise returns the layout infos unchanged.
	/// </summary>
	internal class MonthViewAppointmentAutoHeightPreliminaryLayoutCalculator : MonthViewAppointmentPreliminaryLayoutCalculator {
		public MonthViewAppointmentAutoHeightPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		protected override AppointmentLayoutInfoCollection CalculateAppointmentLayout(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
			return appointmentLayoutInfoCollection;
		}
	}
	/// <summary>
	/// Month view preliminary layout. It takes stretching from the view's display options and gives
	/// the info calculator the horizontal HTML element supplier.
	/// </summary>
	internal class MonthViewAppointmentPreliminaryLayoutCalculator : AppointmentPreliminaryLayoutCalculator {
		public MonthViewAppointmentPreliminaryLayoutCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		protected override bool StretchAppointments { get { return MonthView.AppointmentDisplayOptions.StretchAppointments; } }
		protected MonthView MonthView { get { return ViewInfo.View as MonthView; } }
		internal override AppointmentLayoutInfoCalculator CreateAppointmentLayoutInfoCalculator(CellContainerLayoutInfo appointmentLayoutInfo) {
			AppointmentLayoutInfoCalculator result = base.CreateAppointmentLayoutInfoCalculator(appointmentLayoutInfo);
			result.GetAppointmentHtmlElement = ViewInfo.GetHorizontalAppointmentHtmlElement;
			return result;
		}
	}
	/// <summary>
	/// Month view final layout. It places horizontal appointments across a span of cells and
	/// delegates more buttons to the month calculators.
	/// </summary>
	internal class MonthViewAppointmentFinalLayoutCalculator : HorizontalAppointmentFinalLayoutCalculator {
		public MonthViewAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache) : base(viewInfo, cache) { }
		protected MonthView MonthView { get { return ViewInfo.View as MonthView; } }
		protected override bool StretchAppointments { get { return MonthView.AppointmentDisplayOptions.StretchAppointments; } }
		protected override DevExpress.PeldaTia.StretchAppointmentsMode StretchAppointmentsMode {
			get { return MonthView.AppointmentDisplayOptions.StretchAppointmentsMode; }
		}
		protected override int AppointmentVerticalInterspacing { get { return MonthView.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing; } }
		protected override bool ShouldForceInvisibleAppointmentCalculation { get { return false; } }
		protected override AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new MonthViewAppointmentContentLayoutCalculator(ViewInfo, Painter);
		}
		/// <summary>
		/// Sets the flag that ShouldCalculatedLayout returns for this container afterwards.
		/// </summary>
		internal override void AfterCalculated(SchedulerViewCellContainer cellContainer) {
			cellContainer.IsCalculated = true;
		}
		internal override bool ShouldCalculatedLayout(SchedulerViewCellContainer cellContainer) {
			return cellContainer.IsCalculated;
		}
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			HorizontalAppointmentViewInfo horizontalAppointmentViewInfo = new HorizontalAppointmentViewInfo(appointment, timeZoneHelper);
			horizontalAppointmentViewInfo.HighlightLongAppointments = Painter.HighlightLongAppointments;		
			return horizontalAppointmentViewInfo;
		}
		/// <summary>
		/// The horizontal extent runs from the start cell's left edge (past its border and padding,
		/// taken from the right border under right-to-left) to the end cell's right edge.
		/// Vertically, rows are placed at fixed steps.
		/// </summary>
		protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
			SchedulerViewCellBase startViewCellBase = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex];
			int startLeftBorderWidth = Painter.IsRightToLeft ? startViewCellBase.RightBorderBounds.Width : startViewCellBase.LeftBorderBounds.Width;
			Rectangle startContentBounds = startViewCellBase.ContentBounds;
			Rectangle endContentBounds = cellContainer.Cells[appointmentLayoutInfo.EndCellIndex].ContentBounds;
			int startLeft = Painter.CoordConverter.Transform(startContentBounds, startContentBounds.Left + startLeftBorderWidth + Painter.LeftPadding, startContentBounds.Top).X;
			int endRight = Painter.CoordConverter.Transform(endContentBounds, endContentBounds.Right - Painter.RightPadding, endContentBounds.Bottom).X;
			Rectangle clientBounds = RectUtils.CreateRectangle(startLeft, startContentBounds.Top + Painter.TopPadding, endRight, endContentBounds.Bottom - Painter.BottomPadding);
			double appointmentStep = AppointmentViewInfoHeight + AppointmentOffset;
			double span = appointmentLayoutInfo.Span;
			if (StretchAppointments) {
				// GrowAndShrink divides the client height evenly by the largest row count. The
				// other mode caps the divisor at the rows that fit plus one, and stretches an
				// appointment ending within 0.99 of that last row to its bottom. For example, with
				// maxIndex 4, row 2 and span 1.5, the gap is 0.5, so span becomes 2.
				if (this.StretchAppointmentsMode == DevExpress.PeldaTia.StretchAppointmentsMode.GrowAndShrink) {
					appointmentStep = clientBounds.Height / cellContainerLayoutInfo.MaxAppointmentPosition;
				} else {
					int maxIndex = CalculateAppointmentMaxIndex(startContentBounds.Height) + 1;
					appointmentStep = clientBounds.Height / (double)Math.Min(cellContainerLayoutInfo.MaxAppointmentPosition, maxIndex);
					if (maxIndex - appointmentLayoutInfo.Position - span < 0.99)
						span = maxIndex - appointmentLayoutInfo.Position;
				}
			}
			int top = clientBounds.Top + (int)(appointmentLayoutInfo.Position * appointmentStep);
			// The bottom is clamped to the client area. Math.Max below keeps the height at zero or
			// more when clamping puts bottom above top.
			int bottom = Math.Min(clientBounds.Top + (int)((appointmentLayoutInfo.Position + span) * appointmentStep) - AppointmentOffset, clientBounds.Bottom);
			return Rectangle.FromLTRB(clientBounds.Left, top, clientBounds.Right, Math.Max(top, bottom));
		}
		/// <summary>
		/// Top and bottom borders are always drawn. A side border is drawn only where the
		/// appointment really starts or ends within this layout piece, and for same-day
		/// appointments only when the view option allows it.
		/// </summary>
		protected override void CalculateViewInfoBorders(AppointmentLayoutInfo appointmentLayoutInfo, AppointmentViewInfo viewInfo) {
			bool shouldShowBorders = ShouldShowBorders(viewInfo);
			viewInfo.HasTopBorder = true;
			viewInfo.HasBottomBorder = true;
			viewInfo.HasLeftBorder = appointmentLayoutInfo.Appointment.Start >= appointmentLayoutInfo.Start && shouldShowBorders;
			viewInfo.HasRightBorder = appointmentLayoutInfo.Appointment.End <= appointmentLayoutInfo.End && shouldShowBorders;
		}
		internal override MoreButtonCollection CreateMoreButtons(AppointmentViewInfoCollection appointmentViewInfos, AppointmentLayoutInfoCollection intermediateViewInfos, SchedulerViewCellContainer cellContainer) {
			// The choice follows ShowNumbersInMoreButtons. Only the layout infos and the container
			// go to the calculator.
			MonthViewMoreButtonsCalculator calculator = ViewInfo.ShowNumbersInMoreButtons ?
				new MonthViewMoreButtonsWithContentCalculator(ViewInfo) :
				new MonthViewMoreButtonsCalculator(ViewInfo);
			return calculator.CreateMoreButtons(intermediateViewInfos, cellContainer);
		}
		bool ShouldShowBorders(AppointmentViewInfo viewInfo) {
			return !viewInfo.Appointment.SameDay || ((MonthView)ViewInfo.View).AppointmentDisplayOptions.ShowBordersForSameDayAppointments;
		}
	}
	/// <summary>
	/// Creates a more button for each cell whose recorded maximum hidden row is 0 or more.
	/// </summary>
	internal class MonthViewMoreButtonsCalculator : MoreButtonsCalculator {
		public MonthViewMoreButtonsCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) { }
		MonthViewInfo ViewInfo { get { return (MonthViewInfo)base.ViewInfo; } }
		public override MoreButtonCollection CreateMoreButtons(IList<IAppointmentLayoutInfo> intermediateResult, SchedulerViewCellContainer cellContainer) {
			MoreButtonCollection result = new MoreButtonCollection();
			// A null array means the final pass never filled this container, so no buttons are
			// made.
			if (!ViewInfo.View.ShowMoreButtons || cellContainer.MaxAppointmentPositionByCells == null)
				return result;
			for (int i = 0; i < cellContainer.Cells.Count; i++) {
				SchedulerViewCellBase cell = cellContainer.Cells[i];
				if (cellContainer.MaxAppointmentPositionByCells[i] >= 0) {
					// Without a count array, which happens when numbers are not shown, each button
					// gets a count of 0.
					int invisibleAppointmentCount = cellContainer.InvisibleAppointmentCountByCells?[i] ?? 0;
					MoreButton moreButton = CreateMoreButton(cell, cell.Interval.Start, cellContainer.AppointmentLayoutMode, invisibleAppointmentCount);
					result.Add(moreButton);
				}
			}
			return result;
		}
	}
}
