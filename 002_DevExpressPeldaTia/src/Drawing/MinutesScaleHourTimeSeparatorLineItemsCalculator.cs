/*
 * Supplies hour separator lines for a minute-scale ruler with the same rule as the hour scale: it
 * uses the hour-line appearance and adds a line only where a row's time begins an hour.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region MinutesScaleHourTimeSeparatorLineItemsCalculator
	public class MinutesScaleHourTimeSeparatorLineItemsCalculator : TimeRulerSeparatorLineItemsBaseCalculator {
		#region Ctor
		public MinutesScaleHourTimeSeparatorLineItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes, Rectangle bounds)
			: base(ruler, painter, actualTimes, bounds) {
		}
		#endregion
		protected internal override AppearanceObject Appearance { get { return Ruler.HourLineAppearance; } }
		/// <summary>
		/// Rows inside an hour, such as 9:15 or 9:45, get no hour line here.
		/// </summary>
		protected internal override bool ShouldCreateItem(int rowIndex) {
			return DateTimeHelper.IsBeginOfHour(ActualTimes[rowIndex]);
		}
	}
	#endregion
}
