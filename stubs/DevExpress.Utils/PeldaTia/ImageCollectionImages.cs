// Stand-in for the image list of a DevExpress.Utils ImageCollection (outside assembly): adds single images or the frames cut from a strip, and cuts one frame out of an image.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.Utils {
	public class ImageCollectionImages : IEnumerable<Image> {
		readonly ImageCollection owner;
		readonly List<Image> images;
		internal ImageCollectionImages(ImageCollection owner, List<Image> images) {
			this.owner = owner;
			this.images = images;
		}
		public int Count { get { return images.Count; } }
		public Image this[int index] { get { return images[index]; } }
		public void Add(Image image) { images.Add(image); }
		/// <summary>Adds the frames of a horizontal strip, each of the collection's ImageSize.</summary>
		public void AddImageStrip(Image strip) {
			Size size = owner.ImageSize;
			for(int x = 0; x + size.Width <= strip.Width; x += size.Width)
				images.Add(GetImageFromCollection(strip, size.Width, size.Height, x / size.Width, 0));
		}
		/// <summary>Adds the frames of a vertical strip, each of the collection's ImageSize.</summary>
		public void AddImageStripVertical(Image strip) {
			Size size = owner.ImageSize;
			for(int y = 0; y + size.Height <= strip.Height; y += size.Height)
				images.Add(GetImageFromCollection(strip, size.Width, size.Height, 0, y / size.Height));
		}
		/// <summary>The frame at column col and row row of an image cut into width x height frames.</summary>
		public Image GetImageFromCollection(Image source, int width, int height, int col, int row) {
			Bitmap result = new Bitmap(width, height);
			using(Graphics g = Graphics.FromImage(result))
				g.DrawImage(source, new Rectangle(0, 0, width, height), new Rectangle(col * width, row * height, width, height), GraphicsUnit.Pixel);
			return result;
		}
		public IEnumerator<Image> GetEnumerator() { return images.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
