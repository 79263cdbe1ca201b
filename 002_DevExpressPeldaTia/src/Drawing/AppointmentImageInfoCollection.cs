/*
 * Turns an appointment's image descriptors into drawable image items, and defines clock-style
 * image and text items. FillImageItems walks the visible infos in order and resolves each to a
 * raster image or an SVG image. An Image or SvgImage set directly on the info wins; otherwise
 * ImageIndex is looked up in InnerImages, which is Images or, when that is null, the provider's
 * default images. Whether the raster or the SVG index lookup runs depends only on whether
 * InnerImages is an SvgImageCollection. An info that resolves to neither produces no item.
 */
namespace DevExpress.PeldaTia.Drawing {
	using System;
	using System.Drawing;
	using DevExpress.Utils.Drawing;
	using System.ComponentModel;
	using DevExpress.PeldaTia.Localization;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.Utils;
	using DevExpress.Utils.Svg;
	public class AppointmentImageInfoCollection : AppointmentImageInfoCoreCollection<AppointmentImageInfo> {
		/// <summary>
		/// Items are appended to imageItems in collection order, and invisible infos are skipped.
		/// An info's own SvgImageSize replaces the size taken from the collection, and Custom
		/// images turn off SVG colorizing.
		/// </summary>
		internal static void FillImageItems(AppointmentImageInfoCollection/*!*/ imageInfos, ViewInfoItemCollection/*!*/ imageItems, float? forcedScaleFactor) {
			int count = imageInfos.Count;
			for (int i = 0; i < count; i++) {
				AppointmentImageInfo info = imageInfos[i];
				if (!info.Visible)
					continue;
				ViewInfoImageItem item = CreateImageItem(imageInfos, i, forcedScaleFactor);
				if (item != null) {
					if (info.SvgImageSize.HasValue)
						item.SvgImageSize = info.SvgImageSize;
					if (info.ImageType == AppointmentImageType.Custom)
						item.ColorizeSvgImage = false;
					imageItems.Add(item);
				}
			}
		}
		static ViewInfoImageItem CreateImageItem(AppointmentImageInfoCollection imageInfos, int index, float? forcedScaleFactor) {
			Image image = GetAppointmentImage(imageInfos, index);
			Size? svgImageSize;
			SvgImage svgImage = GetAppointmentSvgImage(imageInfos, index, forcedScaleFactor, out svgImageSize);
			// Both images are passed when the info sets both directly. The index lookup can fill
			// at most one of them, because the two getters test InnerImages in opposite ways.
			return (image != null || svgImage != null) ? new ViewInfoImageItem(image, svgImage) { SvgImageSize = svgImageSize } : null;
		}
		static Image GetAppointmentImage(AppointmentImageInfoCollection imageInfos, int index) {
			AppointmentImageInfo info = imageInfos[index];
			Image image = info.Image;
			if (image == null && !(imageInfos.InnerImages is SvgImageCollection))
				image = GetImageFromInnerImages(imageInfos, info.ImageIndex);
			return image;
		}
		static SvgImage GetAppointmentSvgImage(AppointmentImageInfoCollection imageInfos, int index, float? forcedScaleFactor, out Size? svgImageSize) {
			AppointmentImageInfo info = imageInfos[index];
			SvgImage svgImage = info.SvgImage;
			svgImageSize = null;
			if (svgImage == null && imageInfos.InnerImages is SvgImageCollection)
				svgImage = GetImageFromInnerSvgImages(imageInfos, info.ImageIndex, forcedScaleFactor, out svgImageSize);
			return svgImage;
		}
		static Image GetImageFromInnerImages(AppointmentImageInfoCollection/*!*/ imageInfos, int imageIndex) {
			return ImageCollection.GetImageListImage(imageInfos.InnerImages, imageIndex, null);
		}
		static SvgImage GetImageFromInnerSvgImages(AppointmentImageInfoCollection/*!*/ imageInfos, int imageIndex, float? forcedScaleFactor, out Size? svgImageSize) {
			SvgImageCollection svgImageCollection = imageInfos.InnerImages as SvgImageCollection;
			// The size and the image are read while the scope from
			// SafeForcedSvgImageCollectionDpiChange.Create, built with forcedScaleFactor, is open.
			using (SafeForcedSvgImageCollectionDpiChange.Create(svgImageCollection, forcedScaleFactor)) {
				// With three images, index -1 or 3 fails this check, so the method returns null
				// and the size is null.
				if (0 <= imageIndex && imageIndex < svgImageCollection.Count) {
					svgImageSize = svgImageCollection.ScaledImageSize;
					return svgImageCollection[imageIndex];
				}
				svgImageSize = null;
				return null;
			}
		}
		public AppointmentImageInfoCollection(AppointmentImageProvider imageProvider)
			: base(imageProvider) {
		}
		[Description("Gets or sets the source of images that can be displayed within appointments.")]
		public object Images { get; set; }
		[Description("Provides access to the collection of images used to draw an appointment. Intended for internal use.")]
		public object InnerImages {
			get { return Images != null ? Images : ImageProvider.DefaultAppointmentImages; }
		}
		/// <summary>
		/// The provider's raster image for the type is preferred. The SVG image is requested only
		/// when no raster image exists.
		/// </summary>
		protected internal override void SetImage(AppointmentImageType type, AppointmentImageInfo info) {
			info.Image = ImageProvider.GetAppointmentImage(type);
			if (info.Image == null)
				info.SvgImage = ImageProvider.GetAppointmentSvgImage(type);
		}
	}
	public class AppointmentViewInfoClockImageItem : ViewInfoImageItem {
		public AppointmentViewInfoClockImageItem(Image image)
			: base(image) {
		}
		public AppointmentViewInfoClockImageItem(Image image, SvgImage svgImage)
			: base(image, svgImage) {
		}
		DateTime time;
		public DateTime Time { get { return this.time; } set { this.time = value; } }
		Color arrowsColor;
		public Color ArrowsColor { get { return this.arrowsColor; } set { this.arrowsColor = value; } }
		/// <summary>
		/// The clock arrows are drawn over the base image only when the base draw did not clip the
		/// item.
		/// </summary>
		public override void Draw(GraphicsCache cache, IViewInfoItemPainter painter) {
			base.Draw(cache, painter);
			if (!WasClipped)
				ClockArrowsPainterHelper.DrawClockArrows(cache, this);
		}
	}
	public class AppointmentViewInfoClockTextItem : ViewInfoTextItem {
		/// <summary>
		/// Rectangle is a struct, so widening this copy leaves the caller's bounds unchanged. The
		/// measured text is then not limited by the available width.
		/// </summary>
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			availableBounds.Width = Int32.MaxValue;
			return base.CalcContentSize(cache, availableBounds);
		}
	}
}
