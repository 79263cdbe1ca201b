/*
 * An in-place subject editor. It is initialized from event args and activated with subject text
 * and a flag for a new appointment, and GetSubject reads the text back. It can be deactivated,
 * positioned and disposed, and it reports focus loss, key presses and close button clicks as
 * events.
 */
#region Using Directives
using System;
using DevExpress.PeldaTia;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
#endregion

namespace DevExpress.PeldaTia.Native {
	#region IInplaceEditor
	public interface IInplaceEditor {
		void Initialize(SchedulerInplaceEditorEventArgs inplaceEditorArgs);
		void Activate(string subject, bool isNewAppointment);
		void Deactivate();
		void Dispose();
		void SetBounds(Rectangle bounds);
		string GetSubject();
		event EventHandler LostFocus;
		event KeyEventHandler KeyDown;
		event MouseEventHandler CloseButtonClick;
	}
	#endregion
}
