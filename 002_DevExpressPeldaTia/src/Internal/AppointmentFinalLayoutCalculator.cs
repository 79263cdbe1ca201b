/*
 * Turns a scheduler view's preliminary appointment layout into final appointment view infos and
 * "more" buttons, one cell container at a time. CalculateLayout first shifts containers that were
 * already calculated. It then processes each AppointmentLayoutInfoCollection either on the calling
 * thread or through the view's thread manager, matching each one to a cell container by resource
 * category or resource plus interval. Derived classes supply the per-container layout, view info
 * creation, bounds, borders and more buttons; this class copies the results into the container
 * under a lock and widens its visible index range. A shared counter lets the last finished
 * collection trigger selection, the state refresh and unsubscription of the content calculator
 * events subscribed at the start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal.Implementations;

namespace DevExpress.PeldaTia.Internal {
	#region AppointmentFinalLayoutCalculator
	internal abstract class AppointmentFinalLayoutCalculator {
		/// <summary>
		/// The view whose cell containers, preliminary layout, cancellation token and async mode
		/// drive every step; the constructor rejects null.
		/// </summary>
		DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfo;
		/// <summary>
		/// Graphics cache used for measuring only in Sync mode; other modes take one from
		/// GraphicsCachePool instead (see GetActualGraphicsCache).
		/// </summary>
		DevExpress.Utils.Drawing.GraphicsCache cache;
		DevExpress.PeldaTia.Drawing.AppointmentContentLayoutCalculator contentCalculator;
		/// <summary>
		/// Number of collections finished in the current pass, whether calculated, skipped or
		/// cancelled; it is reset before each pass and raised with Interlocked because workers
		/// update it concurrently.
		/// </summary>
		internal int calculatedViewInfosCount;
		/// <summary>
		/// Target for calculatedViewInfosCount: the parallel run treats the pass as complete once
		/// the counter reaches this value.
		/// </summary>
		int intermediateViewInfosToCalculateCount;
		/// <summary>
		/// Computed once in the constructor by CalculateMinAppointmentHeight and not recomputed by
		/// later passes.
		/// </summary>
		int appointmentViewInfoHeight;
		public AppointmentFinalLayoutCalculator(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfo, GraphicsCache cache) {
			DevExpress.Utils.Guard.ArgumentNotNull(viewInfo, "viewInfo");
			this.viewInfo = viewInfo;
			this.cache = cache;
			// Order matters: the content calculator and the cache field are set before the height
			// calculation, which measures through the painter and the graphics cache. Virtual
			// members called here run before a derived constructor's body, so their overrides must
			// not rely on fields set there.
			this.contentCalculator = CreateAppointmentContentLayoutCalculator();
			this.appointmentViewInfoHeight = CalculateMinAppointmentHeight();
			this.ColorizeUnlabeledAppointments = CanColorizeUnlabeledAppointments();
		}
		#region Properties
		protected DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase ViewInfo { get { return viewInfo; } }
		protected virtual DevExpress.PeldaTia.Drawing.AppointmentPainter Painter { get { return ViewInfo.Painter.AppointmentPainter; } }
		bool ColorizeUnlabeledAppointments { get; }
		protected int AppointmentViewInfoHeight { get { return appointmentViewInfoHeight; } }
		/// <summary>
		/// Zero means no minimum; CalculateMinAppointmentHeight uses it only when positive.
		/// </summary>
		protected virtual int AppointmentMinHeight { get { return 0; } }
		/// <summary>
		/// Zero means no maximum; otherwise the smaller of minimum and maximum is taken.
		/// </summary>
		protected virtual int AppointmentMaxHeight { get { return 0; } }
		protected DevExpress.PeldaTia.Drawing.AppointmentContentLayoutCalculator ContentCalculator { get { return contentCalculator; } }
		protected bool ShowMoreButtons { get { return ViewInfo.View.ShowMoreButtons; } }
		protected virtual bool StretchAppointments { get { return false; } }
		protected virtual StretchAppointmentsMode StretchAppointmentsMode { get { return StretchAppointmentsMode.GrowOnly; } }
		protected virtual int AppointmentOffset { get { return 0; } }
		bool ShowAppointmentStatusVertically { get { return ViewInfo.ShowHorizontalAppointmentStatusVertically; } }
		protected virtual AppointmentStatusDisplayType StatusDisplayType { get { return ViewInfo.AppointmentDisplayOptions.StatusDisplayType; } }
		#endregion
		/// <summary>
		/// Runs one full pass. Sync mode calculates every collection here and then finishes. Async
		/// mode starts workers, blocks until they all end and then finishes here. Any other
		/// non-Sync mode starts workers without waiting and leaves the finishing step to whichever
		/// worker completes the last collection. An exception thrown anywhere in the pass ends it
		/// without being rethrown.
		/// </summary>
		public void CalculateLayout() {
			try {
				viewInfo.View.Control.SubscribeAppointmentContentLayoutCalculatorEvents(ContentCalculator);
				DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection cellContainers = GetCellContainers();
				ShiftBounds(cellContainers);
				intermediateViewInfosToCalculateCount = GetAppointmentLayoutInfoCollections().Count;
				BeforeFinalLayoutCalculation();
				calculatedViewInfosCount = 0;
				if (ViewInfo.UseAsyncMode != SchedulerAsyncMode.Sync) {
					// The flag is true only for the non-waiting modes, where a worker must run
					// AfterFinalLayoutCalculation itself.
					RunParallelCalculations(ViewInfo, cellContainers, ViewInfo.UseAsyncMode != SchedulerAsyncMode.Async);
					if (ViewInfo.UseAsyncMode == SchedulerAsyncMode.Async) {
						ViewInfo.View.ThreadManager.WaitForAllThreads();
					AfterFinalLayoutCalculation();
					}
				}
				else {
					RunSequentialCalculations(ViewInfo, cellContainers);
					AfterFinalLayoutCalculation();
				}
			}
			catch {
				return;
			}
		}
		protected virtual DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection GetCellContainers() {
			return ViewInfo.CellContainers;
		}
		protected virtual IList<AppointmentLayoutInfoCollection> GetAppointmentLayoutInfoCollections() {
			return ViewInfo.PreliminaryLayoutResult.AppointmentLayoutInfoCollections;
		}
		/// <summary>
		/// Only containers already calculated in an earlier pass are shifted. The shifter moves
		/// their existing appointment view infos and the more buttons flattened from every entry.
		/// PrevCalculatedBounds is then set to the current Bounds.
		/// </summary>
		protected virtual void ShiftBounds(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection cellContainers) {
			foreach (DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer in cellContainers) {
				if (!cellContainer.IsCalculated)
					continue;
				DevExpress.PeldaTia.Drawing.ViewBaseItemsBoundsShifter shifter = DevExpress.PeldaTia.Drawing.ViewBaseItemsBoundsShifter.CreateShifter(cellContainer);
				shifter.ShiftAppointmentViewInfoBounds();
				shifter.ShiftMoreButtonsBounds(cellContainer.MoreButtons.SelectMany(entry => entry.Value).ToArray());
				cellContainer.PrevCalculatedBounds = cellContainer.Bounds;
			}
		}
		/// <summary>
		/// For each collection, the first container whose resource category Id matches (or, without
		/// a category, whose Resource is the same object) is used. Its interval must also be equal
		/// with the same AllDay flag. A collection with no match yields null, which
		/// CalculateLayoutCore counts and skips. Selection is reapplied to all containers after
		/// every collection.
		/// </summary>
		void RunSequentialCalculations(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfoBase, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection cellContainers) {
			IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = GetAppointmentLayoutInfoCollections();
			foreach (AppointmentLayoutInfoCollection intermediateViewInfos in appointmentLayoutInfoCollections) {
				DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer = null;
				if (intermediateViewInfos.ResourceCategory != null)
					cellContainer = cellContainers.FirstOrDefault(ci => ci.ResourceCategory.Id == intermediateViewInfos.ResourceCategory.Id && ci.Interval.Equals(intermediateViewInfos.Interval) && ci.Interval.AllDay == intermediateViewInfos.Interval.AllDay);
				else
					cellContainer = cellContainers.FirstOrDefault(ci => Object.ReferenceEquals(ci.Resource, intermediateViewInfos.Resource) && ci.Interval.Equals(intermediateViewInfos.Interval) && ci.Interval.AllDay == intermediateViewInfos.Interval.AllDay);
				CalculateLayoutCore(intermediateViewInfos, cellContainer);
				cellContainers.ForEach(x => ViewInfo.ApplySelection(x));
			}
		}
		/// <summary>
		/// Queues one thread-manager job per collection. Each job first waits on its collection's
		/// Signal handle, then matches a container exactly as the sequential path does and
		/// calculates it.
		/// </summary>
		void RunParallelCalculations(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase viewInfoBase, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection cellContainers, bool callAfterFinalLayoutCalculation) {
			ViewInfoThreadManager threadManager = viewInfoBase.View.ThreadManager;
			IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = GetAppointmentLayoutInfoCollections();
			foreach (AppointmentLayoutInfoCollection viewInfoIntermediate in appointmentLayoutInfoCollections) {
				threadManager.Run((AppointmentLayoutInfoCollection intermediateViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection containers) => {
					ThreadUtils.WaitFor(intermediateViewInfos.Signal.WaitHandle);
					try {
						DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer = null;
						if (intermediateViewInfos.ResourceCategory != null)
							cellContainer = cellContainers.FirstOrDefault(ci => ci.ResourceCategory.Id == intermediateViewInfos.ResourceCategory.Id && ci.Interval.Equals(intermediateViewInfos.Interval) && ci.Interval.AllDay == intermediateViewInfos.Interval.AllDay);
						else
							cellContainer = cellContainers.FirstOrDefault(ci => Object.ReferenceEquals(ci.Resource, intermediateViewInfos.Resource) && ci.Interval.Equals(intermediateViewInfos.Interval) && ci.Interval.AllDay == intermediateViewInfos.Interval.AllDay);
						CalculateLayoutCore(intermediateViewInfos, cellContainer);
						// A worker that, after its own increment, sees the counter equal to the
						// total applies selection to all containers and, when requested, runs the
						// finishing step, unless cancellation was requested.
						if (calculatedViewInfosCount == intermediateViewInfosToCalculateCount && !ViewInfo.CancellationToken.IsCancellationRequested) {
							containers.ForEach(x => ViewInfo.ApplySelection(x));
							if (callAfterFinalLayoutCalculation)
								AfterFinalLayoutCalculation();
						}
					}
					catch (Exception ex) {
						// Failures after cancellation are dropped; any other failure is rethrown
						// as a new Exception with the same message, wrapping the original.
						if (viewInfoBase.CancellationToken.IsCancellationRequested)
							return;
						throw new Exception(ex.Message, ex);
					}
				}, viewInfoIntermediate, cellContainers);
			}
		}
		/// <summary>
		/// Every exit increments calculatedViewInfosCount exactly once, which the completion check
		/// in RunParallelCalculations depends on. A null container, a cancelled pass or an empty
		/// visible range counts as done without layout.
		/// </summary>
		void CalculateLayoutCore(AppointmentLayoutInfoCollection intermediateViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			if (cellContainer == null || ViewInfo.CancellationToken.IsCancellationRequested || ShouldCalculatedLayout(cellContainer)) {
				Interlocked.Increment(ref calculatedViewInfosCount);
				return;
			}
			// The visible indices are read before the derived calculation runs, and these values
			// are the ones merged into the container's range afterwards.
			int firstVisibleIndex = cellContainer.FirstVisibleIndex;
			int lastVisibleIndex = cellContainer.LastVisibleIndex;
			DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection viewInfoFinalContainer = CalculateFinalLayoutForCellInfo(intermediateViewInfos, cellContainer);
			DevExpress.PeldaTia.Drawing.MoreButtonCollection moreButtonsFinal = CreateMoreButtons(viewInfoFinalContainer, intermediateViewInfos, cellContainer);
			// Cancellation during the derived calculation discards its results: the new view infos
			// are disposed and cleared, and nothing is copied into the container.
			if (ViewInfo.CancellationToken.IsCancellationRequested) {
				Interlocked.Increment(ref calculatedViewInfosCount);
				viewInfoFinalContainer.ForEach(x => x.Dispose());
				viewInfoFinalContainer.Clear();
				return;
			}
			CopyCalculatedAppointmentViewInfosToCellContainer(viewInfoFinalContainer, cellContainer);
			CopyCalculatedMoreButtonsToCellContainer(moreButtonsFinal, cellContainer);
			cellContainer.PrevCalculatedBounds = cellContainer.Bounds;
			AfterCalculated(cellContainer);
			// A negative MinFirstVisibleIndex means the range has not been set yet, so it is
			// seeded first. Example: with -1, first 2 and last 5 the range becomes 2..5; a later
			// pass with first 0 and last 4 widens it to 0..5.
			if (cellContainer.MinFirstVisibleIndex < 0) {
				cellContainer.MinFirstVisibleIndex = firstVisibleIndex;
				cellContainer.MaxLastVisibleIndex = lastVisibleIndex;
			}
			cellContainer.MinFirstVisibleIndex = Math.Min(cellContainer.MinFirstVisibleIndex, firstVisibleIndex);
			cellContainer.MaxLastVisibleIndex = Math.Max(cellContainer.MaxLastVisibleIndex, lastVisibleIndex);
			Interlocked.Increment(ref calculatedViewInfosCount);
		}
		/// <summary>
		/// Returning true means "skip". Example: FirstVisibleIndex 3 and LastVisibleIndex 3 give 0,
		/// so the container is skipped; 3 and 7 give 4, so it is calculated.
		/// </summary>
		internal virtual bool ShouldCalculatedLayout(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			return (cellContainer.LastVisibleIndex - cellContainer.FirstVisibleIndex) <= 0;
		}
		internal virtual void AfterCalculated(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
		}
		/// <summary>
		/// Appends rather than replaces, under a lock on the target collection since several
		/// workers may reach the same container. An empty result leaves the container untouched.
		/// </summary>
		internal virtual void CopyCalculatedAppointmentViewInfosToCellContainer(DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection appointmentViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			if (appointmentViewInfos.Count == 0)
				return;
			lock (cellContainer.AppointmentViewInfos) {
				cellContainer.AppointmentViewInfos.AddRange(appointmentViewInfos);
			}
		}
		/// <summary>
		/// Replaces all existing entries with a single entry keyed by the container's own interval,
		/// under a lock on the collection.
		/// </summary>
		internal virtual void CopyCalculatedMoreButtonsToCellContainer(DevExpress.PeldaTia.Drawing.MoreButtonCollection moreButtons, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			lock (cellContainer.MoreButtons) {
				cellContainer.MoreButtons.Clear();
				cellContainer.MoreButtons.Add(new TimeIntervalWrapper(cellContainer.Interval), moreButtons.ToArray());
			}
		}
		protected virtual void BeforeFinalLayoutCalculation() {
		}
		/// <summary>
		/// Refreshes the inner control's state identity and unsubscribes the content calculator
		/// events that CalculateLayout subscribed. Outside design mode it also runs the navigation
		/// buttons interval calculation with the view's cancellation token and invalidates the
		/// visual layout.
		/// </summary>
		protected virtual void AfterFinalLayoutCalculation() {
			UpdateStateIdentity(ViewInfo);
			viewInfo.View.Control.UnsubscribeAppointmentContentLayoutCalculatorEvents(contentCalculator);
			if (!ViewInfo.View.Control.IsDesignMode) {
				ViewInfo.ExecuteNavigationButtonsIntervalCalculation(ViewInfo.CancellationToken.Token);
				ViewInfo.InvalidateVisualLayout();
			}
		}
		void UpdateStateIdentity(DevExpress.PeldaTia.Drawing.SchedulerViewInfoBase schedulerViewInfo) {
			ISchedulerControlChangeTarget target = schedulerViewInfo.View.Control.InnerControl;
			if (target != null)
				target.UpdateStateIdentity();
		}
		/// <summary>
		/// Combines the derived factory with UpdateAppointmentViewInfo, so every created view info
		/// is fully positioned and laid out on return.
		/// </summary>
		protected DevExpress.PeldaTia.Drawing.AppointmentViewInfo CreateAppointmentViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfoResult = CreateAppointmentViewInfo(appointmentLayoutInfo.Appointment, ViewInfo.TimeZoneHelper);
			UpdateAppointmentViewInfo(viewInfoResult, appointmentLayoutInfo, cellContainerLayoutInfo);
			return viewInfoResult;
		}
		/// <summary>
		/// Bounds are assigned before the additional bounds, border, content layout and skin
		/// caching steps, which receive the view info already carrying them.
		/// </summary>
		protected void UpdateAppointmentViewInfo(DevExpress.PeldaTia.Drawing.AppointmentViewInfo appointmentViewInfo, AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			appointmentViewInfo.Resource = appointmentLayoutInfo.Resource;
			appointmentViewInfo.Interval.Start = appointmentLayoutInfo.Start;
			appointmentViewInfo.Interval.End = appointmentLayoutInfo.End;
			appointmentViewInfo.ScrollContainer = cellContainerLayoutInfo.CellContainer;
			appointmentViewInfo.Bounds = CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
			AssignHtmlElementInfo(appointmentViewInfo, appointmentLayoutInfo);
			CalculateViewInfoAdditionalBounds(appointmentLayoutInfo, cellContainerLayoutInfo, appointmentViewInfo);
			CalculateViewInfoBorders(appointmentLayoutInfo, appointmentViewInfo);
			CalculateContentLayout(appointmentViewInfo, cellContainerLayoutInfo.CellContainer);
			CacheAppointmentViewInfosSkinElementInfo(appointmentViewInfo);
		}
		protected void AssignHtmlElementInfo(DevExpress.PeldaTia.Drawing.AppointmentViewInfo appointmentViewInfo, AppointmentLayoutInfo appointmentLayoutInfo) {
			appointmentViewInfo.HtmlElement = appointmentLayoutInfo.HtmlElement;
			// Only when the layout info carries an HTML element is a new client linking this
			// appointment view info to the scheduler view info attached to it.
			if (appointmentViewInfo.HtmlElement != null)
				appointmentViewInfo.HtmlElement.Client = new SupportHtmlTemplateImplementation(appointmentViewInfo, viewInfo);
		}
		protected abstract void CalculateViewInfoBorders(AppointmentLayoutInfo intermediateViewInfo, DevExpress.PeldaTia.Drawing.AppointmentViewInfo appViewInfo);
		/// <summary>
		/// Uses the cache that suits the current thread mode, applies the unlabeled colorization,
		/// and then runs the calculator's preliminary and final content passes in that order.
		/// </summary>
		void CalculateContentLayout(DevExpress.PeldaTia.Drawing.AppointmentViewInfo appViewInfo, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer) {
			Utils.Drawing.GraphicsCache actualCache = GetActualGraphicsCache();
			CalculateViewInfoProperties(appViewInfo);
			ContentCalculator.CalculatePreliminaryContentLayout(actualCache, appViewInfo); 
			ContentCalculator.CalculateFinalContentLayout(actualCache, appViewInfo);
		}
		protected virtual void CalculateViewInfoAdditionalBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, DevExpress.PeldaTia.Drawing.AppointmentViewInfo appViewInfo) {
		}
		/// <summary>
		/// Does nothing unless colorization was enabled at construction. An appointment whose label
		/// has the NoneLabel color takes the view's color for its resource Id instead.
		/// </summary>
		protected virtual void CalculateViewInfoProperties(DevExpress.PeldaTia.Drawing.AppointmentViewInfo appViewInfo) {
			if (!ColorizeUnlabeledAppointments)
				return;
			DevExpress.PeldaTia.AppointmentLabel label = ViewInfo.View.Control.DataStorage.Appointments.Labels.GetById(appViewInfo.Appointment.LabelKey);
			if (label.ColorId == SchedulerColorId.NoneLabel)
				appViewInfo.ResourceColor = ViewInfo.View.GetResourceColor(appViewInfo.Resource.Id);
		}
		internal virtual void CacheAppointmentViewInfosSkinElementInfo(DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfo) {
		}
		/// <summary>
		/// Only a YearViewInfo reads the appointment height from the skin;
		/// AppointmentHeightFromSkin casts to that type and is read only after this check.
		/// </summary>
		protected bool SupportSkinAppointmentHeight {
			get { return ViewInfo is DevExpress.PeldaTia.Drawing.YearViewInfo; }
		}
		protected int AppointmentHeightFromSkin {
			get {
				var vi = (DevExpress.PeldaTia.Drawing.YearViewInfo)ViewInfo;
				// The skin value defaults to -1 when absent and is scaled for DPI;
				// CalculateMinAppointmentHeight uses it only when positive.
				return DevExpress.Utils.ScaleUtils.ScaleValue(DevExpress.Skins.SchedulerSkins.GetSkin(vi.View.Control.LookAndFeel).Properties.GetInteger("SchedulerAppointmentHeight", -1));
			}
		}
		protected abstract DevExpress.PeldaTia.Drawing.AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator();
		/// <summary>
		/// Takes the first rule that applies. Example: with auto height off and AppointmentHeight
		/// 20, the result is 20. With auto height on, a minimum of 18 and no maximum, it is 18;
		/// with a maximum of 15, it is 15. Next comes a positive skin height for year views.
		/// Otherwise the result is content height plus frame height.
		/// </summary>
		internal int CalculateMinAppointmentHeight() {
			if (!ViewInfo.AppointmentAutoHeight && ViewInfo.AppointmentHeight != 0)
				return ViewInfo.AppointmentHeight;
			if (ViewInfo.AppointmentAutoHeight && AppointmentMinHeight > 0) {
				if (AppointmentMaxHeight == 0)
					return AppointmentMinHeight;
				else
					return Math.Min(AppointmentMinHeight, AppointmentMaxHeight);
			}
			if (SupportSkinAppointmentHeight && AppointmentHeightFromSkin > 0)
				return AppointmentHeightFromSkin;
			int contentHeight = CalculateViewInfoContentHeight();
			int frameHeight = CalculateViewInfoFrameHeight();
			return contentHeight + frameHeight;
		}
		int CalculateViewInfoContentHeight() {
			DevExpress.PeldaTia.Drawing.ISupportAppointments vi = ViewInfo;
			// The first non-null image source is used: custom appointment images, then default
			// images, then default SVG images.
			object images = vi.AppointmentImages ?? (object)vi.DefaultAppointmentImages ?? vi.DefaultAppointmentSvgImages;
			GraphicsCache actualCache = GetActualGraphicsCache();
			// Measuring a single space gives the line height of the appointment font. Example:
			// 15.2 is rounded up to 16, and a 16-pixel image list keeps the content height at 16.
			SizeF size = vi.AppointmentAppearance.CalcTextSize(actualCache, " ", Int32.MaxValue);
			int textHeight = (int)Math.Ceiling(size.Height);
			return Math.Max(textHeight, ImageCollection.GetImageListSize(images, actualCache?.ScaleFactor).Height);
		}
		int CalculateViewInfoFrameHeight() {
			// Two throwaway view infos are measured: a zero-length one and one spanning two days.
			// When the painter highlights long appointments their padding and borders can differ,
			// so each metric takes the larger of the two. Both are disposed on return.
			using (DevExpress.PeldaTia.Drawing.HorizontalAppointmentViewInfo viewInfo = new DevExpress.PeldaTia.Drawing.HorizontalAppointmentViewInfo(new AppointmentInstance(DateTimeHelper.Today, DateTimeHelper.Today), ViewInfo.TimeZoneHelper)) {
				using (DevExpress.PeldaTia.Drawing.HorizontalAppointmentViewInfo longViewInfo = new DevExpress.PeldaTia.Drawing.HorizontalAppointmentViewInfo(new AppointmentInstance(DateTimeHelper.Today, DateTimeHelper.Today.AddDays(2)), ViewInfo.TimeZoneHelper)) {
					viewInfo.HighlightLongAppointments = Painter.HighlightLongAppointments;
					longViewInfo.HighlightLongAppointments = Painter.HighlightLongAppointments;
					int topPadding = Math.Max(Painter.GetTopContentPadding(longViewInfo), Painter.GetTopContentPadding(viewInfo));
					int bottomPadding = Math.Max(Painter.GetBottomContentPadding(longViewInfo), Painter.GetBottomContentPadding(viewInfo));
					int bottomBorder = Math.Max(Painter.GetBottomBorderWidth(longViewInfo), Painter.GetBottomBorderWidth(viewInfo));
					int topBorder = Math.Max(Painter.GetTopBorderWidth(longViewInfo), Painter.GetTopBorderWidth(viewInfo));
					int frameSize = bottomBorder + topBorder;
					// Status space is added only when the status is not drawn vertically.
					return frameSize + topPadding + bottomPadding + (ShowAppointmentStatusVertically ? 0 : CalculateAppointmentStatusSize());
				}
			}
		}
		/// <summary>
		/// Content height of an existing view info: the tallest item's bounds, or 0 when it has no
		/// items.
		/// </summary>
		internal int CalculateViewInfoContentHeight(DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfo) {
			DevExpress.PeldaTia.Drawing.ViewInfoItemCollection items = viewInfo.Items;
			int count = items.Count;
			int result = 0;
			for (int i = 0; i < count; i++)
				result = Math.Max(result, items[i].Bounds.Height);
			return result;
		}
		/// <summary>
		/// Frame height of a real view info, taking the status size from the content calculator
		/// rather than from the display options.
		/// </summary>
		internal int CalculateViewInfoFrameHeight(DevExpress.PeldaTia.Drawing.AppointmentViewInfo viewInfo) {
			int topPadding = Painter.GetTopContentPadding(viewInfo);
			int bottomPadding = Painter.GetBottomContentPadding(viewInfo);
			int bottomBorder = Painter.GetBottomBorderWidth(viewInfo);
			int topBorder = Painter.GetTopBorderWidth(viewInfo);
			int borderSize = bottomBorder + topBorder;
			return topPadding + bottomPadding + borderSize + (ShowAppointmentStatusVertically ? 0 : ContentCalculator.CalculateAppointmentStatusSize(viewInfo));
		}
		protected abstract DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection intermediateViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer);
		internal abstract DevExpress.PeldaTia.Drawing.MoreButtonCollection CreateMoreButtons(DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection appointmentViewInfos, AppointmentLayoutInfoCollection intermediateViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer);
		protected abstract DevExpress.PeldaTia.Drawing.AppointmentViewInfo CreateAppointmentViewInfo(DevExpress.PeldaTia.Appointment appointment, TimeZoneHelper timeZoneHelper);
		protected abstract Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo);
		/// <summary>
		/// With more buttons shown, raises the stored maximum position for every cell from
		/// StartCellIndex to EndCellIndex inclusive. Example: cells 1 to 3 with position 2.5 make
		/// each entry at least 2.5.
		/// </summary>
		internal void CalculatedMaxAppointmentPositionByCells(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer, AppointmentLayoutInfo viewInfo, double position) {
			if (!ShowMoreButtons)
				return;
			for (int cellIndex = viewInfo.StartCellIndex; cellIndex <= viewInfo.EndCellIndex; cellIndex++)
				cellContainer.MaxAppointmentPositionByCells[cellIndex] = Math.Max(cellContainer.MaxAppointmentPositionByCells[cellIndex], position);
		}
		internal void CalculatedInvisibleAppointmentCountByCells(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer, AppointmentLayoutInfo viewInfo) {
			// Nothing is counted when more buttons are hidden or the container has no counts
			// array; otherwise each cell in the inclusive range gains one hidden appointment.
			if (!ShowMoreButtons || cellContainer.InvisibleAppointmentCountByCells == null)
				return;
			for (int cellIndex = viewInfo.StartCellIndex; cellIndex <= viewInfo.EndCellIndex; cellIndex++)
				CalculatedInvisibleAppointmentCountByCells(cellContainer, cellIndex);
		}
		internal void CalculatedInvisibleAppointmentCountByCells(DevExpress.PeldaTia.Drawing.SchedulerViewCellContainer cellContainer, int cellIndex) {
			++cellContainer.InvisibleAppointmentCountByCells[cellIndex];
		}
		/// <summary>
		/// Never shows no status, so it takes no space. Left or right alignment costs the vertical
		/// status line width; any other alignment costs the horizontal line height.
		/// </summary>
		int CalculateAppointmentStatusSize() {
			if (StatusDisplayType == AppointmentStatusDisplayType.Never)
				return 0;
			if (ViewInfo.AppointmentDisplayOptions.StatusAlignment == DevExpress.PeldaTia.Drawing.ViewInfoItemAlignment.Left || ViewInfo.AppointmentDisplayOptions.StatusAlignment == DevExpress.PeldaTia.Drawing.ViewInfoItemAlignment.Right)
				return Painter.VerticalStatusLineWidth;
			return Painter.HorizontalStatusLineHeight;
		}
		/// <summary>
		/// In any mode other than Sync, worker threads measure with a pool cache for the view's DPI
		/// and DirectX paint setting, not with the single cache passed to the constructor.
		/// </summary>
		internal Utils.Drawing.GraphicsCache GetActualGraphicsCache () {
			if (!IsSingleThread(ViewInfo))
				return GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo?.View?.Control?.DirectXProvider?.DirectXPaint);
			return cache;
		}
		bool IsSingleThread(DevExpress.PeldaTia.Drawing.ISupportAppointments viewInfo) {
			return viewInfo.UseAsyncMode == SchedulerAsyncMode.Sync;
		}
		/// <summary>
		/// Colorization needs all of the following: the view option, a data storage, the skin's
		/// colorization option, and at least one label whose color is NoneLabel.
		/// </summary>
		bool CanColorizeUnlabeledAppointments() {
			if (!ViewInfo.ColorizeUnlabeledAppointments || ViewInfo.View.Control.DataStorage == null)
				return false;
			if (!DevExpress.PeldaTia.Drawing.SkinPainterHelper.GetSkinBooleanProperty(ViewInfo.View.Control.LookAndFeel, DevExpress.Skins.SchedulerSkins.OptUseAppointmentColorization))
				return false;
			AppointmentLabel emptyLabel = ViewInfo.View.Control.DataStorage.Appointments.Labels.FirstOrDefault(l => l.ColorId == SchedulerColorId.NoneLabel);
			if (emptyLabel == null)
				return false;
			return true;
		}
	}
	#endregion
}
