/*
 * Draws a timeline's cells as one horizontal run across its bounds. It passes the custom-draw
 * provider through to the inherited DrawCells.
 */
#region Using Directives

using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class TimelinePainter : TimeCellPainter {
		public TimelinePainter(bool isRightToLeft) : base(isRightToLeft) {
		}
		public virtual void Draw(GraphicsCache cache, TimelineBase viewInfo, ISupportCustomDraw customDrawProvider) {
			DayViewColumnsPaintArgs args = new DayViewColumnsPaintArgs();
			args.FirstVisibleIndex = 0;
			// Count - 1 makes the range cover every cell, and it becomes -1 when there are none.
			args.LastVisibleIndex = viewInfo.Cells.Count - 1;
			args.ViewPort = viewInfo.Bounds;
			args.Orientation = Orientation.Horizontal;
			DrawCells(cache, viewInfo.Cells, args, customDrawProvider);
		}
	}
}
