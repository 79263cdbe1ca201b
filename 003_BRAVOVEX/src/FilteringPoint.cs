/*
 * Holds a mutable point with two selection flags and converts to and from a WPF Point.
 */
using System.Windows;

namespace BRAVOVEX
{
    public class FilteringPoint
    {
        public double X;
        public double Y;
        public bool Selected_Global;
        public bool Selected_Section;

        public FilteringPoint()
        {
        }

        public FilteringPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public FilteringPoint(Point point)
        {
            Point = point;
        }

        public Point Point
        {
            // Point is a struct, so each get returns a fresh copy and changing it leaves X and Y
            // untouched.
            get => new Point(X, Y);
            set
            {
                (X, Y) = (value.X, value.Y);
            }
        }
    }
}
