using System;
using System.Drawing;
using System.Globalization;

namespace DevExpress.PeldaTia {
	#region DateTimeFormatHelper
	/// <summary>The culture dates in captions are formatted with: the current one.</summary>
	public static class DateTimeFormatHelper {
		public static CultureInfo PreferredDateTimeCulture { get { return CultureInfo.CurrentCulture; } }
		/// <summary>The date and time formats of the current culture.</summary>
		public static DateTimeFormatInfo CurrentDateTimeFormat { get { return CultureInfo.CurrentCulture.DateTimeFormat; } }
		/// <summary>The forms of a date without its year, longest first (weekday and month names, then abbreviated, then the day alone).</summary>
		public static System.Collections.Specialized.StringCollection GenerateFormatsWithoutYear() {
			System.Collections.Specialized.StringCollection result = new System.Collections.Specialized.StringCollection();
			result.AddRange(new[] { "dddd, MMMM d", "dddd, MMM d", "ddd, MMM d", "ddd d", "MMM d", "%d" });
			return result;
		}
		/// <summary>The pattern without its day-of-week name ("ddd" or "dddd") and the separators after it: "dddd, MMMM d, yyyy" gives "MMMM d, yyyy".</summary>
		public static string StripDayOfWeek(string pattern) {
			string result = System.Text.RegularExpressions.Regex.Replace(pattern, @"d{3,}[\s,.]*", String.Empty);
			return result.Trim(' ', ',');
		}
		public static string DateToLongDateString(DateTime date) {
			return date.ToString("D", PreferredDateTimeCulture);
		}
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
		/// <summary>
		/// The first of the formats (longest first) whose caption of the date fits the width, and
		/// whether it is not the first; the last format's caption when none fits.
		/// </summary>
		public static StringOptimalMeasurement DateToStringOptimalMeasurement(Graphics graphics, Font font, DateTime date, int width, System.Collections.Specialized.StringCollection formats) {
			CultureInfo culture = DateTimeFormatHelper.PreferredDateTimeCulture;
			for (int i = 0; i < formats.Count; i++) {
				string caption = date.ToString(formats[i], culture);
				if (graphics.MeasureString(caption, font).Width <= width)
					return new StringOptimalMeasurement(caption, i > 0);
			}
			return new StringOptimalMeasurement(formats.Count > 0 ? date.ToString(formats[formats.Count - 1], culture) : String.Empty, true);
		}
	}
	#endregion
	#region StringOptimalMeasurement
	/// <summary>A caption chosen to fit a width, and whether it had to be shortened.</summary>
	public class StringOptimalMeasurement {
		public StringOptimalMeasurement(string text, bool abbreviated) {
			Text = text;
			Abbreviated = abbreviated;
		}
		public string Text { get; private set; }
		public bool Abbreviated { get; private set; }
	}
	#endregion
}
