/*
 * Forwards mouse move, leave, up and down events from the scheduler to the button panels in the
 * active view's resource headers. Each call rereads the view info and passes the wrapped WinForms
 * MouseEventArgs. That argument is null if the original arguments are not of that type.
 */
#region Using Directives

using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Drawing;

#endregion

namespace DevExpress.PeldaTia.Internal {
	class SchedulerButtonMouseHandler {
		public SchedulerButtonMouseHandler(SchedulerControl scheduler) {
			Scheduler = scheduler;
		}

		SchedulerControl Scheduler { get; }

		SchedulerViewInfoBase ViewInfo { get { return Scheduler.ActiveView.ViewInfo; } }
		public void OnMouseMove(PortableMouseEventArgs e) {
			foreach(var buttonsPanel in GetButtonsPanels()) {
				buttonsPanel.OnMouseMove(e.OriginalEventArgs as MouseEventArgs);
			}
		}
		public void OnMouseLeave() {
			foreach(var buttonsPanel in GetButtonsPanels()) {
				buttonsPanel.OnMouseLeave();
			}
		}

		public void OnMouseUp(PortableMouseEventArgs e) {
			foreach(var buttonsPanel in GetButtonsPanels()) {
				buttonsPanel.OnMouseUp(e.OriginalEventArgs as MouseEventArgs);
			}
		}
		public void OnMouseDown(PortableMouseEventArgs e) {
			foreach(var buttonsPanel in GetButtonsPanels()) {
				buttonsPanel.OnMouseDown(e.OriginalEventArgs as MouseEventArgs);
			}
		}

		/// <summary>
		/// Yields each tab area's own panel followed by the panels of its tabs. Enumeration stops
		/// at the first header that is not a TabArea, so any headers after it are skipped.
		/// </summary>
		IEnumerable<IButtonsPanelHandler> GetButtonsPanels() {
			foreach(SchedulerHeader header in ViewInfo.ResourceHeaders) {
				var tabArea = header as TabArea;
				if(tabArea == null)
					break;
				yield return tabArea.ButtonsPanel.Handler;
				foreach(SchedulerHeaderTab tab in tabArea.HeaderTabs) {
					yield return tab.ButtonsPanel.Handler;
				}
			}
		}
	}
}
