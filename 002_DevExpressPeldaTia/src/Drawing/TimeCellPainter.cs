/*
 * Paints the time cells of a day-style view. One DrawCells overload draws every cell in a
 * collection. The other draws only the inclusive visible index range from DayViewColumnsPaintArgs,
 * pushes the scroll offset into each visible cell first, and can fill runs of same-colored cells
 * as single rectangles. Selected cells use their selection appearance unless HideSelection is set.
 * Bottom borders of cells that do not end an hour can be dashed using MinorLinePatter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class TimeCellPainter : SchedulerViewCellPainter {
		public TimeCellPainter(bool isRightToLeft) : base(isRightToLeft) {
		}
		public virtual int AllDayAreaTopBorderSize { get { return 1; } }
		protected virtual bool AllowDrawCellBackground { get; set; }
		protected override bool SupportTopHighlightTodayBorder { get { return false; } }
		protected override bool SupportBottomHighlightTodayBorder { get { return false; } }
		public float[] MinorLinePatter { get; set; }
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return ScaleDPI.ScaleHLine(1);
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return ScaleDPI.ScaleVLine(1);
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return ScaleDPI.ScaleHLine(1);
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return ScaleDPI.ScaleVLine(1);
		}
		public virtual void DrawCells(GraphicsCache cache, SchedulerViewCellBaseCollection cells, ISupportCustomDraw customDrawProvider) {
			int count = cells.Count;
			AllowDrawCellBackground = true;
			// Every element is cast to TimeCell, so a collection holding another cell type throws
			// InvalidCastException here.
			for (int i = 0; i < count; i++) 
				DrawCell(cache, (TimeCell)cells[i], customDrawProvider);
		}
		public void DrawCells(GraphicsCache cache, SchedulerViewCellBaseCollection cells, DayViewColumnsPaintArgs e, ISupportCustomDraw customDrawProvider) {
			AllowDrawCellBackground = true;
			// An index of -1 means there is no visible cell.
			if (e.FirstVisibleIndex == -1 || e.FirstVisibleIndex >= cells.Count)
				return;
			for (int i = e.FirstVisibleIndex; i <= e.LastVisibleIndex; i++)
				((TimeCell)cells[i]).ScrollOffset = e.ScrollOffset;
			if (!AllowDrawCellBackground)
				DrawCellsBackground(cache, cells, e);
			DrawCellsForeground(cache, cells, e, customDrawProvider);
		}
		protected virtual void DrawCellsForeground(GraphicsCache cache, SchedulerViewCellBaseCollection cells, DayViewColumnsPaintArgs e, ISupportCustomDraw customDrawProvider) {
			for (int i = e.FirstVisibleIndex; i <= e.LastVisibleIndex; i++)
				DrawCell(cache, (TimeCell)cells[i], customDrawProvider);
			// The space between the last visible cell's bottom and the clip's maximum bottom takes
			// that cell's appearance. A cell ending at 480 with a clip bottom of 500 gets a
			// 20-pixel strip.
			TimeCell lastVisibleCell = (TimeCell)cells[e.LastVisibleIndex];
			if (lastVisibleCell.Bounds.Bottom < cache.ClipInfo.MaximumBounds.Bottom) {
				DrawBackground(cache, lastVisibleCell.Appearance, new Rectangle(
					lastVisibleCell.Bounds.X, lastVisibleCell.Bounds.Bottom, lastVisibleCell.Bounds.Width, 
					cache.ClipInfo.MaximumBounds.Bottom - lastVisibleCell.Bounds.Bottom
					)
				);
			}
		}
		/// <summary>
		/// Consecutive cells with matching BackColor and BackColor2 are merged into one rectangle;
		/// three stacked 20-pixel cells become one 60-pixel fill. A color change flushes the
		/// current run and starts a new one.
		/// </summary>
		protected void DrawCellsBackground(GraphicsCache cache, SchedulerViewCellBaseCollection cells, DayViewColumnsPaintArgs e) {
			AppearanceObject appearance = GetBackgroundAppearance((TimeCell)cells[e.FirstVisibleIndex]);
			Rectangle bounds = cells[e.FirstVisibleIndex].ScrollBounds;
			for (int i = e.FirstVisibleIndex + 1; i <= e.LastVisibleIndex; i++) {
				AppearanceObject newAppearance = GetBackgroundAppearance((TimeCell)cells[i]);
				if (newAppearance.BackColor != appearance.BackColor || newAppearance.BackColor2 != appearance.BackColor2) {
					appearance.FillRectangle(cache, bounds);
					appearance = newAppearance;
					bounds = cells[i].ScrollBounds;
				}
				else {
					if (e.Orientation == Orientation.Vertical)
						bounds.Height += cells[i].ScrollBounds.Height;
					else {
						if (cells[i].ScrollBounds.X < bounds.X)
							bounds.X = cells[i].ScrollBounds.X;
						bounds.Width += cells[i].ScrollBounds.Width;
					}
				}
			}
			appearance.FillRectangle(cache, bounds);
			if (bounds.Bottom < e.ViewPort.Bottom)
				appearance.FillRectangle(cache, new Rectangle(bounds.X, bounds.Bottom, bounds.Width, e.ViewPort.Bottom - bounds.Bottom));
		}
		#region GetAppearances methods
		protected override AppearanceObject GetBackgroundAppearance(SchedulerViewCellBase cell) {
			bool selected = cell.Selected && !HideSelection;
			if (!selected)
				return cell.Appearance;
			return cell.SelectionAppearance;
		}
		#endregion
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			TimeCell cellViewInfo = (TimeCell)viewInfo;
			Rectangle bounds = cellViewInfo.ScrollBottomBorderBounds;
			if (!cellViewInfo.EndOfHour && this.MinorLinePatter != null) {
				Pen pen = cache.GetPen(cellViewInfo.Appearance.GetBorderColor(), bounds.Height);
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = MinorLinePatter;
				// The dashed line runs through the middle of the border rectangle, using a pen as
				// wide as that rectangle's height. Top 40 and Height 3 give 40 + (int)1.5 = 41.
				int center = bounds.Top + (int)(bounds.Height / 2.0f);
				cache.DrawLine(pen, new Point(bounds.Left, center), new Point(bounds.Right, center));
				// The pen comes from the cache, so its dash style is set back to Solid once the
				// line is drawn.
				pen.DashStyle = DashStyle.Solid;
			}
			else {
				// Hour boundaries are drawn as a solid filled rectangle, and so is every bottom
				// border when no pattern is set.
				Brush brush = cellViewInfo.Appearance.GetBorderBrush(cache);
				cache.FillRectangle(brush, bounds);
			}
		}
	}
}
