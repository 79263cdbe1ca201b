using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Services;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// The control hands its mouse events to the mouse handler service (registered with its
	/// services, so that it can be replaced), which passes them on to the mouse handler.
	/// </summary>
	public partial class SchedulerControl {
		WinFormsSchedulerMouseHandler mouseHandler;
		[Browsable(false)]
		public WinFormsSchedulerMouseHandler MouseHandler {
			get {
				if (mouseHandler == null)
					mouseHandler = new WinFormsSchedulerMouseHandler(this);
				return mouseHandler;
			}
		}
		IMouseHandlerService MouseHandlerService { get { return GetService<IMouseHandlerService>(); } }
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			IMouseHandlerService service = MouseHandlerService;
			if (service != null)
				service.OnMouseMove(new PortableMouseEventArgs(e));
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			IMouseHandlerService service = MouseHandlerService;
			if (service != null)
				service.OnMouseDown(new PortableMouseEventArgs(e));
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			IMouseHandlerService service = MouseHandlerService;
			if (service != null)
				service.OnMouseUp(new PortableMouseEventArgs(e));
		}
		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			IMouseHandlerService service = MouseHandlerService;
			if (service != null)
				service.OnMouseWheel(new PortableMouseEventArgs(e));
		}
		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			base.OnMouseDoubleClick(e);
			IMouseHandlerServiceEx service = MouseHandlerService as IMouseHandlerServiceEx;
			if (service != null)
				service.OnMouseDoubleClick(new PortableMouseEventArgs(e));
		}
		protected override void OnMouseLeave(System.EventArgs e) {
			base.OnMouseLeave(e);
			if (mouseHandler != null)
				mouseHandler.OnMouseLeave();
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	public abstract partial class SchedulerViewInfoBase {
		/// <summary>What the mouse is over in the view (set by the mouse handler), for the context buttons of appointments; null when it is outside.</summary>
		public SchedulerHitInfo ContextItemHoverInfo { get; set; }
		/// <summary>A new collection of the view's appointment boxes.</summary>
		public AppointmentViewInfoCollection CopyAllAppointmentViewInfos() {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			foreach (AppointmentViewInfo viewInfo in AppointmentViewInfos)
				result.Add(viewInfo);
			return result;
		}
		/// <summary>The hot zones in which the auto-scroller scrolls the view during a drag; none here.</summary>
		protected internal virtual AutoScrollerHotZoneCollection PopulateHotZones() {
			return new AutoScrollerHotZoneCollection();
		}
	}
}
