/*
 * Draws the hour and minute hands of an appointment's clock image by sizing a square clock within
 * the item bounds, switching to anti-aliasing and drawing both hands under a clip. Each hand is a
 * line from the center whose angle comes from a position on a 60-step dial.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System;
    using System.Drawing;
    using DevExpress.Utils.Drawing;
    using System.Drawing.Drawing2D;

    #region ClockArrowsPainterHelper
    public static class ClockArrowsPainterHelper {
		public static void DrawClockArrows(GraphicsCache cache, AppointmentViewInfoClockImageItem clockItem) {
			DateTime time = clockItem.Time;
			Size size = clockItem.CalcContentSize(cache, clockItem.Bounds);
			Rectangle clockBounds = new Rectangle(clockItem.Bounds.Location, size);
			Rectangle totalBounds = clockItem.Bounds;
			Pen pen = cache.GetPen(clockItem.ArrowsColor);
			// The smaller side sets the radius so the circle fits, and the center sits one radius
			// in from the clock's corner.
			int radius = Math.Min(clockBounds.Width, clockBounds.Height) / 2;
			Point center = new Point(clockBounds.X + radius, clockBounds.Y + radius);
			// The original mode is kept and restored after drawing.
			SmoothingMode mode = cache.SmoothingMode;
			cache.SmoothingMode = SmoothingMode.AntiAlias;
			using (new IntersectClipper(cache, totalBounds, clockBounds, IntersectClipperOptions.ApplyCurrentClipOptimizePerformance)) {
				DrawClockLine(cache, pen, center, radius - 3, GetHourHandPosition(time.Hour, time.Minute));
				DrawClockLine(cache, pen, center, radius - 2, time.Minute);
			}
			cache.SmoothingMode = mode;
		}
		public static void DrawClockLine(GraphicsCache cache, Pen pen, Point center, int radius, int minuteHandPosition) {
			double angle = GetAngleByPosition(minuteHandPosition);
			Point end = Point.Empty;
			end.X = center.X + Convert.ToInt32(radius * Math.Cos(angle));
			// Y is subtracted because screen Y grows downward.
			end.Y = center.Y - Convert.ToInt32(radius * Math.Sin(angle));
			cache.DrawLine(pen, center, end);
		}
		internal static double GetAngleByPosition(int minuteHandPosition) {
			return Math.PI * GetAngleByPositionInDegrees(minuteHandPosition) / 180.0;
		}
		internal static int GetAngleByPositionInDegrees(int minuteHandPosition) {
			// Position 0 maps to 90° (top) and each step turns 6° clockwise, so 15 maps to 0°
			// (right).
			return 90 - 6 * minuteHandPosition;
			}
		public static int GetHourHandPosition(int hour, int minute) {
			// For 14:30 this gives 2*5 + 30/12 = 12, so the hour hand moves one step every 12
			// minutes.
			return (hour % 12) * 5 + (minute / 12);
		}
	}
	#endregion
}
