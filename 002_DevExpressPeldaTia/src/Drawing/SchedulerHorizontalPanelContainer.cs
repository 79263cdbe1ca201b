/*
 * Lays out a horizontal panel as a strip along the bottom of the client area, mirrored for
 * right-to-left layout through the painter's converter. It also reports how much height the panel
 * and its separator take from the client area.
 */
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHorizontalPanelContainer : SchedulerPanelContainer {
		public int HorizontalSeparatorHeight { get { return IsVisible ? Painter.ViewAndScrollbarHorizontalSeparatorHeight : 0; } }
		public SchedulerHorizontalPanelContainer(SchedulerControl control, bool visibility, bool isInFront, int panelHeight)
			: base(control, visibility, isInFront, panelHeight) {
		}
		public override Rectangle CalculateBounds(Rectangle clientBounds, int horizontalOffset) {
			// PanelSize is used even when the panel is hidden. For example, client (0,0,500,300)
			// with size 17 and offset 17 gives (0,283,483,17) before mirroring.
			int panelHeight = PanelSize;
			return CoordConverter.Transform(clientBounds, new Rectangle(clientBounds.Left, 
				clientBounds.Bottom - panelHeight, clientBounds.Width - horizontalOffset, panelHeight));
		}
		public override Rectangle ExcludeBoundsFromClientBounds(Rectangle clientBounds) {
			SchedulerControl control = ControlActiveView.Control;
			int cornerSize = 0;
			// The corner is kept unless a touch scroll bar is in use without a visible horizontal
			// resource navigator.
			if(!control.IsTouchScrollBar || (control.ResourceNavigator.Visible && !control.ResourceNavigator.Vertical))
				cornerSize = CornerSize;
			return RectUtils.CutFromBottom(clientBounds, cornerSize + HorizontalSeparatorHeight);
		}
		protected override Rectangle CalculateSeparatorBounds(Rectangle viewBounds, int horizontalOffset) {
			// The separator sits just below the view bounds, and its width grows by the offset
			// rather than shrinking.
			return new Rectangle(viewBounds.Left, viewBounds.Bottom, viewBounds.Width + horizontalOffset, HorizontalSeparatorHeight);
		}
	}
}
