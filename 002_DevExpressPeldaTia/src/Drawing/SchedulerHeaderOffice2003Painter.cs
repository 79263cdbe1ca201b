/*
 * An Office 2003 style header painter that draws only the scroll separator; all four border
 * overrides are empty, so it paints no border lines. The separator is two one-pixel strips on the
 * caption background: a lightened Office 2003 menu split-line color, then white, matching
 * HeaderSeparatorWidth.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderOffice2003Painter
	public class SchedulerHeaderOffice2003Painter : SchedulerHeaderPainter {
		public override int HeaderSeparatorWidth { get { return 2; } }
		public SchedulerHeaderOffice2003Painter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected override void DrawSeparator(GraphicsCache cache, SchedulerHeader header) {
			header.Appearance.HeaderCaption.FillRectangle(cache, header.ScrollFullSeparatorBounds);
			Brush white = cache.GetSolidBrush(Color.White);
			// ControlPaint.Light lightens the split-line color to form the first strip's shade.
			Brush firstSeparatorBrush = cache.GetSolidBrush(ControlPaint.Light(Office2003Colors.Default[Office2003Color.MenuSplitLine]));
			Rectangle separator = header.ScrollSeparatorBounds;
			separator.Width = 1;
			cache.FillRectangle(firstSeparatorBrush, separator);
			separator.X++;
			cache.FillRectangle(white, separator);
		}
		/// <summary>
		/// Left empty, as are the three border overrides below, so no border is painted in this
		/// style.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
	}
	#endregion
}
