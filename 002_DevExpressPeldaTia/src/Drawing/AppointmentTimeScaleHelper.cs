using System;
using System.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentTimeScaleHelper
	/// <summary>Where a part of an interval lies within bounds that stand for the whole interval.</summary>
	public static class AppointmentTimeScaleHelper {
		/// <summary>The rows of the bounds, top to bottom, that the part takes of the whole interval (at least one pixel).</summary>
		public static Rectangle ScaleRectangleVertically(Rectangle bounds, TimeInterval whole, TimeInterval part) {
			double from, to;
			Scale(whole, part, out from, out to);
			int top = bounds.Top + (int)Math.Round(bounds.Height * from);
			return Rectangle.FromLTRB(bounds.Left, top, bounds.Right, Math.Max(top + 1, bounds.Top + (int)Math.Round(bounds.Height * to)));
		}
		/// <summary>The columns of the bounds, left to right, that the part takes of the whole interval (at least one pixel).</summary>
		public static Rectangle ScaleRectangleHorizontally(Rectangle bounds, TimeInterval whole, TimeInterval part) {
			double from, to;
			Scale(whole, part, out from, out to);
			int left = bounds.Left + (int)Math.Round(bounds.Width * from);
			return Rectangle.FromLTRB(left, bounds.Top, Math.Max(left + 1, bounds.Left + (int)Math.Round(bounds.Width * to)), bounds.Bottom);
		}
		static void Scale(TimeInterval whole, TimeInterval part, out double from, out double to) {
			double wholeTicks = Math.Max(1, whole.Duration.Ticks);
			DateTime start = part.Start < whole.Start ? whole.Start : part.Start;
			DateTime end = part.End > whole.End ? whole.End : part.End;
			from = (start - whole.Start).Ticks / wholeTicks;
			to = Math.Max(from, (end - whole.Start).Ticks / wholeTicks);
		}
	}
	#endregion
}
