/*
 * Draws the separator line under the date navigation bar. The view info works out the horizontal
 * spans that need it: across a day view's columns and over its date-time scroll bar, or else along
 * the bar's own bottom. The painter then draws all of them at one Y just below the content bounds.
 * Colours come from overridable getters with system-colour defaults, and group support turns the
 * bottom line off.
 */
using DevExpress.Utils.Drawing;
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class DateNavigationBarPainter : ViewPainterBase {
		public DateNavigationBarPainter(bool enableGroupSupport) : base(false) {
			EnableGroupSupport = enableGroupSupport;
		}
		public Color BackColor { get { return GetBackColor(); } }
		public Color ForeColor { get { return GetForeColor(); } }
		public Color SeparatorLineColor { get { return GetSeparatorLineColor(); } }
		public virtual int StatusLineWidth { get { return 1; } }
		public virtual int VerticalOffset { get { return 0; } }
		public virtual bool ShowBottomLineOnTimeRuler { get { return !EnableGroupSupport; } }
		public virtual bool ShowBottomLine { get { return !EnableGroupSupport; } }
		protected bool EnableGroupSupport { get; }
		public virtual void Draw(GraphicsCache cache, DateNavigationBarViewInfo viewInfo) {
			// Nothing is drawn when bottom lines are off or the bar is hidden.
			if (!ShowBottomLine || !viewInfo.Visible)
				return;
			List<Rectangle> bottomLineBounds = viewInfo.BottomLineBounds;
			int lineWidth = ScaleDPI.ScaleVertical(DateNavigationBarViewInfo.BottomLineHeight);
			// The pen width is scaled for DPI, and the Y moves down by width minus one, so a
			// one-pixel line sits at ContentBounds.Bottom. For example, a width of 2 puts the line
			// at Bottom + 1.
			int bottomLineY = viewInfo.ContentBounds.Bottom + (lineWidth - 1);
			// Where the line isn't drawn over the time ruler, the whole content width is first
			// painted in the back colour, and the separator spans are drawn over it.
			if (!viewInfo.ShowLineOnTimeRuler) {
				Rectangle bounds = viewInfo.ContentBounds;
				Pen backgroundPen = cache.GetPen(BackColor, lineWidth);
				cache.DrawLine(backgroundPen, new Point(bounds.Left - VerticalOffset, bottomLineY),
					new Point(bounds.Right + VerticalOffset, bottomLineY));
			}
			Pen registerPen = cache.GetPen(SeparatorLineColor, lineWidth);
			// Only each span's X range is used, not its own Y. Right - 1 is the span's last pixel,
			// and VerticalOffset widens both ends.
			foreach (Rectangle item in bottomLineBounds)
				cache.DrawLine(registerPen, new Point(item.Left - VerticalOffset, bottomLineY),
							   new Point(item.Right - 1 + VerticalOffset, bottomLineY));
		}
		protected virtual Color GetBackColor() {
			return SystemColors.Control;
		}
		protected virtual Color GetForeColor() {
			return SystemColors.ControlText;
		}
		protected virtual Color GetSeparatorLineColor() {
			return SystemColors.ControlDark;
		}
	}
	public class DateNavigationBarViewInfo {
		public const int BottomLineHeight = 1;
		public DateNavigationBarViewInfo() {
			this.BottomLineBounds = new List<Rectangle>();
		}
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public string Caption { get; set; }
		public string BackButtonCaption { get; set; }
		public string ForwardButtonCaption { get; set; }
		public string TodayButtonCaption { get; set; }
		public Rectangle ContentBounds { get; set; }
		public bool Visible { get; internal set; }
		public bool ShowTodayButton { get; set; }
		public bool ShowNavigationButtons { get; set; }
		public bool ShowViewSelectorButton { get; set; }
		public CalendarButtonOptions CalendarButtonOptions { get; set; } = new CalendarButtonOptions();
		internal Rectangle Bounds { get; set; }
		internal List<Rectangle> BottomLineBounds { get; set; }
		internal bool ShowLineOnTimeRuler { get; set; }
		/// <summary>
		/// Rebuilds the spans from scratch. A day view with columns, where the line isn't shown on
		/// the time ruler, gets one span across its columns at the cell container's top.
		/// Right-to-left order runs the columns backwards, so the span runs from the last column's
		/// left to the first column's right. Any other view gets a DPI-scaled strip along the bar's
		/// bottom.
		/// </summary>
		internal void CalculateBottomLineBounds(SchedulerViewInfoBase viewInfo, Rectangle scrollBarBounds) {
			BottomLineBounds.Clear();
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			if (dayViewInfo != null && !ShowLineOnTimeRuler && dayViewInfo.CellContainers.Count > 0) {
				if (dayViewInfo.View.Control.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
					BottomLineBounds.Add(Rectangle.FromLTRB(
						dayViewInfo.CellContainers[dayViewInfo.CellContainers.Count - 1].Bounds.Left,
						dayViewInfo.CellContainerBounds.Top,
						dayViewInfo.CellContainers[0].Bounds.Right,
						dayViewInfo.CellContainerBounds.Top));
				else
					BottomLineBounds.Add(Rectangle.FromLTRB(
						dayViewInfo.CellContainers[0].Bounds.Left,
						dayViewInfo.CellContainerBounds.Top,
						dayViewInfo.CellContainers[dayViewInfo.CellContainers.Count - 1].Bounds.Right,
						dayViewInfo.CellContainerBounds.Top));
				// The visible scroll bar's top edge gets a span of its own.
				if (dayViewInfo.DateTimeScrollBarVisible)
					BottomLineBounds.Add(RectUtils.GetTopSideRect(scrollBarBounds, viewInfo.ScaleDPI.ScaleVertical(1)));
			}
			else
				BottomLineBounds.Add(RectUtils.GetBottomSideRect(this.Bounds, viewInfo.ScaleDPI.ScaleVertical(1)));
		}
	}
}
