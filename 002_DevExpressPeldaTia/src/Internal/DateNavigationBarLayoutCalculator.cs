/*
 * Builds the view info for the date navigation bar: colors, a caption that describes the visible
 * interval, localized button captions, and bounds taken from the top of a given rectangle. The
 * date patterns of the preferred culture are read once at construction, with the day-of-week part
 * stripped, and are reused for every caption. ExcludeBoundsFromClientBounds takes the view info
 * that CalculateLayout produced and returns the area left below the bar.
 */
using System;
using System.Linq;
using System.Text;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using System.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Accessibility;
namespace DevExpress.PeldaTia.Internal {
		#region DateNavigationBarLayoutCalculator
		public class DateNavigationBarLayoutCalculator {
		#region Fields
		string longDateFormat;
		string monthDayFormat;
		string yearMonthFormat;
		#endregion
		public DateNavigationBarLayoutCalculator(ISchedulerDateNavigationBar bar) {
			this.DateNavigationBar = bar;
			// The patterns are captured here, so a culture change after construction does not
			// affect captions.
			this.longDateFormat = DateTimeFormatHelper.StripDayOfWeek(DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat.LongDatePattern);
			this.monthDayFormat = DateTimeFormatHelper.StripDayOfWeek(DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat.MonthDayPattern);
			this.yearMonthFormat = DateTimeFormatHelper.StripDayOfWeek(DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat.YearMonthPattern);
		}
		public ISchedulerDateNavigationBar DateNavigationBar { get; private set; }
		#region Properties
		string LongDateFormat { get { return longDateFormat; } }
		string MonthDayFormat { get { return monthDayFormat; } }
		string YearMonthFormat { get { return yearMonthFormat; } }
		#endregion
		public DateNavigationBarViewInfo CalculateLayout(Rectangle bounds, TimeInterval interval, DateNavigationBarPainter painter, SchedulerViewBase schedulerView) {
			DateNavigationBarViewInfo viewInfo = new DateNavigationBarViewInfo();
			// A hidden bar gets a default view info with no captions or bounds set.
			if (!DateNavigationBar.Visible)
				return viewInfo;
			viewInfo.BackColor = painter.BackColor;
			viewInfo.ForeColor = painter.ForeColor;
			viewInfo.Caption = CalculateCaption(interval, schedulerView);
			string functionalButtonCaption = DateNavigationBar.CalculateAccessibleButtonCaption();
			viewInfo.TodayButtonCaption = SchedulerLocalizer.GetString(SchedulerStringId.TodayButtonText);
			// Each back or forward caption is the localized button name, a comma and a space, then
			// the accessible caption from the bar.
			viewInfo.BackButtonCaption = CalculateFullButtonCaption(SchedulerLocalizer.GetString(SchedulerStringId.DateNavigationBar_BackwardButtonName), functionalButtonCaption);
			viewInfo.ForwardButtonCaption = CalculateFullButtonCaption(SchedulerLocalizer.GetString(SchedulerStringId.DateNavigationBar_ForwardButtonName), functionalButtonCaption);
			Rectangle clientBounds = bounds;
			Size bestSize = DateNavigationBar.CalcBestSize();
			// The bar occupies a strip at the top of bounds, as tall as CalcBestSize reports.
			viewInfo.ContentBounds = RectUtils.GetTopSideRect(clientBounds, bestSize.Height);
			viewInfo.Bounds = viewInfo.ContentBounds;
			// A bottom line makes Bounds one DPI-scaled pixel taller than ContentBounds. That
			// extra height is later cut from the client area too.
			if (painter.ShowBottomLine)
				viewInfo.Bounds = RectUtils.ExpandToBottom(viewInfo.Bounds, painter.ScaleDPI.ScaleVertical(1));
			viewInfo.ShowLineOnTimeRuler = painter.ShowBottomLineOnTimeRuler && schedulerView is DayView;
			viewInfo.CalendarButtonOptions = DateNavigationBar.CalendarButton;
			viewInfo.ShowTodayButton = DateNavigationBar.ShowTodayButton;
			viewInfo.ShowNavigationButtons = DateNavigationBar.ShowNavigationButtons;
			viewInfo.ShowViewSelectorButton = DateNavigationBar.ShowViewSelectorButton;
			viewInfo.Visible = DateNavigationBar.Visible;
			return viewInfo;
		}
		string CalculateCaption(TimeInterval interval, SchedulerViewBase schedulerView) {
			DateTime start = interval.Start;
			// The interval end is exclusive, so one tick is removed to get the last instant shown.
			// A midnight-to-midnight day then ends at 23:59:59.9999999 on the same date. An empty
			// interval keeps its end.
			DateTime end = interval.End > start ? interval.End.AddTicks(-1) : interval.End; 
			TimeInterval actualRange = new TimeInterval(start, end);
			// Anything up to one day plus one tick is captioned with the start date alone in the
			// long format.
			if (actualRange.Duration < TimeSpan.FromDays(1) + TimeSpan.FromTicks(1))
				return start.ToString(LongDateFormat, DateTimeFormatHelper.PreferredDateTimeCulture);
			// A month view spanning 28 to 42 days is captioned with just the year and month of the
			// date 15 days after start. That needs the whole month inside the range and the day
			// six days before end to fall in the same month. For example, Feb 24 to an exclusive
			// Apr 6 in a non-leap year gives a middle date of Mar 11 and end minus six of Mar 30,
			// so March is shown.
			if (schedulerView is MonthView && actualRange.Duration >= TimeSpan.FromDays(28) && actualRange.Duration <= TimeSpan.FromDays(42)) {
				DateTime middleDate = start.AddDays(15);
				if (actualRange.Contains(DateTimeHelper.GetBeginOfMonth(middleDate)) && actualRange.Contains(DateTimeHelper.GetEndOfMonth(middleDate))) {
					if (middleDate.Month == end.AddDays(-6).Month) {
						return
							string.Format("{0}",
							middleDate.ToString(YearMonthFormat, DateTimeFormatHelper.PreferredDateTimeCulture));
					}
				}
			}
			if (start.Year == end.Year) {
				if (start.Month == end.Month) {
					// When the long pattern has "MM" after its first character, the caption is the
					// start day plus the full end date. Otherwise it is the start month and day,
					// then the end day and year.
					if (LongDateFormat.IndexOf("MM") > 0)
						return
							string.Format("{0} - {1}",
							start.Day,
							end.ToString(LongDateFormat, DateTimeFormatHelper.PreferredDateTimeCulture)
							);
					else
						return
							string.Format("{0} - {1}, {2}",
							start.ToString(MonthDayFormat, DateTimeFormatHelper.PreferredDateTimeCulture),
							end.Day,
							end.Year);
				}
				// Within one year but across months, the start is shown as month and day and the
				// end as a full long date.
				return
					string.Format("{0} - {1}",
					start.ToString(MonthDayFormat, DateTimeFormatHelper.PreferredDateTimeCulture),
					end.ToString(LongDateFormat, DateTimeFormatHelper.PreferredDateTimeCulture)
					);
			}
			// When the range crosses a year, both ends are shown as full long dates.
			return
				string.Format("{0} - {1}",
				start.ToString(LongDateFormat, DateTimeFormatHelper.PreferredDateTimeCulture),
				end.ToString(LongDateFormat, DateTimeFormatHelper.PreferredDateTimeCulture)
				);
		}
		string CalculateFullButtonCaption(string buttonPrefix, string caption) {
			return buttonPrefix + ", " + caption;
		}
		/// <summary>
		/// Removes the full height of the bar's Bounds, bottom line included, from the top of the
		/// client area. When the bar is hidden, the area is returned unchanged.
		/// </summary>
		internal Rectangle ExcludeBoundsFromClientBounds(Rectangle clientBounds, DateNavigationBarViewInfo viewInfo) {
			if (!DateNavigationBar.Visible)
				return clientBounds;
			return RectUtils.CutFromTop(clientBounds, viewInfo.Bounds.Height);
		}
	}
		#endregion
}
