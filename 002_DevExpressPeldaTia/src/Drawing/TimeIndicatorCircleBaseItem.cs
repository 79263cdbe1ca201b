/*
 * Base class for the current-time indicator circle. Subclasses decide where it is placed, drawing
 * goes through TimeIndicatorPainter, and the skin element name is fixed.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region
	using System.Drawing;
	using DevExpress.Skins;
	using DevExpress.Utils.Drawing;
	#endregion
	public abstract class TimeIndicatorCircleBaseItem : ViewInfoItem {
		public abstract Rectangle CalculateBounds(Rectangle availableBounds, int position);
		public string SkinElementName {
			get {
				return SchedulerSkins.SkinTimeIndicatorCircle;
			}
		}
		internal override Color ForeColor { get; set; }
		public override void Draw(GraphicsCache cache, IViewInfoItemPainter painter) {
			// The cast throws InvalidCastException unless the painter is a TimeIndicatorPainter.
			TimeIndicatorPainter timeIndicatorPainter = (TimeIndicatorPainter)painter;
			timeIndicatorPainter.DrawCurrentTimeCircleItem(cache, this);
		}
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			// The default size is 3 wide and the full available height.
			return new Size(3, availableBounds.Height);
		}
	}
}
