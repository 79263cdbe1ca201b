// Stand-in for the skin model of DevExpress.Utils (outside assembly): skins, elements, images, colours, properties and paddings.
// No skin is shipped: a skin holds only what code puts in it, so lookups of absent elements give null and absent properties their defaults.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
namespace DevExpress.Skins {
	/// <summary>What a skin is asked for by: a look and feel.</summary>
	public interface ISkinProvider {
		string SkinName { get; }
	}
	public class Skin {
		public static readonly Skin Default = new Skin();
		readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();
		/// <summary>The one element a skin holds here: the label mark (no image: drawn in the colour it is given).</summary>
		public Skin() {
			elements[SchedulerSkins.SkinLabelCircle] = new SkinElement(SchedulerSkins.SkinLabelCircle);
		}
		public SkinElement this[string name] {
			get { SkinElement result; return name != null && elements.TryGetValue(name, out result) ? result : null; }
			set { elements[name] = value; }
		}
		public SkinProperties Properties { get; } = new SkinProperties();
		public SkinColors Colors { get; } = new SkinColors();
		public float DpiScaleFactor { get; set; } = 1f;
		public Color GetSystemColor(Color color) { return color; }
	}
	public class SkinProperties {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public object this[string name] {
			get { object result; return name != null && values.TryGetValue(name, out result) ? result : null; }
			set { values[name] = value; }
		}
		public T Get<T>(string name, T defaultValue) { object value = this[name]; return value is T ? (T)value : defaultValue; }
		public bool ContainsProperty(string name) { return this[name] != null; }
		public Color GetColor(string name) { return Get(name, Color.Empty); }
		public Color GetColor(string name, Color defaultValue) { return Get(name, defaultValue); }
		public int GetInteger(string name) { return Get(name, 0); }
		public int GetInteger(string name, int defaultValue) { return Get(name, defaultValue); }
		public bool GetBoolean(string name) { return Get(name, false); }
		public bool GetBoolean(string name, bool defaultValue) { return Get(name, defaultValue); }
		public SkinPaddingEdges GetPadding(string name, SkinPaddingEdges defaultValue) { return Get(name, defaultValue); }
		public int GetRoundScaledInteger(string name, float scaleFactor) { return (int)Math.Round(GetInteger(name) * scaleFactor); }
		public int GetRoundScaledIntegerOrDefault(string name, int defaultValue, float scaleFactor) {
			return this[name] is int ? GetRoundScaledInteger(name, scaleFactor) : defaultValue;
		}
	}
	public class SkinColors {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color this[string name] { get { return GetColor(name); } set { colors[name] = value; } }
		public Color GetColor(string name) { return GetPrimaryColor(name, Color.Empty); }
		public Color GetColor(string name, Color defaultValue) { return GetPrimaryColor(name, defaultValue); }
		public Color GetPrimaryColor(string name, Color defaultValue) {
			Color result;
			return name != null && colors.TryGetValue(name, out result) ? result : defaultValue;
		}
	}
	public enum SkinImageLayout { Vertical, Horizontal }
	public enum SkinImageStretch { NoResize, Tile, Stretch }
	public class SkinImage {
		public Image Image { get; set; }
		public int ImageCount { get; set; } = 1;
		/// <summary>The margins of the image that are not stretched; the stand-in's images stretch whole.</summary>
		public SkinPaddingEdges GetSizingMargins(bool rightToLeft) { return new SkinPaddingEdges(); }
		public SkinPaddingEdges SizingMargins { get { return GetSizingMargins(false); } }
		/// <summary>Where the image part of the index lies in the image.</summary>
		public Rectangle GetImageBounds(int index) {
			Size part = ImagePartSize;
			return Layout == SkinImageLayout.Horizontal ? new Rectangle(new Point(part.Width * index, 0), part) : new Rectangle(new Point(0, part.Height * index), part);
		}
		public SkinImageLayout Layout { get; set; }
		/// <summary>Whether the image is drawn stretched to the bounds or in its own size.</summary>
		public SkinImageStretch Stretch { get; set; }
		/// <summary>The size of one of the ImageCount parts the image is cut into.</summary>
		public Size ImagePartSize {
			get {
				if (Image == null) return Size.Empty;
				return Layout == SkinImageLayout.Horizontal ? new Size(Image.Width / ImageCount, Image.Height) : new Size(Image.Width, Image.Height / ImageCount);
			}
		}
	}
	public class SkinColor {
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Color BackColor2 { get; set; }
		public LinearGradientMode GradientMode { get; set; }
		public bool FontBold { get; set; }
		public float FontSize { get; set; }
		public Color GetForeColor() { return ForeColor; }
		public Color GetBackColor() { return BackColor; }
		public Color GetBackColor2() { return BackColor2; }
	}
	public class SkinElement {
		public SkinElement(string name) { Name = name; }
		public string Name { get; private set; }
		public SkinImage Image { get; set; } = new SkinImage();
		/// <summary>The element's glyph strip, drawn over its image; null where the element has none.</summary>
		public SkinGlyph Glyph { get; set; }
		public SkinColor Color { get; set; } = new SkinColor();
		public SkinProperties Properties { get; } = new SkinProperties();
		public SkinPaddingEdges ContentMargins { get; set; } = new SkinPaddingEdges();
		/// <summary>The element's sizes: the least it is drawn at is the size of one image part.</summary>
		public SkinElementSize Size { get { return new SkinElementSize(Image == null ? System.Drawing.Size.Empty : Image.ImagePartSize); } }
		public SkinElement Info { get { return this; } }
		/// <summary>Replaces the element's image (a recoloured copy of it).</summary>
		public void SetActualImage(Image image, bool keepImageCount, bool keepLayout) {
			SkinImage source = Image ?? new SkinImage();
			Image = new SkinImage { Image = image, ImageCount = keepImageCount ? source.ImageCount : 1, Layout = keepLayout ? source.Layout : SkinImageLayout.Vertical };
		}
		public SkinBorder Border { get; set; } = new SkinBorder();
		/// <summary>How far the element's content is shifted.</summary>
		public SkinOffset Offset { get; set; } = new SkinOffset();
		public Image GetActualImage() { return Image == null ? null : Image.Image; }
		public Color GetForeColor(ObjectState state, bool useDefault) { return Color.GetForeColor(); }
	}
	/// <summary>An element to paint in given bounds, with the image part and tint to use.</summary>
	public class SkinElementInfo : ObjectInfoArgs {
		public SkinElementInfo(SkinElement element) : this(element, Rectangle.Empty) { }
		public SkinElementInfo(SkinElement element, Rectangle bounds) {
			Element = element;
			Bounds = bounds;
		}
		public SkinElement Element { get; set; }
		public int ImageIndex { get; set; }
		public bool RightToLeft { get; set; }
		public ColorMatrix ColorMatrix { get; set; }
		/// <summary>Whether the element's glyph is drawn over its image.</summary>
		public bool AllowDrawGlyph { get; set; } = true;
		public bool UseBorderLeft { get; set; } = true;
		public bool UseBorderRight { get; set; } = true;
		public Image GetActualImage() { return Element == null ? null : Element.GetActualImage(); }
	}
	public class SkinElementSize {
		public SkinElementSize(Size minSize) { MinSize = minSize; }
		public Size MinSize { get; private set; }
	}
	public class SkinOffset {
		public Point Offset { get; set; }
	}
	/// <summary>Paints a skin element: its back colour, then the image part of ImageIndex stretched over the bounds.</summary>
	public class SkinElementPainter : ObjectPainter {
		public static readonly SkinElementPainter Default = new SkinElementPainter();
		public override void DrawObject(ObjectInfoArgs e) {
			SkinElementInfo info = e as SkinElementInfo;
			if (info == null || info.Element == null || e.Cache == null)
				return;
			if (!info.Element.Color.BackColor.IsEmpty)
				e.Cache.FillRectangle(info.Element.Color.BackColor, info.Bounds);
			SkinImage image = info.Element.Image;
			if (image == null || image.Image == null)
				return;
			Size part = image.ImagePartSize;
			Point location = image.Layout == SkinImageLayout.Horizontal ? new Point(part.Width * info.ImageIndex, 0) : new Point(0, part.Height * info.ImageIndex);
			e.Cache.Graphics.DrawImage(image.Image, info.Bounds, new Rectangle(location, part), GraphicsUnit.Pixel);
		}
		/// <summary>The size of one image part of the element; empty where it has none.</summary>
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			SkinElementInfo info = e as SkinElementInfo;
			if (info == null || info.Element == null || info.Element.Image == null)
				return Rectangle.Empty;
			return new Rectangle(Point.Empty, info.Element.Image.ImagePartSize);
		}
	}
	public class SkinPaddingEdges {
		public SkinPaddingEdges() { }
		public SkinPaddingEdges(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public static SkinPaddingEdges Empty { get { return new SkinPaddingEdges(); } }
		public SkinPaddingEdges(Padding padding) : this(padding.Left, padding.Top, padding.Right, padding.Bottom) { }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width { get { return Left + Right; } }
		public int Height { get { return Top + Bottom; } }
		public bool IsEmpty { get { return Left == 0 && Top == 0 && Right == 0 && Bottom == 0; } }
		public Padding ToPadding() { return new Padding(Left, Top, Right, Bottom); }
		public SkinPaddingEdges Clone() { return new SkinPaddingEdges(Left, Top, Right, Bottom); }
		/// <summary>Left and right swapped when rightToLeft.</summary>
		public SkinPaddingEdges GetRightToLeft(bool rightToLeft) { return rightToLeft ? new SkinPaddingEdges(Right, Top, Left, Bottom) : this; }
	}
	/// <summary>Recolours skin elements and colours by a colour or colour matrix.</summary>
	public static class SkinElementColorer {
		public static Color ApplyColorTransform(Color color, ColorMatrix matrix) {
			float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f, a = color.A / 255f;
			Func<int, int> channel = i => Math.Max(0, Math.Min(255, (int)Math.Round(255 * (r * matrix[0, i] + g * matrix[1, i] + b * matrix[2, i] + a * matrix[3, i] + matrix[4, i]))));
			return Color.FromArgb(channel(3), channel(0), channel(1), channel(2));
		}
		public static SkinElement PaintElementWithColor(SkinElement element, Color color) {
			if (element == null) return null;
			SkinElement result = Copy(element);
			result.Color.BackColor = color;
			return result;
		}
		public static SkinElementInfo PaintElementWithColor(SkinElementInfo info, Color color) {
			if (info == null) return null;
			return new SkinElementInfo(PaintElementWithColor(info.Element, color), info.Bounds) { ImageIndex = info.ImageIndex, RightToLeft = info.RightToLeft };
		}
		public static SkinElement PaintElementWithColorMatrix(SkinElement element, ColorMatrix matrix) {
			if (element == null) return null;
			SkinElement result = Copy(element);
			result.Color.BackColor = ApplyColorTransform(element.Color.BackColor, matrix);
			return result;
		}
		static SkinElement Copy(SkinElement element) {
			SkinElement result = new SkinElement(element.Name) { Image = element.Image, ContentMargins = element.ContentMargins };
			SkinColor c = element.Color;
			result.Color = new SkinColor { ForeColor = c.ForeColor, BackColor = c.BackColor, BackColor2 = c.BackColor2, GradientMode = c.GradientMode, FontBold = c.FontBold, FontSize = c.FontSize };
			return result;
		}
	}
	/// <summary>Scales an element to a DPI while it is in use (the stand-in's elements carry no DPI, so nothing changes).</summary>
	public sealed class SafeForcedSkinElementDpiChange : IDisposable {
		public static SafeForcedSkinElementDpiChange Create(SkinElement element, DevExpress.Utils.DPI.ScaleHelper scaleDPI, bool forceChange) { return new SafeForcedSkinElementDpiChange(); }
		public static SafeForcedSkinElementDpiChange Create(SkinElement element, float? scaleFactor) { return new SafeForcedSkinElementDpiChange(); }
		public static SafeForcedSkinElementDpiChange Create(SkinElement element, float scaleFactor, bool forceChange) { return new SafeForcedSkinElementDpiChange(); }
		public void Dispose() { }
	}
}
namespace DevExpress.Utils.Animation {
	/// <summary>Skin values loaded once per key for a look and feel (loaded on the calling thread).</summary>
	public class AsyncSkinInfo : IDisposable {
		readonly Dictionary<object, object> values = new Dictionary<object, object>();
		public AsyncSkinInfo(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) { LookAndFeel = lookAndFeel; }
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; private set; }
		public T GetOrLoad<T>(object key, Func<DevExpress.Skins.ISkinProvider, T> load) {
			object value;
			lock (values) {
				if (!values.TryGetValue(key, out value)) {
					value = load(LookAndFeel);
					values[key] = value;
				}
			}
			return value is T ? (T)value : default(T);
		}
		public void Preload<T>(object key, Func<DevExpress.Skins.ISkinProvider, T> load) { GetOrLoad(key, load); }
		public static void InitLookAndFeelForNonUIThread(AsyncSkinInfo info) { }
		public static void ClearLookAndFeelForNonUIThread() { }
		public void Dispose() { lock (values) values.Clear(); }
	}
}
