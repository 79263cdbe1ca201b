/*
 * Day cells for a month grid, each owning a header that is created during construction.
 * SingleMonthCellBase builds the header through an abstract factory and copies the cell's
 * interval, selection and resource into it, and HorizontalSingleMonthCell uses a
 * YearViewCellHeader captioned with the day number. YearSingleMonthCell adds the year-view rules.
 * A day outside the cell's Month is out of scope: it gets its own back color, and its hit testing
 * and today highlight can be suppressed. Weekends are derived from WorkDays. It also computes
 * content and border rectangles from the header height and DPI scale, and can swap header padding
 * for an optimal layout and restore the original later.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.PeldaTia.Printing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing.Helpers;
using System.Drawing;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public abstract class SingleMonthCellBase : SchedulerViewCellBase {
		SchedulerHeader header;
		SchedulerHeaderPreliminaryLayoutResult headerPreliminaryResult;
		bool isRightToLeft;
		bool shouldHaveTopBorder;
		/// <summary>
		/// headerAppearance must be stored before CreateHeader runs, because CreateHeader reads the
		/// field.
		/// </summary>
		protected SingleMonthCellBase(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation) {
			this.headerAppearance = headerAppearance;
			this.header = CreateHeader(enhancedBorderCalculation);
		}
		BaseHeaderAppearanceContainer headerAppearance;
		public SchedulerHeader Header { get { return header; } }
		protected internal bool ShouldHaveTopBorder { get { return shouldHaveTopBorder; } set { shouldHaveTopBorder = value; } }
		public SchedulerHeaderPreliminaryLayoutResult HeaderPreliminaryResult { get { return headerPreliminaryResult; } set { headerPreliminaryResult = value; } }
		/// <summary>
		/// Values are copied once here; later changes on the cell reach the header only where a
		/// setter forwards them, as Selected does in YearSingleMonthCell.
		/// </summary>
		private SchedulerHeader CreateHeader(bool enhancedBorderCalculation) {
			SchedulerHeader result = this.CreateHeaderInstance(headerAppearance, enhancedBorderCalculation);
			result.Interval = this.Interval;
			result.Selected = this.Selected;
			result.Resource = this.Resource;
			return result;
		}
		/// <summary>
		/// Called from the base constructor, so an override runs before the derived constructor
		/// body and cannot rely on derived fields being set.
		/// </summary>
		protected internal abstract DayHeader CreateHeaderInstance(BaseHeaderAppearance appearance, bool enhancedBorderCalculation);
		/// <summary>
		/// By default the header starts over the whole cell, and verticalOverlap is ignored.
		/// </summary>
		protected internal virtual Rectangle CalculateInitialHeaderBounds(int verticalOverlap) { return Bounds; }
		protected internal abstract void SetHeaderCaption(HeaderCaptionFormatProviderBase provider, GraphicsCache cache);
		/// <summary>
		/// The tooltip shows the start of the header interval as a long date string.
		/// </summary>
		protected internal virtual void SetHeaderToolTip() {
			this.Header.ToolTipText = DateTimeFormatHelper.DateToLongDateString(Header.Interval.Start);
		}
		internal void InitializeRightToLeft(bool isRightToLeft) {
			this.isRightToLeft = isRightToLeft;
		}
		public override void CalculateTodayAdornerCore(SchedulerViewBase view) {
			base.CalculateTodayAdornerCore(view);
			this.Header.CalculateTodayAdornerCore(view);
		}
	}
	public class HorizontalSingleMonthCell : SingleMonthCellBase {
		public HorizontalSingleMonthCell(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation)
			: base(headerAppearance, enhancedBorderCalculation) {
		}
		protected internal override DayHeader CreateHeaderInstance(BaseHeaderAppearance appearance, bool enhancedBorderCalculation) {
			return new YearViewCellHeader(appearance, enhancedBorderCalculation);
		}
		protected internal override void SetHeaderCaption(HeaderCaptionFormatProviderBase provider, GraphicsCache cache) {
			// The caption is the unpadded day of month, for example "7".
			Header.Caption = Interval.Start.Day.ToString();
		}
	}
	public class YearSingleMonthCell : HorizontalSingleMonthCell {
		Rectangle contentBounds;
		/// <summary>
		/// month is the month this cell's grid represents; dates from any other month count as out
		/// of scope.
		/// </summary>
		public YearSingleMonthCell(BaseHeaderAppearanceContainer headerAppearance, int month, bool enhancedBorderCalculation)
			: base(headerAppearance, enhancedBorderCalculation) {
			this.Month = month;
		}
		public int Month { get; private set; }
		public WeekDays WorkDays { get; set; }
		public bool HighlightWeekends { get; set; }
		public bool ShowOutOfScopeDays { get; set; }
		/// <summary>
		/// Reads and writes the start of the cell interval, so setting Date moves the cell to
		/// another day.
		/// </summary>
		public DateTime Date { get { return Interval.Start; } set { Interval.Start = value; } }
		public Color OutOfScopeDaysBackColor { get; set; }
		public Rectangle HeaderBounds { get { return Header == null ? Rectangle.Empty : Header.Bounds; } }
		public override Rectangle ContentBounds { get { return contentBounds; } }
		private Nullable<Padding> SourcePadding { get; set; }
		/// <summary>
		/// Content is the cell minus the header height, taken from the top, so the header bounds
		/// must be set before this runs. Each enabled border is a strip one DPI-scaled pixel thick
		/// on its side, and only the left and right strips pass through the coordinate converter.
		/// </summary>
		public void CalcLayout(bool hideHeaderCaption, SchedulerHeaderPainter painter) {
			contentBounds = RectUtils.CutFromTop(Bounds, Header.Bounds.Height);
			Rectangle bounds = Bounds;
			SchedulerCoordConverter converter = SchedulerCoordConverter.CreateCoordConverter(false);
			int horizontalScaleOne = painter.ScaleDPI.ScaleHorizontal(1);
			int verticalScaleOne = painter.ScaleDPI.ScaleVertical(1);
			if(HasLeftBorder)
				LeftBorderBounds = converter.Transform(bounds, RectUtils.GetLeftSideRect(bounds, horizontalScaleOne));
			if(HasBottomBorder)
				BottomBorderBounds = RectUtils.GetBottomSideRect(bounds, verticalScaleOne);
			if(HasTopBorder)
				TopBorderBounds = RectUtils.GetTopSideRect(bounds, verticalScaleOne);
			if(HasRightBorder)
				RightBorderBounds = converter.Transform(bounds, RectUtils.GetRightSideRect(bounds, horizontalScaleOne));
			// Clearing here overrides any caption set earlier in the layout pass.
			if(hideHeaderCaption)
				Header.Caption = string.Empty;
		}
		/// <summary>
		/// True for padding days from neighbouring months, for example a 31 March cell in an April
		/// grid.
		/// </summary>
		protected bool Alternate { get { return Date.Month != Month; } }
		/// <summary>
		/// A day counts as a holiday when its flag is missing from WorkDays or no WeekDays flag
		/// matches it.
		/// </summary>
		protected bool IsHoliday {
			get {
				WeekDays? weekDay = GetWeekDay(Date);
				return weekDay == null || !WorkDays.HasFlag(weekDay);
			}
		}
		protected WeekDays? GetWeekDay(DateTime date) {
			switch(date.DayOfWeek) {
				case DayOfWeek.Sunday: return WeekDays.Sunday;
				case DayOfWeek.Monday: return WeekDays.Monday;
				case DayOfWeek.Tuesday: return WeekDays.Tuesday;
				case DayOfWeek.Wednesday: return WeekDays.Wednesday;
				case DayOfWeek.Thursday: return WeekDays.Thursday;
				case DayOfWeek.Friday: return WeekDays.Friday;
				case DayOfWeek.Saturday: return WeekDays.Saturday;
				// Reached only for DayOfWeek values outside the seven defined days.
				default: return new WeekDays?();
			}
		}
		public bool IsOutOfScopeDay { get { return Alternate; } }
		/// <summary>
		/// The out-of-scope color takes precedence over weekend highlighting; workdays and
		/// unhighlighted weekends get CellLight.
		/// </summary>
		protected internal override System.Drawing.Color CalculateAppearanceBackColor(SchedulerColorSchema colorSchema) {
			if(Alternate)
				return OutOfScopeDaysBackColor;
			if(HighlightWeekends && IsHoliday)
				return colorSchema.Cell;
			return colorSchema.CellLight;
		}
		/// <summary>
		/// In-scope days use the light-cell border, and out-of-scope days use the regular one.
		/// </summary>
		protected internal override System.Drawing.Color CalculateAppearanceBorderColor(SchedulerColorSchema colorSchema) {
			if(!Alternate)
				return colorSchema.CellLightBorderDark;
			return colorSchema.CellBorderDark;
		}
		/// <summary>
		/// Keeps the header's selection state in step with the cell.
		/// </summary>
		public override bool Selected { get { return base.Selected; } set { base.Selected = value; Header.Selected = value; } }
		/// <summary>
		/// A hit on a hidden out-of-scope day returns None instead of passing nextHitInfo on, so
		/// nothing behind that cell is reported.
		/// </summary>
		public  override SchedulerHitInfo CalculateHitInfo(Point pt, SchedulerHitInfo nextHitInfo) {
			if(HitTestBounds.Contains(pt)) {
				if(IsOutOfScopeDay && !ShowOutOfScopeDays)
					return SchedulerHitInfo.None;
				return new SchedulerHitInfo(this, HitTestType, nextHitInfo, pt);
			} else
				return nextHitInfo;
		}
		/// <summary>
		/// Undoes OptimizeTextHeaderSize by restoring the header's default appearance and the saved
		/// padding, then clears the saved copy so the next optimization saves afresh. Without a
		/// saved copy, only the appearance is reset.
		/// </summary>
		internal void ResetOptimizedTextHeaderSize() {
			((YearViewCellHeader)Header).ResetOptimalAppearance();
			if(SourcePadding.HasValue) {
				HeaderPreliminaryResult.ContentLeftPadding = SourcePadding.Value.Left;
				HeaderPreliminaryResult.ContentRightPadding = SourcePadding.Value.Right;
				HeaderPreliminaryResult.ContentTopPadding = SourcePadding.Value.Top;
				HeaderPreliminaryResult.ContentBottomPadding = SourcePadding.Value.Bottom;
				SourcePadding = null;
			}
		}
		internal void OptimizeTextHeaderSize(int optimalFontSizeDelta, SchedulerHeaderPreliminaryLayoutResult optimalHeaderPreliminaryResult) {
			// The ?? keeps the first saved padding, so repeated optimizations without a reset
			// still restore the original values.
			SourcePadding = SourcePadding ?? new Padding(HeaderPreliminaryResult.ContentLeftPadding, HeaderPreliminaryResult.ContentTopPadding, HeaderPreliminaryResult.ContentRightPadding, HeaderPreliminaryResult.ContentBottomPadding);
			((YearViewCellHeader)Header).SetOptimalAppearance(optimalFontSizeDelta);
			HeaderPreliminaryResult.ContentLeftPadding = optimalHeaderPreliminaryResult.ContentLeftPadding;
			HeaderPreliminaryResult.ContentRightPadding = optimalHeaderPreliminaryResult.ContentRightPadding;
			HeaderPreliminaryResult.ContentTopPadding = optimalHeaderPreliminaryResult.ContentTopPadding;
			HeaderPreliminaryResult.ContentBottomPadding = optimalHeaderPreliminaryResult.ContentBottomPadding;
		}
		/// <summary>
		/// Out-of-scope days can show the today highlight only when they are displayed.
		/// </summary>
		protected override bool CalcCanHighlightToday(SchedulerViewBase view) {
			return IsOutOfScopeDay ? ShowOutOfScopeDays && base.CalcCanHighlightToday(view) : base.CalcCanHighlightToday(view);
		}
	}
}
