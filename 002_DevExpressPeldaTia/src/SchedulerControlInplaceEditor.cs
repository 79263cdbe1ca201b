using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>The in-place editor: a character typed in the control opens it on the selection (see InplaceEditController).</summary>
	public partial class SchedulerControl {
		InplaceEditController inplaceEditController;
		[Browsable(false)]
		public InplaceEditController InplaceEditController { get { return inplaceEditController ?? (inplaceEditController = new InplaceEditController(this)); } }
		/// <summary>Raised before the in-place editor opens: a handler may put another editor in InplaceEditor, or null to open none.</summary>
		public event InplaceEditorEventHandler InplaceEditorShowing;
		protected internal virtual void RaiseInplaceEditorShowing(InplaceEditorEventArgs e) {
			if (InplaceEditorShowing != null)
				InplaceEditorShowing(this, e);
		}
		protected override void OnKeyPress(KeyPressEventArgs e) {
			base.OnKeyPress(e);
			if (!e.Handled && !Char.IsControl(e.KeyChar) && InplaceEditController.ShowForSelection(e.KeyChar.ToString()))
				e.Handled = true;
		}
	}
	#endregion
}
