/*
 * Setters for FormattedText that assign alignment and maximum text sizes only when the value
 * really differs; the sizes are compared as doubles with a 1e-5 tolerance.
 */
using System;
using System.Windows;
using System.Windows.Media;
namespace DevExpress.Garsator.Gantt.Native {
	static class FormattedTextExtensions {
		const double doubleEqualityPrecision = 1e-5;
		public static void SetTextAlignment(this FormattedText formattedText, TextAlignment textAlignment) {
			if(formattedText.TextAlignment != textAlignment) formattedText.TextAlignment = textAlignment;
		}
		/// <summary>
		/// Values within 1e-5 count as equal, so a requested width of 100.000004 leaves an existing
		/// width of 100 unassigned.
		/// </summary>
		static bool EqualDoubles(double value1, double value2) {
			return Math.Abs(value1 - value2) <= doubleEqualityPrecision;
		}
		public static void SetMaxTextHeight(this FormattedText formattedText, double maxTextHeight) {
			if(!EqualDoubles(formattedText.MaxTextHeight, maxTextHeight)) formattedText.MaxTextHeight = maxTextHeight;
		}
		public static void SetMaxTextWidth(this FormattedText formattedText, double maxTextWidth) {
			if(!EqualDoubles(formattedText.MaxTextWidth, maxTextWidth)) formattedText.MaxTextWidth = maxTextWidth;
		}
	}
}
