/*
 * Supplies separator lines for an hour-scale time ruler. It draws them with the ruler's hour-line
 * appearance and asks the base calculator for a line only on rows whose time starts an hour.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region HourScaleTimeSeparatorLineItemsCalculator
	public class HourScaleTimeSeparatorLineItemsCalculator : TimeRulerSeparatorLineItemsBaseCalculator {
		#region Ctor
		public HourScaleTimeSeparatorLineItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes, Rectangle bounds)
			: base(ruler, painter, actualTimes, bounds) {
		}
		#endregion
		protected internal override AppearanceObject Appearance { get { return Ruler.HourLineAppearance; } }
		/// <summary>
		/// Example: on a 30-minute scale, rows at 9:00 and 10:00 get lines and the row at 9:30 does
		/// not.
		/// </summary>
		protected internal override bool ShouldCreateItem(int rowIndex) {
			return DateTimeHelper.IsBeginOfHour(ActualTimes[rowIndex]);
		}
	}
	#endregion
}
