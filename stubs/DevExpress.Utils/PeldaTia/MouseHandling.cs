// Stand-in for DevExpress.Utils (outside assembly): platform-neutral mouse arguments, the mouse
// handler base and the mouse handler service that passes a control's mouse events on to it, and
// the auto-scroller that scrolls while the mouse rests in one of its hot zones during a drag.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Portable.Input;
namespace DevExpress.Portable.Input {
	/// <summary>Mouse buttons, with the values of the WinForms ones.</summary>
	[Flags]
	public enum PortableMouseButtons { None = 0, Left = 0x100000, Right = 0x200000, Middle = 0x400000, XButton1 = 0x800000, XButton2 = 0x1000000 }
	/// <summary>A mouse event: its button, clicks, position and wheel delta, with the WinForms arguments it came from (if any).</summary>
	public class PortableMouseEventArgs : EventArgs {
		public PortableMouseEventArgs(PortableMouseButtons button, int clicks, int x, int y, int delta) {
			Button = (MouseButtons)button;
			Clicks = clicks;
			X = x;
			Y = y;
			Delta = delta;
		}
		public PortableMouseEventArgs(MouseEventArgs e)
			: this((PortableMouseButtons)e.Button, e.Clicks, e.X, e.Y, e.Delta) {
			OriginalEventArgs = e;
		}
		public MouseButtons Button { get; private set; }
		public int Clicks { get; private set; }
		public int X { get; private set; }
		public int Y { get; private set; }
		public int Delta { get; private set; }
		public Point Location { get { return new Point(X, Y); } }
		public object OriginalEventArgs { get; private set; }
	}
}
namespace DevExpress.Utils {
	/// <summary>Handles the mouse events of a control; the base does nothing with them.</summary>
	public abstract class MouseHandler {
		public virtual void OnMouseMove(PortableMouseEventArgs e) { }
		public virtual void OnMouseDown(PortableMouseEventArgs e) { }
		public virtual void OnMouseUp(PortableMouseEventArgs e) { }
		public virtual void OnMouseWheel(PortableMouseEventArgs e) { }
	}
	/// <summary>
	/// An area of a control where the resting mouse makes the auto-scroller scroll: its bounds are
	/// worked out when the scroller starts (and may be moved off the start point), and it is active
	/// while the mouse is in them.
	/// </summary>
	public abstract class AutoScrollerHotZone {
		protected AutoScrollerHotZone(MouseHandler mouseHandler) {
			MouseHandler = mouseHandler;
		}
		public MouseHandler MouseHandler { get; private set; }
		public Rectangle Bounds { get; protected set; }
		/// <summary>Works the bounds out for a drag that starts at the point; false when the zone is empty.</summary>
		public virtual bool Initialize(Point mousePosition) {
			Bounds = AdjustHotZoneBounds(CalculateHotZoneBounds(), mousePosition);
			return !Bounds.IsEmpty;
		}
		protected abstract Rectangle CalculateHotZoneBounds();
		protected virtual Rectangle AdjustHotZoneBounds(Rectangle bounds, Point mousePosition) {
			return bounds;
		}
		public virtual bool CanActivate(Point mousePosition) {
			return Bounds.Contains(mousePosition);
		}
		public abstract void PerformAutoScroll();
	}
	/// <summary>
	/// Scrolls while the mouse rests in a hot zone: Start fills the zones (PopulateHotZones) and
	/// works their bounds out, each mouse move picks the active zone, and each timer tick (or
	/// PerformScroll) asks it to scroll.
	/// </summary>
	public abstract class AutoScroller : IDisposable {
		readonly List<AutoScrollerHotZone> hotZones = new List<AutoScrollerHotZone>();
		readonly Timer timer = new Timer { Interval = 50 };
		protected AutoScroller(MouseHandler mouseHandler) {
			MouseHandler = mouseHandler;
			timer.Tick += (sender, e) => PerformScroll();
		}
		public MouseHandler MouseHandler { get; private set; }
		protected List<AutoScrollerHotZone> HotZones { get { return hotZones; } }
		public AutoScrollerHotZone ActiveHotZone { get; private set; }
		public bool IsActive { get; private set; }
		protected abstract void PopulateHotZones();
		public virtual void Start(Point mousePosition) {
			hotZones.Clear();
			PopulateHotZones();
			hotZones.RemoveAll(zone => !zone.Initialize(mousePosition));
			IsActive = true;
			timer.Start();
		}
		public virtual void Stop() {
			timer.Stop();
			IsActive = false;
			ActiveHotZone = null;
			hotZones.Clear();
		}
		public virtual void OnMouseMove(Point mousePosition) {
			if (IsActive)
				ActiveHotZone = CalculateActiveHotZone(mousePosition);
		}
		protected internal virtual AutoScrollerHotZone CalculateActiveHotZone(Point pt) {
			foreach (AutoScrollerHotZone zone in hotZones)
				if (zone.CanActivate(pt))
					return zone;
			return null;
		}
		/// <summary>One scroll step of the active zone, if any.</summary>
		public void PerformScroll() {
			if (ActiveHotZone != null)
				ActiveHotZone.PerformAutoScroll();
		}
		public void Dispose() {
			Stop();
			timer.Dispose();
		}
	}
}
namespace DevExpress.Services {
	/// <summary>The service a control hands its mouse events to.</summary>
	public interface IMouseHandlerService {
		void OnMouseMove(PortableMouseEventArgs e);
		void OnMouseDown(PortableMouseEventArgs e);
		void OnMouseUp(PortableMouseEventArgs e);
		void OnMouseWheel(PortableMouseEventArgs e);
	}
}
namespace DevExpress.Services.Implementation {
	using DevExpress.Utils;
	/// <summary>Passes the mouse events on to a mouse handler.</summary>
	public class MouseHandlerService : IMouseHandlerService {
		public MouseHandlerService(MouseHandler handler) {
			Handler = handler;
		}
		protected MouseHandler Handler { get; private set; }
		public virtual void OnMouseMove(PortableMouseEventArgs e) { Handler.OnMouseMove(e); }
		public virtual void OnMouseDown(PortableMouseEventArgs e) { Handler.OnMouseDown(e); }
		public virtual void OnMouseUp(PortableMouseEventArgs e) { Handler.OnMouseUp(e); }
		public virtual void OnMouseWheel(PortableMouseEventArgs e) { Handler.OnMouseWheel(e); }
	}
}
