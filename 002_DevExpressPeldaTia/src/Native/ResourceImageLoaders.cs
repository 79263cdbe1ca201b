using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Utils.Svg;
namespace DevExpress.PeldaTia.Native {
	#region ExternalResourceImageLoader
	/// <summary>
	/// Loads the scheduler's images from the suite's images assembly, where the application has
	/// loaded it (resources named after the image, as PNG).
	/// </summary>
	public static class ExternalResourceImageLoader {
		const string ImagesAssemblyName = "DevExpress.Images";
		static Assembly FindImagesAssembly() {
			return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name.StartsWith(ImagesAssemblyName, StringComparison.Ordinal));
		}
		public static bool ImagesIsAvailable { get { return FindImagesAssembly() != null; } }
		public static Image LoadImage(string name) {
			Assembly assembly = FindImagesAssembly();
			if (assembly == null)
				return null;
			string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + name + ".png", StringComparison.OrdinalIgnoreCase));
			if (resourceName == null)
				return null;
			using (Stream stream = assembly.GetManifestResourceStream(resourceName))
				return new Bitmap(stream);
		}
		/// <summary>No SVG renderer is at hand, so SVG images are not loaded.</summary>
		public static SvgImage LoadSvgImage(string name) {
			return null;
		}
	}
	#endregion
	#region ResourceImageLoader
	/// <summary>Loads the images embedded in this assembly; SVG images are not loaded (no SVG renderer is at hand).</summary>
	public static class ResourceImageLoader {
		public static SvgImage LoadSvgImage(string name) {
			return null;
		}
	}
	#endregion
}
