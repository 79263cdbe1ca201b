using System;
using System.Drawing;
using System.Globalization;

namespace DevExpress.PeldaTia {
	#region DateTimeFormatHelper
	/// <summary>The culture dates in captions are formatted with: the current one.</summary>
	public static class DateTimeFormatHelper {
		public static CultureInfo PreferredDateTimeCulture { get { return CultureInfo.CurrentCulture; } }
	}
	#endregion
	#region DateTimeFormatHelperWin
	/// <summary>Date captions measured with a font, for headers of a given width.</summary>
	public static class DateTimeFormatHelperWin {
		static readonly string[] dateWithoutYearFormats = { "dddd, MMMM d", "dddd, MMM d", "ddd, MMM d", "MMM d", "%d" };
		/// <summary>The longest of the date's forms without the year that fits the width; the shortest when none does.</summary>
		public static string DateToStringWithoutYearOptimal(Graphics graphics, Font font, DateTime date, int width) {
			CultureInfo culture = DateTimeFormatHelper.PreferredDateTimeCulture;
			foreach (string format in dateWithoutYearFormats) {
				string caption = date.ToString(format, culture);
				if (graphics.MeasureString(caption, font).Width <= width)
					return caption;
			}
			return date.ToString(dateWithoutYearFormats[dateWithoutYearFormats.Length - 1], culture);
		}
	}
	#endregion
}
