using System;
using DevExpress.Portable.Input;
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Operations {
	/// <summary>
	/// Splits an appointment where the user clicks: the control's mouse goes to this operation
	/// until the next press. A left press on the appointment, in a time cell inside it, makes the
	/// appointment end at that cell's start and adds a copy of it that starts there and keeps its
	/// old end; any other press ends the operation with nothing changed.
	/// </summary>
	public class SplitAppointmentOperation : SchedulerInputOperation {
		public SplitAppointmentOperation(SchedulerControl scheduler, Appointment appointment)
			: base(scheduler) {
			Appointment = appointment;
		}
		public Appointment Appointment { get; private set; }
		public override void Start() {
			WinFormsSchedulerMouseHandler mouseHandler = SchedulerControl.MouseHandler;
			mouseHandler.SwitchToState(new SplitAppointmentMouseHandlerState(mouseHandler, this));
		}
		/// <summary>Splits the appointment at the time (as the control shows it); false when the time is not inside it.</summary>
		public bool Split(DateTime clientTime) {
			Appointment appointment = Appointment;
			DateTime time = SchedulerControl.TimeZoneHelper.FromClientTime(clientTime);
			if (time <= appointment.Start || time >= appointment.End)
				return false;
			DateTime end = appointment.End;
			Appointment second = appointment.Copy();
			SchedulerControl.BeginUpdate();
			try {
				appointment.End = time;
				second.Start = time;
				second.End = end;
				SchedulerControl.DataStorage.Appointments.Add(second);
			} finally {
				SchedulerControl.EndUpdate();
			}
			return true;
		}
	}
	/// <summary>The mouse handler's state while a split waits for its click.</summary>
	public class SplitAppointmentMouseHandlerState : SchedulerMouseHandlerState {
		public SplitAppointmentMouseHandlerState(SchedulerMouseHandler mouseHandler, SplitAppointmentOperation operation)
			: base(mouseHandler) {
			Operation = operation;
		}
		public SplitAppointmentOperation Operation { get; private set; }
		public override void OnMouseDown(PortableMouseEventArgs e) {
			SchedulerHitInfo hitInfo = MouseHandler.CurrentHitInfo;
			IAppointmentView appointmentView = hitInfo.FindHitInfo(SchedulerHitTest.AppointmentContent).ViewInfo as IAppointmentView;
			SchedulerHitInfo cellHitInfo = hitInfo.FindHitInfo(SchedulerHitTest.Cell);
			if (e.Button == MouseButtons.Left && appointmentView != null && appointmentView.Appointment == Operation.Appointment && cellHitInfo.HitTest != SchedulerHitTest.None)
				Operation.Split(cellHitInfo.ViewInfo.Interval.Start);
			MouseHandler.SwitchToDefaultState();
		}
	}
}
