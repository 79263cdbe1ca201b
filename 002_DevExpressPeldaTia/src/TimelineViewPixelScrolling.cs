using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region TimelineView (pixel scrolling)
	/// <summary>The timeline's rows scrolled by pixels through its WinForms inner view's manager.</summary>
	public partial class TimelineView {
		internal WinInnerTimelineView WinInnerView { get { return InnerView as WinInnerTimelineView; } }
		internal override IResourceScrollManager ResourcePerPixelScrollManager { get { return WinInnerView?.ResourcePerPixelScrollManager; } }
		partial void OnResourceHeightChanged() {
			WinInnerView?.UpdateResourcePerPixelScrollManager();
		}
	}
	#endregion
}
