using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Commands {
	#region ViewNavigationCommandBase
	/// <summary>A command that moves the control's start date; it is always shown and enabled.</summary>
	public abstract class ViewNavigationCommandBase : SchedulerMenuItemSimpleCommand {
		protected ViewNavigationCommandBase(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		/// <summary>The active view's days, from which the new start date is worked out.</summary>
		protected internal TimeInterval GetVisibleInterval() {
			return InnerControl.ActiveView.GetVisibleInterval();
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
	#endregion
	#region NavigateViewForwardCommand
	/// <summary>
	/// Shows the days that follow the ones in sight: the control starts on the day after the last
	/// one shown, and on the days after it while the view would still begin before it (a work
	/// week shown from a weekend day is the same week).
	/// </summary>
	public class NavigateViewForwardCommand : ViewNavigationCommandBase {
		public NavigateViewForwardCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateViewForward; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.DateNavigationBar_ForwardButtonName; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.DateNavigationBar_ForwardButtonName; } }
		protected internal override void ExecuteCore() {
			DateTime end = GetVisibleInterval().End;
			DateTime start = end.TimeOfDay == TimeSpan.Zero ? end : end.Date.AddDays(1);
			InnerControl.BeginUpdate();
			try {
				InnerControl.Start = start;
				while (GetVisibleInterval().Start < end) {
					start = start.AddDays(1);
					InnerControl.Start = start;
				}
			}
			finally {
				InnerControl.EndUpdate();
			}
		}
	}
	#endregion
	#region NavigateViewBackwardCommand
	/// <summary>Shows the days that come before the ones in sight: the start date moves back by the length of the days shown.</summary>
	public class NavigateViewBackwardCommand : ViewNavigationCommandBase {
		public NavigateViewBackwardCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateViewBackward; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.DateNavigationBar_BackwardButtonName; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.DateNavigationBar_BackwardButtonName; } }
		protected internal override void ExecuteCore() {
			TimeInterval visible = GetVisibleInterval();
			int days = Math.Max(1, (int)Math.Ceiling((visible.End - visible.Start).TotalDays));
			InnerControl.Start = visible.Start.Date.AddDays(-days);
		}
	}
	#endregion
	#region GotoTodayCommand
	/// <summary>Shows today, as the control's client time zone has it.</summary>
	public class GotoTodayCommand : ViewNavigationCommandBase {
		public GotoTodayCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.GotoToday; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.TodayButtonText; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.TodayButtonText; } }
		protected internal override void ExecuteCore() {
			InnerControl.Start = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.Utc, InnerControl.ClientTimeZone).Date;
		}
	}
	#endregion
}
