/*
 * Models a day's working time as a line over a 24-hour span whose segments are marked working or
 * not, and measures how much of it is working. Rules with no recurrence are treated as daily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
    static class TimeLineCalculator {
        public static TimeSpan Duration(this IDataLine<TimeSpan, bool> timeLine) {
            // Scans one day from zero to 24 hours and sums the working segments; with 8–12 and
            // 13–17 marked, this gives 8 hours.
            return timeLine.Scan(new Range<TimeSpan>(TimeSpan.Zero, TimeSpanExtensions.OneDay), TimeDirection.Forward).Duration();
        }

        public static TimeSpan Duration(this IEnumerable<DataLineSegment<TimeSpan, bool>> timeLineScan) {
            return timeLineScan.Where(x => x.Data).Select(x => x.Range.Delta()).Aggregate(TimeSpan.Zero, (a, b) => a + b);
        }

        public static DataLine<TimeSpan, bool> CalcTimeLine(this IEnumerable<TimeSpanRange> collection) {
            // Starts with the whole line nonworking and marks each range as working in turn.
            var line = new DataLine<TimeSpan, bool>(false);
            foreach (var workingTimeRule in collection) {
                line.Set(new Range<TimeSpan>(workingTimeRule.Start, workingTimeRule.End), true);
            }
            return line;
        }

        public static RecurrenceBase CoercedRecurrence(this WorkdayRule rule) {
            return rule.Recurrence ?? RecurrenceBase.Daily;
        }

        public static RecurrenceBase CoercedRecurrence(this WorkingTimeRule rule) {
            return rule.Recurrence ?? RecurrenceBase.Daily;
        }
    }
}
