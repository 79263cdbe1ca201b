// Stand-in for DevExpress.DalratraBars (outside assembly): the bar manager a form's popups are shown
// through, its dock control, and a popup container control that drops down under a button (handed on
// to System.Windows.Forms.ToolStripDropDown) and raises BeforePopup/CloseUp around it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.DalratraBars {
	/// <summary>The component that shows a form's bars and popups.</summary>
	public class BarManager : Component, IDXMenuManager {
		public BarManager() {
		}
		public BarManager(IContainer container) {
			if (container != null)
				container.Add(this);
		}
		public Control Form { get; set; }
		/// <summary>The menu manager given where it is a bar manager; else a new one for the control, held by the container.</summary>
		public static BarManager FindOrCreate<T>(T control, IDXMenuManager menuManager, IContainer container) where T : Control {
			BarManager result = menuManager as BarManager;
			if (result != null)
				return result;
			result = new BarManager(container);
			result.Form = control;
			return result;
		}
	}
	/// <summary>The strip a bar manager docks its bars in.</summary>
	public class BarDockControl : Control {
	}
	/// <summary>A container of controls shown as a popup under the control that drops it down.</summary>
	public class PopupControlContainer : UserControl, IDXDropDownControl {
		ToolStripDropDown dropDown;
		public BarManager Manager { get; set; }
		public BorderStyles BorderStyle { get; set; }
		public event CancelEventHandler BeforePopup;
		public event EventHandler CloseUp;
		/// <summary>Raises BeforePopup (which may cancel) and shows the container at the owner's point.</summary>
		public void Show(Control owner, Point location) {
			CancelEventArgs e = new CancelEventArgs();
			if (BeforePopup != null)
				BeforePopup(this, e);
			if (e.Cancel)
				return;
			if (dropDown == null) {
				dropDown = new ToolStripDropDown();
				dropDown.Padding = Padding.Empty;
				dropDown.Items.Add(new ToolStripControlHost(this) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = true });
				dropDown.Closed += (sender, args) => OnCloseUp();
			}
			if (AutoSize)
				Size = GetPreferredSize(Size.Empty);
			dropDown.Show(owner, location);
		}
		public void Hide() {
			if (dropDown != null && dropDown.Visible)
				dropDown.Close();
		}
		void OnCloseUp() {
			if (CloseUp != null)
				CloseUp(this, EventArgs.Empty);
		}
		protected override void Dispose(bool disposing) {
			if (disposing && dropDown != null) {
				dropDown.Dispose();
				dropDown = null;
			}
			base.Dispose(disposing);
		}
	}
}
