/*
 * Keeps the gantt timescale in step with the view's zoom and nonworking display modes.
 * UpdateTimescales builds the ruler list and records which nonworking days and hours are shown.
 * From that it derives the DurationKind and interval kind that other helpers use as defaults. The
 * daytime factor scales zoom into Scale, which converts durations into screen units for marked
 * nonworking intervals and strip lines across VisibleRange. A DispatcherTimer re-runs the strip
 * line layout while a current-time strip line is in view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
    sealed class TimescaleController {
        readonly GanttView view;
        /// <summary>
        /// Ticks only re-lay out strip lines; the interval is reset from the zoom each time marked
        /// intervals update.
        /// </summary>
        readonly DispatcherTimer timer;
        List<TimescaleRuler> timeScales;

        public Visibility NonworkingDayVisibility { get; private set; }
        public Visibility NonworkingTimeVisibility { get; private set; }

        public DurationKind DurationKind { get; private set; }
        public TimeIntervalKind NonworkingTimeIntervalsKind { get; private set; }

        /// <summary>Takes a 'DaytimeFactor' into an account, too.</summary>
        public TimeSpan Scale {
            // Scale is zoom times the daytime factor: a zoom of one hour with factor 0.333 gives
            // 20 minutes. The setter divides by the factor, so setting and then reading Scale
            // agree.
            get { return this.GetScale(view.Zoom); }
            set { this.SetScale(value); }
        }

        /// <summary>
        /// 1 while nonworking hours are shown, otherwise the view's DaytimeBaseFactor.
        /// </summary>
        double daytimeFactor = 1;

        public TimescaleController(GanttView view) {
            this.view = view;
            timer = new DispatcherTimer { Interval = view.Zoom };
            timer.Tick += (s, e) => {
                UpdateStripLines();
            };
        }

        /// <summary>Takes a 'DaytimeFactor' into an account.</summary>
        public TimeSpan GetScale(TimeSpan zoom) {
            return zoom.MultiplyExact(daytimeFactor);
        }

        void SetScale(TimeSpan scale) {
            view.Zoom = scale.MultiplyExact(1 / daytimeFactor);
        }

        public void UpdateAndRefreshTimescalesAndDurationsIfNeeded() {
            // A visibility change needs the full UpdateDurations, which itself refreshes the
            // timescales; otherwise republishing the rulers is enough.
            if (UpdateTimescales())
                view.UpdateDurations();
            else
                RefreshTimescales();
        }

        /// <returns> True if the nonworking day or time visibility has changed. </returns>
        public bool UpdateTimescales() {
            var zoom = view.Zoom;
            var nonworkingDayVisibility = view.NonworkingDayDisplayMode.ToVisibility();
            var nonworkingTimeVisibility = view.NonworkingTimeDisplayMode.ToVisibility();
            // The defaults may adjust both visibilities by ref. The RequestTimescaleRulers event
            // below may replace the list or set it to null, which is stored as an empty list.
            var timeScales = TimescaleRulerExtensions.GetDefaultTimescales(zoom, view.TimescaleRulerCount, ref nonworkingDayVisibility, ref nonworkingTimeVisibility).ToList();

            view.RaiseRequestTimescaleRulers(ref timeScales, ref nonworkingDayVisibility, ref nonworkingTimeVisibility, zoom);

            this.timeScales = timeScales ?? new List<TimescaleRuler>();

            if (nonworkingDayVisibility == NonworkingDayVisibility && nonworkingTimeVisibility == NonworkingTimeVisibility) {
                // It has been only moved horizontally - so there is still no need to update anything except the 'DaytimeFactor' - it would remain correct and won't actually change the layout at all.
                UpdateDaytimeFactor();
                return false;
            }

            NonworkingDayVisibility = nonworkingDayVisibility;
            NonworkingTimeVisibility = nonworkingTimeVisibility;

            UpdateDaytimeFactor();

            // Bit 2 means nonworking days count and bit 1 means nonworking hours count; for
            // example, days shown and hours collapsed give 2.
            this.DurationKind =
                (DurationKind)(
                    (NonworkingDayVisibility == Visibility.Collapsed ? 0 : 2)
                    | (NonworkingTimeVisibility == Visibility.Collapsed ? 0 : 1)
                );

            // Same bit layout, but tested against Visible, so Hidden sets the DurationKind bit and
            // leaves this one clear.
            this.NonworkingTimeIntervalsKind =
                (TimeIntervalKind)(
                    (NonworkingDayVisibility == Visibility.Visible ? 2 : 0)
                    | (NonworkingTimeVisibility == Visibility.Visible ? 1 : 0)
                );

            return true;
        }

        public void UpdateDaytimeFactor() {
            daytimeFactor = NonworkingTimeVisibility == Visibility.Collapsed ? view.DaytimeBaseFactor : 1;
        }

        public void RefreshTimescales() {
            view.Timescales = new TimescaleRulerCollection(timeScales);
        }

        internal DateTimeRange VisibleRange {
            get {
                return new DateTimeRange(
                    view.FirstVisibleDate,
                    view.AddDuration(view.FirstVisibleDate, view.TimescaleController.Scale.MultiplyExact(view.ChartWidth))
                );
            }
        }

        /// <summary> Called from UpdateDuration, when Duration related stuff may be invalidated. </summary>
        public void UpdateMarkedTimeIntervals() {
            timer.Stop();
            // The timer interval follows the zoom but never exceeds int.MaxValue ticks, about
            // 214.7 seconds.
            timer.Interval = TimeSpan.FromTicks(Math.Min(int.MaxValue, view.Zoom.Ticks));
            var currentDateTimeBounds = VisibleRange;
            UpdateMarkedTimeIntervals(view.MarkedTimeIntervals, currentDateTimeBounds);
            UpdateStripLines();
            // The timer restarts only when a current-time strip line exists and the present moment
            // is still before the visible end.
            if (view.StripLines != null && view.StripLines.Any(x => x is CurrentDateTimeStripLine) && DateTime.Now < currentDateTimeBounds.End)
                timer.Start();
        }

        public void UpdateMarkedTimeIntervals(MarkedTimeIntervalCollection intervals, DateTimeRange visibleRange) {
            // Each nonworking interval becomes a pair of screen offsets from the visible start:
            // the duration divided by Scale, rounded by RoundToDpi.
            intervals.Fill(view.NonworkingTimeIntervals(visibleRange).Select(x => new MarkedTimeInterval(
                view.Duration(visibleRange.Start, x.Start).Divide(Scale).RoundToDpi(),
                view.Duration(visibleRange.Start, x.End).Divide(Scale).RoundToDpi())
            ));
        }

        void UpdateStripLines() {
            UpdateStripLines(view.StripLineIntervals, VisibleRange);
        }

        internal void UpdateStripLines(StripLineIntervalCollection stripLineCollection, DateTimeRange visibleRange) {
            // Keeps only ranges that intersect the visible range, converts them to rounded offsets
            // like the marked intervals, and passes Assign so existing items can take new values.
            stripLineCollection.UpdateCollectionWithVirtualization(
                CalcStripLines(visibleRange)
                    .SelectMany(stripLineIntervals =>
                        stripLineIntervals.Value.Where(range => !visibleRange.Intersect(range).IsEmpty)
                            .Select(
                                stripLineRange =>
                                    new StripLineInterval(
                                        view.Duration(visibleRange.Start, stripLineRange.Start).Divide(Scale).RoundToDpi(),
                                        view.Duration(visibleRange.Start, stripLineRange.End).Divide(Scale).RoundToDpi(),
                                        stripLineIntervals.Key, stripLineRange)
                            )
                    ),
                (oldInterval, newInterval) => oldInterval.Assign(newInterval)
            );
            // Sorted by width descending, so the widest interval gets z-index 0 and narrower ones
            // get higher indices.
            stripLineCollection.OrderBy(x => Math.Abs(x.End - x.Offset), ListSortDirection.Descending).ForEach((x, i) => x.SetZIndex(i));
        }

        Dictionary<StripLineBase, IEnumerable<DateTimeRange>> CalcStripLines(DateTimeRange visibleRange) {
            if (view.StripLines == null)
                return new Dictionary<StripLineBase, IEnumerable<DateTimeRange>>();
            // Only strip lines visible at the current zoom are enumerated; ToDictionary throws if
            // the same strip line appears twice.
            return view.StripLines.Where(stripLine => stripLine.IsVisible(view.Zoom))
                .ToDictionary(stripLine => stripLine, rule => rule.Enumerate(visibleRange, Scale));
        }
    }
}
