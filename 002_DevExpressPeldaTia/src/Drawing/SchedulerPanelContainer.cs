/*
 * Base for panels placed beside the scheduler view. It fixes the control, visibility, front flag
 * and size at construction. Subclasses supply the panel, separator and client-area rectangles, and
 * the panel and separator rectangles are mirrored through the active view painter's coordinate
 * converter.
 */
using System.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	public abstract class SchedulerPanelContainer {
		readonly SchedulerControl control;
		readonly bool isVisible;
		readonly bool isInFront;
		readonly int panelSize;
		#region Properties
		protected SchedulerViewBase ControlActiveView { get { return control.ActiveView; } }
		/// <summary>
		/// Fetched from the control on every access rather than stored, so CoordConverter is looked
		/// up the same way each time.
		/// </summary>
		protected ViewPainter Painter { get { return control.CreateActiveViewPainter(); } }
		protected SchedulerCoordConverter CoordConverter { get { return Painter.CoordConverter; } }
		protected bool IsVisible { get { return isVisible; } }
		protected int PanelSize { get { return panelSize; } }
		public bool IsInFront { get { return isInFront; } }
		/// <summary>
		/// This is the space reserved for the corner, which equals the panel size while visible and
		/// 0 while hidden.
		/// </summary>
		public int CornerSize { get { return IsVisible ? PanelSize : 0; } }
		#endregion
		protected SchedulerPanelContainer(SchedulerControl control, bool visibility, bool isInFront, int panelSize) {
			this.control = control;
			this.isVisible = visibility;
			this.isInFront = isInFront;
			this.panelSize = panelSize;
		}
		public Rectangle CalculateViewAndContainerSeparatorBounds(Rectangle viewBounds, int offset) {
			// A hidden panel yields Rectangle.Empty. Otherwise the subclass rectangle is mirrored
			// against the view bounds.
			return IsVisible ? CoordConverter.Transform(viewBounds, CalculateSeparatorBounds(viewBounds, offset)) : Rectangle.Empty;
		}
		public abstract Rectangle CalculateBounds(Rectangle clientBounds, int offset);
		public abstract Rectangle ExcludeBoundsFromClientBounds(Rectangle clientBounds);
		protected abstract Rectangle CalculateSeparatorBounds(Rectangle viewBounds, int offset);
	}
}
