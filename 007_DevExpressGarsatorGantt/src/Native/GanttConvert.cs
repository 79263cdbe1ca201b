/*
 * Converts raw values from bound task data into the nullable types the Gantt code uses: dates,
 * durations, progress fractions, percentages, link types and colors. Every converter except
 * ToColor maps null to null. Only an InvalidCastException is rethrown, with a message naming the
 * source type, and other conversion errors pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using DevExpress.Mvvm.Gantt;
using DevExpress.Garsator.Core.Native;

namespace DevExpress.Garsator.Gantt.Native {
	internal static class GanttConvert {
		public static DateTime? ToDateTime(this object data) {
			if(data == null) return null;
			try {
				return (DateTime)data;
			} catch(InvalidCastException e) {
				throw new InvalidCastException("Invalid cast from '" + data.GetType().Name + "' to 'DateTime'.", e);
			}
		}
		public static TimeSpan? ToTimeSpan(this object data) {
			if(data == null) return null;
			try {
				return (TimeSpan)data;
			} catch(InvalidCastException e) {
				throw new InvalidCastException("Invalid cast from '" + data.GetType().Name + "' to 'TimeSpan'.", e);
			}
		}
		public static double? ToProgress(object data) {
			if(data == null) return null;
			try {
				// Converts with the invariant culture and clamps to the range 0 to 1, so 1.5 gives
				// 1, -0.2 gives 0 and the string "0.5" gives 0.5.
				return Math.Min(1, Math.Max(0, Convert.ToDouble(data, CultureInfo.InvariantCulture)));
			} catch(InvalidCastException e) {
				throw new InvalidCastException("Invalid cast from '" + data.GetType().Name + "' to 'Double'.", e);
			}
		}
		public static double? ToPercentage(object data) {
			if(data == null) return null;
			try {
				// Only the lower bound is applied here: 150 stays 150, while -5 becomes 0.
				return Math.Max(0, Convert.ToDouble(data, CultureInfo.InvariantCulture));
			} catch(InvalidCastException e) {
				throw new InvalidCastException("Invalid cast from '" + data.GetType().Name + "' to 'Double'.", e);
			}
		}
		public static PredecessorLinkType? ToPredecessorLinkType(object data) {
			if(data == null) return null;
			if(data is PredecessorLinkType) return (PredecessorLinkType)data;
			try {
				// Any other value is read as an integer and cast to the enum.
				return (PredecessorLinkType)Convert.ToInt32(data, CultureInfo.InvariantCulture);
			} catch(InvalidCastException e) {
				throw new InvalidCastException("Invalid cast from '" + data.GetType().Name + "' to 'PredecessorLinkType'.", e);
			}
		}
		public static Color? ToColor(object data) {
			return ColorParser.Parse(data);
		}
	}
}
