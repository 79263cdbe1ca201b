/*
 * Places the time indicator circle at the right edge of the available bounds, using position as
 * its vertical coordinate.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region
	using System.Drawing;
	using DevExpress.Utils.Drawing;
	#endregion
	public class HorizontalTimeIndicatorCircleItem : TimeIndicatorCircleBaseItem {
		internal override Color ForeColor { get; set; }
		public override Rectangle CalculateBounds(Rectangle availableBounds, int position) {
			Size contentSize = CalcContentSize(null, availableBounds);
			Point p = new Point(availableBounds.Right, position);
			return new Rectangle(p, contentSize);
		}
		/// <summary>
		/// Returns Size.Empty, so the computed bounds have zero size.
		/// </summary>
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			return Size.Empty;
		}
	}
}
