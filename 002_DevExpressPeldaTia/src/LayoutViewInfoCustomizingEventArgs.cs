/*
 * Data for customizing one layout element's view info, given as an untyped object with its
 * LayoutElementKind. A handler may set ShouldRecalculateLayout, false by default, and a
 * GraphicsCache.
 */
using System;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia {
	public class LayoutViewInfoCustomizingEventArgs : EventArgs {
		object viewInfo;
		LayoutElementKind kind;
		public LayoutViewInfoCustomizingEventArgs(object viewInfo, LayoutElementKind kind) {
			this.viewInfo = viewInfo;
			this.kind = kind;
		}
		#region Properties
		public object ViewInfo { get { return viewInfo; } }
		public LayoutElementKind Kind { get { return kind; } }
		public bool ShouldRecalculateLayout { get; set; }
		public GraphicsCache Cache { get; set; }
		#endregion
	}
}
