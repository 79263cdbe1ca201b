using System.Drawing;
namespace DevExpress.PeldaTia.Printing {
	#region PrintColorConverter
	/// <summary>
	/// How the scheduler's colours and images are changed for printing, and on which parts of the
	/// page (all of them at first; Initialize sets that up).
	/// </summary>
	public abstract class PrintColorConverter {
		static readonly PrintColorConverter grayScaleColor = new GrayScalePrintColorConverter();
		/// <summary>Turns colours and images into shades of grey.</summary>
		public static PrintColorConverter GrayScaleColor { get { return grayScaleColor; } }
		protected PrintColorConverter(string displayName) {
			DisplayName = displayName;
			Initialize();
		}
		public string DisplayName { get; private set; }
		public bool ApplyToAllDayArea { get; set; }
		public bool ApplyToAppointment { get; set; }
		public bool ApplyToAppointmentStatus { get; set; }
		public bool ApplyToHeader { get; set; }
		public bool ApplyToTimeRuler { get; set; }
		public bool ApplyToCells { get; set; }
		protected internal virtual void Initialize() {
			ApplyToAllDayArea = true;
			ApplyToAppointment = true;
			ApplyToAppointmentStatus = true;
			ApplyToHeader = true;
			ApplyToTimeRuler = true;
			ApplyToCells = true;
		}
		protected abstract PrintColorConverter CreateInstance();
		/// <summary>A converter of the same kind, applied to the same parts.</summary>
		public PrintColorConverter Clone() {
			PrintColorConverter result = CreateInstance();
			result.ApplyToAllDayArea = ApplyToAllDayArea;
			result.ApplyToAppointment = ApplyToAppointment;
			result.ApplyToAppointmentStatus = ApplyToAppointmentStatus;
			result.ApplyToHeader = ApplyToHeader;
			result.ApplyToTimeRuler = ApplyToTimeRuler;
			result.ApplyToCells = ApplyToCells;
			return result;
		}
		public abstract Color ConvertColor(Color color);
		/// <summary>A new image: each pixel's colour converted, its alpha kept.</summary>
		public virtual Image GetConvertedImage(Image image) {
			Bitmap result = new Bitmap(image);
			for (int y = 0; y < result.Height; y++)
				for (int x = 0; x < result.Width; x++) {
					Color pixel = result.GetPixel(x, y);
					result.SetPixel(x, y, Color.FromArgb(pixel.A, ConvertColor(pixel)));
				}
			return result;
		}
		/// <summary>The brightness of a colour, 0 to 255 (ITU-R BT.601 weights).</summary>
		protected static int CalcLuma(Color color) {
			return (299 * color.R + 587 * color.G + 114 * color.B) / 1000;
		}
	}
	#endregion
	#region GrayScalePrintColorConverter
	public class GrayScalePrintColorConverter : PrintColorConverter {
		public GrayScalePrintColorConverter() : base("Grayscale") {
		}
		protected override PrintColorConverter CreateInstance() {
			return new GrayScalePrintColorConverter();
		}
		public override Color ConvertColor(Color color) {
			int luma = CalcLuma(color);
			return Color.FromArgb(luma, luma, luma);
		}
	}
	#endregion
}
