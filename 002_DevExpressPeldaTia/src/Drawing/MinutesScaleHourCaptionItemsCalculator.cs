/*
 * Produces the large hour-number captions of a minute-scale ruler. Each caption is formatted with
 * the hour-only format and never shows a time designator. It uses the ruler's large-hour
 * appearances and has a fixed size given at construction. Which rows get a caption is decided by
 * the inherited MinutesScaleItemsCalculatorBase.ShouldCreateItem.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region MinutesScaleHourCaptionItemsCalculator
	public class MinutesScaleHourCaptionItemsCalculator : MinutesScaleItemsCalculatorBase {
		Size largeHourSize;
		#region Ctor
		public MinutesScaleHourCaptionItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes, Size largeHourSize)
			: base(ruler, painter, actualTimes) {
			this.largeHourSize = largeHourSize;
		}
		#endregion
		#region Properties
		protected internal override bool UseTimeDesignator { get { return false; } }
		protected internal override AppearanceObject Appearance { get { return Ruler.LargeHourAppearance; } }
		protected internal override AppearanceObject CurrentTimeAppearance { get { return Ruler.LargeCurrentHourCellAppearance; } }
		protected internal Size LargeHourSize { get { return this.largeHourSize; } }
		#endregion
		protected internal override string ChooseFormat(DateTime actualDate) {
			return FormatInfo.HourOnlyFormat;
		}
		protected internal override ViewInfoItem CreateItem(Rectangle rowBounds, int rowIndex) {
			ViewInfoTextItem item = CreateTimeCaptionItem(ActualTimes[rowIndex]);
			// The caption starts at the ruler's left edge, one pixel above the row, and takes the
			// fixed large-hour size rather than the row's height. CoordConverter.Transform then
			// maps it against Bounds.
			Rectangle rect = new Rectangle(Bounds.Left, rowBounds.Y - 1, largeHourSize.Width, largeHourSize.Height);
			item.Bounds = CoordConverter.Transform(Bounds, rect);
			return item;
		}
	}
	#endregion
}
