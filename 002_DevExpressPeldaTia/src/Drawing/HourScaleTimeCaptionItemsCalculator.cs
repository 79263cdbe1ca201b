/*
 * Creates the hour captions of a time ruler, one for each row whose time is the start of an hour.
 * Each caption spans the ruler's width over its row and is inset by CellPadding when padding is
 * set. Captions use the ruler's hour-cell appearances, top text alignment and a format from
 * ScaleFormatHelper that depends on a time-designator flag held in this calculator. CreateItem
 * rewrites that flag after building each item, so the value a later ChooseFormat call sees depends
 * on the row built before it.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region HourScaleTimeCaptionItemsCalculator
	public class HourScaleTimeCaptionItemsCalculator : TimeRulerTimeCaptionItemsBaseCalculator {
		bool useTimeDesignator = true;
		#region Ctor
		public HourScaleTimeCaptionItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes)
			: base(ruler, painter, actualTimes) {
			AlwaysShowTimeDesignator = ruler.Ruler.AlwaysShowTimeDesignator;
		}
		#endregion
		#region Properties
		protected internal override bool UseTimeDesignator { get { return useTimeDesignator; } }
		protected internal override AppearanceObject Appearance { get { return Ruler.HourCellAppearance; } }
		protected internal override AppearanceObject CurrentTimeAppearance { get { return Ruler.CurrentHourCellAppearance; } }
		protected internal bool AlwaysShowTimeDesignator { get; set; }
#pragma warning disable 618
		internal SkinPaddingEdges CellPadding { get; set; }
#pragma warning restore 618
		#endregion
		protected internal override string ChooseFormat(DateTime time) {
			return ScaleFormatHelper.ChooseHourFormat(time, UseTimeDesignator, FormatInfo);
		}
		protected internal override bool ShouldCreateItem(int rowIndex) {
			return DateTimeHelper.IsBeginOfHour(ActualTimes[rowIndex]);
		}
		protected override AppearanceObject CreateItemAppearance() {
			AppearanceObject res = base.CreateItemAppearance();
			res.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			return res;
		}
		protected internal override ViewInfoItem CreateItem(Rectangle rowBounds, int rowIndex) {
			ViewInfoTextItem item = CreateTimeCaptionItem(ActualTimes[rowIndex]);
			int x = Bounds.X;
			int y = rowBounds.Y;
			int width =Bounds.Width;
			int height = rowBounds.Height;
			// Without padding the caption is only moved up one pixel. With padding, Left and Top
			// shift the origin, while Width and Height shrink the size.
			if(CellPadding == null)	//workaround
				y--;
			else {
				x += CellPadding.Left;
				width -= CellPadding.Width;
				y += CellPadding.Top;
				height -= CellPadding.Height;
			}
			item.Bounds = new Rectangle(x, y, width, height);
			// Example: with RowsCount 24 and AlwaysShowTimeDesignator off, building row 22 sets
			// the flag true and building any other row sets it false.
			useTimeDesignator = AlwaysShowTimeDesignator || rowIndex + 2 == RowsCount;
			return item;
		}
		protected internal override ViewInfoTextItem CreateTimeCaptionItem(DateTime actualDate) {
			// The cast throws InvalidCastException if the base returns a different item type.
			TimeRulerTickmarkTextItem item = (TimeRulerTickmarkTextItem)base.CreateTimeCaptionItem(actualDate);
			item.CurrentHourCellAppearance = CurrentHourCellAppearance;
			item.NormalAppearance = ItemAppearance;
			return item;
		}
	}
	#endregion
}
