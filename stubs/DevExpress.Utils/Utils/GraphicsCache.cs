// Stand-in for DevExpress.Utils (outside assembly): a Graphics wrapper that caches brushes and pens;
// painting hands on to System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace DevExpress.Utils.Drawing {
	public class GraphicsCache : IDisposable, DevExpress.Skins.ISkinProvider {
		/// <summary>The skin the cache paints with; null where it is given none (the default look and feel's then).</summary>
		public string ActiveSkinName { get; set; }
		string DevExpress.Skins.ISkinProvider.SkinName { get { return ActiveSkinName; } }
		readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
		readonly Dictionary<KeyValuePair<Color, float>, Pen> pens = new Dictionary<KeyValuePair<Color, float>, Pen>();
		readonly Stack<Region> clips = new Stack<Region>();
		public GraphicsCache(Graphics graphics) {
			Graphics = graphics;
		}
		public GraphicsCache(Graphics graphics, DevExpress.Utils.DPI.ScaleHelper scaleDPI) : this(graphics) {
			ScaleDPI = scaleDPI;
		}
		public GraphicsCache(System.Windows.Forms.PaintEventArgs e) : this(e.Graphics) { }
		public Graphics Graphics { get; private set; }
		public DevExpress.Utils.DPI.ScaleHelper ScaleDPI { get; set; }
		/// <summary>The horizontal factor of ScaleDPI, or null while the cache has none.</summary>
		public float? ScaleFactor { get { return ScaleDPI?.ScaleFactorHorz; } }
		readonly DevExpress.Utils.Paint.XPaint paint = new DevExpress.Utils.Paint.XPaint();
		public DevExpress.Utils.Paint.XPaint Paint { get { return paint; } }
		/// <summary>Whether the cache paints through DirectX (never, here: its paint is GDI+).</summary>
		public bool UseDirectXPaint { get { return paint is DevExpress.Utils.DirectXPaint.DirectXPaint; } }
		public SmoothingMode SmoothingMode { get { return Graphics.SmoothingMode; } set { Graphics.SmoothingMode = value; } }
		public InterpolationMode InterpolationMode { get { return Graphics.InterpolationMode; } set { Graphics.InterpolationMode = value; } }
		public SolidBrush GetSolidBrush(Color color) {
			SolidBrush brush;
			if (!brushes.TryGetValue(color, out brush))
				brushes[color] = brush = new SolidBrush(color);
			return brush;
		}
		public Pen GetPen(Color color) {
			return GetPen(color, 1f);
		}
		public Pen GetPen(Color color, float width) {
			KeyValuePair<Color, float> key = new KeyValuePair<Color, float>(color, width);
			Pen pen;
			if (!pens.TryGetValue(key, out pen))
				pens[key] = pen = new Pen(color, width);
			return pen;
		}
		public void FillRectangle(Brush brush, Rectangle bounds) { Graphics.FillRectangle(brush, bounds); }
		public void FillRectangle(Brush brush, RectangleF bounds) { Graphics.FillRectangle(brush, bounds); }
		public void FillRectangle(Color color, Rectangle bounds) { Graphics.FillRectangle(GetSolidBrush(color), bounds); }
		public void FillRectangle(Color color, RectangleF bounds) { Graphics.FillRectangle(GetSolidBrush(color), bounds); }
		public void DrawRectangle(Pen pen, Rectangle bounds) { Graphics.DrawRectangle(pen, bounds); }
		public void DrawRectangle(Color color, Rectangle bounds) { Graphics.DrawRectangle(GetPen(color), bounds); }
		public void DrawLine(Pen pen, Point start, Point end) { Graphics.DrawLine(pen, start, end); }
		public void DrawLine(Pen pen, PointF start, PointF end) { Graphics.DrawLine(pen, start, end); }
		public void DrawImage(Image image, Rectangle bounds) { Graphics.DrawImage(image, bounds); }
		public void DrawImage(Image image, Point location) { Graphics.DrawImage(image, location); }
		public void DrawImage(Image image, Rectangle destination, Rectangle source, GraphicsUnit unit) { Graphics.DrawImage(image, destination, source, unit); }
		public void DrawImage(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit) { Graphics.DrawImage(image, destination, srcX, srcY, srcWidth, srcHeight, unit); }
		public void DrawImage(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.Imaging.ColorMatrix matrix) {
			using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes()) {
				attributes.SetColorMatrix(matrix);
				Graphics.DrawImage(image, destination, srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel, attributes);
			}
		}
		public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) { Graphics.DrawString(text, font, brush, bounds, format); }
		public void DrawString(string text, Font font, Color color, Rectangle bounds, StringFormat format) { Graphics.DrawString(text, font, GetSolidBrush(color), bounds, format); }
		public void DrawString(string text, Font font, Brush brush, RectangleF bounds, StringFormat format) { Graphics.DrawString(text, font, brush, bounds, format); }
		/// <summary>Draws the text turned by angle degrees about the centre of bounds, laid out in bounds turned likewise.</summary>
		public void DrawVString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format, int angle) {
			System.Drawing.Drawing2D.GraphicsState state = Graphics.Save();
			try {
				Graphics.TranslateTransform(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				Graphics.RotateTransform(angle);
				bool quarterTurn = angle % 180 != 0;
				float width = quarterTurn ? bounds.Height : bounds.Width;
				float height = quarterTurn ? bounds.Width : bounds.Height;
				Graphics.DrawString(text, font, brush, new RectangleF(-width / 2, -height / 2, width, height), format);
			}
			finally {
				Graphics.Restore(state);
			}
		}
		public void TranslateTransform(float dx, float dy) { Graphics.TranslateTransform(dx, dy); }
		public void TranslateTransform(float dx, float dy, MatrixOrder order) { Graphics.TranslateTransform(dx, dy, order); }
		public void ResetMatrix() { Graphics.ResetTransform(); }
		public IDxMatrix GetTransform() { return new DxMatrix(Graphics.Transform); }
		public void SetTransform(IDxMatrix matrix) { Graphics.Transform = ((DxMatrix)matrix).Matrix; }
		public IDxMatrix CreateMatrix(float m11, float m12, float m21, float m22, float dx, float dy) { return new DxMatrix(new Matrix(m11, m12, m21, m22, dx, dy)); }
		/// <summary>Clips to bounds until RestoreClipRelease.</summary>
		public void SaveAndSetClip(Rectangle bounds) {
			clips.Push(Graphics.Clip);
			Graphics.SetClip(bounds);
		}
		public void RestoreClipRelease() {
			if (clips.Count > 0)
				Graphics.Clip = clips.Pop();
		}
		/// <summary>Clips to bounds (within the current clip when intersect is set) until RestoreClipRelease(state).</summary>
		public GraphicsClipState SaveAndSetClip(Rectangle bounds, bool intersect) { return ClipInfo.SaveAndSetClip(bounds, intersect); }
		public void RestoreClipRelease(GraphicsClipState state) { ClipInfo.RestoreClipRelease(state); }
		GraphicsClip clipInfo;
		public GraphicsClip ClipInfo { get { return clipInfo ?? (clipInfo = new GraphicsClip(this)); } }
		public void Dispose() {
			foreach (SolidBrush brush in brushes.Values)
				brush.Dispose();
			foreach (Pen pen in pens.Values)
				pen.Dispose();
			brushes.Clear();
			pens.Clear();
		}
	}
	/// <summary>The clip saved by GraphicsClip.SaveAndSetClip, for RestoreClipRelease.</summary>
	public class GraphicsClipState {
		internal Region Clip { get; set; }
	}
	/// <summary>The clip of a cache: painting code keeps its own bounds in MaximumBounds (unbounded at first).</summary>
	public class GraphicsClip {
		readonly GraphicsCache cache;
		public GraphicsClip(GraphicsCache cache) {
			this.cache = cache;
			MaximumBounds = new Rectangle(-100000, -100000, 200000, 200000);
		}
		public Rectangle MaximumBounds { get; set; }
		/// <summary>Keeps the current clip, to be put back with RestoreClipRelease.</summary>
		public GraphicsClipState SaveClip() {
			return new GraphicsClipState { Clip = cache.Graphics.Clip };
		}
		public GraphicsClipState SaveAndSetClip(Rectangle bounds) {
			return SaveAndSetClip(bounds, false);
		}
		public GraphicsClipState SaveAndSetClip(Rectangle bounds, bool intersect) {
			GraphicsClipState state = new GraphicsClipState { Clip = cache.Graphics.Clip };
			cache.Graphics.SetClip(bounds, intersect ? CombineMode.Intersect : CombineMode.Replace);
			return state;
		}
		/// <summary>Leaves bounds out of the current clip.</summary>
		public void ExcludeClip(Rectangle bounds) { cache.Graphics.ExcludeClip(bounds); }
		public void RestoreClipRelease(GraphicsClipState state) {
			if (state == null || state.Clip == null)
				return;
			cache.Graphics.Clip = state.Clip;
			state.Clip.Dispose();
			state.Clip = null;
		}
	}
	/// <summary>What a painter paints: where, in which state, on which cache.</summary>
	public class ObjectInfoArgs {
		public ObjectInfoArgs() { }
		public ObjectInfoArgs(GraphicsCache cache) {
			Cache = cache;
		}
		public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ObjectState state) : this(cache) {
			Bounds = bounds;
			State = state;
		}
		public GraphicsCache Cache { get; set; }
		public Graphics Graphics { get { return Cache == null ? null : Cache.Graphics; } }
		public virtual Rectangle Bounds { get; set; }
		public ObjectState State { get; set; }
	}
	/// <summary>Paints one kind of element and says how big it wants to be.</summary>
	public abstract class ObjectPainter {
		public abstract void DrawObject(ObjectInfoArgs e);
		/// <summary>Draws e with the painter on the cache (e is given the cache while it is drawn).</summary>
		public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e) {
			GraphicsCache oldCache = e.Cache;
			e.Cache = cache;
			try {
				painter.DrawObject(e);
			}
			finally {
				e.Cache = oldCache;
			}
		}
		/// <summary>
		/// The cache argument is ignored in this stub, so the painter measures e with whatever
		/// cache e already holds. The library's version, like DrawObject above, gives e the passed
		/// cache for the measurement.
		/// </summary>
		public static Rectangle CalcObjectMinBounds(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e) {
			return e == null ? Rectangle.Empty : painter.CalcObjectMinBounds(e);
		}
		public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			return Rectangle.Empty;
		}
		public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) {
			return e.Bounds;
		}
		public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			return client;
		}
	}
}
