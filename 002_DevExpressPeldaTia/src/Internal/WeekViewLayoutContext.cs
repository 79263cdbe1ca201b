/*
 * Turns each week's cells into the intervals used for appointment layout, and advances the view by
 * seven days per step. With resource grouping and visible resources, a week is split at Sunday.
 * Resource grouping without visible resources gives one empty-resource interval per cell. Any
 * other grouping gives one interval for the whole week. A week's resource category, when set, is
 * used in place of its resource.
 */
using System;
using System.Collections.Generic;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Internal {
    #region WeekViewLayoutContext
    public class WeekViewLayoutContext : IntervalLayoutContextBase {
        public WeekViewLayoutContext(WeekView view)
            : base(view) {
        }
        protected override IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
            foreach (SingleWeekViewInfo week in ViewInfo.PreliminaryLayoutResult.CellContainers) {
                // Sunday gets its own span. For Mon to Sun cells with Sunday at index 6, the spans
                // are cells 0 to 5, then cell 6. With Sunday at index 0, the spans are cell 0,
                // then cells 1 to the end. With no Sunday, the whole week is one span.
                if (View.ActualGroupType == SchedulerGroupType.Resource && View.VisibleResources.Count > 0) {
                    int startIndex = 0;
                    int sundayIndex = GetSundayCellIndex(week);
                    int endIndex = sundayIndex > 0 ? sundayIndex : (sundayIndex == 0 ? 1 : week.Cells.Count);
                    while (startIndex < week.Cells.Count) {
                        TimeInterval interval = new TimeInterval(week.Cells[startIndex].Interval.Start, week.Cells[endIndex - 1].Interval.End);
                        if (week.ResourceCategory != null)
                            yield return new IntervalCategory(interval, week.ResourceCategory);
                        else
                            yield return new IntervalResource(interval, week.Resource);
                        startIndex = endIndex;
                        // After a span, the next one is a single Sunday cell if one starts there,
                        // or else runs to the end of the week.
                        endIndex = (startIndex != week.Cells.Count && week.Cells[startIndex].Interval.Start.DayOfWeek == DayOfWeek.Sunday) ? startIndex + 1 : week.Cells.Count;
                    }
                } else if (View.ActualGroupType == SchedulerGroupType.Resource && View.VisibleResources.Count == 0) {
                    // Without visible resources, every cell becomes its own interval tagged with
                    // the empty resource.
                    foreach (ITimeCell cell in week.Cells) {
                        yield return new IntervalResource(cell.Interval, ResourceEmpty.Resource);
                    }
                } else {
                    TimeInterval interval = new TimeInterval(week.Cells[0].Interval.Start, week.Cells[week.Cells.Count - 1].Interval.End);
                    if (week.ResourceCategory != null)
                        yield return new IntervalCategory(interval, week.ResourceCategory);
                    else
                        yield return new IntervalResource(interval, week.Resource);
                }
            }
        }
        /// <summary>
        /// Each step is seven days from the start of the view interval.
        /// </summary>
        protected override TimeInterval CalculateStepInterval(TimeInterval viewInterval) {
            return new TimeInterval(viewInterval.Start, TimeSpan.FromDays(7));
        }
        /// <summary>
        /// Returns int.MinValue when no cell starts on a Sunday, which the split above treats as a
        /// whole-week span.
        /// </summary>
        protected int GetSundayCellIndex(SingleWeekViewInfo week) {
            for (int i = 0; i < week.Cells.Count; i++) {
                if (week.Cells[i].Interval.Start.DayOfWeek == DayOfWeek.Sunday)
                    return i;
            }
            return int.MinValue;
        }
    }
    #endregion
}
