using System.ComponentModel;
using System.Linq;
using DevExpress.PeldaTia.Buttons.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	public partial class SchedulerControl {
		SchedulerPaintStyleCollection paintStyles;
		SchedulerDraggingAnimator draggingAnimator;
		/// <summary>The looks the control can be painted in; the collection owns them.</summary>
		[Browsable(false)]
		public SchedulerPaintStyleCollection PaintStyles {
			get {
				if (paintStyles == null) {
					paintStyles = new SchedulerPaintStyleCollection();
					RegisterPaintStyles();
				}
				return paintStyles;
			}
		}
		/// <summary>The look the views are painted in: the first style that is available here; null when none is.</summary>
		[Browsable(false)]
		public SchedulerPaintStyle PaintStyle { get { return PaintStyles.FirstOrDefault(x => x.IsAvailable); } }
		/// <summary>The looks the control offers: ultra flat, Windows XP (where themes are on) and Office 2003.</summary>
		protected virtual void RegisterPaintStyles() {
			RegisterPaintStyle(new SchedulerUltraFlatPaintStyle());
			RegisterPaintStyle(new SchedulerWindowsXPPaintStyle());
			RegisterPaintStyle(new SchedulerOffice2003PaintStyle());
		}
		/// <summary>Takes a style in: it paints this control from now on (when it is the first available one).</summary>
		protected void RegisterPaintStyle(SchedulerPaintStyle paintStyle) {
			paintStyle.Scheduler = this;
			PaintStyles.Add(paintStyle);
		}
		/// <summary>The style of the control's frame.</summary>
		[Category("Appearance"), DefaultValue(DevExpress.DalratraEditors.Controls.BorderStyles.Default)]
		public DevExpress.DalratraEditors.Controls.BorderStyles BorderStyle { get; set; }
		/// <summary>A new painter of the active view in the control's paint style.</summary>
		internal ViewPainter CreateActiveViewPainter() {
			return ActiveView.CreatePainter(PaintStyle);
		}
		/// <summary>Repaints the control while appointments are dragged over it.</summary>
		internal SchedulerDraggingAnimator DraggingAnimator {
			get {
				if (draggingAnimator == null)
					draggingAnimator = new SchedulerDraggingAnimator(this);
				return draggingAnimator;
			}
		}
		/// <summary>Whether a drag is running whose frames are drawn by the dragging animator.</summary>
		internal bool ShouldDrawDraggingAnimation { get { return draggingAnimator != null && draggingAnimator.IsDragging; } }
		/// <summary>Raised when a button of a tab area or tab header is clicked; a handler that sets Cancel takes the click over.</summary>
		internal event SchedulerButtonClickEventHandler SchedulerButtonClick;
		/// <summary>Whether a handler took the click of the button over (so its own command is not run).</summary>
		internal bool RaiseSchedulerButtonClick(SchedulerButtonViewInfo buttonInfo) {
			SchedulerButtonClickEventHandler handler = SchedulerButtonClick;
			if (handler == null)
				return false;
			SchedulerButtonClickEventArgs args = new SchedulerButtonClickEventArgs(buttonInfo.Resource, buttonInfo.ResourceCategory);
			handler(buttonInfo.Button, args);
			return args.Cancel;
		}
		void DisposePaintStyles() {
			if (paintStyles != null)
				paintStyles.Dispose();
			paintStyles = null;
			if (draggingAnimator != null)
				draggingAnimator.Dispose();
			draggingAnimator = null;
		}
	}
}
namespace DevExpress.PeldaTia {
	public abstract partial class SchedulerViewBase {
		/// <summary>Whether the view shows its resources as tabs: grouped by resource, with the tab display style chosen.</summary>
		protected internal virtual bool CanShowResourceTab() {
			return ActualGroupType == SchedulerGroupType.Resource && Control.OptionsView.ResourceCategories.ResourceDisplayStyle == ResourceDisplayStyle.Tabs;
		}
		/// <summary>Whether the view lays its resources out by category: it shows resource categories.</summary>
		protected internal virtual bool CanGroupByCategory() {
			return FilteredResourceCategories.Count > 0;
		}
	}
}
