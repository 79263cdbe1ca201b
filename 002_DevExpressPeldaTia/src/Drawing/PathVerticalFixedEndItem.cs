/*
 * Vertical path segments that keep one end fixed and, when validated against an intersection, move
 * the other end to the intersection's nearer horizontal edge. PathVerticalFixedPointItem does this
 * in ValidateCore: it measures from FixedPoint to the rectangle's Top and Bottom and passes the
 * chosen Y to Update. PathVerticalFixedEndItem pins End and moves Start, and
 * PathVerticalFixedStartItem pins Start and moves End. Both pass Rectangle.Empty as the available
 * bounds.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System;
    using System.Drawing;

    public class PathVerticalFixedEndItem : PathVerticalFixedPointItem {
        public PathVerticalFixedEndItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, GanttAppointmentViewInfoCollection pathOwners)
            : base(start, end, intersectionObjects, pathOwners, false) {
        }
        public PathVerticalFixedEndItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, GanttAppointmentViewInfoCollection pathOwners, bool skipValidation)
            : base(start, end, intersectionObjects, pathOwners, skipValidation) {
        }
        protected override Point FixedPoint { get { return End; } }
        /// <summary>
        /// Keeps Start.X and changes only Y, so the segment stays vertical.
        /// </summary>
        protected override void Update(int newPosition) {
            SetStart(new Point(Start.X, newPosition));
        }
        public override PathItemBase Clone() {
            return new PathVerticalFixedEndItem(Start, End, IntersectionObjects, PathOwners, SkipValidation);
        }
    }

    public abstract class PathVerticalFixedPointItem : PathVerticalItemBase {
        protected abstract Point FixedPoint { get; }
        protected abstract void Update(int newPosition);

        protected PathVerticalFixedPointItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, GanttAppointmentViewInfoCollection pathOwners, bool skipValidation)
            : base(start, end, intersectionObjects, Rectangle.Empty, pathOwners) {
            SkipValidation = skipValidation;
        }
        /// <summary>
        /// The moving end is set to the intersection edge nearer the fixed point; every call
        /// returns false.
        /// </summary>
        protected override bool ValidateCore(Rectangle intersection) {
            int bound = GetNearestHorizontalBound(FixedPoint, intersection);
            Update(bound);
            return false;
        }
        /// <summary>
        /// Ties go to Bottom. Example: with pt.Y 50, Top 40 and Bottom 60, both distances are 10,
        /// so the result is 60; with pt.Y 42 the distances are 2 and 18, so the result is 40.
        /// </summary>
        protected internal int GetNearestHorizontalBound(Point pt, Rectangle rect) {
            int val1 = Math.Abs(pt.Y - rect.Top);
            int val2 = Math.Abs(pt.Y - rect.Bottom);
            if (val1 >= val2)
                return rect.Bottom;
            else return rect.Top;
        }
        /// <summary>
        /// Validation is always allowed here, unlike PathVerticalItem, which checks its available
        /// bounds.
        /// </summary>
        protected override bool CanValidate() {
            return true;
        }
    }

    public class PathVerticalFixedStartItem : PathVerticalFixedPointItem {
        public PathVerticalFixedStartItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, GanttAppointmentViewInfoCollection pathOwners)
            : base(start, end, intersectionObjects, pathOwners, false) {
        }
        public PathVerticalFixedStartItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, GanttAppointmentViewInfoCollection pathOwners, bool skipValivdation)
            : base(start, end, intersectionObjects, pathOwners, skipValivdation) {
        }
        protected override Point FixedPoint { get { return Start; } }
        /// <summary>
        /// Keeps End.X and changes only Y, so the segment stays vertical.
        /// </summary>
        protected override void Update(int newPosition) {
            SetEnd(new Point(End.X, newPosition));
        }
        public override PathItemBase Clone() {
            return new PathVerticalFixedStartItem(Start, End, IntersectionObjects, PathOwners, SkipValidation);
        }
    }
}
