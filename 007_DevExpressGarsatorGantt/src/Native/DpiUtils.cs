/*
 * Snaps WPF coordinates, rectangles and points to whole device pixels using ScreenHelper.ScaleX,
 * rounding on the device grid and converting back.
 */
using System;
using System.Windows;
using DevExpress.Garsator.Core.Native;
namespace DevExpress.Garsator.Gantt.Native {
    static class DpiUtils {
        public static Rect RoundToDpi(this Rect rect) => new Rect(rect.TopLeft.RoundToDpi(), rect.BottomRight.RoundToDpi());
        public static Rect RoundLocationToDpi(this Rect rect) => new Rect(rect.Location.RoundToDpi(), rect.Size);
        public static Rect RoundLocationAndWidthToDpi(this Rect rect) {
            var position = rect.TopLeft.RoundToDpi();
            var right = rect.Right.RoundToDpi(MidpointRounding.ToEven);
            return new Rect(position.X, position.Y, right - position.X, rect.Height);
        }
        /// <summary>
        /// Rounding the scaled value to five decimals first clears floating-point noise before the
        /// fraction is rounded with the chosen mode. Example: ScaleX 1.5 and value 10.3 give 15.45,
        /// whose fraction 0.45 rounds to 0, so the result is 15 / 1.5 = 10.
        /// </summary>
        public static double RoundToDpi(this double value, MidpointRounding midpointRounding = MidpointRounding.ToEven) {
            var scaleX = ScreenHelper.ScaleX;
            var scaled = value * scaleX;
            var rounded = Math.Round(scaled, 5);
            var floor = Math.Floor(rounded);
            return (floor + Math.Round(rounded - floor, midpointRounding)) / scaleX;
        }
        public static Point RoundToDpi(this Point point) => new Point(point.X.RoundToDpi(MidpointRounding.ToEven), point.Y.RoundToDpi(MidpointRounding.ToEven));
    }
}
