using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Drawing.DirectX;
namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// What views that host child controls (the agenda's grid) need of the control: the controls
	/// of the active view are created as it becomes active and removed as it stops being so; the
	/// child controls hand their clicks and messages on to the control.
	/// </summary>
	public partial class SchedulerControl : ISupportCustomAppointmentLayout {
		readonly AppointmentSelectionController appointmentSelectionController = new AppointmentSelectionController();
		readonly ColoredSkinElementCache coloredSkinElementCache = new ColoredSkinElementCache();
		AppointmentChangeHelper appointmentChangeHelper;
		SchedulerViewBase viewWithControls;
		/// <summary>The copies of appointments being edited in the control, with their sources.</summary>
		[Browsable(false)]
		public AppointmentChangeHelper AppointmentChangeHelper { get { return appointmentChangeHelper ?? (appointmentChangeHelper = new AppointmentChangeHelper(innerControl)); } }
		[Browsable(false)]
		public AgendaView AgendaView { get { return views.AgendaView; } }
		/// <summary>Whether every resource is shown in the base colour scheme rather than its own; each has its own here.</summary>
		[Browsable(false)]
		public bool HasBaseColorScheme { get { return false; } }
		[Browsable(false)]
		public AppointmentSelectionController AppointmentSelectionController { get { return appointmentSelectionController; } }
		[Browsable(false)]
		public AppointmentBaseCollection SelectedAppointments { get { return appointmentSelectionController.SelectedAppointments; } }
		/// <summary>The cells selected in the active view.</summary>
		[Browsable(false)]
		public SchedulerViewSelection Selection { get { return innerControl.Selection; } }
		int selectionPaintSuspendCount;
		/// <summary>Holds back repaints of the selection until the matching ResumeSelectionPaint.</summary>
		public void SuspendSelectionPaint() {
			selectionPaintSuspendCount++;
		}
		/// <summary>Ends a SuspendSelectionPaint; the last one repaints the control once.</summary>
		public void ResumeSelectionPaint() {
			if (--selectionPaintSuspendCount == 0)
				Invalidate();
		}
		/// <summary>Skin elements recoloured for appointments and cells, kept while the control lives.</summary>
		internal ColoredSkinElementCache ColoredSkinElementCache { get { return coloredSkinElementCache; } }
		/// <summary>Hardware-accelerated painting; none here, so painting goes through GDI+.</summary>
		internal IDirectXProvider DirectXProvider { get { return null; } }
		/// <summary>Whether an accessibility client listens; no client is started by the control.</summary>
		internal bool AccessibleEnabled { get; set; }
		internal SchedulerControlAccessibleObject SchedulerControlAccessible { get { return null; } }
		internal void AccessibleNotifyClients(AccessibleEvents accEvent, object accessible) {
			AccessibilityNotifyClients(accEvent, -1);
		}
		/// <summary>Lets handlers sort the appointments of a view's layout (inside each group, in the agenda).</summary>
		public event EventHandler<CustomAppointmentSortEventArgs> CustomAppointmentSort;
		/// <summary>Lets handlers put the appointments of a view's layout into groups, shown by ascending key.</summary>
		public event EventHandler<CustomAppointmentGroupEventArgs> CustomAppointmentGroup;
		public event EventHandler<CustomAppointmentLayoutEventArgs> CustomAppointmentLayout;
		bool ISupportCustomAppointmentLayout.ShouldRaiseCustomAppointmentSort() {
			return CustomAppointmentSort != null;
		}
		void ISupportCustomAppointmentLayout.RaiseCustomAppointmentSort(CustomAppointmentSortEventArgs e) {
			if (CustomAppointmentSort != null)
				CustomAppointmentSort(this, e);
		}
		bool ISupportCustomAppointmentLayout.ShouldRaiseCustomAppointmentGroup() {
			return CustomAppointmentGroup != null;
		}
		void ISupportCustomAppointmentLayout.RaiseCustomAppointmentGroup(CustomAppointmentGroupEventArgs e) {
			if (CustomAppointmentGroup != null)
				CustomAppointmentGroup(this, e);
		}
		bool ISupportCustomAppointmentLayout.ShouldRaiseCustomAppointmentLayout() {
			return CustomAppointmentLayout != null;
		}
		void ISupportCustomAppointmentLayout.RaiseCustomAppointmentLayout(CustomAppointmentLayoutEventArgs e) {
			if (CustomAppointmentLayout != null)
				CustomAppointmentLayout(this, e);
		}
		internal void RaiseClick(EventArgs e) {
			OnClick(e);
		}
		internal void RaiseMouseClick(MouseEventArgs e) {
			OnMouseClick(e);
		}
		internal void RaiseDoubleClick(EventArgs e) {
			OnDoubleClick(e);
		}
		internal void RaiseMouseDoubleClick(MouseEventArgs e) {
			OnMouseDoubleClick(e);
		}
		/// <summary>Handles a message a child control passes on as if the control had received it.</summary>
		internal void WndProcInternal(ref Message m) {
			WndProc(ref m);
		}
		/// <summary>
		/// When the active view has changed, the view that hosted child controls drops its layout
		/// (which listens to them) and removes them, and the new active view creates its own.
		/// </summary>
		void UpdateActiveViewControls() {
			SchedulerViewBase activeView = views.FirstOrDefault(v => v.Type == innerControl.ActiveViewType);
			if (activeView == null || viewWithControls == activeView)
				return;
			if (viewWithControls != null && viewWithControls.IsControlContainer) {
				viewWithControls.ResetViewInfo();
				viewWithControls.DisposeViewControls();
			}
			viewWithControls = activeView;
			if (activeView.IsControlContainer) {
				activeView.ResetViewInfo();
				activeView.InitializeViewControls();
			}
		}
	}
	#endregion
	#region AppointmentSelectionController
	/// <summary>The appointments selected in the control; Changed follows every change.</summary>
	public class AppointmentSelectionController {
		readonly AppointmentBaseCollection selectedAppointments = new AppointmentBaseCollection();
		public AppointmentBaseCollection SelectedAppointments { get { return selectedAppointments; } }
		public event EventHandler Changed;
		public bool IsAppointmentSelected(Appointment appointment) {
			return selectedAppointments.Contains(appointment);
		}
		/// <summary>Tells the listeners when an appointment changed in the storage is a selected one.</summary>
		public void OnAppointmentsChanged(AppointmentBaseCollection appointments) {
			foreach (Appointment appointment in appointments)
				if (IsAppointmentSelected(appointment)) {
					if (Changed != null)
						Changed(this, EventArgs.Empty);
					return;
				}
		}
		/// <summary>Makes the appointment the only one selected; null clears the selection.</summary>
		public void SelectSingleAppointment(Appointment appointment) {
			if (appointment == null ? selectedAppointments.Count == 0 : selectedAppointments.Count == 1 && selectedAppointments[0] == appointment)
				return;
			selectedAppointments.Clear();
			if (appointment != null)
				selectedAppointments.Add(appointment);
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
	#endregion
	#region SchedulerControlAccessibleObject
	/// <summary>The control as accessibility clients see it, with an accessible object per appointment shown.</summary>
	public class SchedulerControlAccessibleObject {
		public DevExpress.Accessibility.BaseAccessible FindByAppointment(Appointment appointment) {
			return null;
		}
	}
	#endregion
}
