/*
 * Month-view painter that always returns HorizontalSingleWeekPainter for single weeks, whatever
 * view is given.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewPainter
	public abstract class MonthViewPainter : WeekViewPainter {
		protected MonthViewPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected override SingleWeekPainter SelectSingleWeekPainter(SchedulerViewBase view) {
			return HorizontalSingleWeekPainter;
		}
	}
	#endregion
}
