using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region ViewInfoItem
	/// <summary>
	/// One part of a view info's content (a text, an image, a spacer, a line): it measures itself
	/// in the bounds it is given, keeps where it was placed and draws through an item painter.
	/// </summary>
	public abstract class ViewInfoItem : IDisposable {
		Rectangle bounds;
		bool canClip = true;
		bool wasClipped;
		public virtual Rectangle Bounds { get { return bounds; } set { bounds = value; } }
		/// <summary>How far the item's container is scrolled; ScrollBounds is where the item is shown.</summary>
		public virtual int ScrollOffset { get; set; }
		public Rectangle ScrollBounds { get { Rectangle result = Bounds; result.Offset(0, -ScrollOffset); return result; } }
		/// <summary>False for items that keep their measured size even where it does not fit.</summary>
		public bool CanClip { get { return canClip; } set { canClip = value; } }
		/// <summary>Whether the last layout cut the item to the bounds it had.</summary>
		public bool WasClipped { get { return wasClipped; } set { wasClipped = value; } }
		internal abstract Color ForeColor { get; set; }
		protected internal abstract Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds);
		public abstract void Draw(GraphicsCache cache, IViewInfoItemPainter painter);
		/// <summary>
		/// Places the item at the top-left of availableBounds with its content size; an item that
		/// may clip is cut to the available bounds, and WasClipped tells whether it was.
		/// </summary>
		public virtual ViewInfoItemLayout CalculateLayout(GraphicsCache cache, Rectangle availableBounds) {
			Size size = CalcContentSize(cache, availableBounds);
			Rectangle itemBounds = new Rectangle(availableBounds.Location, size);
			bool clipped = false;
			if (CanClip && (size.Width > availableBounds.Width || size.Height > availableBounds.Height)) {
				itemBounds = Rectangle.Intersect(itemBounds, availableBounds);
				clipped = true;
			}
			return new ViewInfoItemLayout(itemBounds, availableBounds, clipped);
		}
		/// <summary>Takes the bounds and clipping of a layout calculated by CalculateLayout.</summary>
		public virtual void ApplyLayout(ViewInfoItemLayout layout) {
			Bounds = layout.ItemBounds;
			WasClipped = layout.WasClipped;
		}
		#region IDisposable implementation
		protected virtual void Dispose(bool disposing) {
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
	#endregion
}
