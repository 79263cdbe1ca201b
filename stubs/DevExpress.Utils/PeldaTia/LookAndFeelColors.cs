// Stand-in for DevExpress.Utils (outside assembly): what supplies a look and feel; colours named after
// the skin ("@Name"), resolved in the common skin of a look and feel (no skins ship: a name no skin
// holds resolves to Color.Empty); a per-owner, per-thread cache of parsed templates; template images
// looked up by index or key in an image source.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
namespace DevExpress.LookAndFeel {
	public interface ILookAndFeelProvider {
		UserLookAndFeel LookAndFeel { get; }
	}
}
namespace DevExpress.Utils.Colors {
	public static class ColorCreator {
		/// <summary>A colour by its name: a known colour, or a skin colour when the name starts with @.</summary>
		public static Color Create(string name) {
			return Color.FromName(name);
		}
	}
	public static class DXSkinColorHelper {
		public static Color GetDXSkinColor(Color color, DevExpress.Skins.ISkinProvider provider) {
			if (color.IsKnownColor || !color.Name.StartsWith("@"))
				return color;
			return DevExpress.Skins.CommonSkins.GetSkin(provider).Colors.GetColor(color.Name.Substring(1));
		}
	}
}
namespace DevExpress.Utils.Html {
	/// <summary>Parsed templates by key, one cache per owner and thread.</summary>
	public class DxHtmlElementCache {
		static readonly Dictionary<Tuple<object, int>, DxHtmlElementCache> caches = new Dictionary<Tuple<object, int>, DxHtmlElementCache>();
		readonly Dictionary<int, Dom.DxHtmlDocumentRootNode> nodes = new Dictionary<int, Dom.DxHtmlDocumentRootNode>();
		public static DxHtmlElementCache GetThreadSafeCache(object owner) {
			Tuple<object, int> key = Tuple.Create(owner, Thread.CurrentThread.ManagedThreadId);
			lock (caches) {
				DxHtmlElementCache cache;
				if (!caches.TryGetValue(key, out cache))
					caches.Add(key, cache = new DxHtmlElementCache());
				return cache;
			}
		}
		public Dom.DxHtmlDocumentRootNode Get(int key) {
			Dom.DxHtmlDocumentRootNode node;
			return nodes.TryGetValue(key, out node) ? node : null;
		}
		public void Add(int key, Dom.DxHtmlDocumentRootNode node) {
			nodes[key] = node;
		}
	}
}
namespace DevExpress.Utils.Text {
	/// <summary>Images of a template looked up by id in an image source: an index, or a key of an image list.</summary>
	public static class HtmlImageCollectionHelper {
		public static object GetImageObject(object images, string imageId) {
			int index;
			if (int.TryParse(imageId, out index))
				return DevExpress.Utils.ImageCollection.GetImageListImage(images, index, null);
			ImageList list = images as ImageList;
			return list != null && list.Images.ContainsKey(imageId) ? list.Images[imageId] : null;
		}
	}
}
