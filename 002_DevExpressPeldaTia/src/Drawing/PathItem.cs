using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region PathItemBase
	/// <summary>One straight segment of a dependency's path.</summary>
	public abstract class PathItemBase {
		Point start;
		Point end;
		protected PathItemBase(Point start, Point end) {
			this.start = start;
			this.end = end;
		}
		public Point Start { get { return start; } }
		public Point End { get { return end; } }
		protected void SetStart(Point value) {
			start = value;
		}
		protected void SetEnd(Point value) {
			end = value;
		}
		public abstract DependencyDirection Direction { get; }
		public abstract PathItemBase Clone();
	}
	#endregion
	#region PathItem
	/// <summary>
	/// A path segment that keeps clear of the bars it does not join: each bar it crosses is cleared
	/// the way the segment's kind says (ValidateCore), as long as it can still move (CanValidate),
	/// within the available bounds.
	/// </summary>
	public abstract class PathItem : PathItemBase {
		protected PathItem(Point start, Point end, IntersectionObjectsInfo intersectionObjects, Rectangle availableBounds, GanttAppointmentViewInfoCollection pathOwners)
			: base(start, end) {
			IntersectionObjects = intersectionObjects;
			AvailableBounds = availableBounds;
			PathOwners = pathOwners;
		}
		public IntersectionObjectsInfo IntersectionObjects { get; private set; }
		public Rectangle AvailableBounds { get; private set; }
		/// <summary>The bars the path joins: the segment may touch them.</summary>
		public GanttAppointmentViewInfoCollection PathOwners { get; private set; }
		/// <summary>Whether the segment stays where it was made.</summary>
		public bool SkipValidation { get; set; }
		public Rectangle Bounds { get { return Rectangle.FromLTRB(System.Math.Min(Start.X, End.X), System.Math.Min(Start.Y, End.Y), System.Math.Max(Start.X, End.X), System.Math.Max(Start.Y, End.Y)); } }
		/// <summary>Moves the segment off the bars it crosses; true when it crosses none at the end.</summary>
		public bool Validate() {
			if (SkipValidation || IntersectionObjects == null)
				return true;
			for (int i = 0; i <= IntersectionObjects.Appointments.Count; i++) {
				Rectangle intersection = IntersectionObjects.FindIntersection(Bounds, PathOwners);
				if (intersection.IsEmpty)
					return true;
				if (!CanValidate() || ValidateCore(intersection))
					return false;
			}
			return IntersectionObjects.FindIntersection(Bounds, PathOwners).IsEmpty;
		}
		/// <summary>Moves the segment off the bar with the bounds given; true to stop validating.</summary>
		protected abstract bool ValidateCore(Rectangle intersection);
		protected abstract bool CanValidate();
	}
	#endregion
	#region ConnectorItemBase
	/// <summary>The short run of a connector from a bar's side to the dependency's path.</summary>
	public abstract class ConnectorItemBase {
		protected ConnectorItemBase(Point start, Point end) {
			Start = start;
			End = end;
		}
		public Point Start { get; private set; }
		public Point End { get; private set; }
		public int Length { get { return System.Math.Abs(End.X - Start.X) + System.Math.Abs(End.Y - Start.Y); } }
	}
	#endregion
	#region DependencyIntermediateViewInfo
	/// <summary>A segment of path that the connectors of one or more dependencies share.</summary>
	public class DependencyIntermediateViewInfo {
		readonly DependencyViewInfoCollection dependencyViewInfos = new DependencyViewInfoCollection();
		public DependencyIntermediateViewInfo(Point start, Point end) {
			Start = start;
			End = end;
		}
		public Point Start { get; private set; }
		public Point End { get; private set; }
		public DependencyViewInfoCollection DependencyViewInfos { get { return dependencyViewInfos; } }
		/// <summary>The point of the segment straight across from the point given; empty where the point is beside neither of its ends' span.</summary>
		public Point GetPointProjection(Point point) {
			if (Start.X == End.X) {
				if (point.Y > System.Math.Min(Start.Y, End.Y) && point.Y < System.Math.Max(Start.Y, End.Y))
					return new Point(Start.X, point.Y);
			}
			else if (Start.Y == End.Y) {
				if (point.X > System.Math.Min(Start.X, End.X) && point.X < System.Math.Max(Start.X, End.X))
					return new Point(point.X, Start.Y);
			}
			return Point.Empty;
		}
	}
	#endregion
}
