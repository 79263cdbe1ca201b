// Stand-ins for DevExpress.Utils.DPI, .Paint, .Drawing.Helpers and .Svg (outside assembly): DPI scaling, colour matrices, native constants and a plain SVG image holder; drawing hands on to System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Utils;
namespace DevExpress.Utils.DPI {
	/// <summary>How a fore colour is adjusted against its back colour.</summary>
	public enum AdjustColorMode { Auto, None }
	/// <summary>An operation driven by user input on a control that holds its services.</summary>
	public class InputOperation : DevExpress.Utils.Commands.IOperation {
		public InputOperation(object serviceContainer) { ServiceContainer = serviceContainer; }
		public object ServiceContainer { get; private set; }
		public virtual void Start() { }
	}
	/// <summary>Scales sizes by a horizontal and a vertical factor (1 at 96 dpi).</summary>
	public class ScaleHelper {
		public static readonly ScaleHelper DefaultDpiScale = new ScaleHelper(new SizeF(1f, 1f));
		public static readonly ScaleHelper NoScale = DefaultDpiScale;
		public ScaleHelper(SizeF scaleFactor) {
			ScaleFactor = scaleFactor;
		}
		public static ScaleHelper CreateScaleHelper(SizeF scaleFactor, Control control) {
			return new ScaleHelper(scaleFactor);
		}
		public SizeF ScaleFactor { get; private set; }
		public float ScaleFactorHorz { get { return ScaleFactor.Width; } }
		public float ScaleFactorVert { get { return ScaleFactor.Height; } }
		public float ScaleDpi { get { return ScaleFactor.Width; } }
		public int ScaleHorizontal(int value) { return (int)Math.Round(value * ScaleFactorHorz); }
		public int ScaleVertical(int value) { return (int)Math.Round(value * ScaleFactorVert); }
		public int ScaleHLine(int value) { return Math.Max(value == 0 ? 0 : 1, (int)Math.Floor(value * ScaleFactorVert)); }
		public int ScaleVLine(int value) { return Math.Max(value == 0 ? 0 : 1, (int)Math.Floor(value * ScaleFactorHorz)); }
		public Size ScaleSize(Size size) { return new Size(ScaleHorizontal(size.Width), ScaleVertical(size.Height)); }
		public Padding ScalePadding(Padding padding) {
			return new Padding(ScaleHorizontal(padding.Left), ScaleVertical(padding.Top), ScaleHorizontal(padding.Right), ScaleVertical(padding.Bottom));
		}
		public static Rectangle ScaleRectangleVertically(Rectangle rect, float factor) {
			return new Rectangle(rect.X, (int)Math.Round(rect.Y * factor), rect.Width, (int)Math.Round(rect.Height * factor));
		}
	}
}
namespace DevExpress.Utils {
	/// <summary>The screen's scale factor.</summary>
	public static class ScaleUtils {
		public static SizeF GetScaleFactor() { return new SizeF(1f, 1f); }
		/// <summary>The value at the screen's scale.</summary>
		public static int ScaleValue(int value) { return (int)Math.Round(value * GetScaleFactor().Height); }
		/// <summary>The padding at the screen's scale.</summary>
		public static Padding ScalePadding(Padding padding) { return ScalePadding(padding, GetScaleFactor().Height); }
		public static Padding ScalePadding(Padding padding, float scaleFactor) {
			Func<int, int> scale = value => (int)Math.Round(value * scaleFactor);
			return new Padding(scale(padding.Left), scale(padding.Top), scale(padding.Right), scale(padding.Bottom));
		}
		/// <summary>The scale factor rounded to the nearest quarter (100%, 125%, 150% ...).</summary>
		public static float Round(float scaleFactor) {
			return (float)Math.Round(scaleFactor * 4) / 4;
		}
	}
}
namespace DevExpress.Utils.Paint {
	/// <summary>Colour helpers for painting.</summary>
	public class XPaint {
		/// <summary>Adds the offset to the transform of graphics in the given order.</summary>
		public void TranslateTransform(Graphics graphics, float dx, float dy, System.Drawing.Drawing2D.MatrixOrder order) { graphics.TranslateTransform(dx, dy, order); }
		/// <summary>A matrix that tints an image drawn in baseColor so that it shows in color.</summary>
		public static ColorMatrix GetColorMatrix(Color baseColor, Color color) {
			float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
			float br = baseColor.A == 0 ? 0 : baseColor.R / 255f, bg = baseColor.A == 0 ? 0 : baseColor.G / 255f, bb = baseColor.A == 0 ? 0 : baseColor.B / 255f;
			return new ColorMatrix(new float[][] {
				new float[] { 1, 0, 0, 0, 0 },
				new float[] { 0, 1, 0, 0, 0 },
				new float[] { 0, 0, 1, 0, 0 },
				new float[] { 0, 0, 0, color.A / 255f, 0 },
				new float[] { r - br, g - bg, b - bb, 0, 1 } });
		}
	}
}
namespace DevExpress.Utils.Drawing.Helpers {
	/// <summary>Win32 constants and calls the code names.</summary>
	public static class NativeMethods {
		public const int WM_MOUSEMOVE = 0x0200;
		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
	}
	/// <summary>Merges appearances: the first option set of each source, then the defaults.</summary>
	public static partial class AppearanceHelper {
		public static void Combine(AppearanceObject target, AppearanceObject source, AppearanceObject defaults) {
			Combine(target, new[] { source }, defaults);
		}
		public static void Combine(AppearanceObject target, AppearanceObject[] sources, AppearanceObject defaults) {
			AppearanceObject result = new AppearanceObject();
			for (int i = sources.Length - 1; i >= 0; i--)
				if (sources[i] != null) result.Assign(sources[i]);
			if (defaults != null) {
				if (result.BackColor.IsEmpty) result.BackColor = defaults.BackColor;
				if (result.ForeColor.IsEmpty) result.ForeColor = defaults.ForeColor;
				if (result.BorderColor.IsEmpty) result.BorderColor = defaults.BorderColor;
			}
			target.Assign(result);
		}
	}
}
namespace DevExpress.Utils.Svg {
	/// <summary>An SVG image: kept as its source text and size (no SVG renderer here).</summary>
	public class SvgImage {
		public SvgImage(double width, double height) { Width = width; Height = height; }
		public double Width { get; private set; }
		public double Height { get; private set; }
	}
	public class SvgColor {
		public SvgColor(string name, Color value) { Name = name; Value = value; }
		public string Name { get; private set; }
		public Color Value { get; private set; }
	}
	/// <summary>Named colours an SVG image is painted with.</summary>
	public class SvgPalette {
		public System.Collections.Generic.List<SvgColor> Colors { get; } = new System.Collections.Generic.List<SvgColor>();
		public double Opacity { get; set; } = 1;
	}
}
namespace DevExpress.Utils.Drawing {
	public enum Office2003Color { Border, Button1, Button2, Checked, ControllBorder1, ControllBorder2, DarkBorder, Gray, Header, Header2, Light, MenuSplitLine, Pressed, Selected, SelectedDown, Separator }
	/// <summary>The Office 2003 style colours, taken from the system colours.</summary>
	public class Office2003Colors {
		public static readonly Office2003Colors Default = new Office2003Colors();
		public Color this[Office2003Color color] {
			get {
				switch (color) {
					case Office2003Color.Border: case Office2003Color.DarkBorder: case Office2003Color.ControllBorder1: return SystemColors.ControlDark;
					case Office2003Color.ControllBorder2: case Office2003Color.Separator: case Office2003Color.MenuSplitLine: return SystemColors.ControlDarkDark;
					case Office2003Color.Button1: case Office2003Color.Header: case Office2003Color.Light: return SystemColors.ControlLightLight;
					case Office2003Color.Button2: case Office2003Color.Header2: case Office2003Color.Gray: return SystemColors.Control;
					case Office2003Color.Checked: case Office2003Color.Selected: return SystemColors.GradientInactiveCaption;
					default: return SystemColors.GradientActiveCaption;
				}
			}
		}
	}
}
