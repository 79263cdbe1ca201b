/*
 * Keeps one GraphicsCache per thread, built on the screen Graphics from
 * Graphics.FromHwnd(IntPtr.Zero) and held only through a weak reference, so the cache is rebuilt
 * once the collector has reclaimed it. Both getters share that one field. GetCache also brings a
 * reused cache to the caller's DPI scale and can set skin info, while GetDPIUnsafeCache returns
 * whatever cache exists, whatever scale it carries.
 */
using System;
using DevExpress.Utils.Drawing;
using System.Drawing;
using DevExpress.Utils.DirectXPaint;
using DevExpress.Utils.DPI;
using DevExpress.Skins;

namespace DevExpress.PeldaTia {
	static class GraphicsCachePool {
		/// <summary>
		/// ThreadStatic gives each thread its own reference, and the field starts as null on every
		/// thread, so the first call on a thread always builds a cache.
		/// </summary>
		[ThreadStatic]
		static System.WeakReference<GraphicsCache> threadCache;
		public static GraphicsCache GetDPIUnsafeCache() {
			GraphicsCache cache = null;
			if (threadCache == null || !threadCache.TryGetTarget(out cache)) {
				var g = Graphics.FromHwnd(IntPtr.Zero);
				cache = new GraphicsCache(g);
				threadCache = new System.WeakReference<GraphicsCache>(cache);
			}
			return cache;
		}
		public static GraphicsCache GetCache(ScaleHelper scaleDpi, DirectXPaint directXPaint, ISkinProvider skinProvider = null) {
			GraphicsCache cache = null;
			if (threadCache == null || !threadCache.TryGetTarget(out cache)) {
				var g = Graphics.FromHwnd(IntPtr.Zero);
				cache = new GraphicsCache(g, scaleDpi);
				// DirectX painting is applied only when a new cache is built; a reused cache keeps
				// the paint mode it was created with.
				if (directXPaint != null)
					cache.EnableDirectXPaint(directXPaint);
				threadCache = new System.WeakReference<GraphicsCache>(cache);
			}
			else
				EnsureDPI(cache, scaleDpi);
			if(skinProvider != null)
				cache.SetActiveSkinInfo(skinProvider.SkinName, "");
			return cache;
		}
		private static void EnsureDPI(GraphicsCache cache, ScaleHelper scaleDpi) {
			// The scale is reassigned only when the horizontal factor or the DPI differs. A cache
			// whose ScaleDPI is null compares as unequal here, so it receives the caller's scale.
			if (cache.ScaleDPI?.ScaleFactorHorz != scaleDpi.ScaleFactorHorz || cache.ScaleDPI?.ScaleDpi != scaleDpi.ScaleDpi)
				cache.ScaleDPI = scaleDpi;
		}
	}
}
