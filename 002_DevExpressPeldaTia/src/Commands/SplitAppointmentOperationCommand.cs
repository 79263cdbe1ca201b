using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Operations;
using DevExpress.PeldaTia.Services.Internal;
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
		/// <summary>Enabled while exactly one appointment, not an all-day one, is selected and the control's restrictions let it be edited.</summary>
		protected override void UpdateUIStateCore(ICommandUIState state) {
			AppointmentBaseCollection selected = SchedulerControl.SelectedAppointments;
			AppointmentRestrictionService restrictions = InnerControl.GetService<AppointmentRestrictionService>();
			state.Visible = true;
			state.Enabled = selected.Count == 1 && !selected[0].AllDay && (restrictions == null || restrictions.CanEditAppointment(selected[0]));
		}
	}
}
