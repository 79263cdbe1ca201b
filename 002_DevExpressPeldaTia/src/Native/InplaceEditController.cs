using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Services.Internal;

namespace DevExpress.PeldaTia.Native {
	#region InplaceEditController
	/// <summary>
	/// Opens the in-place editor of the control and ends it: a character typed on the selected
	/// appointment edits its subject, on the selected cells it starts a new appointment over them
	/// (where the restriction service allows); InplaceEditorShowing may replace or drop the editor.
	/// Enter and losing focus commit the subject, Escape and the editor's close button cancel it.
	/// </summary>
	public class InplaceEditController {
		readonly SchedulerControl control;
		InplaceEditorEventArgs editorArgs;
		IInplaceEditor editor;
		Appointment appointment;
		bool isNewAppointment;
		public InplaceEditController(SchedulerControl control) {
			this.control = control;
		}
		public bool IsActive { get { return editor != null; } }
		/// <summary>The appointment being edited; a new one is in the storage only once committed.</summary>
		public Appointment EditedAppointment { get { return appointment; } }
		/// <summary>Opens the editor on the selection with the text typed; false when none opens.</summary>
		public bool ShowForSelection(string text) {
			if (IsActive || control.DataStorage == null)
				return false;
			AppointmentRestrictionService restrictions = control.GetService<AppointmentRestrictionService>();
			if (control.SelectedAppointments.Count == 1) {
				Appointment apt = control.SelectedAppointments[0];
				AppointmentViewInfo viewInfo = control.ActiveView.ViewInfo.AppointmentViewInfos.FirstOrDefault(x => x.Appointment == apt);
				if (viewInfo == null || (restrictions != null && !restrictions.CanEditAppointmentViaInplaceEditor(apt)))
					return false;
				DayViewInfo dayViewInfo = control.ActiveView.ViewInfo as DayViewInfo;
				return Show(apt, false, dayViewInfo != null ? dayViewInfo.GetInplaceEditorBounds(viewInfo, false) : viewInfo.Bounds, apt.Subject + text);
			}
			SchedulerViewSelection selection = control.Selection;
			if (control.SelectedAppointments.Count != 0 || selection.Interval == null)
				return false;
			Resource resource = selection.Resource ?? DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty;
			if (restrictions != null && !restrictions.CanCreateAppointmentViaInplaceEditor(selection.Interval, resource))
				return false;
			Rectangle bounds = Rectangle.Empty;
			foreach (SchedulerViewCellContainer container in control.ActiveView.ViewInfo.CellContainers)
				foreach (SchedulerViewCellBase cell in container.Cells)
					if (selection.Interval.Contains(cell.Interval) && (Object.Equals(cell.Resource.Id, resource.Id) || Object.Equals(cell.Resource.Id, EmptyResourceId.Id)))
						bounds = bounds.IsEmpty ? cell.Bounds : Rectangle.Union(bounds, cell.Bounds);
			if (bounds.IsEmpty)
				return false;
			Appointment newAppointment = control.DataStorage.CreateAppointment(AppointmentType.Normal, selection.Interval.Start, selection.Interval.End);
			if (!Object.Equals(resource.Id, EmptyResourceId.Id))
				newAppointment.ResourceId = resource.Id;
			return Show(newAppointment, true, bounds, text);
		}
		bool Show(Appointment apt, bool isNew, Rectangle bounds, string subject) {
			InplaceEditorEventArgs args = new InplaceEditorEventArgs(apt);
			Color backColor = control.ActiveView.Appearance.Appointment.GetBackColor();
			args.SchedulerInplaceEditorEventArgs = new SchedulerInplaceEditorEventArgs(control, bounds, backColor.IsEmpty ? Color.White : backColor, control.Font);
			args.InplaceEditor = new SchedulerInplaceEditor();
			control.RaiseInplaceEditorShowing(args);
			IInplaceEditor inplaceEditor = args.InplaceEditor as IInplaceEditor;
			if (inplaceEditor == null) {
				args.InplaceEditor = null;
				return false;
			}
			editorArgs = args;
			editor = inplaceEditor;
			appointment = apt;
			isNewAppointment = isNew;
			editor.Initialize(args.SchedulerInplaceEditorEventArgs);
			editor.KeyDown += OnEditorKeyDown;
			editor.LostFocus += OnEditorLostFocus;
			editor.CloseButtonClick += OnEditorCloseButtonClick;
			SetInplaceEditorOpened(true);
			editor.Activate(subject, isNew);
			return true;
		}
		/// <summary>Closes the editor and puts its subject on the appointment; a new one is added to the storage.</summary>
		public void OnCommitChanges() {
			if (!IsActive)
				return;
			string subject = editor.GetSubject();
			Appointment apt = appointment;
			bool isNew = isNewAppointment;
			Close();
			apt.Subject = subject;
			if (isNew)
				control.DataStorage.Appointments.Add(apt);
		}
		/// <summary>Closes the editor, leaving the appointment as it was.</summary>
		public void OnCancelChanges() {
			if (IsActive)
				Close();
		}
		void Close() {
			IInplaceEditor closing = editor;
			editor = null;
			appointment = null;
			closing.KeyDown -= OnEditorKeyDown;
			closing.LostFocus -= OnEditorLostFocus;
			closing.CloseButtonClick -= OnEditorCloseButtonClick;
			bool hadFocus = control.ContainsFocus;
			closing.Deactivate();
			editorArgs.InplaceEditor = null;
			editorArgs = null;
			SetInplaceEditorOpened(false);
			if (hadFocus)
				control.Focus();
			control.Invalidate();
		}
		void SetInplaceEditorOpened(bool opened) {
			SchedulerStateService stateService = control.GetService<ISchedulerStateService>() as SchedulerStateService;
			if (stateService != null)
				stateService.IsInplaceEditorOpened = opened;
		}
		void OnEditorKeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Enter)
				new DevExpress.PeldaTia.Commands.CommitAndCloseInplaceEditorCommand(control).Execute();
			else if (e.KeyCode == Keys.Escape)
				OnCancelChanges();
			else
				return;
			e.Handled = true;
			e.SuppressKeyPress = true;
		}
		void OnEditorLostFocus(object sender, EventArgs e) {
			OnCommitChanges();
		}
		void OnEditorCloseButtonClick(object sender, MouseEventArgs e) {
			OnCancelChanges();
		}
	}
	#endregion
	#region SchedulerInplaceEditor
	/// <summary>The control's own in-place editor: a borderless text box over the appointment's box or the selected cells.</summary>
	public class SchedulerInplaceEditor : IInplaceEditor, ISchedulerInplaceEditor {
		readonly TextBox textBox = new TextBox { BorderStyle = BorderStyle.None, Multiline = true };
		public void Initialize(SchedulerInplaceEditorEventArgs inplaceEditorArgs) {
			textBox.Font = inplaceEditorArgs.Font;
			textBox.BackColor = inplaceEditorArgs.BackColor;
			SetBounds(inplaceEditorArgs.Bounds);
			inplaceEditorArgs.Control.Controls.Add(textBox);
		}
		public void Activate(string subject, bool isNewAppointment) {
			textBox.Text = subject;
			textBox.Visible = true;
			textBox.Focus();
			textBox.Select(textBox.TextLength, 0);
		}
		public void Deactivate() {
			if (textBox.Parent != null)
				textBox.Parent.Controls.Remove(textBox);
		}
		public void Dispose() {
			textBox.Dispose();
		}
		public void SetBounds(Rectangle bounds) {
			textBox.Bounds = bounds;
		}
		public string GetSubject() {
			return textBox.Text;
		}
		public event EventHandler LostFocus { add { textBox.LostFocus += value; } remove { textBox.LostFocus -= value; } }
		public event KeyEventHandler KeyDown { add { textBox.KeyDown += value; } remove { textBox.KeyDown -= value; } }
		/// <summary>The text box has no close button: Escape cancels.</summary>
		public event MouseEventHandler CloseButtonClick { add { } remove { } }
	}
	#endregion
}
