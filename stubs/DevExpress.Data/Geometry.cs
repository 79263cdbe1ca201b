// Stand-in for DevExpress.Data.Utils (outside assembly, not served): plain double point, size and segment.
namespace DevExpress.Data.Utils {
    /// <summary>
    /// Plain immutable double point, size and segment values.
    /// </summary>
    public struct DoublePoint {
        public DoublePoint(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }
    public struct DoubleSize {
        public DoubleSize(double width, double height) { Width = width; Height = height; }
        public double Width { get; }
        public double Height { get; }
    }
    public struct DoubleSegment {
        public DoubleSegment(DoublePoint start, DoublePoint end) { Start = start; End = end; }
        public DoublePoint Start { get; }
        public DoublePoint End { get; }
    }
}
