using System;
using System.Linq;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Commands;
namespace DevExpress.PeldaTia {
	#region SetSelectionCommand
	/// <summary>
	/// Selects the cells of an interval and resource (in this namespace, as its users in the
	/// commands and the selection services see it): the view moves to the interval's date when
	/// it does not show it, then the selection is set and the interval brought into sight.
	/// </summary>
	public class SetSelectionCommand : SchedulerMenuItemSimpleCommand {
		readonly TimeInterval interval;
		readonly Resource resource;
		public SetSelectionCommand(ISchedulerCommandTarget target, TimeInterval interval, Resource resource)
			: base(target) {
			this.interval = interval;
			this.resource = resource;
		}
		public TimeInterval Interval { get { return interval; } }
		public Resource Resource { get { return resource; } }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		protected internal override void ExecuteCore() {
			PerformSetSelection(Interval, Resource);
		}
		protected internal void PerformSetSelection(TimeInterval interval, Resource resource) {
			if (ShouldChangeDate(interval))
				InnerControl.Start = interval.Start.Date;
			InnerControl.Selection.Interval = interval;
			InnerControl.Selection.Resource = resource;
			EnsureIntervalVisible(interval);
		}
		/// <summary>Whether the view must move: none of the days it shows holds the interval's start.</summary>
		internal protected virtual bool ShouldChangeDate(TimeInterval interval) {
			return !InnerControl.ActiveView.GetVisibleDays().Any(day => day.Start <= interval.Start && interval.Start < day.End);
		}
		protected internal virtual void EnsureIntervalVisible(TimeInterval interval) {
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Commands {
	#region DayViewMoveToTimeCommand
	/// <summary>Scrolls the day view's rows the least needed to show the interval's time of day (its start, if it is longer than the rows shown).</summary>
	public class DayViewMoveToTimeCommand : SchedulerMenuItemWinSimpleCommand {
		readonly TimeInterval interval;
		public DayViewMoveToTimeCommand(ISchedulerCommandTarget target, TimeInterval interval)
			: base(target) {
			this.interval = interval;
		}
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		protected internal override void ExecuteCore() {
			DayView view = SchedulerControl.ActiveView as DayView;
			if (view == null)
				return;
			SchedulerControl.RefreshLayout();
			DayViewInfo viewInfo = view.ViewInfo;
			TimeSpan start = interval.Start.TimeOfDay;
			TimeSpan end = start + interval.Duration;
			if (start < viewInfo.FirstVisibleTime)
				view.TopRowTime = start;
			else if (end > viewInfo.LastVisibleTime)
				view.TopRowTime = TimeSpan.FromTicks(Math.Min(start.Ticks, (end - (viewInfo.LastVisibleTime - viewInfo.FirstVisibleTime)).Ticks));
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
	#endregion
}
