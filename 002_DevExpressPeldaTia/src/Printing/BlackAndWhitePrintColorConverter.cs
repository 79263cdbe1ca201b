/*
 * Converts print colors and images to pure black and white. Initialize turns off every ApplyTo
 * flag the base offers. ConvertColor picks black or white from a luma threshold. GetConvertedImage
 * first makes a grayscale copy, then sets each pixel to opaque black or transparent white.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Printing {
	public class BlackAndWhitePrintColorConverter : PrintColorConverter {
		public BlackAndWhitePrintColorConverter()
			: this(SchedulerLocalizer.GetString(SchedulerStringId.Msg_MonochromeColors)) {
		}
		protected internal BlackAndWhitePrintColorConverter(string displayName)
			: base(displayName) {
		}
		protected internal override void Initialize() {
			base.Initialize();
			ApplyToAllDayArea = false;
			ApplyToAppointment = false;
			ApplyToAppointmentStatus = false;
			ApplyToHeader = false;
			ApplyToTimeRuler = false;
			ApplyToCells = false;
		}
		protected override PrintColorConverter CreateInstance() {
			return new BlackAndWhitePrintColorConverter(DisplayName);
		}
		public override Color ConvertColor(Color color) {
			// A CalcLuma result below 127 gives black (0,0,0); 127 or more gives white.
			int c = CalcLuma(color) < 127 ? 0 : 255;
			return Color.FromArgb(c, c, c);
		}
		public override Image GetConvertedImage(Image image) {
			Image grayImage = GrayScaleColor.GetConvertedImage(image);
			Bitmap grayImageC = grayImage as Bitmap;
			// If the grayscale result is not a Bitmap, its pixels can't be edited, so it is
			// disposed and an unchanged clone of the input is returned.
			if (grayImageC == null) {
				grayImage.Dispose();
				return (Image)image.Clone();
			}
			for (int y = 0; y < grayImageC.Height; y++) {
				for (int x = 0; x < grayImageC.Width; x++) {
					Color c = grayImageC.GetPixel(x, y);
					// Takes the blue channel as the gray level of the grayscale copy.
					int level = c.B;
					int alpha = c.A;
					// Blends the gray level over white by alpha. For example, level 200 with alpha
					// 255 gives 51000, which is above the 0xbf40 threshold, so the pixel turns
					// white.
					int lum = level * alpha + 255 * (255 - alpha);
					lum = lum > 0xbf40 ? 255 : 0;
					// When lum is 255 the pixel becomes fully transparent white. When lum is 0 it
					// becomes opaque black.
					grayImageC.SetPixel(x, y, Color.FromArgb(255 - lum, lum, lum, lum));
				}
			}
			return grayImageC;
		}
	}
}
