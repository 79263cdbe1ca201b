/*
 * Lays out timeline appointments whose heights follow their content, stacking them downward inside
 * each cell container. Each appointment's height comes from its text and frame, or from its HTML
 * template, clamped by the view's min and max height options. An AppointmentPositionCollection
 * assigns each appointment the first free vertical slot over its time interval. Custom grouping
 * splits appointments into groups placed one below another, each starting at the previous group's
 * lowest position. Before the final pass, the same placement can be run on the preliminary layout,
 * sequentially or on worker threads, to find each collection's maximum position. Appointments that
 * do not fit are counted as hidden or trimmed beside the more buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Html.Base;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
    class TimelineViewAppointmentAutoHeightFinalLayoutCalculator : TimelineViewAppointmentFinalLayoutCalculator {
        public TimelineViewAppointmentAutoHeightFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache) : base(viewInfo, cache) { }

        protected override bool StretchAppointments { get { return false; } }

        /// <summary>
        /// Spacing between stacked appointments, taken from the view's appointment display options.
        /// </summary>
        protected override int AppointmentVerticalInterspacing { get { return TimelineView.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing; } }

        protected override int AppointmentMinHeight { get { return TimelineView.AppointmentDisplayOptions.AppointmentMinHeight; } }

        /// <summary>
        /// CreateViewInfo applies this only when it is greater than zero, so zero leaves
        /// appointment height unbounded above.
        /// </summary>
        protected override int AppointmentMaxHeight { get { return TimelineView.AppointmentDisplayOptions.AppointmentMaxHeight; } }

        /// <summary>
        /// The view's control raises the custom group, sort and layout events that this calculator
        /// consults.
        /// </summary>
        ISupportCustomAppointmentLayout CustomAppointmentLayout { get { return ViewInfo.View.Control; } }

        /// <summary>
        /// Places each group's appointments with a fresh position map that starts at the previous
        /// group's maximum position. Each placed appointment then gets its final content layout and
        /// HTML measurement. After every group is placed, appointments that reach the more-button
        /// area are trimmed or hidden. A cancellation request at any point returns an empty
        /// collection and discards partial results.
        /// </summary>
        protected override AppointmentViewInfoCollection CalculateFinalLayoutForCellInfo(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
            AppointmentViewInfoCollection viewInfos = new AppointmentViewInfoCollection();
            if (appointmentLayoutInfoCollection.Count == 0)
                return viewInfos;
            // Minus one marks a cell for which no appointment position has been recorded yet.
            cellContainer.MaxAppointmentPositionByCells = Enumerable.Repeat(-1d, cellContainer.Cells.Count).ToArray();
            List<AppointmentViewInfoLayoutInfoPair> appointmentViewInfoToLayoutInfo = null;
            if (ViewInfo.ShowNumbersInMoreButtons) {
                cellContainer.InvisibleAppointmentCountByCells = new int[cellContainer.Cells.Count];
                appointmentViewInfoToLayoutInfo = new List<AppointmentViewInfoLayoutInfoPair>();
            }
            CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
            IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = CalculateCustomAppointmentCollection(appointmentLayoutInfoCollection);
            int maxPosition = 0;
            foreach (AppointmentLayoutInfoCollection layoutInfos in appointmentLayoutInfoCollections) {
                // The time points come from the whole input collection rather than the current
                // group, so every group's position map shares the same set of time boundaries.
                DateTimeCollection time = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection, cellContainerLayoutInfo);
                AppointmentPositionCollection busyTimes = new AppointmentPositionCollection(time, maxPosition, false);
                foreach (AppointmentLayoutInfo appointmentLayoutInfo in layoutInfos) {
                    if (ViewInfo.CancellationToken.IsCancellationRequested) return new AppointmentViewInfoCollection();
                    bool canIntersectWithMoreButton;
                    // A null result means the appointment did not fit in its cell and no container
                    // scroll bar is shown.
                    AppointmentViewInfo viewInfo = CreateAppointmentViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTimes, out canIntersectWithMoreButton);
                    if (viewInfo != null) {
                        // Order matters: bounds first, then inner bounds, then content, because
                        // the HTML measurement below uses InnerBounds.
                        ContentCalculator.CalculateViewInfoBounds(viewInfo);
                        ContentCalculator.RecalcInnerBounds(viewInfo);
                        ContentCalculator.CalculateFinalContentLayout(GetActualGraphicsCache(), viewInfo);
                        // The lock serializes HTML measurement for elements that share the same
                        // client object.
                        if (viewInfo.HtmlElement != null)
                            lock (viewInfo.HtmlElement.Client)
                                using (GraphicsCacheDxHtmlWrapper cache = new GraphicsCacheDxHtmlWrapper(this.GetActualGraphicsCache(), TimelineView.Control.HtmlTemplateContext))
                                    viewInfo.HtmlElement.Calc(cache, viewInfo.InnerBounds, viewInfo.Appearance.GetFont(), viewInfo.Appearance.GetForeColor());
                        CacheAppointmentViewInfosSkinElementInfo(viewInfo);
                        viewInfos.Add(viewInfo);
                        if(canIntersectWithMoreButton &&
                            appointmentViewInfoToLayoutInfo != null)
                            appointmentViewInfoToLayoutInfo.Add(
                            new AppointmentViewInfoLayoutInfoPair(viewInfo, appointmentLayoutInfo));
                    }
                }
                // The next group starts below the lowest bottom reached by this group.
                maxPosition = busyTimes.MaxPosition;
            }
            if (ViewInfo.CancellationToken.IsCancellationRequested) 
                return new AppointmentViewInfoCollection();

            // Runs only after every group is placed, because trimming uses each appointment's
            // final bounds.
            HideAppointmentsIntersectedWithMoreButtons(appointmentViewInfoToLayoutInfo, cellContainerLayoutInfo);
            return viewInfos;
        }

        /// <summary>
        /// Works on cell-relative coordinates and computes the space left between the appointment's
        /// top and the more button. If that space is smaller than the standard appointment height,
        /// the base class handles the appointment; otherwise the appointment is shortened to end
        /// above the button. For example, with cell height 100, top 40, button height 20,
        /// interspacing 2 and bottom padding 2, the space is 36, and with a standard height of 20
        /// the appointment becomes 36 high.
        /// </summary>
        protected override void HideAppointmentIntersectedWithMoreButton(SchedulerViewCellContainer cellContainer, AppointmentViewInfoLayoutInfoPair layoutPair) {
            if (ShouldForceInvisibleAppointmentCalculation)
                return;
            AppointmentLayoutInfo appointmentLayoutInfo = layoutPair.LayoutInfo;
            AppointmentViewInfo viewInfo = layoutPair.ViewInfo;
            Rectangle cellBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
            int appointmentCalculatedVerticalOffset = GetAppointmentVerticalOffset(cellBounds, cellContainer);
            // Bounds.Top includes the offset added in CreateAppointmentViewInfo, so it is
            // subtracted to get a position relative to the cell.
            int appointmentTop = viewInfo.Bounds.Top - appointmentCalculatedVerticalOffset;
            int nextAppointmentTop = cellBounds.Height - appointmentTop - MoreButtonHeight - Painter.VerticalInterspacing - Painter.BottomPadding;
            if (nextAppointmentTop < AppointmentViewInfoHeight) {
                base.HideAppointmentIntersectedWithMoreButton(cellContainer, layoutPair);
                return;
            }

            // WithHeight keeps the top, and the content is laid out again so that text and inner
            // bounds match the shorter rectangle.
            viewInfo.Bounds = viewInfo.Bounds.WithHeight(Math.Max(AppointmentViewInfoHeight, nextAppointmentTop));
            ContentCalculator.CalculateViewInfoBounds(viewInfo);
            ContentCalculator.RecalcInnerBounds(viewInfo);
            ContentCalculator.CalculateFinalContentLayout(GetActualGraphicsCache(), viewInfo);
        }

        /// <summary>
        /// Places one appointment and decides whether it is visible. Its slot is registered in
        /// busyTimes before the fit check, so a hidden appointment still pushes later appointments
        /// down. A visible appointment is clipped to the cell when no scroll bar is shown, flagged
        /// if it reaches the more-button zone, and shifted by the vertical offset.
        /// </summary>
        protected virtual AppointmentViewInfo CreateAppointmentViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes, out bool canIntersectWithMoreButton) {
            canIntersectWithMoreButton = false;
            SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
            AppointmentViewInfo viewInfo = CreateViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTimes);
            Rectangle cellBounds = cellContainer.Cells[appointmentLayoutInfo.StartCellIndex].ContentBounds;
            bool showContainerScrollBar = ViewInfo.ShouldShowContainerScrollBar();
            // With a scroll bar, custom layout or Full auto-height mode the whole appointment must
            // fit; otherwise only the standard appointment height must fit.
            int minHeight = showContainerScrollBar || CustomAppointmentLayout.ShouldRaiseCustomAppointmentLayout() ||
                            this.TimelineView.CellsAutoHeightOptions.AutoHeightMode == SchedulerCellAutoHeightMode.Full ? viewInfo.Bounds.Height : AppointmentViewInfoHeight;
            // AppointmentOffset is reserved below each appointment;
            // CalculateAppointmentMaxPosition subtracts it again from the final maximum.
            busyTimes.AddPosition(viewInfo.Interval.Start, viewInfo.Interval.End, new BusyPosition(viewInfo.Bounds.Top, viewInfo.Bounds.Bottom + AppointmentOffset));
            if (ShouldForceMaxAppointmentPositionByCellsCalculation)
                CalculatedMaxAppointmentPositionByCells(cellContainer, appointmentLayoutInfo, viewInfo.Bounds.Top);

            // Example: cell height 60, top 45, minimum height 20 gives 15 < 20, so the appointment
            // is counted as hidden.
            if (cellBounds.Height - viewInfo.Bounds.Top < minHeight) {
                CalculatedInvisibleAppointmentCountByCells(cellContainer, appointmentLayoutInfo);
                if (!ShouldForceMaxAppointmentPositionByCellsCalculation)
                    CalculatedMaxAppointmentPositionByCells(cellContainer, appointmentLayoutInfo, viewInfo.Bounds.Top);
                if (!showContainerScrollBar)
                    return null;
            }

            int appointmentHeight = viewInfo.Bounds.Height;
            if (!showContainerScrollBar) {
                // Example: height 40, cell height 60, paddings 2 and 2, top 30 gives min(40, 26) =
                // 26.
                appointmentHeight = Math.Min(appointmentHeight, cellBounds.Height - Painter.TopPadding - Painter.BottomPadding - viewInfo.Bounds.Top);
            }
            // Continuing the example with a more-button height of 16: 30 + 26 = 56 >= 44, so the
            // appointment is flagged.
            if (viewInfo.Bounds.Top + appointmentHeight >= cellBounds.Height - MoreButtonHeight) {
                canIntersectWithMoreButton = true;
            }

            int appointmentVerticalOffset = GetAppointmentVerticalOffset(cellBounds, cellContainer);
            viewInfo.Bounds = new Rectangle(viewInfo.Bounds.Left, viewInfo.Bounds.Top + appointmentVerticalOffset, viewInfo.Bounds.Width, appointmentHeight);
            return viewInfo;
        }

        /// <summary>
        /// The height int.MaxValue minus Y keeps Y plus height from overflowing, leaving the bounds
        /// open downward until CreateViewInfo sets the real top and height.
        /// </summary>
        protected override Rectangle CalculateViewInfoBounds(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
            var rect = base.CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
            return RectUtils.GetTopSideRect(rect, int.MaxValue - rect.Y);
        }

        /// <summary>
        /// When auto-height cells are enabled, the maximum position of each preliminary collection
        /// is computed on worker threads unless async mode is Off, and this finishes before the
        /// base step runs.
        /// </summary>
        protected override void BeforeFinalLayoutCalculation() {
            SchedulerViewCellContainerCollection containers = ViewInfo.CellContainers;
            if (this.TimelineView.ViewInfo.IsAutoHeightCellsEnabled()) {
                if (ViewInfo.UseAsyncMode != SchedulerAsyncMode.Off)
                    RunParallelAppointmentMaxPositionCalculation(ViewInfo, containers);
                else
                    RunSequentialAppointmentMaxPositionCalculation(ViewInfo, containers);
            }
            base.BeforeFinalLayoutCalculation();
        }

        /// <summary>
        /// When more buttons show numbers, a scroll bar selects a calculator that works on the
        /// placed view infos, and otherwise a stretched calculator that works on layout infos.
        /// Without numbers, the default timeline calculator is used. A null result becomes an empty
        /// collection.
        /// </summary>
        internal override MoreButtonCollection CreateMoreButtons(AppointmentViewInfoCollection appointmentViewInfos, AppointmentLayoutInfoCollection appointmentLayoutInfos, SchedulerViewCellContainer cellContainer) {
            MoreButtonsCalculatorBase<IAppointmentLayoutInfo> appointmentLayoutInfoMoreButtonCalculator = null;
            MoreButtonsCalculatorBase<AppointmentViewInfo> viewInfoMoreButtonCalculator = null;
            if (ViewInfo.ShowNumbersInMoreButtons) {
                if (ViewInfo.ShouldShowContainerScrollBar()) {
                    viewInfoMoreButtonCalculator = new TimelineViewScrollContainerMoreButtonsForAppointmentAutoHeightCalculator(ViewInfo);
                } else {
                    appointmentLayoutInfoMoreButtonCalculator = new TimelineViewStretchedMoreButtonsCalculator(ViewInfo);
                }
            }
            if (viewInfoMoreButtonCalculator != null)
                return viewInfoMoreButtonCalculator.CreateMoreButtons(appointmentViewInfos, cellContainer);

            appointmentLayoutInfoMoreButtonCalculator = appointmentLayoutInfoMoreButtonCalculator ?? new TimelineViewMoreButtonsCalculator(ViewInfo);
            MoreButtonCollection buttons = appointmentLayoutInfoMoreButtonCalculator != null ? appointmentLayoutInfoMoreButtonCalculator.CreateMoreButtons(appointmentLayoutInfos, cellContainer) : null;
            return buttons ?? new MoreButtonCollection();
        }

        /// <summary>
        /// Example: TopPadding 2 and a cell top of 50 in Absolute mode give 52; any other mode
        /// gives 2.
        /// </summary>
        int GetAppointmentVerticalOffset(Rectangle cellBounds, SchedulerViewCellContainer cellContainer) {
            int appointmentVerticalOffset = Painter.TopPadding;
            if (cellContainer.AppointmentLayoutMode == AppointmentLayoutMode.Absolute)
                appointmentVerticalOffset += cellBounds.Top;
            return appointmentVerticalOffset;
        }
        /// <summary>
        /// When the group event is enabled, it is raised once per appointment with a single reused
        /// args object. Appointments are bucketed by GroupKey and the buckets are returned in
        /// ascending key order. Without grouping, the list holds the input collection itself, so
        /// the custom sort reorders that collection in place.
        /// </summary>
        IList<AppointmentLayoutInfoCollection> CalculateCustomAppointmentCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection) {
            IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = new List<AppointmentLayoutInfoCollection>();
            if (CustomAppointmentLayout.ShouldRaiseCustomAppointmentGroup()) {
                IDictionary<object, AppointmentLayoutInfoCollection> dictionary = new Dictionary<object, AppointmentLayoutInfoCollection>();
                CustomAppointmentGroupEventArgs args = new CustomAppointmentGroupEventArgs(null);
                foreach (IAppointmentLayoutInfo appointmentLayoutInfo in appointmentLayoutInfoCollection) {
                    args.SetValues(appointmentLayoutInfo);
                    CustomAppointmentLayout.RaiseCustomAppointmentGroup(args);
                    int key = args.GroupKey;

                    if (!dictionary.ContainsKey(key))
                        dictionary.Add(key, new AppointmentLayoutInfoCollection());
                    dictionary[key].Add(appointmentLayoutInfo);
                }
                dictionary.OrderBy(x => x.Key).ToList().ForEach(x => appointmentLayoutInfoCollections.Add(x.Value));
            } else {
                appointmentLayoutInfoCollections.Add(appointmentLayoutInfoCollection);
            }
            if (CustomAppointmentLayout.ShouldRaiseCustomAppointmentSort()) {
                CustomAppointmentComparer comparer = new CustomAppointmentComparer(CustomAppointmentLayout);
                foreach (AppointmentLayoutInfoCollection layoutInfos in appointmentLayoutInfoCollections)
                    layoutInfos.Sort(comparer);
            }
            return appointmentLayoutInfoCollections;
        }
        /// <summary>
        /// Adds two entries per appointment, its start and its end, and sorts them ascending. These
        /// are the time points on which the position map is built.
        /// </summary>
        DateTimeCollection CreateViewInfosDateTimeCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, CellContainerLayoutInfo cellContainerLayoutInfo) {
            int count = appointmentLayoutInfoCollection.Count;
            DateTimeCollection time = new DateTimeCollection();
            for (int i = 0; i < count; i++) {
                IAppointmentLayoutInfo info = appointmentLayoutInfoCollection[i];
                time.Add(info.Start);
                time.Add(info.End);
            }
            time.Sort(Comparer<DateTime>.Default);
            return time;
        }
        /// <summary>
        /// Builds a view info and sizes it from its preliminary content: for example, min 20,
        /// content 35 and max 30 give 30. It then takes the first free top for its interval. It
        /// does not register that slot in busyTimes; callers do that with the bounds left after the
        /// custom layout event, which may change them.
        /// </summary>
        AppointmentViewInfo CreateViewInfo(AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo, AppointmentPositionCollection busyTimes) {
            SchedulerViewCellContainer cellContainer = cellContainerLayoutInfo.CellContainer;
            AppointmentViewInfo viewInfo = CreateAppointmentViewInfo(appointmentLayoutInfo.Appointment, ViewInfo.TimeZoneHelper);
            viewInfo.Interval.Start = appointmentLayoutInfo.Start;
            viewInfo.Interval.End = appointmentLayoutInfo.End;
            viewInfo.Resource = appointmentLayoutInfo.Resource;
            viewInfo.ScrollContainer = cellContainer;
            AssignHtmlElementInfo(viewInfo, appointmentLayoutInfo);
            CalculateViewInfoBorders(appointmentLayoutInfo, viewInfo);
            viewInfo.Bounds = CalculateViewInfoBounds(appointmentLayoutInfo, cellContainerLayoutInfo);
            CalculateViewInfoProperties(viewInfo);
            ContentCalculator.CalculatePreliminaryContentLayout(GetActualGraphicsCache(), viewInfo);
            int appointmentHeight = Math.Max(AppointmentMinHeight, CalculateAptHeight(viewInfo));
            if (AppointmentMaxHeight > 0)
                appointmentHeight = Math.Min(AppointmentMaxHeight, appointmentHeight);
            // FindFreePosition receives the final height, so the slot chosen is one where the
            // whole clamped appointment fits.
            int top = busyTimes.FindFreePosition(viewInfo.Interval.Start, viewInfo.Interval.End, appointmentHeight);

            viewInfo.Bounds = new Rectangle(viewInfo.Bounds.Left, top, viewInfo.Bounds.Width, appointmentHeight);
            if (CustomAppointmentLayout.ShouldRaiseCustomAppointmentLayout()) {
                CustomAppointmentLayoutEventArgs args = new CustomAppointmentLayoutEventArgs(viewInfo, appointmentLayoutInfo, cellContainerLayoutInfo);
                CustomAppointmentLayout.RaiseCustomAppointmentLayout(args);
                // Only requested recalculation redoes the preliminary content layout after the
                // event changes the view info.
                if (args.ShouldRecalculateLayout)
                    ContentCalculator.CalculatePreliminaryContentLayout(GetActualGraphicsCache(), viewInfo);
            }
            return viewInfo;
        }
        /// <summary>
        /// The base height is content height plus frame height; an HTML template can only raise it.
        /// </summary>
        int CalculateAptHeight(AppointmentViewInfo appViewInfo) {
            int aptHeight = CalculateViewInfoContentHeight(appViewInfo) + CalculateViewInfoFrameHeight(appViewInfo);
            if (appViewInfo.HtmlElement != null)
                lock (appViewInfo.HtmlElement.Client)
                    using (GraphicsCacheDxHtmlWrapper cache = new GraphicsCacheDxHtmlWrapper(this.GetActualGraphicsCache(), TimelineView.Control.HtmlTemplateContext)) {
                        int heighLimit = 10000;
                        int htmlHeight = appViewInfo.HtmlElement.Calc(cache, new Rectangle(appViewInfo.InnerBounds.X, appViewInfo.InnerBounds.Y, appViewInfo.InnerBounds.Width, heighLimit), appViewInfo.Appearance.GetFont(), appViewInfo.Appearance.GetForeColor()).Height;
                        // Templates that fill the whole 10000-pixel probe are treated as
                        // unmeasurable and add nothing, so a template that stretches to its bounds
                        // cannot inflate the height. Otherwise the larger of the HTML height and
                        // the text and frame height is used; for example, 40 and 24 give 40.
                        aptHeight = Math.Max(htmlHeight == heighLimit ? aptHeight : htmlHeight, aptHeight);
                    }
            return aptHeight;
        }

        /// <summary>
        /// Each preliminary collection is matched to the container with the same resource and an
        /// equal interval; with no match, the maximum position is 0.
        /// </summary>
        void RunSequentialAppointmentMaxPositionCalculation(SchedulerViewInfoBase viewInfoBase, SchedulerViewCellContainerCollection cellContainers) {
            foreach (AppointmentLayoutInfoCollection intermediateViewInfos in viewInfoBase.PreliminaryLayoutResult.AppointmentLayoutInfoCollections) {
                SchedulerViewCellContainer container = cellContainers.FirstOrDefault(ci => ci.Resource == intermediateViewInfos.Resource && ci.Interval.Equals(intermediateViewInfos.Interval));
                intermediateViewInfos.MaxPosition = CalculateAppointmentMaxPosition(intermediateViewInfos, container);
            }
        }

        /// <summary>
        /// Queues one task per preliminary collection, each waiting for that collection's Signal
        /// before computing. The collection and containers are passed as arguments rather than
        /// captured. WaitForAllThreads blocks until every task has finished, so the max positions
        /// are set on return.
        /// </summary>
        void RunParallelAppointmentMaxPositionCalculation(SchedulerViewInfoBase viewInfoBase, SchedulerViewCellContainerCollection cellContainers) {
            ViewInfoThreadManager manager = viewInfoBase.View.ThreadManager;
            foreach (AppointmentLayoutInfoCollection intermediateViewInfos in viewInfoBase.PreliminaryLayoutResult.AppointmentLayoutInfoCollections) {
                manager.Run((AppointmentLayoutInfoCollection intermediateViewInfos1, SchedulerViewCellContainerCollection containers) => {
                    ThreadUtils.WaitFor(intermediateViewInfos1.Signal.WaitHandle);
                    try {
                        SchedulerViewCellContainer container = containers.FirstOrDefault(ci => ci.Resource == intermediateViewInfos1.Resource && ci.Interval.Equals(intermediateViewInfos1.Interval));
                        intermediateViewInfos1.MaxPosition = CalculateAppointmentMaxPosition(intermediateViewInfos1, container);
                    }
                    catch (Exception e) {
                        // Failures during cancellation are dropped; any other failure is rethrown
                        // wrapped with the same message.
                        if (viewInfoBase.CancellationToken.IsCancellationRequested)
                            return;
                        throw new Exception(e.Message, e);
                    }
                }, intermediateViewInfos, cellContainers);
            }
            ViewInfo.View.ThreadManager.WaitForAllThreads();
        }

        /// <summary>
        /// Repeats the grouping and slot placement of the final pass, without visibility checks or
        /// final content layout, to find how low the stack reaches. Empty input, no matching
        /// container or a cancellation request gives 0.
        /// </summary>
        int CalculateAppointmentMaxPosition(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, SchedulerViewCellContainer cellContainer) {
            if (appointmentLayoutInfoCollection.Count == 0 || cellContainer == null || ViewInfo.CancellationToken.IsCancellationRequested)
                return 0;
            CellContainerLayoutInfo cellContainerLayoutInfo = new CellContainerLayoutInfo(cellContainer);
            IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = CalculateCustomAppointmentCollection(appointmentLayoutInfoCollection);
            int maxPosition = 0;
            foreach (AppointmentLayoutInfoCollection layoutInfos in appointmentLayoutInfoCollections) {
                DateTimeCollection time = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection, cellContainerLayoutInfo);
                AppointmentPositionCollection busyTimes = new AppointmentPositionCollection(time, maxPosition, false);
                foreach (AppointmentLayoutInfo appointmentLayoutInfo in layoutInfos) {
                    if (ViewInfo.CancellationToken.IsCancellationRequested) return 0;
                    AppointmentViewInfo viewInfo = CreateViewInfo(appointmentLayoutInfo, cellContainerLayoutInfo, busyTimes);
                    busyTimes.AddPosition(viewInfo.Interval.Start, viewInfo.Interval.End, new BusyPosition(viewInfo.Bounds.Top, viewInfo.Bounds.Bottom + AppointmentOffset));
                }
                maxPosition = busyTimes.MaxPosition;
            }
            if (ViewInfo.CancellationToken.IsCancellationRequested) return 0;
            // Removes the trailing AppointmentOffset: a lowest busy bottom of 44 with an offset of
            // 2 gives 42.
            return maxPosition - AppointmentOffset;
        }
    }
}
