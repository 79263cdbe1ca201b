using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Operations;
namespace DevExpress.PeldaTia.Commands {
	/// <summary>
	/// Starts splitting the one selected appointment: the next left click on it, in a time cell,
	/// splits it there (see SplitAppointmentOperation).
	/// </summary>
	public class SplitAppointmentOperationCommand : OperationCommand {
		public SplitAppointmentOperationCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.SplitAppointment; } }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.SplitAppointment; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_SplitAppointment; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_SplitAppointmentDescription; } }
		protected internal override IOperation CreateOperation() {
			return new SplitAppointmentOperation(SchedulerControl, SchedulerControl.SelectedAppointments[0]);
		}
		/// <summary>Enabled while exactly one appointment, not an all-day one, is selected.</summary>
		protected override void UpdateUIStateCore(ICommandUIState state) {
			AppointmentBaseCollection selected = SchedulerControl.SelectedAppointments;
			state.Visible = true;
			state.Enabled = selected.Count == 1 && !selected[0].AllDay;
		}
	}
}
