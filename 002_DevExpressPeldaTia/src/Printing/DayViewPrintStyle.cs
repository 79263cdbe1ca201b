/*
 * Print-side header and cell types for scheduler day and year views. AllDayAreaCellWithHeader owns
 * an AllDayAreaHeader: it copies the cell's four appearances into the header, formats the header
 * caption from its interval start, and keeps the header's preliminary layout result.
 * AllDayAreaHeader uses the today/selected flags to pick all-day skin elements.
 * DayOfWeekHeaderFixedFormatCaptionCalculator fills captions and tooltips from provider format
 * strings and falls back to culture day names. FitIntoSizeSchedulerHeaderCalculator shrinks the
 * paddings in the shared preliminary result, and then the caption font, until the text fits. These
 * changes stay on the result and on the header's caption appearance after the call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.Utils.Controls;
namespace DevExpress.PeldaTia.Printing {
	#region AllDayAreaCellWithHeader
	/// <summary>
	/// The header is created once in the constructor and can't be replaced, so captions,
	/// appearances and layout results always belong to the same instance.
	/// </summary>
	public class AllDayAreaCellWithHeader : AllDayAreaCell {
		public AllDayAreaCellWithHeader() : base() {
			InnerHeader = new AllDayAreaHeader();
		}
		public SchedulerHeader Header { get { return InnerHeader; } }
		/// <summary>
		/// Returns whatever was last assigned to CellContentBounds; until then it is
		/// Rectangle.Empty.
		/// </summary>
		public override Rectangle ContentBounds {
			get {
				return CellContentBounds;
			}
		}
		/// <summary>
		/// Null until CalculateHeaderPreliminaryLayout has run.
		/// </summary>
		internal SchedulerHeaderPreliminaryLayoutResult HeaderPreliminaryLayout { get; set; }
		internal Rectangle CellContentBounds { get; set; }
		/// <summary>
		/// Forwarded to the header, where it switches skin lookup to the all-day area elements.
		/// </summary>
		internal bool HasTodayAllDayAreaState {
			get { return InnerHeader.HasTodayAllDayAreaState; }
			set { InnerHeader.HasTodayAllDayAreaState = value; }
		}
		AllDayAreaHeader InnerHeader { get; }
		#region Calc
		public void CalculateHeaderPreliminaryLayout(GraphicsCache cache, SchedulerHeaderPainter painter) {
			HeaderPreliminaryLayout = Header.CalculateHeaderPreliminaryLayout(cache, painter);
		}
		internal void SetHeaderCaption(HeaderCaptionFormatProviderBase provider) {
			DateTime date = Header.Interval.Start;
			// A null provider or an empty format both fall back to the day number, e.g. an
			// interval starting on the 7th gives "7".
			string resultFormat = provider?.GetHorizontalWeekCellHeaderCaption(Header);
			if (!String.IsNullOrEmpty(resultFormat))
				Header.Caption = String.Format(DateTimeFormatHelper.PreferredDateTimeCulture, resultFormat, date);
			else
				Header.Caption = date.Day.ToString();
		}
		#endregion
		#region CalculateFinalAppearance
		internal override void CalculateFinalAppearance(AppearanceObject cellAppearance, AppearanceObject selectedCellAppearance, AppearanceObject todayCellAppearance, AppearanceObject todaySelectedCellAppearance) {
			base.CalculateFinalAppearance(cellAppearance, selectedCellAppearance, todayCellAppearance, todaySelectedCellAppearance);
			// A fresh appearance is assigned first and then filled; the today appearances go into
			// the alternate slots.
			Header.AssignAppearance(new BaseHeaderAppearance());
			Header.Appearance.HeaderCaption.Assign(cellAppearance);
			Header.Appearance.HeaderSelection.Assign(selectedCellAppearance);
			Header.Appearance.AlternateHeaderCaption.Assign(todayCellAppearance);
			Header.Appearance.HeaderAlternateSelection.Assign(todaySelectedCellAppearance);
		}
		#endregion
	}
	#endregion
	#region AllDayAreaHeader
	public class AllDayAreaHeader : DayHeader {
		#region Ctors
		public AllDayAreaHeader(BaseHeaderAppearance appearance)
			: base(appearance) {
		}
		public AllDayAreaHeader()
			: base() {
		}
		#endregion
		internal bool HasTodayAllDayAreaState { get; set; }
		/// <summary>
		/// This only applies with the today all-day state on. Selection counts only when
		/// hideSelection is false, and Alternate picks the Today variant, which gives four possible
		/// skin elements.
		/// </summary>
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			if (!HasTodayAllDayAreaState)
				return base.CalcActualSkinElementName(hideSelection);
			bool selected = Selected && !hideSelection;
			if (selected) {
				if (!Alternate)
					return Skins.SchedulerSkins.SkinAllDayAreaSelected;
				else
					return Skins.SchedulerSkins.SkinAllDayAreaTodaySelected;
			}
			else {
				if (!Alternate)
					return DevExpress.Skins.SchedulerSkins.SkinAllDayArea;
				else
					return Skins.SchedulerSkins.SkinAllDayAreaToday;
			}
		}
	}
	#endregion
	#region DayOfWeekHeaderFixedFormatCaptionCalculator
	internal class DayOfWeekHeaderFixedFormatCaptionCalculator : YearBasedViewHeaderCaptionCalculator {
		public DayOfWeekHeaderFixedFormatCaptionCalculator(HeaderCaptionFormatProviderBase captionProvider, IHeaderToolTipService toolTipProvider)
			: base(captionProvider, toolTipProvider) {
		}
		public override void CalculateFullHeaderCaption(SchedulerNoWrappedHeader header) {
			// A null header returns unchanged; any other header must be a DayOfWeekHeader for the
			// cast to succeed.
			DayOfWeekHeader dayOfWeekHeader = (DayOfWeekHeader)header;
			if (dayOfWeekHeader == null)
				return;
			// When the provider returns a non-empty format, it receives {0} as the day name from
			// the current format and {1} as the interval start. Otherwise the preferred culture's
			// full day name is used.
			string resultFormat = CaptionProvider.GetDayOfWeekHeaderCaption(dayOfWeekHeader);
			if (String.IsNullOrEmpty(resultFormat)) {
				dayOfWeekHeader.Caption = CreateFullHeaderCaption(dayOfWeekHeader.DayOfWeek);
				return;
			}
			DateTimeFormatInfo info = DateTimeFormatHelper.CurrentDateTimeFormat;
			header.Caption = String.Format(DateTimeFormatHelper.PreferredDateTimeCulture, resultFormat, info.GetDayName(dayOfWeekHeader.DayOfWeek), header.Interval.Start);
		}
		public override void CalculateAbbreviatedHeaderCaption(SchedulerNoWrappedHeader header) {
			DayOfWeekHeader dayOfWeekHeader = (DayOfWeekHeader)header;
			if (dayOfWeekHeader == null)
				return;
			string resultFormat = CaptionProvider.GetDayOfWeekAbbreviatedHeaderCaption(dayOfWeekHeader);
			if (String.IsNullOrEmpty(resultFormat))
				header.Caption = CreateAbbreviatedHeaderCaption(dayOfWeekHeader.DayOfWeek);
			else {
				DateTimeFormatInfo info = DateTimeFormatHelper.CurrentDateTimeFormat;
				header.Caption = String.Format(DateTimeFormatHelper.PreferredDateTimeCulture, resultFormat, info.GetDayName(dayOfWeekHeader.DayOfWeek), header.Interval.Start);
			}
			// Set in both branches, so an abbreviated header always offers a tooltip.
			header.ShouldShowToolTip = true;
		}
		public override void CalculateHeaderToolTip(SchedulerNoWrappedHeader header) {
			DayOfWeekHeader dayOfWeekHeader = (DayOfWeekHeader)header;
			if (dayOfWeekHeader == null)
				return;
			string resultFormat = ToolTipProvider.GetDayOfWeekHeaderToolTip(dayOfWeekHeader);
			if (String.IsNullOrEmpty(resultFormat)) {
				// Without a custom format, the tooltip is the full day name in the preferred
				// culture.
				dayOfWeekHeader.ToolTipText = CreateDayOfWeekToolTip(dayOfWeekHeader.DayOfWeek);
				return;
			}
			DateTimeFormatInfo info = DateTimeFormatHelper.CurrentDateTimeFormat;
			header.ToolTipText = String.Format(DateTimeFormatHelper.PreferredDateTimeCulture, resultFormat, info.GetDayName(dayOfWeekHeader.DayOfWeek), header.Interval.Start);
		}
		string CreateDayOfWeekToolTip(DayOfWeek dayOfWeek) {
			DateTimeFormatInfo info = DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat;
			return info.GetDayName(dayOfWeek);
		}
		string CreateFullHeaderCaption(DayOfWeek dayOfWeek)
		{
			DateTimeFormatInfo info = DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat;
			return info.GetDayName(dayOfWeek);
		}
		string CreateAbbreviatedHeaderCaption(DayOfWeek dayOfWeek)
		{
			DateTimeFormatInfo info = DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat;
			// Takes only the first character of the shortest day name, e.g. "Mo" becomes "M". An
			// empty name would make First throw.
			return Convert.ToString(info.GetShortestDayName(dayOfWeek).First());
		}
	}
	#endregion
	#region FitIntoSizeSchedulerHeaderCalculator
	/// <summary>
	/// Supports only the preliminary pass; CalcLayout throws, so callers must use
	/// CalcPreliminaryLayout.
	/// </summary>
	internal class FitIntoSizeSchedulerHeaderCalculator : SchedulerHeaderContentLayoutCalculator {
		public FitIntoSizeSchedulerHeaderCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
			: base(header, preliminaryResult) {
		}
		public override void CalcPreliminaryLayout(GraphicsCache cache) {
			int width = CalculatePreliminaryContentWidth(PreliminaryResult);
			// The text is measured with no size limit so it can be compared with the available
			// content width.
			Size unclippedTextSize = CalculateUnclippedOutputTextSize(cache, new Size(Int32.MaxValue, Int32.MaxValue));
			if (unclippedTextSize.Width != 0 && unclippedTextSize.Width != 0 && unclippedTextSize.Width > width) {
				DevExpress.Utils.DPI.ScaleHelper scaler = PreliminaryResult.Painter.ScaleDPI;
				// In each pass, every padding that is still above its floor shrinks by one pixel:
				// 4 scaled pixels for left and right, 1 for top and bottom. The font delta drops
				// by one only when no padding could shrink. Width and text are then remeasured.
				while (unclippedTextSize.Width > width) {
					AppearanceObject captionAppearance = Header.CaptionAppearance;
					// Stops shrinking once the delta reaches -50, even if the text is still too
					// wide.
					if (captionAppearance.FontSizeDelta <= -50) break;
					bool adjusted = false;
					if (PreliminaryResult.ContentLeftPadding > scaler.ScaleHorizontal(4)) {
						// Example at 100% DPI: a left padding of 6 goes to 5 and then 4 over two
						// passes, and then stays at 4.
						PreliminaryResult.ContentLeftPadding--;
						adjusted = true;
					}
					if (PreliminaryResult.ContentRightPadding > scaler.ScaleHorizontal(4)) {
						PreliminaryResult.ContentRightPadding--;
						adjusted = true;
					}
					if (PreliminaryResult.ContentTopPadding > scaler.ScaleHorizontal(1)) {
						PreliminaryResult.ContentTopPadding--;
						adjusted = true;
					}
					if (PreliminaryResult.ContentBottomPadding > scaler.ScaleHorizontal(1)) {
						PreliminaryResult.ContentBottomPadding--;
						adjusted = true;
					}
					if (!adjusted)
						captionAppearance.FontSizeDelta--;
					width = CalculatePreliminaryContentWidth(PreliminaryResult);
					unclippedTextSize = CalculateUnclippedOutputTextSize(cache, new Size(Int32.MaxValue, Int32.MaxValue));
					if (captionAppearance.FontSizeDelta < -100) break;
				}
			}
			// The height comes from the final measured text height. The width stays the content
			// width unless AutoSizeWidth lets it grow to fit the text.
			int resultHeight = CalculateHeaderHeight(unclippedTextSize.Height, PreliminaryResult.Painter, PreliminaryResult);
			int resultWidth = width;
			if (Header.AutoSizeWidth)
				resultWidth = Math.Max(width, CalculateHeaderWidth(unclippedTextSize.Width, PreliminaryResult.Painter, PreliminaryResult));
			PreliminaryResult.TextSize = new Size(resultWidth, unclippedTextSize.Height);
			int headerWidth = Header.Bounds.Width;
			if (Header.AutoSizeWidth)
				headerWidth = Math.Max(Header.Bounds.Width, resultWidth);
			PreliminaryResult.Size = new Size(headerWidth, resultHeight);
		}
		public override void CalcLayout(GraphicsCache cache) {
			Exceptions.ThrowInternalException();
		}
	}
	#endregion
	#region MonthHeader
	public class MonthHeader : SchedulerNoWrappedHeader {
		#region Ctors
		public MonthHeader(BaseHeaderAppearance appearance, int month)
			: base(appearance) {
			Month = month;
		}
		#endregion
		[DescriptionAttribute("")]
		public int Month { get; }
		public bool ForceAbbreviatedCaption { get; set; }
		#region HitTestType
		[DescriptionAttribute("")]
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.YearViewMonthHeader; } }
		#endregion
		protected internal override bool AllowAbbreviatedCaption { get { return true; } }
		/// <summary>
		/// Always the vertical header skin, whatever the selection state.
		/// </summary>
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return Skins.SchedulerSkins.SkinHeaderVertical;
		}
		protected internal override AppearanceObject CalcActualCaptionAppearance(bool hideSelection) {
			// Selection is ignored; only Alternate switches the caption appearance.
			if (!Alternate)
				return Appearance.HeaderCaption;
			else
				return Appearance.AlternateHeaderCaption;
		}
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			// The cache is set only while the handler runs and is cleared in finally, even if the
			// handler throws.
			this.Cache = cache;
			try {
				CustomDrawObjectEventArgs argse = new CustomDrawObjectEventArgs(this, Bounds, defaultDrawDelegate);
				// Month headers raise the day-of-week header custom-draw event; Handled tells the
				// caller to skip default drawing.
				customDrawProvider.RaiseCustomDrawDayOfWeekHeader(argse);
				return argse.Handled;
			}
			finally {
				this.Cache = null;
			}
		}
		protected override SchedulerHeader CreateCloneInstance() {
			// The clone carries the appearance, the month and the abbreviation flag.
			return new MonthHeader(Appearance, Month) { ForceAbbreviatedCaption = ForceAbbreviatedCaption };
		}
	}
	#endregion
	#region YearViewCellHeader
	public class YearViewCellHeader : MonthViewTimeCellHeader {
		public YearViewCellHeader(BaseHeaderAppearance appearance, bool enhancedBorderCalculation)
			: base(appearance, enhancedBorderCalculation) {
		}
		#region CreateCloneInstance
		protected override SchedulerHeader CreateCloneInstance() {
			// The clone is built from the appearance and border mode only.
			return new YearViewCellHeader(Appearance, EnhancedBorderCalculation);
		}
		#endregion
		/// <summary>Shrinks the caption's font by the delta that lets the widest caption of its kind fit.</summary>
		internal void SetOptimalAppearance(int fontSizeDelta) {
			CaptionAppearance.FontSizeDelta = fontSizeDelta;
		}
		/// <summary>Gives the caption its font back.</summary>
		internal void ResetOptimalAppearance() {
			CaptionAppearance.FontSizeDelta = 0;
		}
	}
	#endregion
	#region YearViewDayOfWeekHeader
	public class YearViewDayOfWeekHeader : DayOfWeekHeader {
		public YearViewDayOfWeekHeader(BaseHeaderAppearance appearance, DayOfWeek dayOfWeek)
			: base(appearance, dayOfWeek) {
		}
		#region CreateCloneInstance
		protected override SchedulerHeader CreateCloneInstance() {
			return new YearViewDayOfWeekHeader(Appearance, DayOfWeek);
		}
		#endregion
		#region CalcActualCaptionAppearance
		protected internal override AppearanceObject CalcActualCaptionAppearance(bool hideSelection) {
			// The nested if/else belongs to this if, so a non-null OptimalAppearance always wins
			// over Appearance. hideSelection is not used.
			if (OptimalAppearance != null)
				if (!Alternate)
					return OptimalAppearance.HeaderCaption;
				else
					return OptimalAppearance.AlternateHeaderCaption;
			if (!Alternate)
				return Appearance.HeaderCaption;
			else
				return Appearance.AlternateHeaderCaption;
		}
		#endregion
	}
	#endregion
}
