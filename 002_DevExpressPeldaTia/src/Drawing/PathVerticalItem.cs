/*
 * A vertical path segment that, when validated against an intersection, shifts sideways to one of
 * the intersection's vertical edges. Its Type picks the side, and the move is clamped to
 * AvailableBounds.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System;
    using System.Drawing;
    using DevExpress.PeldaTia;

    public class PathVerticalItem : PathVerticalItemBase {
        private PathVerticalItemType type;

        public PathVerticalItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, PathVerticalItemType type, Rectangle availableBounds, GanttAppointmentViewInfoCollection pathOwners)
            : base(start, end, intersectionObjects, availableBounds, pathOwners) {
            this.type = type;
        }

        public PathVerticalItemType Type {
            get { return type; }
            set { this.type = value; }
        }

        public override PathItemBase Clone() {
            return new PathVerticalItem(Start, End, IntersectionObjects, Type, AvailableBounds, PathOwners);
        }
        /// <summary>
        /// MoveLeft takes the larger of the two Left values, and any other type takes the smaller
        /// of the two Right values. Both ends get the same X, so the segment stays vertical.
        /// Example: intersection Left 30 and bounds Left 50 give X 50.
        /// </summary>
        protected override bool ValidateCore(Rectangle intersection) {
            int newPos;
            if (type == PathVerticalItemType.MoveLeft) {
                newPos = Math.Max(intersection.Left, AvailableBounds.Left);
            } else {
                newPos = Math.Min(intersection.Right, AvailableBounds.Right);
            }
            SetStart(new Point(newPos, Start.Y));
            SetEnd(new Point(newPos, End.Y));
            return false;
        }
        /// <summary>
        /// Validation is allowed only while Start.X lies strictly inside the available bound on the
        /// chosen side, so there is room to move.
        /// </summary>
        protected override bool CanValidate() {
            if (Type == PathVerticalItemType.MoveLeft)
                return Start.X > AvailableBounds.Left;
            return Start.X < AvailableBounds.Right;
        }
    }
}
