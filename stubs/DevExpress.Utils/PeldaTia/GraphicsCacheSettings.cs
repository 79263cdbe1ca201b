// Stand-in for DevExpress.Utils (outside assembly): the settings a graphics cache takes from its pool: the skin it
// paints with, and DirectX painting, which does not exist here (a cache always paints through GDI+).
namespace DevExpress.Utils.Drawing {
	public static class GraphicsCacheSettings {
		/// <summary>The cache paints with the named skin from now on.</summary>
		public static void SetActiveSkinInfo(this GraphicsCache cache, string skinName, string paletteName) {
			cache.ActiveSkinName = skinName;
		}
		/// <summary>No DirectX painting here: the cache goes on painting through GDI+.</summary>
		public static void EnableDirectXPaint(this GraphicsCache cache, DevExpress.Utils.DirectXPaint.DirectXPaint directXPaint) {
		}
	}
}
