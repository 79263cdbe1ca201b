using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentImageProvider
	/// <summary>
	/// The default appointment images (clock, recurrence, reminder icons), raster or SVG; an image
	/// type is looked up by its index in the collection.
	/// </summary>
	public class AppointmentImageProvider {
		public AppointmentImageProvider(ImageCollection defaultAppointmentImages, SvgImageCollection defaultAppointmentSvgImages) {
			DefaultAppointmentImages = defaultAppointmentImages;
			DefaultAppointmentSvgImages = defaultAppointmentSvgImages;
		}
		public ImageCollection DefaultAppointmentImages { get; private set; }
		public SvgImageCollection DefaultAppointmentSvgImages { get; private set; }
		/// <summary>The raster image of the type; null for a custom image or where there are no raster images.</summary>
		public virtual Image GetAppointmentImage(AppointmentImageType type) {
			if (type == AppointmentImageType.Custom || DefaultAppointmentImages == null)
				return null;
			return ImageCollection.GetImageListImage(DefaultAppointmentImages, (int)type, null);
		}
		public virtual SvgImage GetAppointmentSvgImage(AppointmentImageType type) {
			int index = (int)type;
			if (type == AppointmentImageType.Custom || DefaultAppointmentSvgImages == null || index < 0 || index >= DefaultAppointmentSvgImages.Count)
				return null;
			return DefaultAppointmentSvgImages[index];
		}
	}
	#endregion
	#region AppointmentImageInfo
	/// <summary>One image an appointment shows: a given image, or an index into the images of the collection.</summary>
	public class AppointmentImageInfo {
		public AppointmentImageInfo() {
			Visible = true;
			ImageIndex = -1;
		}
		public AppointmentImageType ImageType { get; set; }
		public Image Image { get; set; }
		public SvgImage SvgImage { get; set; }
		public int ImageIndex { get; set; }
		public Size? SvgImageSize { get; set; }
		public bool Visible { get; set; }
	}
	#endregion
	#region AppointmentImageInfoCoreCollection
	/// <summary>
	/// The images of one appointment; an image added by type takes its picture from the image
	/// provider.
	/// </summary>
	public abstract class AppointmentImageInfoCoreCollection<T> : List<T> where T : AppointmentImageInfo, new() {
		protected AppointmentImageInfoCoreCollection(AppointmentImageProvider imageProvider) {
			ImageProvider = imageProvider;
		}
		public AppointmentImageProvider ImageProvider { get; private set; }
		public T Add(AppointmentImageType type) {
			T info = new T();
			info.ImageType = type;
			SetImage(type, info);
			Add(info);
			return info;
		}
		protected internal abstract void SetImage(AppointmentImageType type, T info);
	}
	#endregion
}
