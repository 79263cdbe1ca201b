/*
 * Names each nonzero unit of a time span from weeks down to minutes; seconds are dropped.
 */
using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Native {
	/// <summary>A time span as words, e.g. "1 day 2 hours 30 minutes" (reminder and duration texts).</summary>
	public static class HumanReadableTimeSpanHelper {
		public static string ToString(TimeSpan span) {
			List<string> parts = new List<string>();
			// Days split into whole weeks and a remainder: 9 days give "1 week 2 days".
			Add(parts, span.Days / 7, "week");
			Add(parts, span.Days % 7, "day");
			Add(parts, span.Hours, "hour");
			Add(parts, span.Minutes, "minute");
			return parts.Count == 0 ? "0 minutes" : string.Join(" ", parts);
		}
		static void Add(List<string> parts, int value, string unit) {
			// Math.Abs keeps -1 singular.
			if (value != 0)
				parts.Add(value + " " + unit + (Math.Abs(value) == 1 ? "" : "s"));
		}
	}
}
