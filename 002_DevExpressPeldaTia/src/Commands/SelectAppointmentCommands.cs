using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Commands {
	#region SelectAppointmentCommandBase
	/// <summary>
	/// Steps the control's appointment selection through the appointments its active view shows,
	/// in time order; the appointment chosen becomes the only one selected.
	/// </summary>
	public abstract class SelectAppointmentCommandBase : SchedulerMenuItemWinSimpleCommand {
		protected SelectAppointmentCommandBase(ISchedulerCommandTarget control) : base(control) { }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		protected internal override void ExecuteCore() {
			IAppointmentView newSelected = CalculateNewSelectedAppointmentViewInfo(SchedulerControl.ActiveView.ViewInfo.GetVisibleAppointmentViewInfos());
			if (newSelected != null)
				SchedulerControl.AppointmentSelectionController.SelectSingleAppointment(newSelected.Appointment);
		}
		/// <summary>The view of the appointment to select, or null to keep the selection.</summary>
		protected internal abstract IAppointmentView CalculateNewSelectedAppointmentViewInfo(IList<IAppointmentView> visibleAppointmentViews);
		/// <summary>The views in time order (start, then end), one per appointment (its earliest).</summary>
		protected internal IList<IAppointmentView> SortByTime(IList<IAppointmentView> visibleAppointmentViews) {
			return visibleAppointmentViews.OrderBy(x => x.Interval.Start).ThenBy(x => x.Interval.End).GroupBy(x => x.Appointment).Select(x => x.First()).ToList();
		}
		/// <summary>The index in the sorted views of the last selected appointment shown, or -1.</summary>
		protected internal int FindSelectedIndex(IList<IAppointmentView> sortedViews) {
			AppointmentSelectionController selection = SchedulerControl.AppointmentSelectionController;
			for (int i = sortedViews.Count - 1; i >= 0; i--)
				if (selection.IsAppointmentSelected(sortedViews[i].Appointment))
					return i;
			return -1;
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
	#endregion
	#region SelectNextAppointmentCommand
	/// <summary>Selects the appointment after the selected one; the first when none is selected; at the last, nothing changes.</summary>
	public class SelectNextAppointmentCommand : SelectAppointmentCommandBase {
		public SelectNextAppointmentCommand(ISchedulerCommandTarget control) : base(control) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.SelectNextAppointment; } }
		protected internal override IAppointmentView CalculateNewSelectedAppointmentViewInfo(IList<IAppointmentView> visibleAppointmentViews) {
			IList<IAppointmentView> sorted = SortByTime(visibleAppointmentViews);
			int index = FindSelectedIndex(sorted) + 1;
			return index < sorted.Count ? sorted[index] : null;
		}
	}
	#endregion
	#region SelectPrevAppointmentCommand
	/// <summary>Selects the appointment before the selected one; the last when none is selected; at the first, nothing changes.</summary>
	public class SelectPrevAppointmentCommand : SelectAppointmentCommandBase {
		public SelectPrevAppointmentCommand(ISchedulerCommandTarget control) : base(control) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.SelectPrevAppointment; } }
		protected internal override IAppointmentView CalculateNewSelectedAppointmentViewInfo(IList<IAppointmentView> visibleAppointmentViews) {
			IList<IAppointmentView> sorted = SortByTime(visibleAppointmentViews);
			int index = FindSelectedIndex(sorted);
			if (index < 0)
				return sorted.LastOrDefault();
			return index > 0 ? sorted[index - 1] : null;
		}
	}
	#endregion
}
