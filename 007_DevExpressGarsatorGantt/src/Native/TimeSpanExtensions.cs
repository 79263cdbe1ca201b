/*
 * Tick-based TimeSpan helpers: day and tick conversions, rounding-aware multiplication and
 * division, ordering, and sign control. DateTimeExtensions relies on the day conversions for its
 * day counts.
 */
using System;

namespace DevExpress.Garsator.Gantt.Native {
	static class TimeSpanExtensions {
		public static readonly TimeSpan OneDay = new TimeSpan(1, 0, 0, 0);
		/// <summary>
		/// The int is widened to long before multiplying, so large day counts do not overflow int.
		/// </summary>
		public static long DaysToTicks(int days) { return days * TimeSpan.TicksPerDay; }
		public static int TicksToDaysAndTicks(long ticks, out long dayTicks) {
			long days = Math.DivRem(ticks, TimeSpan.TicksPerDay, out dayTicks);
			return (int)days;
		}
		/// <summary>
		/// Integer division, truncating toward zero.
		/// </summary>
		public static int TicksToDaysFloor(this long ticks) { return (int)(ticks / TimeSpan.TicksPerDay); }
		/// <summary>
		/// Rounds up, so a single tick gives 1 day and exactly TicksPerDay ticks gives 1 day.
		/// </summary>
		public static int TicksToDaysCeiling(long ticks) { return (int)((ticks + TimeSpan.TicksPerDay - 1) / TimeSpan.TicksPerDay); }
		public static TimeSpan DaysToTimeSpan(this int days) {
			return new TimeSpan(DaysToTicks(days));
		}
		/// <summary>
		/// Multiplies the integer part exactly in ticks and adds the fractional part, rounded to
		/// about 15 significant digits, to curb floating-point drift. For 10 ticks × 2.5: floor 2
		/// gives 20 ticks, and 0.5 gives 5, for 25 ticks.
		/// </summary>
		public static TimeSpan MultiplyExact(this TimeSpan ts, double multiplier) {
			var floor = Math.Floor(multiplier);
			if(floor == 0)
				return TimeSpan.FromTicks((long)(multiplier * ts.Ticks));
			var decimals = Math.Max(0, 15 - (int)Math.Log(Math.Abs(floor), 10));
			var decimalPart = Math.Round(multiplier - floor, decimals);
			return TimeSpan.FromTicks(ts.Ticks * (long)floor + (long)(decimalPart * ts.Ticks));
		}
		public static TimeSpan Mod(TimeSpan v, TimeSpan divisor) {
			return new TimeSpan(MathHelper.Mod(v.Ticks, divisor.Ticks));
		}
		public static double Divide(this TimeSpan ts, TimeSpan divider) {
			return (double)ts.Ticks / divider.Ticks;
		}
		/// <summary>
		/// The quotient is truncated toward zero to whole ticks.
		/// </summary>
		public static TimeSpan Divide(this TimeSpan ts, double divider) {
			return TimeSpan.FromTicks((long)(ts.Ticks / divider));
		}
		public static TimeSpan Min(this TimeSpan ts, TimeSpan compareTo) {
			return ts.Ticks >= compareTo.Ticks ? compareTo : ts;
		}
		public static TimeSpan Max(this TimeSpan ts, TimeSpan compareTo) {
			return ts.Ticks <= compareTo.Ticks ? compareTo : ts;
		}
		public static TimeSpan Abs(this TimeSpan ts) {
			return TimeSpan.FromTicks(Math.Abs(ts.Ticks));
		}
		public static TimeSpan Signed(this TimeSpan ts, TimeDirection direction) {
			return direction == TimeDirection.Forward ? ts : ts.Negate();
		}
		/// <summary>
		/// Raises zero or negative spans to one tick.
		/// </summary>
		public static TimeSpan GreaterThanZero(this TimeSpan ts) {
			return ts.Max(TimeSpan.FromTicks(1));
		}
	}
}
