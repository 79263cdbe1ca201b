/*
 * Decides when mouse movement may close an appointment flyout. The pointer must first enter the
 * flyout bounds, which is remembered permanently. After that, closing is allowed whenever the
 * pointer is outside. Before the first entry it never allows closing.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	class AppointmentFlyoutVisibilityController : IFlyoutPanelPopupControllerEx {
		bool mouseOverTheForm;
		readonly System.Windows.Forms.Control flyoutContent;
		FlyoutPanelPopupControllerContext context;
		FlyoutPanel panel;
		public AppointmentFlyoutVisibilityController(System.Windows.Forms.Control flyoutContent, FlyoutPanel panel) {
			this.mouseOverTheForm = false;
			this.flyoutContent = flyoutContent;
			this.panel = panel;
		}
		void IFlyoutPanelPopupControllerEx.SetContext(FlyoutPanelPopupControllerContext context) {
			this.context = context;
		}
		bool IFlyoutPanelPopupController.AllowCloseOnMouseMove(Rectangle bounds, Point pt) {
			// The pointer outside from the start returns false. Once it is inside, the flag
			// latches, so leaving later returns true.
			bool mouseOverTheForm = bounds.Contains(pt);
			if (!this.mouseOverTheForm)
				this.mouseOverTheForm = mouseOverTheForm;
			return this.mouseOverTheForm && !mouseOverTheForm;
		}
	}
}
