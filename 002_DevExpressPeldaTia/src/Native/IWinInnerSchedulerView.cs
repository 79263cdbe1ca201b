/*
 * An internal view hook that holds the last visible resource index and a resource per-pixel scroll
 * manager. It has a method to update that manager.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Native {
	interface IWinInnerSchedulerView {
		int LastVisibleResourceIndex { get;set; }
		IResourceScrollManager ResourcePerPixelScrollManager { get;set; }
		void UpdateResourcePerPixelScrollManager();
	}
}
