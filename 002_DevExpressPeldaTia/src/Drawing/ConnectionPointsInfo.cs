/*
 * Keeps a stack of candidate points for each of six connector locations and hands them out one at
 * a time. ConnectionPointsInfo maps a ConnectorLocation to its PointStack. Callers take points
 * with GetNextPoint, look at the top with GetPoint, and push a point back with ReturnNextPoint.
 * Once a filled stack is down to one point, that point is returned on every later request instead
 * of being popped.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System.ComponentModel;
    using System.Drawing;
    using System.Collections.Generic;

    /// <summary>
    /// A stack of points whose taking methods leave at least one item in place, so once filled it
    /// keeps answering with its last point.
    /// </summary>
    public class PointStack {
        Stack<Point> points;
        public PointStack() {
            points = new Stack<Point>();
        }
        protected internal int Count { get { return points.Count; } }

        protected internal virtual void Push(Point item) {
            points.Push(item);
        }
        protected internal virtual Point PeekNext() {
            if (points.Count == 0)
                return Point.Empty;
            return points.Peek();
        }
        /// <summary>
        /// Pops only when more than one point remains, so the last point stays on the stack.
        /// </summary>
        protected internal virtual void MoveNext() {
            if(points.Count > 1)
                points.Pop();
        }
        /// <summary>
        /// With two or more points this pops the top, and with exactly one it peeks. Callers in
        /// this file check for an empty stack first, because Pop would throw there.
        /// </summary>
        protected internal virtual Point GetNext() {
            if(points.Count == 1)
                return points.Peek();
            return points.Pop();
        }
        /// <summary>
        /// Searches from the top for the first point on the wanted side of the given X and removes
        /// only that point; the points it skipped are pushed back in their old order. If nothing
        /// matches, the original top is returned and not removed.
        /// </summary>
        protected internal virtual Point GetNext(Point point, ConnectorLocation connectorLocation) {
            if(points.Count == 1)
                return points.Peek();
            Point peek = points.Peek();
            Stack<Point> revertStack = new Stack<Point>();
            while (points.Count > 0) {
                Point current = points.Pop();
                // TopLeft wants a point to the right of the given X; BottomRight and TopRight both
                // want a point to the left. Left, Right and BottomLeft never match, so they always
                // get the untouched top. Example: stack (5,0),(20,0),(40,0) from the top, TopLeft
                // with X 10 skips (5,0), takes (20,0), and leaves (5,0),(40,0).
                if (connectorLocation == ConnectorLocation.TopLeft && current.X - point.X > 0) {
                    peek = current;
                    break;
                } else if (connectorLocation == ConnectorLocation.BottomRight && point.X - current.X > 0) {
                    peek = current;
                    break;
                } else if (connectorLocation == ConnectorLocation.TopRight && point.X - current.X > 0) {
                    peek = current;
                    break;                    
                }
                revertStack.Push(current);
            }
            // Popping revertStack reverses the order a second time, which restores the skipped
            // points in their original order.
            int count = revertStack.Count;
            for (int i = 0; i < count; i++) {
                points.Push(revertStack.Pop());
            }
            return peek;
        }
    }

    public class ConnectionPointsInfo {
        PointStack topLeft;
        PointStack left;
        PointStack bottomLeft;
        PointStack topRight;
        PointStack right;
        PointStack bottomRight;

        public ConnectionPointsInfo() {
            this.topLeft = new PointStack();
            this.left = new PointStack();
            this.bottomLeft = new PointStack();
            this.topRight = new PointStack();
            this.right = new PointStack();
            this.bottomRight = new PointStack();
        }
        [Description("For internal use only.")]
        public PointStack TopLeft { get { return topLeft; } }
        [Description("For internal use only.")]
        public PointStack Left { get { return left; } }
        [Description("For internal use only.")]
        public PointStack BottomLeft { get { return bottomLeft; } }
        [Description("For internal use only.")]
        public PointStack TopRight { get { return topRight; } }
        [Description("For internal use only.")]
        public PointStack Right { get { return right; } }
        [Description("For internal use only.")]
        public PointStack BottomRight { get { return bottomRight; } }

        /// <summary>
        /// A point is pushed back only onto a stack that already has points, so an empty location
        /// stays empty.
        /// </summary>
        public void ReturnNextPoint(ConnectorLocation location, Point point) {
            PointStack stack = GetStack(location);
            if (stack.Count == 0)
                return;
            stack.Push(point);
        }
        /// <summary>
        /// Returns Point.Empty for an empty location, so callers can't tell that case from a stored
        /// point at (0,0).
        /// </summary>
        public Point GetNextPoint(ConnectorLocation location, Point point) {
            PointStack stack = GetStack(location);
            if (stack.Count == 0)
                return Point.Empty;
            return stack.GetNext(point, location);
        }
        protected internal Point GetNextPoint(ConnectorLocation location) {
            PointStack stack = GetStack(location);
            if(stack.Count != 0)
                return stack.GetNext();
            return Point.Empty;
        }
        protected internal Point GetPoint(ConnectorLocation location) {
            PointStack stack = GetStack(location);
            if(stack.Count != 0)
                return stack.PeekNext();
            return Point.Empty;
        }
        /// <summary>
        /// Any location not listed here falls back to the Right stack.
        /// </summary>
        protected internal virtual PointStack GetStack(ConnectorLocation location) {
            switch(location) {
                case ConnectorLocation.TopLeft:
                    return TopLeft;
                case ConnectorLocation.Left:
                    return Left;
                case ConnectorLocation.BottomLeft:
                    return BottomLeft;
                case ConnectorLocation.TopRight:
                    return TopRight;
                case ConnectorLocation.Right:
                    return Right;
                case ConnectorLocation.BottomRight:
                    return BottomRight;
            }
            return Right;
        }
    }
}
