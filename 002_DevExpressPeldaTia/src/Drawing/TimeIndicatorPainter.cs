using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region TimeIndicatorPainter
	/// <summary>
	/// Paints the current-time indicator: its line across the view and the circle that marks the
	/// time at the ruler, in the indicator's colour.
	/// </summary>
	public class TimeIndicatorPainter : BorderObjectPainter, IViewInfoItemPainter {
		static readonly Color DefaultColor = Color.FromArgb(226, 55, 43);
		public TimeIndicatorPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>Raises the time indicator's custom draw event; where no handler draws it, draws its items.</summary>
		public virtual void Draw(GraphicsCache cache, TimeIndicatorViewInfo viewInfo, ISupportCustomDraw customDrawProvider) {
			DefaultDrawDelegate defaultDraw = () => DrawItems(cache, viewInfo.Items);
			if (customDrawProvider != null) {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(viewInfo, viewInfo.Bounds, defaultDraw);
				customDrawProvider.RaiseCustomDrawTimeIndicator(e);
				if (e.Handled)
					return;
			}
			defaultDraw();
		}
		protected virtual void DrawItems(GraphicsCache cache, ViewInfoItemCollection items) {
			int count = items.Count;
			for (int i = 0; i < count; i++)
				items[i].Draw(cache, this);
		}
		protected Color GetItemColor(ViewInfoItem item) {
			return item.ForeColor.IsEmpty ? DefaultColor : item.ForeColor;
		}
		protected internal virtual void DrawCurrentTimeItem(GraphicsCache cache, TimeIndicatorBaseItem item) {
			cache.FillRectangle(GetItemColor(item), item.ScrollBounds);
		}
		/// <summary>A circle of six pixels across centred on the item's location (the time at the ruler's edge).</summary>
		protected internal virtual void DrawCurrentTimeCircleItem(GraphicsCache cache, TimeIndicatorCircleBaseItem item) {
			Rectangle bounds = item.ScrollBounds;
			int size = ScaleDPI.ScaleHorizontal(6);
			cache.Graphics.FillEllipse(cache.GetSolidBrush(GetItemColor(item)), bounds.X - size / 2, bounds.Y - size / 2, size, size);
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		#region IViewInfoItemPainter implementation
		void IViewInfoItemPainter.DrawTextItem(GraphicsCache cache, ViewInfoTextItem item) {
		}
		void IViewInfoItemPainter.DrawVerticalTextItem(GraphicsCache cache, ViewInfoVerticalTextItem item) {
		}
		void IViewInfoItemPainter.DrawImageItem(GraphicsCache cache, ViewInfoImageItem item) {
		}
		void IViewInfoItemPainter.DrawHorizontalLineItem(GraphicsCache cache, ViewInfoHorizontalLineItem item) {
		}
		#endregion
	}
	#endregion
}
