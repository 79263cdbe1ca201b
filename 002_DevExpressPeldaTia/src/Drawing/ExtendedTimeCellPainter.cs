/*
 * Draws a time cell as usual and then writes the ExtendedCell's text over it in black.
 */
using DevExpress.Utils.Drawing;
using System.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	public class ExtendedTimeCellPainter : TimeCellPainter {
		public ExtendedTimeCellPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected override void DrawCellCore(GraphicsCache cache, SchedulerViewCellBase cell, ISupportCustomDraw supportCustomDraw) {
			base.DrawCellCore(cache, cell, supportCustomDraw);
			ExtendedCell extendedCell = cell as ExtendedCell;
			Rectangle r = extendedCell.Bounds;
			// The text area is narrowed by 4 on each side and made 1 taller top and bottom; a
			// 100×20 cell at (0,0) gives (4,−1) 92×22.
			r.Inflate(-4, 1);
			cache.DrawString(extendedCell.Text, extendedCell.Appearance.Font, Color.Black, r, cell.Appearance.GetStringFormatInfo());
		}
	}
}
