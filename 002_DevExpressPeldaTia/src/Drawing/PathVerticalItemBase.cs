/*
 * Abstract base for vertical path segments. It passes start, end, intersection data, available
 * bounds and owners straight to PathItem and fixes Direction to Vertical.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System.Drawing;
    using DevExpress.PeldaTia;

    public abstract class PathVerticalItemBase : PathItem {
        protected PathVerticalItemBase(Point start, Point end, IntersectionObjectsInfo intersectionObjects, Rectangle availableBounds, GanttAppointmentViewInfoCollection pathOwners)
            : base(start, end, intersectionObjects, availableBounds, pathOwners) {
        }
        public override DependencyDirection Direction { get { return DependencyDirection.Vertical; } }
    }
}
