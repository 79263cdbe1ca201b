/*
 * Turns strip lines into date ranges and decides whether they show at a given scale. Both public
 * entry points dispatch on the three kinds through Match. Rules expand their recurrence, falling
 * back to Daily when none is set, over the visible range widened to whole days. Plain strip lines
 * give their own start and end, and current-time lines give a zero-length range at the current
 * time. Visibility uses HideOnZoom when it has a value, and otherwise a maximum scale chosen for
 * each kind.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.Native;

    internal static class StripLineExtensions {
        public static IEnumerable<DateTimeRange> Enumerate(this StripLineBase stripLineBase, DateTimeRange visibleRange, TimeSpan currentScale) {
            // The range is widened to whole days so that a day only partly inside the view is
            // still enumerated.
            var range = Range.Create(visibleRange.Start.DaysFloor(), visibleRange.End.DaysCeiling());

            return stripLineBase.Match<IEnumerable<DateTimeRange>>(
                ruleFunc: x =>
                    x.CoercedRecurrence().EnumerateDays(range).Select(day => {
                        var date = day.DaysToDate();
                        // Each occurrence starts StartOffset after the start of its day and lasts
                        // Duration.
                        var start = date.AddSafe(x.StartOffset);
                        return new DateTimeRange(start, start.AddSafe(x.Duration));
                    }),
                stripLineFunc: x => new DateTimeRange(x.StartDate, x.EndDate).Yield(),
                currentTimeFunc: x => new DateTimeRange(x.GetCurrentDateTime(), TimeSpan.Zero).Yield()
            );
        }

        public static RecurrenceBase CoercedRecurrence(this StripLineRule rule) {
            return rule.Recurrence ?? RecurrenceBase.Daily;
        }

        public static bool IsVisible(this StripLineBase stripLine, TimeSpan scale) {
            // A strip line shows only while the scale is strictly below its threshold.
            if(stripLine.HideOnZoom.HasValue) return stripLine.HideOnZoom.Value > scale;

            return stripLine.CoercedMaxZoom() > scale;
        }

        private static TimeSpan CoercedMaxZoom(this StripLineBase stripLineBase) {
            return stripLineBase.Match(
                ruleFunc: x => x.CoercedRecurrence().MinVisibleScale(),
                stripLineFunc: x => x.Duration == TimeSpan.Zero ? TimeSpan.MaxValue : x.Duration.MultiplyExact(3),
                currentTimeFunc: x => TimeSpan.MaxValue
            );
        }
        private static void Match(this StripLineBase stripLine, Action<StripLineRule> ruleAction = null, Action<StripLine> stripLineAction = null, Action<CurrentDateTimeStripLine> currentTimeAction = null) {
            if(stripLine is StripLineRule) ruleAction((StripLineRule)stripLine);
            else if(stripLine is StripLine) stripLineAction((StripLine)stripLine);
            else currentTimeAction((CurrentDateTimeStripLine)stripLine);
        }

        private static T Match<T>(this StripLineBase stripLine, Func<StripLineRule, T> ruleFunc = null, Func<StripLine, T> stripLineFunc = null, Func<CurrentDateTimeStripLine, T> currentTimeFunc = null) {
            // Anything that is neither a StripLineRule nor a StripLine is cast to
            // CurrentDateTimeStripLine. The delegate for the matched kind is called directly, so
            // callers must supply it.
            if(stripLine is StripLineRule) return ruleFunc((StripLineRule)stripLine);
            else if(stripLine is StripLine) return stripLineFunc((StripLine)stripLine);
            else return currentTimeFunc((CurrentDateTimeStripLine)stripLine);
        }
    }
}
