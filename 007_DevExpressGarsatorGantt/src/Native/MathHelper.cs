/*
 * Small geometry and integer helpers: angles between WPF points and segments in radians or
 * degrees, moving a point along a line, rounding, a non-negative modulo, and Euclid's GCD with an
 * LCM built on it.
 */
using System;
using System.Windows;
namespace DevExpress.Garsator.Gantt.Native {
    static class MathHelper {
        public static double GetAngleRad(this Point point, Point from) {
            double dy = point.Y - from.Y;
            double dx = point.X - from.X;
            double theta = Math.Atan2(dy, dx);
            return theta;
        }
        public static double GetAngle(this Point point, Point from) => point.GetAngleRad(from) * (180 / Math.PI);
        public static double GetAngle(Point p, Point p1, Point p2) => GetAngleRad(p, p1, p2) * (180 / Math.PI);
        /// <summary>
        /// Returns the signed turn from segment p→p1 to segment p1→p2. Vector.AngleBetween yields
        /// degrees, which are converted here to radians.
        /// </summary>
        public static double GetAngleRad(Point p, Point p1, Point p2) {
            var v1 = p1 - p; // v1 is from 'p' to 'p1'
            var v2 = p2 - p1; // v2 is from 'p1' to 'p2'
            return Vector.AngleBetween(v1, v2) * Math.PI / 180;
        }
        /// <summary>
        /// Keeps the direction from 'from' to movablePoint and changes the distance by delta, so a
        /// negative delta pulls the point toward 'from'.
        /// </summary>
        public static Point MovePoint(this Point movablePoint, Point from, double delta) {
            var vector = movablePoint - from;
            var length = vector.Length;
            vector.Normalize();
            return from + vector * (length + delta);
        }
        public static Point Round(this Point point) => point.Round(MidpointRounding.AwayFromZero);
        public static Point Round(this Point point, MidpointRounding mode) => new Point(Math.Round(point.X, mode), Math.Round(point.Y, mode));
        /// <summary>
        /// The result lies in [0, divisor) for a positive divisor: Mod(-7, 3) is (-1 + 3) % 3 = 2.
        /// </summary>
        public static int Mod(int v, int divisor) => (v % divisor + divisor) % divisor;
        public static long Mod(long v, long divisor) => (v % divisor + divisor) % divisor;
        public static int Gcd(int x, int y) {
            while(y != 0) {
                int temp = y;
                y = x % y;
                x = temp;
            }
            return x;
        }
        /// <summary>
        /// Dividing y by the GCD before multiplying keeps the intermediate value smaller.
        /// </summary>
        public static int Lcm(int x, int y) => x * (y / Gcd(x, y));
        public static long Gcd(long x, long y) {
            while(y != 0) {
                long temp = y;
                y = x % y;
                x = temp;
            }
            return x;
        }
        public static long Lcm(long x, long y) => x * (y / Gcd(x, y));
    }
}
