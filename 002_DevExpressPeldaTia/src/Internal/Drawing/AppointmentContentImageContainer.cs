/*
 * Supplies the default appointment images, as either an SVG or a raster collection, wrapped in an
 * AppointmentImageProvider. CreateImages picks the source: the external resource loader when it
 * has images, otherwise embedded resources, and SVG whenever default SVG images are allowed.
 * Collections are cached per thread in static fields. The exception is when the external loader
 * supplies SVG images; then each instance loads its own.
 */
using System;
using DevExpress.Utils;
using System.Reflection;
using DevExpress.Utils.Controls;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Svg;
using DevExpress.DalratraEditors;
using System.Drawing;

namespace DevExpress.PeldaTia.Internal.Drawing {
	internal class AppointmentContentImageContainer : IDisposable {
		#region static
		/// <summary>
		/// ThreadStatic gives each thread its own cached collections, so instances created on
		/// different threads do not share image objects.
		/// </summary>
		[ThreadStatic]
		static ImageCollection defaultAppointmentImages;
		[ThreadStatic]
		static SvgImageCollection defaultSvgAppointmentImages;
		public static SvgPalette CreateAppointmentImageSvgPalette(Color color) {
			if (color == Color.Empty) return null;
			SvgPalette svgPalette = new SvgPalette();
			svgPalette.Colors.Add(new SvgColor("Black", color));
			svgPalette.Opacity = 0.5;
			return svgPalette;
		}
		static readonly string[] imageNames = new string[] {
			"AppointmentDayClock",
			"AppointmentNightClock",
			"AppointmentOccurrence",
			"AppointmentChangedOccurrence",
			"AppointmentReminder"
		};
		#endregion
		public AppointmentContentImageContainer(Color color)
			: base() {
			CreateImages(color);
		}
		public AppointmentImageProvider AppointmentImageProvider { get; private set; }
		public virtual ImageCollection DefaultAppointmentImages { get { return AppointmentImageProvider.DefaultAppointmentImages; } }
		void CreateImages(Color color) {
			// True only for external SVG images; that combination bypasses the per-thread cache on
			// both read and write.
			bool isDefaultImageCollections = ExternalResourceImageLoader.ImagesIsAvailable && WindowsFormsSettings.GetAllowDefaultSvgImages();
			ImageCollection defaultImages = !isDefaultImageCollections ? defaultAppointmentImages : null;
			SvgImageCollection defaultSvgImages = !isDefaultImageCollections ? defaultSvgAppointmentImages : null;
			// Images are loaded only on a cache miss; the name-driven branches load the five
			// entries of imageNames in order.
			if (defaultImages == null && defaultSvgImages == null) {
				if (ExternalResourceImageLoader.ImagesIsAvailable) {
					if (WindowsFormsSettings.GetAllowDefaultSvgImages()) {
						defaultSvgImages = new SvgImageCollection();
						foreach(string name in imageNames) {
							SvgImage image = ExternalResourceImageLoader.LoadSvgImage(name);
							defaultSvgImages.Add(image);
						}
					}
					else {
						defaultImages = new ImageCollection();
						foreach(string name in imageNames) {
							Image image = ExternalResourceImageLoader.LoadImage(name);
							defaultImages.AddImage(image);
						}
					}
				} else if(WindowsFormsSettings.GetAllowDefaultSvgImages()) {
					defaultSvgImages = new SvgImageCollection();
					foreach (string name in imageNames) {
						SvgImage image = ResourceImageLoader.LoadSvgImage(name);
						defaultSvgImages.Add(image);
					}
				} else {
					// With neither SVG nor an external loader, the raster images come from one
					// embedded resource with a 15x15 image size.
					defaultImages = ImageHelper.CreateImageCollectionFromResources("DevExpress.PeldaTia.Images.appointment_images.png",
						Assembly.GetExecutingAssembly(), new Size(15, 15));
				}
			}
			if (!isDefaultImageCollections) {
				defaultAppointmentImages = defaultImages;
				defaultSvgAppointmentImages = defaultSvgImages;
			}
			// The provider receives whichever collection was built or cached; the other one stays
			// null.
			AppointmentImageProvider = new AppointmentImageProvider(defaultImages, defaultSvgImages);
		}
		public void Dispose() {
		}
		SvgPalette GetAppointmentImageSvgPalette(Color color) {
			if (color == Color.Empty) return null;
			SvgPalette svgPalette = new SvgPalette();
			svgPalette.Colors.Add(new SvgColor("Black", color));
			svgPalette.Opacity = 0.5;
			return svgPalette;
		}
	}
}
