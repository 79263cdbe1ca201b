/*
 * Base for minute-scale caption calculators that decides which rows get a time caption. It reads
 * AlwaysShowTopRowTime from the ruler once at construction. It captions only the first row of each
 * hour, judged by the spacing between the first two times.
 */
using System;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region MinutesScaleItemsCalculatorBase
	public abstract class MinutesScaleItemsCalculatorBase : TimeRulerTimeCaptionItemsBaseCalculator {
		bool alwaysShowTopRowTime;
		#region Ctor
		protected MinutesScaleItemsCalculatorBase(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes) : base(ruler, painter, actualTimes) {
			alwaysShowTopRowTime = ruler.Ruler.AlwaysShowTopRowTime;
		}
		#endregion
		#region Properties
		protected internal bool AlwaysShowTopRowTime { get { return alwaysShowTopRowTime; } }
		internal bool IgnoreFirstMinuteItem { get; set; }
		#endregion
		protected internal override bool ShouldCreateItem(int rowIndex) {
			DateTime date = ActualTimes[rowIndex];
			if (IgnoreFirstMinuteItem && DateTimeHelper.IsBeginOfHour(date))
				return false;
			// A ruler with at most one time cannot yield a spacing, so its row is always
			// captioned.
			if (ActualTimes.Length <= 1 || (AlwaysShowTopRowTime && rowIndex == 0))
				return true;
			// The step is taken only from the first two rows, on the assumption that every row has
			// the same spacing.
			double beforeTimeMinutes = (ActualTimes[1] - ActualTimes[0]).TotalMinutes;
			double date_Minutes = date.Minute + (date.Second / 60d);
			// A row is captioned when its minute-of-hour is below the step. Example: with a step
			// of 25, the row at 11:15 gives 15 - 25 < 0 and is captioned, while 10:50 gives 25 and
			// is not.
			if ((date_Minutes - beforeTimeMinutes) < 0) return true;
			else return false;
		}
	 }
	#endregion
}
