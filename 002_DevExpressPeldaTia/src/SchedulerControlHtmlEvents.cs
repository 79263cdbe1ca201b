/*
 * Declares the mouse events of elements in the views' HTML templates. Each internal Raise method
 * forwards its arguments unchanged to one public event through a single private helper, with the
 * control as sender.
 */
using System;
using DevExpress.Utils.Html;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>The mouse events of the elements of the views' HTML templates (see ViewBaseHtmlContext).</summary>
	public partial class SchedulerControl {
		public event EventHandler<DxHtmlElementMouseEventArgs> HtmlElementMouseOut;
		public event EventHandler<DxHtmlElementMouseEventArgs> HtmlElementMouseDown;
		public event EventHandler<DxHtmlElementMouseEventArgs> HtmlElementMouseOver;
		public event EventHandler<DxHtmlElementMouseEventArgs> HtmlElementMouseMove;
		public event EventHandler<DxHtmlElementMouseEventArgs> HtmlElementMouseUp;
		public event EventHandler<DxHtmlElementMouseEventArgs> HtmlElementMouseClick;
		internal void RaiseHtmlElementMouseOut(DxHtmlElementMouseEventArgs e) {
			RaiseHtmlElementEvent(HtmlElementMouseOut, e);
		}
		internal void RaiseHtmlElementMouseDown(DxHtmlElementMouseEventArgs e) {
			RaiseHtmlElementEvent(HtmlElementMouseDown, e);
		}
		internal void RaiseHtmlElementMouseOver(DxHtmlElementMouseEventArgs e) {
			RaiseHtmlElementEvent(HtmlElementMouseOver, e);
		}
		internal void RaiseHtmlElementMouseMove(DxHtmlElementMouseEventArgs e) {
			RaiseHtmlElementEvent(HtmlElementMouseMove, e);
		}
		internal void RaiseHtmlElementMouseUp(DxHtmlElementMouseEventArgs e) {
			RaiseHtmlElementEvent(HtmlElementMouseUp, e);
		}
		internal void RaiseHtmlElementMouseClick(DxHtmlElementMouseEventArgs e) {
			RaiseHtmlElementEvent(HtmlElementMouseClick, e);
		}
		/// <summary>
		/// The caller passes the event's delegate as read at that moment, so the test and the call
		/// use one snapshot. With no handler attached, the arguments come back untouched.
		/// </summary>
		void RaiseHtmlElementEvent(EventHandler<DxHtmlElementMouseEventArgs> handler, DxHtmlElementMouseEventArgs e) {
			if (handler != null)
				handler(this, e);
		}
	}
	#endregion
}
