/*
 * Captions every row of a minute-scale ruler, skipping only hour-start rows when
 * IgnoreFirstMinuteItem is set.
 */
using System;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region MinutesScaleAllMinutesCaptionItemsCalculator
	public class MinutesScaleAllMinutesCaptionItemsCalculator : MinutesScaleMinuteCaptionItemsCalculator {
		#region Ctor
		public MinutesScaleAllMinutesCaptionItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes)
			: base(ruler, painter, actualTimes) {
		}
		#endregion
		/// <summary>
		/// No interval check is made here, so on a 15-minute scale 10:15 and 10:30 are captioned as
		/// well as 10:00.
		/// </summary>
		protected internal override bool ShouldCreateItem(int rowIndex) {
			if (IgnoreFirstMinuteItem && DateTimeHelper.IsBeginOfHour(ActualTimes[rowIndex]))
				return false;
			return true;
		}
	}
	#endregion
}
