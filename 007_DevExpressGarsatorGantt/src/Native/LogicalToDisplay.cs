/*
 * Converts Gantt coordinates (a date and a fractional row position) to screen points and back,
 * using a fixed snapshot of visible rows, the top row index and a time scale. Rows outside the
 * snapshot take a fixed height, so vertical offsets extend linearly above and below the viewport.
 * Horizontal positions come from the view's date-to-offset conversion, and vertical positions come
 * from row offsets plus a share of the row height.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.Collections.ObjectModel;
	using System.Windows;
	using DevExpress.Garsator.Grid;
	public sealed class LogicalToDisplay {
		/// <summary>
		/// Height assumed for any row outside the snapshot, used by both GetPointTopOffset and
		/// GetRowHeight.
		/// </summary>
		internal const double InvisibleRowHeight = 13;
		internal readonly ReadOnlyCollection<GanttViewportRow> Rows;
		internal readonly int TopRowIndex;
		readonly GanttView view;
		/// <summary>
		/// Exclusive bound: with TopRowIndex 5 and 3 rows, rows 5 to 7 are covered and this returns
		/// 8.
		/// </summary>
		internal int BottomRowIndex { get { return TopRowIndex + Rows.Count; } }
		internal Func<int, TreeListNode> GetNodeByIndex { get; }
		internal Func<TreeListNode, int> GetNodeVisibleIndex { get; }
		internal TimeSpan Scale { get; private set; }
		internal LogicalToDisplay(ReadOnlyCollection<GanttViewportRow> rows, int topRowIndex, TimeSpan scale,
		Func<int,TreeListNode> getNodeByIndex, Func<TreeListNode, int> getNodeVisibleIndex, GanttView view) {
			this.Rows = rows;
			this.TopRowIndex = topRowIndex;
			this.Scale = scale;
			this.view = view;
			GetNodeByIndex = getNodeByIndex;
			GetNodeVisibleIndex = getNodeVisibleIndex;
		}
		internal bool IsEquivalentTo(LogicalToDisplay d) {
			if(!Scale.Equals(d.Scale))
				return false;
			// Two empty snapshots with the same scale match even when their top indices differ.
			if(Rows.Count == 0 && d.Rows.Count == 0)
				return true;
			if(TopRowIndex != d.TopRowIndex)
				return false;
			return CollectionUtils.CollectionEquals(Rows, d.Rows);
		}
		GanttViewportRow GetRowDefinition(int visibleIndex) {
			int i = visibleIndex - TopRowIndex;
			if(i >= 0 && i < Rows.Count)
				return Rows[i];
			return null;
		}
		internal double GetPointTopOffset(int index) {
			if(Rows.Count == 0)
				return 0;
			// Example: TopRowIndex 10 and a first row offset of 0 give index 8 an offset of (8 -
			// 10) * 13 = -26.
			if(TopRowIndex > index)
				return (index - TopRowIndex) * InvisibleRowHeight + Rows[0].Offset;
			if(index >= BottomRowIndex)
				return Rows[Rows.Count - 1].Bottom() + (index - BottomRowIndex) * InvisibleRowHeight;
			return GetRowDefinition(index).Offset;
		}
		internal Point GetPointOffset(GanttPoint point, DateTime relativeTo) {
			return new Point(view.DateTimeToScreenOffset(point.DateTime, relativeTo), GetPointTopOffset(point.Index));
		}
		double ToDisplayX(GanttPointF point, GanttPoint relativePoint) {
			// Both offsets are rounded to device pixels before subtracting, so each end of the
			// distance lands on a pixel boundary.
			double xp = DpiUtils.RoundToDpi(view.DateTimeToScreenOffset(point.DateTime), MidpointRounding.ToEven);
			double xr = DpiUtils.RoundToDpi(view.DateTimeToScreenOffset(relativePoint.DateTime), MidpointRounding.ToEven);
			return xp - xr;
		}
		internal double ToDisplayY(GanttPointF point) {
			int index = point.GetVisibleIndex();
			// The part of Position beyond the row index scales that row's height: for index 4,
			// Position 4.25 and height 20, this adds 5 to the row's top.
			return GetPointTopOffset(index) + GetRowHeight(index) * (point.Position - index);
		}
		internal Point ToDisplayPoint(GanttPointF point, GanttPoint relativePoint) {
			return new Point(ToDisplayX(point, relativePoint), ToDisplayY(point) - GetPointTopOffset(relativePoint.Index));
		}
		internal Point ToAbsoluteDisplayPoint(GanttPointF point) {
			var relativePoint = new GanttPoint(view.FirstVisibleDate, TopRowIndex);
			return new Point(ToDisplayX(point, relativePoint), ToDisplayY(point));
		}
		internal GanttPointF ToGanttPointF(GanttNode node, double x) {
			return ToGanttPointF(node, view.AddScreenOffset(view.FirstVisibleDate, x));
		}
		internal GanttPointF ToGanttPointF(GanttNode node, DateTime dateTime) {
			var rect = node.GetTaskRenderBounds();
			int index = GetNodeVisibleIndex(node);
			// A node without task bounds is placed at the middle of its row.
			if(rect.IsEmpty)
				return new GanttPointF(dateTime, index + 0.5);
			// Otherwise the bar's vertical centre as a fraction of the row height: top 4, height
			// 12 and row height 20 give (4 + 6) / 20 = 0.5.
			double position = (rect.Top + rect.Height / 2) / GetRowHeight(index);
			return new GanttPointF(dateTime, index + position);
		}
		internal bool ContainsPoint(GanttPoint point) {
			return point.Index >= TopRowIndex && point.Index < BottomRowIndex;
		}
		internal double GetRowHeight(int index) {
			return GetRowDefinition(index)?.Height ?? InvisibleRowHeight;
		}
		internal DateTime AddDuration(DateTime dateTime, TimeSpan duration, TimeDirection direction) {
			return view.AddDuration(dateTime, duration, direction, true);
		}
		internal TimeSpan GetDuration(DateTime startDate, DateTime endDate) {
			return view.Duration(startDate, endDate);
		}
	}
}
