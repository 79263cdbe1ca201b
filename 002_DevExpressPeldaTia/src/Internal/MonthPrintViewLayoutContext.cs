/*
 * A month print layout context that trims hidden cells from both ends of a cell span before
 * building its interval resource.
 */
using DevExpress.PeldaTia.Printing;
namespace DevExpress.PeldaTia.Internal {
    #region MonthPrintViewLayoutContext
    public class MonthPrintViewLayoutContext : MonthViewLayoutContext {
        MonthPrintView monthPrintView;
        public MonthPrintViewLayoutContext(MonthPrintView view)
            : base(view) {
            this.monthPrintView = view;
        }
        protected override IntervalResource CreateIntervalResource(DevExpress.PeldaTia.Drawing.SingleWeekViewInfo week, int startIndex, int endIndex) {
            // Cells whose content the print view hides are skipped from the front and then from
            // the back. The loops keep at least one cell, because they stop when startIndex
            // reaches endIndex - 1. For example, with cells 0 to 6 where 0 and 6 are hidden, the
            // interval covers cells 1 to 5.
            while (monthPrintView.ViewInfo.ShouldHideCellContent(week.Cells[startIndex]) && startIndex < endIndex - 1)
                startIndex++;
            while (monthPrintView.ViewInfo.ShouldHideCellContent(week.Cells[endIndex - 1]) && startIndex < endIndex - 1)
                endIndex--;
            return base.CreateIntervalResource(week, startIndex, endIndex);
        }
    }
    #endregion
}
