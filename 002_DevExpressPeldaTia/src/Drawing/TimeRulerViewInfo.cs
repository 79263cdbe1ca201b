using System;
using System.Drawing;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region TimeRuler
	/// <summary>A time ruler of the day view: how its captions show the times of the rows.</summary>
	public class TimeRuler {
		public TimeRuler() {
			Visible = true;
			ShowMinutes = true;
		}
		public string Caption { get; set; }
		public bool Visible { get; set; }
		/// <summary>Whether every hour caption shows the AM/PM designator (otherwise only one does).</summary>
		public bool AlwaysShowTimeDesignator { get; set; }
		/// <summary>Whether the top row's time is shown even where it is not a full hour.</summary>
		public bool AlwaysShowTopRowTime { get; set; }
		/// <summary>Whether rows shorter than an hour show their minutes.</summary>
		public bool ShowMinutes { get; set; }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region TimeRulerFormatInfo
	/// <summary>The time formats of a ruler's captions, from a culture: 12-hour with designator or 24-hour.</summary>
	public class TimeRulerFormatInfo {
		public TimeRulerFormatInfo(CultureInfo culture) {
			Culture = culture ?? CultureInfo.CurrentCulture;
			DateTimeFormatInfo info = Culture.DateTimeFormat;
			Use24HourFormat = info.ShortTimePattern.Contains("H") || String.IsNullOrEmpty(info.AMDesignator);
			HourOnlyFormat = Use24HourFormat ? "HH" : "%h";
			HourMinutesFormat = Use24HourFormat ? "H:mm" : "h:mm";
			HourDesignatorFormat = Use24HourFormat ? "H:mm" : "h tt";
			MinutesOnlyFormat = "mm";
		}
		public CultureInfo Culture { get; private set; }
		public bool Use24HourFormat { get; private set; }
		public string HourOnlyFormat { get; private set; }
		public string HourMinutesFormat { get; private set; }
		public string HourDesignatorFormat { get; private set; }
		public string MinutesOnlyFormat { get; private set; }
	}
	#endregion
	#region ScaleFormatHelper
	public static class ScaleFormatHelper {
		/// <summary>
		/// An hour caption's format: the hour with its designator where one is asked for and the
		/// culture has one, the hour and minutes otherwise.
		/// </summary>
		public static string ChooseHourFormat(DateTime time, bool useTimeDesignator, TimeRulerFormatInfo formatInfo) {
			if (useTimeDesignator && !formatInfo.Use24HourFormat)
				return formatInfo.HourDesignatorFormat;
			return formatInfo.HourMinutesFormat;
		}
	}
	#endregion
	#region TimeRulerViewInfo
	/// <summary>
	/// A time ruler laid out beside the time cells: its bounds and items (time captions and
	/// separator lines), and the appearances its captions and lines are drawn with.
	/// </summary>
	public class TimeRulerViewInfo : ViewInfoItemContainer {
		public TimeRulerViewInfo(TimeRuler ruler, AppearanceObject appearance, CultureInfo culture) {
			Ruler = ruler;
			Appearance = appearance;
			FormatInfo = new TimeRulerFormatInfo(culture);
			HourCellAppearance = CreateAppearance(appearance, 0);
			CurrentHourCellAppearance = CreateAppearance(appearance, 0);
			CurrentHourCellAppearance.Font = new Font(HourCellAppearance.GetFont(), FontStyle.Bold);
			LargeHourAppearance = CreateAppearance(appearance, 6);
			LargeCurrentHourCellAppearance = CreateAppearance(LargeHourAppearance, 0);
			LargeCurrentHourCellAppearance.Font = new Font(LargeHourAppearance.GetFont(), FontStyle.Bold);
			MinuteAppearance = CreateAppearance(appearance, -1);
			HourLineAppearance = new AppearanceObject { ForeColor = SystemColors.ControlDark };
			MinuteLineAppearance = new AppearanceObject { ForeColor = SystemColors.ControlLight };
		}
		static AppearanceObject CreateAppearance(AppearanceObject source, float fontSizeDelta) {
			AppearanceObject result = new AppearanceObject();
			result.Assign(source);
			if (fontSizeDelta != 0) {
				Font font = source.GetFont();
				result.Font = new Font(font.FontFamily, Math.Max(1f, font.Size + fontSizeDelta), font.Style);
			}
			return result;
		}
		public TimeRuler Ruler { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public TimeRulerFormatInfo FormatInfo { get; private set; }
		public AppearanceObject HourCellAppearance { get; private set; }
		public AppearanceObject CurrentHourCellAppearance { get; private set; }
		public AppearanceObject LargeHourAppearance { get; private set; }
		public AppearanceObject LargeCurrentHourCellAppearance { get; private set; }
		public AppearanceObject MinuteAppearance { get; private set; }
		public AppearanceObject HourLineAppearance { get; private set; }
		public AppearanceObject MinuteLineAppearance { get; private set; }
		/// <summary>The client time the current-time captions are picked by.</summary>
		public DateTime CurrentTime { get; set; }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Undefined; } }
	}
	#endregion
	#region TimeRulerTickmarkTextItem
	/// <summary>A time caption of a ruler, drawn in its normal appearance or, for the current hour, in the current-hour one.</summary>
	public class TimeRulerTickmarkTextItem : ViewInfoHorizontalTextItem {
		public AppearanceObject NormalAppearance { get; set; }
		public AppearanceObject CurrentHourCellAppearance { get; set; }
		public bool IsCurrentTime { get; set; }
		public AppearanceObject ActualAppearance { get { return IsCurrentTime && CurrentHourCellAppearance != null ? CurrentHourCellAppearance : NormalAppearance ?? Appearance; } }
	}
	#endregion
	#region TimeRulerTimeCaptionItemsBaseCalculator
	/// <summary>
	/// Makes the time captions of a ruler's rows: for each row it should label, a text item of the
	/// row's time in the format it chooses, placed as the subclass says.
	/// </summary>
	public abstract class TimeRulerTimeCaptionItemsBaseCalculator {
		AppearanceObject itemAppearance;
		AppearanceObject currentHourCellAppearance;
		protected TimeRulerTimeCaptionItemsBaseCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes) {
			Ruler = ruler;
			Painter = painter;
			ActualTimes = actualTimes;
		}
		public TimeRulerViewInfo Ruler { get; private set; }
		public TimeRulerPainter Painter { get; private set; }
		public DateTime[] ActualTimes { get; private set; }
		public int RowsCount { get { return ActualTimes.Length; } }
		public Rectangle Bounds { get { return Ruler.Bounds; } }
		public SchedulerCoordConverter CoordConverter { get { return Painter.CoordConverter; } }
		public TimeRulerFormatInfo FormatInfo { get { return Ruler.FormatInfo; } }
		protected internal abstract bool UseTimeDesignator { get; }
		protected internal abstract AppearanceObject Appearance { get; }
		protected internal abstract AppearanceObject CurrentTimeAppearance { get; }
		protected internal AppearanceObject ItemAppearance { get { return itemAppearance ?? (itemAppearance = CreateItemAppearance()); } }
		protected internal AppearanceObject CurrentHourCellAppearance { get { return currentHourCellAppearance ?? (currentHourCellAppearance = CreateCurrentTimeItemAppearance()); } }
		protected internal abstract bool ShouldCreateItem(int rowIndex);
		protected internal abstract ViewInfoItem CreateItem(Rectangle rowBounds, int rowIndex);
		protected internal virtual string ChooseFormat(DateTime time) {
			return FormatInfo.HourMinutesFormat;
		}
		/// <summary>The captions' appearance: the calculator's, right-aligned and on one line.</summary>
		protected virtual AppearanceObject CreateItemAppearance() {
			AppearanceObject result = new AppearanceObject();
			result.Assign(Appearance);
			result.TextOptions.HAlignment = HorzAlignment.Far;
			result.TextOptions.WordWrap = WordWrap.NoWrap;
			return result;
		}
		AppearanceObject CreateCurrentTimeItemAppearance() {
			AppearanceObject result = CreateItemAppearance();
			result.Assign(CurrentTimeAppearance);
			result.TextOptions.Assign(ItemAppearance.TextOptions);
			return result;
		}
		protected internal virtual ViewInfoTextItem CreateTimeCaptionItem(DateTime actualDate) {
			TimeRulerTickmarkTextItem item = new TimeRulerTickmarkTextItem();
			item.Text = actualDate.ToString(ChooseFormat(actualDate), FormatInfo.Culture);
			item.Appearance.Assign(ItemAppearance);
			item.NormalAppearance = ItemAppearance;
			item.CurrentHourCellAppearance = CurrentHourCellAppearance;
			item.IsCurrentTime = Ruler.CurrentTime.Date == actualDate.Date && Ruler.CurrentTime.Hour == actualDate.Hour;
			return item;
		}
		/// <summary>The captions of the rows that should be labelled, in row order.</summary>
		public ViewInfoItemCollection CalculateItems(Rectangle[] rowBounds) {
			ViewInfoItemCollection result = new ViewInfoItemCollection();
			for (int i = 0; i < RowsCount; i++)
				if (ShouldCreateItem(i))
					result.Add(CreateItem(rowBounds[i], i));
			return result;
		}
	}
	#endregion
	#region MinutesScaleMinuteCaptionItemsCalculator
	/// <summary>The minute captions of a ruler whose rows are shorter than an hour, at each row's right.</summary>
	public class MinutesScaleMinuteCaptionItemsCalculator : MinutesScaleItemsCalculatorBase {
		public MinutesScaleMinuteCaptionItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes)
			: base(ruler, painter, actualTimes) {
		}
		protected internal override bool UseTimeDesignator { get { return false; } }
		protected internal override AppearanceObject Appearance { get { return Ruler.MinuteAppearance; } }
		protected internal override AppearanceObject CurrentTimeAppearance { get { return Ruler.MinuteAppearance; } }
		protected internal override string ChooseFormat(DateTime time) {
			return FormatInfo.MinutesOnlyFormat;
		}
		protected internal override ViewInfoItem CreateItem(Rectangle rowBounds, int rowIndex) {
			ViewInfoTextItem item = CreateTimeCaptionItem(ActualTimes[rowIndex]);
			item.Appearance.TextOptions.VAlignment = VertAlignment.Top;
			item.Bounds = new Rectangle(Bounds.Left, rowBounds.Top, Bounds.Width - 2, rowBounds.Height);
			return item;
		}
	}
	#endregion
	#region TimeRulerSeparatorLineItemsBaseCalculator
	/// <summary>The separator lines of a ruler: a line at the top of each row that should have one, across the given bounds.</summary>
	public abstract class TimeRulerSeparatorLineItemsBaseCalculator {
		protected TimeRulerSeparatorLineItemsBaseCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes, Rectangle bounds) {
			Ruler = ruler;
			Painter = painter;
			ActualTimes = actualTimes;
			Bounds = bounds;
		}
		public TimeRulerViewInfo Ruler { get; private set; }
		public TimeRulerPainter Painter { get; private set; }
		public DateTime[] ActualTimes { get; private set; }
		public Rectangle Bounds { get; private set; }
		protected internal abstract AppearanceObject Appearance { get; }
		protected internal abstract bool ShouldCreateItem(int rowIndex);
		protected internal virtual ViewInfoItem CreateItem(Rectangle rowBounds, int rowIndex) {
			ViewInfoHorizontalLineItem item = new ViewInfoHorizontalLineItem(Appearance);
			item.Bounds = new Rectangle(Bounds.Left, rowBounds.Top, Bounds.Width, 1);
			return item;
		}
		public ViewInfoItemCollection CalculateItems(Rectangle[] rowBounds) {
			ViewInfoItemCollection result = new ViewInfoItemCollection();
			for (int i = 0; i < ActualTimes.Length; i++)
				if (ShouldCreateItem(i))
					result.Add(CreateItem(rowBounds[i], i));
			return result;
		}
	}
	#endregion
	#region MinutesScaleMinuteSeparatorLineItemsCalculator
	/// <summary>The short lines at the rows of a ruler that do not start an hour.</summary>
	public class MinutesScaleMinuteSeparatorLineItemsCalculator : TimeRulerSeparatorLineItemsBaseCalculator {
		public MinutesScaleMinuteSeparatorLineItemsCalculator(TimeRulerViewInfo ruler, TimeRulerPainter painter, DateTime[] actualTimes, Rectangle bounds)
			: base(ruler, painter, actualTimes, bounds) {
		}
		protected internal override AppearanceObject Appearance { get { return Ruler.MinuteLineAppearance; } }
		protected internal override bool ShouldCreateItem(int rowIndex) {
			return !DateTimeHelper.IsBeginOfHour(ActualTimes[rowIndex]);
		}
	}
	#endregion
	#region TimeRulerPainter
	/// <summary>Paints a time ruler: its background in the ruler's appearance, then its captions and lines.</summary>
	public class TimeRulerPainter : BorderObjectPainter, IViewInfoItemPainter {
		public TimeRulerPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>Raises the time ruler's custom draw event; where no handler draws it, draws the ruler.</summary>
		public virtual void Draw(GraphicsCache cache, TimeRulerViewInfo ruler, ISupportCustomDraw customDrawProvider) {
			DefaultDrawDelegate defaultDraw = () => DrawCore(cache, ruler);
			if (customDrawProvider != null) {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(ruler, ruler.Bounds, defaultDraw);
				customDrawProvider.RaiseCustomDrawDayViewTimeRuler(e);
				if (e.Handled)
					return;
			}
			defaultDraw();
		}
		protected virtual void DrawCore(GraphicsCache cache, TimeRulerViewInfo ruler) {
			Color back = ruler.Appearance.GetBackColor();
			cache.FillRectangle(back.IsEmpty ? SystemColors.Control : back, ruler.Bounds);
			int count = ruler.Items.Count;
			for (int i = 0; i < count; i++)
				ruler.Items[i].Draw(cache, this);
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		#region IViewInfoItemPainter implementation
		public virtual void DrawTextItem(GraphicsCache cache, ViewInfoTextItem item) {
			TimeRulerTickmarkTextItem tickmark = item as TimeRulerTickmarkTextItem;
			AppearanceObject appearance = tickmark != null ? tickmark.ActualAppearance : item.Appearance;
			Color foreColor = appearance.GetForeColor();
			cache.DrawString(item.Text, appearance.GetFont(), cache.GetSolidBrush(foreColor.IsEmpty ? SystemColors.ControlText : foreColor), item.Bounds, appearance.GetStringFormat());
		}
		public virtual void DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item) {
		}
		public virtual void DrawImageItem(GraphicsCache cache, ViewInfoImageItem item) {
		}
		public virtual void DrawHorizontalLineItem(GraphicsCache cache, ViewInfoHorizontalLineItem item) {
			Color color = item.Appearance.GetForeColor();
			cache.FillRectangle(color.IsEmpty ? SystemColors.ControlDark : color, item.Bounds);
		}
		#endregion
	}
	#endregion
}
