/*
 * Defines the view-info items that a container lays out and the container that owns them. Each
 * item reports its content size through CalcContentSize from a GraphicsCache and the available
 * bounds, and draws itself by calling the matching method on an IViewInfoItemPainter; the
 * free-space item draws nothing. Appearance items own their AppearanceObject and dispose it on
 * disposal. ViewInfoItemContainer holds an item list, disposes every item when disposed and then
 * drops the list.
 */
#region #Using Directives
using System;
using System.Drawing;
using System.Collections.Generic;
using DevExpress.PeldaTia.Native;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public abstract class ViewInfoAppearanceItem : ViewInfoItem {
		DevExpress.Utils.AppearanceObject appearance;
		public ViewInfoAppearanceItem() {
			this.appearance = new DevExpress.Utils.FrozenAppearance();
		}
		public ViewInfoAppearanceItem(DevExpress.Utils.AppearanceObject appearanceObject) {
			this.appearance = appearanceObject;
		}
		public DevExpress.Utils.AppearanceObject Appearance { get { return appearance; } set { appearance = value; } }
		internal override Color ForeColor { get { return Appearance.ForeColor; } set { Appearance.ForeColor = value; } }
		protected override void Dispose(bool disposing) {
			try {
				// The appearance is disposed and cleared only on explicit disposal, so Appearance
				// returns null afterwards; the finally block makes base.Dispose run even if that
				// disposal throws.
				if (disposing && appearance != null) {
					appearance.Dispose();
					appearance = null;
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
	}
	public class ViewInfoItemCollection : List<ViewInfoItem> {
		public ViewInfoItemCollection()
			: base() {
		}
	}
	public class ViewInfoImageItem : ViewInfoItem {
		/// <summary>
		/// This constructor rejects a null image; the two-argument constructor accepts null for
		/// both and turns SVG colorizing on.
		/// </summary>
		public ViewInfoImageItem(Image image) {
			if (image == null)
				Exceptions.ThrowArgumentException("image", image);
			Image = image;
		}
		public ViewInfoImageItem(Image image, DevExpress.Utils.Svg.SvgImage svgImage) {
			Image = image;
			SvgImage = svgImage;
			ColorizeSvgImage = true;
		}
		public Image Image { get; private set; }
		public DevExpress.Utils.Svg.SvgImage SvgImage { get; private set; }
		internal override Color ForeColor { get; set; }
		internal Size? SvgImageSize { get; set; }
		internal bool ColorizeSvgImage { get; set; }
		/// <summary>
		/// An SVG image wins over the bitmap. An explicit SvgImageSize is used as is; otherwise the
		/// SVG size is scaled by the cache's ScaleFactor (1 when unset) and truncated, e.g. 16x16
		/// at 1.25 gives 20x20.
		/// </summary>
		protected internal override Size CalcContentSize(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle availableBounds) {
			if (SvgImage != null)
				return SvgImageSize ?? new Size((int)(SvgImage.Width * (cache.ScaleFactor ?? 1)), (int)(SvgImage.Height * (cache.ScaleFactor ?? 1)));
			Image image = Image;
			if (image == null)
				return Size.Empty;
			// The image is locked while reading Size, so this read does not overlap other code
			// that locks the same instance.
			lock (image)
				return image.Size;
		}
		public override void Draw(DevExpress.Utils.Drawing.GraphicsCache cache, IViewInfoItemPainter painter) {
			painter.DrawImageItem(cache, this);
		}
		internal void SetImage(Image image) {
			Image = image;
		}
		internal void SetSvgImage(DevExpress.Utils.Svg.SvgImage image) {
			SvgImage = image;
		}
	}
	public class ViewInfoFreeSpaceItem : ViewInfoItem {
		Size size;
		/// <summary>
		/// Starts at 0x0, so it takes no space until Size is set, and it is marked as not
		/// clippable.
		/// </summary>
		public ViewInfoFreeSpaceItem() {
			this.size = new Size(0, 0);
			this.CanClip = false;
		}
		public Size Size { get { return size; } set { size = value; } }
		internal override Color ForeColor { get; set; }
		protected internal override Size CalcContentSize(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle availableBounds) {
			return size;
		}
		public override void Draw(DevExpress.Utils.Drawing.GraphicsCache cache, IViewInfoItemPainter painter) {
		}
	}
	public class ViewInfoHorizontalTextItem : ViewInfoTextItem {
		public ViewInfoHorizontalTextItem() { }
		internal ViewInfoHorizontalTextItem(ISupportHtmlText supportHtmlText) : base(supportHtmlText) { }
	}
	public class ViewInfoHorizontalAutoHeightTextItem : ViewInfoHorizontalTextItem {
		public ViewInfoHorizontalAutoHeightTextItem() { }
		internal ViewInfoHorizontalAutoHeightTextItem(ISupportHtmlText supportHtmlText) : base(supportHtmlText) { }
		public override Rectangle Bounds { get { return base.Bounds; } set { base.Bounds = value; } }
		/// <summary>
		/// The wrap mode is set on the shared Appearance before measuring, so the base measurement
		/// already sees it.
		/// </summary>
		protected internal override Size CalcContentSize(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle availableBounds) {
			SetTextWrap(cache, availableBounds);
			return base.CalcContentSize(cache, availableBounds);
		}
		protected internal void SetTextWrap(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle itemBounds) {
			// Converts the font's point size to a pixel height, e.g. 9pt at 96 DPI gives 9/72*96 =
			// 12, so text wraps when the width plus one is under 24, that is, at widths up to 22.
			int height = (int)Math.Floor(Appearance.Font.SizeInPoints / 72 * cache.Graphics.DpiY);
			if (itemBounds.Width + 1 < 2 * height)
				this.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			else
				this.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
		}
	}
	public class ViewInfoHorizontalLineItem : ViewInfoAppearanceItem {
		public ViewInfoHorizontalLineItem() {
		}
		public ViewInfoHorizontalLineItem(DevExpress.Utils.AppearanceObject appearanceObject)
			: base(appearanceObject) {
		}
		protected internal override Size CalcContentSize(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle availableBounds) {
			// A line always spans the full available width and is one pixel high.
			return new Size(availableBounds.Width, 1);
		}
		public override void Draw(DevExpress.Utils.Drawing.GraphicsCache cache, IViewInfoItemPainter painter) {
			painter.DrawHorizontalLineItem(cache, this);
		}
	}
	public class ViewInfoVerticalTextItem : ViewInfoTextItem {
		public ViewInfoVerticalTextItem() { }
		internal ViewInfoVerticalTextItem(ISupportHtmlText supportHtmlText) : base(supportHtmlText) { }
		protected internal override Size CalcContentSize(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle availableBounds) {
			// Width and height are swapped so the text is measured as if laid out horizontally,
			// and the result is swapped back. For example, bounds 20x100 are measured as 100x20.
			Rectangle rotatedBounds = new Rectangle(availableBounds.Left, availableBounds.Top, availableBounds.Height, availableBounds.Width);
			Size size = base.CalcContentSize(cache, rotatedBounds);
			// An empty measurement skips fitting and comes back as 0x0.
			if (size != Size.Empty)
				size = SchedulerWinUtils.FitSizeForVerticalText(size);
			return new Size(size.Height, size.Width);
		}
		public override void Draw(DevExpress.Utils.Drawing.GraphicsCache cache, IViewInfoItemPainter painter) {
			painter.DrawVerticalTextItem(cache, this);
		}
		protected internal override string GetMeasureText() {
			string result = base.GetMeasureText();
			// Adds one "i" to the measured string only when Text is non-empty, so the measured
			// length includes one extra narrow character.
			if (!String.IsNullOrEmpty(Text))
				result += "i";
			return result;
		}
	}
	public abstract class ViewInfoItemContainer : BorderObjectViewInfo, IDisposable {
		bool isDisposed;
		ViewInfoItemCollection items;
		protected ViewInfoItemContainer() {
			this.items = new ViewInfoItemCollection();
		}
		public ViewInfoItemCollection Items { get { return items; } }
		internal bool IsDisposed { get { return isDisposed; } }
		#region IDisposable implementation
		/// <summary>
		/// Items are disposed only on explicit disposal, but the disposed flag is set either way. A
		/// second call finds items null and does nothing more.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				if (items != null) {
					this.DisposeItems();
					items = null;
				}
			}
			this.isDisposed = true;
		}
		public void Dispose() {
			Dispose(true);
		}
		#endregion
		protected internal virtual void DisposeItems() {
			DisposeItemsCore(Items);
		}
		/// <summary>
		/// The count is read once before the loop, and null entries are skipped by DisposeItemCore.
		/// </summary>
		protected internal virtual void DisposeItemsCore(ViewInfoItemCollection items) {
			if (items == null)
				return;
			int count = items.Count;
			for (int i = 0; i < count; i++)
				DisposeItemCore(items[i]);
		}
		protected internal virtual void DisposeItemCore(ViewInfoItem item) {
			if (item != null)
				item.Dispose();
		}
	}
}
