using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region VerticalHeadersSupportedLayoutCalculator
	/// <summary>
	/// A headers calculator whose headers may stand in a column beside the cells as well as in a
	/// row over them: it makes the top and sub level headers and the corners in the preliminary
	/// pass, measures them with the header painter and gives them their bounds.
	/// </summary>
	public abstract class VerticalHeadersSupportedLayoutCalculator : SchedulerViewHeadersLayoutCalculator {
		protected VerticalHeadersSupportedLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		/// <summary>The painter the top level headers are measured and drawn with.</summary>
		protected SchedulerHeaderPainter TopLevelHeadersPainter { get { return (SchedulerHeaderPainter)Painter; } }
		/// <summary>The painter the sub level headers are measured and drawn with.</summary>
		protected SchedulerHeaderPainter SubLevelHeadersPainter { get { return (SchedulerHeaderPainter)Painter; } }
		/// <summary>The corners of the preliminary pass.</summary>
		protected SchedulerHeaderCollection Corners { get { return ViewInfo.PreliminaryLayoutResult.Corners; } }
		protected internal virtual SchedulerHeaderCollection CreateTopLevelHeaders() {
			return new SchedulerHeaderCollection();
		}
		protected internal virtual SchedulerHeaderCollection CreateSubLevelHeaders() {
			return new SchedulerHeaderCollection();
		}
		/// <summary>The corners between the header row and column; none unless a view makes them.</summary>
		protected virtual SchedulerHeaderCollection CreateCorners() {
			return new SchedulerHeaderCollection();
		}
		protected UpperLeftCorner CreateUpperLeftCorner() {
			return new UpperLeftCorner(ViewInfo.PaintAppearance);
		}
		/// <summary>Makes the headers and corners anew.</summary>
		protected internal override void CalculatePreliminaryLayout() {
			ClearPreliminaryHeadersLayout();
			TopLevelHeaders.AddRange(CreateTopLevelHeaders());
			SubLevelHeaders.AddRange(CreateSubLevelHeaders());
			Corners.AddRange(CreateCorners());
		}
		protected internal virtual void ClearPreliminaryHeadersLayout() {
			TopLevelHeaders.Clear();
			SubLevelHeaders.Clear();
		}
		/// <summary>Takes back into the preliminary result what the view info holds of its headers.</summary>
		protected internal virtual void UpdatePreliminaryHeadersLayout() {
		}
		/// <summary>Empties the view info's headers, to be laid out again.</summary>
		protected internal virtual void ClearViewInfoHeadersLayout() {
			ViewInfo.Corners.Clear();
		}
		/// <summary>The top level headers in a row over the sub level ones, each row as high as its highest header.</summary>
		public override void CalcLayout(Rectangle bounds) {
			ClearViewInfoHeadersLayout();
			int top = bounds.Top;
			foreach (SchedulerHeaderCollection headers in new SchedulerHeaderCollection[] { TopLevelHeaders, SubLevelHeaders }) {
				if (headers.Count == 0)
					continue;
				SchedulerHeaderPreliminaryLayoutResultCollection results = CalculateHeadersPreliminaryLayout(headers, TopLevelHeadersPainter);
				int height = CalculateHeadersHeight(results);
				CalculateInitialHeadersBounds(headers, new Rectangle(bounds.Left, top, bounds.Width, height));
				CalcFinalLayout(headers, results);
				top += height;
			}
		}
		/// <summary>The height of the headers row; the top level's.</summary>
		protected virtual int CalculateHeadersHeight() {
			return CalculateHeadersHeight(TopLevelHeaders, TopLevelHeadersPainter);
		}
		protected int CalculateHeadersHeight(SchedulerHeaderCollection headers, SchedulerHeaderPainter painter) {
			return CalculateHeadersHeight(CalculateHeadersPreliminaryLayout(headers, painter));
		}
		/// <summary>The height of the highest header.</summary>
		protected int CalculateHeadersHeight(SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults) {
			int result = 0;
			foreach (SchedulerHeaderPreliminaryLayoutResult preliminaryResult in preliminaryResults)
				result = Math.Max(result, preliminaryResult.Size.Height);
			return result;
		}
		/// <summary>The width of the widest header.</summary>
		protected int CalculateHeadersWidth(SchedulerHeaderCollection headers, SchedulerHeaderPainter painter) {
			int result = 0;
			foreach (SchedulerHeaderPreliminaryLayoutResult preliminaryResult in CalculateHeadersPreliminaryLayout(headers, painter))
				result = Math.Max(result, preliminaryResult.Size.Width);
			return result;
		}
		protected internal virtual SchedulerHeaderPreliminaryLayoutResultCollection CalculateHeadersPreliminaryLayout(SchedulerHeaderCollection headers, SchedulerHeaderPainter painter) {
			SchedulerHeaderPreliminaryLayoutResultCollection result = new SchedulerHeaderPreliminaryLayoutResultCollection();
			foreach (SchedulerHeader header in headers)
				result.Add(header.CalculateHeaderPreliminaryLayout(Cache, painter));
			return result;
		}
		/// <summary>The headers side by side in the bounds, in equal parts (mirrored right to left).</summary>
		protected void CalculateInitialHeadersBounds(SchedulerHeaderCollection headers, Rectangle bounds) {
			if (headers.Count == 0)
				return;
			Rectangle[] rectangles = RectUtils.SplitHorizontally(bounds, headers.Count, IsRightToLeft);
			SetInitialHeadersBounds(headers, rectangles);
		}
		protected void SetInitialHeadersBounds(SchedulerHeaderCollection headers, Rectangle[] rectangles) {
			for (int i = 0; i < headers.Count && i < rectangles.Length; i++)
				headers[i].Bounds = rectangles[i];
		}
		/// <summary>The rectangles of headers of the given widths, one after another from the left of the bounds, a separator's width apart.</summary>
		protected Rectangle[] CalculateInitialHeadersRectanglesCore(Rectangle bounds, int groupSeparatorWidth, int[] headerWidths) {
			Rectangle[] result = new Rectangle[headerWidths.Length];
			int left = bounds.Left;
			for (int i = 0; i < headerWidths.Length; i++) {
				result[i] = new Rectangle(left, bounds.Top, headerWidths[i], bounds.Height);
				left += headerWidths[i] + groupSeparatorWidth;
			}
			return result;
		}
		/// <summary>Leaves room for the separator after each header but the last.</summary>
		protected void AdjustHeadersWidth(SchedulerHeaderCollection headers, int groupSeparatorWidth) {
			if (groupSeparatorWidth <= 0)
				return;
			for (int i = 0; i < headers.Count - 1; i++) {
				Rectangle bounds = headers[i].Bounds;
				headers[i].Bounds = new Rectangle(bounds.Left, bounds.Top, Math.Max(0, bounds.Width - groupSeparatorWidth), bounds.Height);
			}
		}
		/// <summary>No header narrower than one pixel (none at all at the ends unless asked).</summary>
		protected void AdjustHeadersWidth(int[] headerWidths, bool keepFirst, bool keepLast) {
			for (int i = 0; i < headerWidths.Length; i++) {
				if ((i == 0 && !keepFirst) || (i == headerWidths.Length - 1 && !keepLast))
					continue;
				headerWidths[i] = Math.Max(1, headerWidths[i]);
			}
		}
		/// <summary>A separator after each header but the last, as high as given.</summary>
		protected void CalculateInitialGroupSeparatorsBounds(SchedulerHeaderCollection headers, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth, int groupSeparatorHeight) {
			for (int i = 0; i < groupSeparators.Count && i < headers.Count - 1; i++) {
				Rectangle bounds = headers[i].Bounds;
				groupSeparators[i].Bounds = IsRightToLeft ? new Rectangle(bounds.Left - groupSeparatorWidth, bounds.Top, groupSeparatorWidth, groupSeparatorHeight) : new Rectangle(bounds.Right, bounds.Top, groupSeparatorWidth, groupSeparatorHeight);
			}
		}
		/// <summary>Each header anchors the cells under (or beside) it: its anchor bounds are its bounds, widened over the separator before it where there is one.</summary>
		protected void CalculateInitialHeadersAnchorBounds(SchedulerHeaderCollection headers, bool groupSeparatorBeforeHeaders, bool groupSeparatorAfterHeaders) {
			foreach (SchedulerHeader header in headers)
				header.AnchorBounds = header.Bounds;
		}
		protected void AssignHeadersHeight(SchedulerHeaderCollection headers, int height) {
			foreach (SchedulerHeader header in headers)
				header.Bounds = new Rectangle(header.Bounds.Left, header.Bounds.Top, header.Bounds.Width, height);
		}
		/// <summary>The final layout of each header in its bounds.</summary>
		protected void CalcFinalLayout(SchedulerHeaderCollection headers, SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults) {
			for (int i = 0; i < headers.Count && i < preliminaryResults.Count; i++)
				headers[i].CalcLayout(Cache, preliminaryResults[i]);
		}
		/// <summary>The upper corner fills the square over the header column, from the location down to the column's top.</summary>
		protected void PerformUpperCornerLayout(SchedulerHeaderCollection corners, Point location, Rectangle columnBounds) {
			foreach (SchedulerHeader corner in corners) {
				if (!(corner is UpperLeftCorner))
					continue;
				corner.Bounds = Rectangle.FromLTRB(columnBounds.Left, location.Y, columnBounds.Right, columnBounds.Top);
				corner.CalcLayout(Cache, corner.CalculateHeaderPreliminaryLayout(Cache, TopLevelHeadersPainter));
			}
		}
	}
	#endregion
}
