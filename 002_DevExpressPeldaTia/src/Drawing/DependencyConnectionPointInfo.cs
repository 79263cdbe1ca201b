/*
 * Pairs a calculated connection point with the directions a connector may take from it.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System.Drawing;

    public class DependencyConnectionPointInfo {
        public Point Point { get; set; }
        public DependencyConnectionDirectionType AvailableDirections { get; set; }
    }
}
