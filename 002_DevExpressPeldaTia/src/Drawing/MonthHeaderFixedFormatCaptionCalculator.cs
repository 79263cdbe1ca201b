/*
 * Builds month header captions and tool tips for year-based views. The caption methods accept any
 * SchedulerNoWrappedHeader but only change a MonthHeader; for any other type they return without
 * touching it. Text comes from a format string supplied by the caption or tool tip provider, with
 * the month number as {0} and the interval start as {1}. A null or empty format string falls back
 * to the current culture's full or abbreviated month name. A header flagged
 * ForceAbbreviatedCaption gets the abbreviated caption even when the full one is asked for, and
 * its tool tip is always switched on.
 */
using System.Drawing;
using System.Globalization;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Printing;

namespace DevExpress.PeldaTia.Drawing {
	class MonthHeaderFixedFormatCaptionCalculator : YearBasedViewHeaderCaptionCalculator {
		public MonthHeaderFixedFormatCaptionCalculator(
			Services.Internal.HeaderCaptionFormatProviderBase captionProvider, 
			IHeaderToolTipService toolTipProvider)
			: base(captionProvider, toolTipProvider) {
		}
		public override void CalculateFullHeaderCaption(SchedulerNoWrappedHeader header) {
			MonthHeader monthHeader = header as MonthHeader;
			if (monthHeader == null)
				return;
			// Forced abbreviation skips the full format entirely, and the abbreviated path also
			// sets ShouldShowToolTip.
			if (monthHeader.ForceAbbreviatedCaption) {
				CalculateAbbreviatedHeaderCaption(header);
				return;
			}
			DateTimeFormatInfo dateTimeFormat = DateTimeFormatHelper.CurrentDateTimeFormat;
			string formatString = CaptionProvider.GetMonthHeaderCaption(monthHeader);
			// With a provider format of "Month {0}" and Month 3, the caption becomes "Month 3";
			// with no format it becomes the culture's full name for month 3.
			if (string.IsNullOrEmpty(formatString))
				header.Caption = dateTimeFormat.GetMonthName(monthHeader.Month);
			else
				header.Caption = string.Format(DateTimeFormatHelper.PreferredDateTimeCulture, formatString, monthHeader.Month, header.Interval.Start);
		}
		public override void CalculateAbbreviatedHeaderCaption(SchedulerNoWrappedHeader header) {
			MonthHeader monthHeader = header as MonthHeader;
			if (monthHeader == null)
				return;
			DateTimeFormatInfo dateTimeFormat = DateTimeFormatHelper.CurrentDateTimeFormat;
			string formatString = CaptionProvider.GetMonthAbbreviatedHeaderCaption(monthHeader);
			if (string.IsNullOrEmpty(formatString))
				header.Caption = dateTimeFormat.GetAbbreviatedMonthName(monthHeader.Month);
			else
				header.Caption = string.Format(DateTimeFormatHelper.PreferredDateTimeCulture, formatString, monthHeader.Month, header.Interval.Start);
			// An abbreviated caption turns the tool tip on whatever the caption's measured width.
			header.ShouldShowToolTip = true;
		}
		public override void CalculateHeaderToolTip(SchedulerNoWrappedHeader header) {
			MonthHeader monthHeader = header as MonthHeader;
			string formatString = ToolTipProvider.GetMonthHeaderToolTip(monthHeader);
			DateTimeFormatInfo dateTimeFormat = DateTimeFormatHelper.CurrentDateTimeFormat;
			if (string.IsNullOrEmpty(formatString))
				header.ToolTipText = dateTimeFormat.GetMonthName(monthHeader.Month);
			else
				header.ToolTipText = string.Format(DateTimeFormatHelper.PreferredDateTimeCulture, formatString, monthHeader.Month, header.Interval.Start);
		}
		public override void CalculateShouldShowToolTip(SchedulerNoWrappedHeader header, Graphics gr, Size textSize) {
			MonthHeader monthHeader = header as MonthHeader;
			// For a forced abbreviation the base width measurement is skipped. All other headers,
			// including non-month ones, are compared by width in the base class.
			if (monthHeader != null && monthHeader.ForceAbbreviatedCaption) {
				header.ShouldShowToolTip = true;
				return;
			}
			base.CalculateShouldShowToolTip(header, gr, textSize);
		}
	}
}
