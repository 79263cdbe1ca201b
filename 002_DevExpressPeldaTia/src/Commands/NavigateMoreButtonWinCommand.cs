using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Commands {
	/// <summary>
	/// What a click on a more button does: it brings the hidden appointments of the button's cell
	/// (interval and resource) into sight by showing the view from TargetViewStart, the time to
	/// scroll to. Views that scroll within their days override PerformNavigation; the others go
	/// to that day.
	/// </summary>
	public class NavigateMoreButtonWinCommand : SchedulerMenuItemWinSimpleCommand {
		public NavigateMoreButtonWinCommand(SchedulerControl control, TimeInterval interval, Resource resource, DateTime viewStart)
			: base(control) {
			Interval = interval;
			Resource = resource;
			TargetViewStart = viewStart;
		}
		public TimeInterval Interval { get; private set; }
		public Resource Resource { get; private set; }
		public DateTime TargetViewStart { get; private set; }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuItem_Command_NavigateScrollMoreButton; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.Msg_NavigateScrollMoreButton; } }
		protected internal override void ExecuteCore() {
			InnerControl.BeginUpdate();
			try {
				PerformNavigation();
			}
			finally {
				InnerControl.EndUpdate();
			}
		}
		protected internal virtual void PerformNavigation() {
			InnerControl.Start = TargetViewStart.Date;
		}
		/// <summary>The time of day to show first: that of the view start, kept within the day view's visible time.</summary>
		protected internal TimeSpan CalcActualTime(InnerDayView dayView, DateTime viewStart) {
			TimeSpan time = viewStart.TimeOfDay;
			if (time < dayView.VisibleTime.Start)
				return dayView.VisibleTime.Start;
			if (time > dayView.VisibleTime.End)
				return dayView.VisibleTime.End;
			return time;
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Visible = true;
			state.Enabled = true;
		}
	}
}
