// Stand-ins for DevExpress.Utils image collections (outside assembly): ImageCollection and SvgImageCollection are plain lists of images; image list helpers read Image, ImageList or ImageCollection sources.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Svg;
namespace DevExpress.Utils {
	/// <summary>A list of raster images of one size.</summary>
	public class ImageCollection : IDisposable {
		readonly List<Image> images = new List<Image>();
		public Size ImageSize { get; set; } = new Size(16, 16);
		public int Count { get { return images.Count; } }
		public Image this[int index] { get { return images[index]; } }
		public void AddImage(Image image) { images.Add(image); }
		public ImageCollectionImages Images { get { return new ImageCollectionImages(this, images); } }
		public void Dispose() { images.Clear(); }
		/// <summary>The image at the index of an ImageCollection or ImageList; null where there is none.</summary>
		public static Image GetImageListImage(object images, int index, float? scaleFactor) {
			ImageCollection collection = images as ImageCollection;
			if (collection != null)
				return index >= 0 && index < collection.Count ? collection[index] : null;
			ImageList list = images as ImageList;
			if (list != null)
				return index >= 0 && index < list.Images.Count ? list.Images[index] : null;
			return null;
		}
		/// <summary>The size of the images of an image source, scaled; empty where there is no source.</summary>
		public static Size GetImageListSize(object images, float? scaleFactor) {
			Size size = Size.Empty;
			if (images is ImageCollection)
				size = ((ImageCollection)images).ImageSize;
			else if (images is ImageList)
				size = ((ImageList)images).ImageSize;
			else if (images is SvgImageCollection)
				size = ((SvgImageCollection)images).ImageSize;
			float factor = scaleFactor ?? 1f;
			return new Size((int)(size.Width * factor), (int)(size.Height * factor));
		}
	}
	/// <summary>A list of SVG images shown at one size.</summary>
	public class SvgImageCollection : List<SvgImage> {
		public Size ImageSize { get; set; } = new Size(16, 16);
		internal float ScaleFactor { get; set; } = 1f;
		public Size ScaledImageSize { get { return new Size((int)(ImageSize.Width * ScaleFactor), (int)(ImageSize.Height * ScaleFactor)); } }
	}
	/// <summary>Applies a scale factor to an SVG image collection until disposed.</summary>
	public sealed class SafeForcedSvgImageCollectionDpiChange : IDisposable {
		readonly SvgImageCollection collection;
		readonly float oldScaleFactor;
		SafeForcedSvgImageCollectionDpiChange(SvgImageCollection collection, float scaleFactor) {
			this.collection = collection;
			this.oldScaleFactor = collection.ScaleFactor;
			collection.ScaleFactor = scaleFactor;
		}
		public static IDisposable Create(SvgImageCollection collection, float? scaleFactor) {
			if (collection == null || !scaleFactor.HasValue)
				return null;
			return new SafeForcedSvgImageCollectionDpiChange(collection, scaleFactor.Value);
		}
		public void Dispose() { collection.ScaleFactor = oldScaleFactor; }
	}
}
namespace DevExpress.Utils.Svg {
	public static class ImageHelper {
		/// <summary>The images of a strip embedded in the assembly, cut into tiles of imageSize; empty where the assembly holds no such resource.</summary>
		public static ImageCollection CreateImageCollectionFromResources(string resourceName, System.Reflection.Assembly assembly, Size imageSize) {
			ImageCollection result = new ImageCollection { ImageSize = imageSize };
			using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceName)) {
				if (stream == null)
					return result;
				using (Bitmap strip = new Bitmap(stream)) {
					for (int x = 0; x + imageSize.Width <= strip.Width; x += imageSize.Width)
						result.AddImage(strip.Clone(new Rectangle(new Point(x, 0), imageSize), strip.PixelFormat));
				}
			}
			return result;
		}
	}
}
