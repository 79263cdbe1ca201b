using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Commands {
	#region SelectionCommand
	/// <summary>
	/// Moves the control's cell selection by keyboard: the cell at the moving end of the selection
	/// (the lead) gives the new interval (CalcNewSelectionInterval); the view scrolls by
	/// CalcVisibleIntervalsOffset for as long as that asks for it, and moves to the new interval
	/// outright if it is still not shown. The new interval replaces the selection, or, where
	/// ExtendSelection is set, the selection runs from the cell it was started from to it.
	/// </summary>
	public abstract class SelectionCommand : SchedulerMenuItemSimpleCommand {
		protected SelectionCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		protected internal InnerSchedulerViewBase View { get { return InnerControl.ActiveView; } }
		/// <summary>The interval the command selects, once CalcNewSelectionInterval has given it.</summary>
		protected internal TimeInterval NewSelectionInterval { get; private set; }
		/// <summary>Whether the selection grows from the cell it was started from rather than being replaced.</summary>
		protected internal virtual bool ExtendSelection { get { return false; } }
		/// <summary>The scale of the cells the selection is made of.</summary>
		protected internal abstract TimeScale CreateScale();
		protected internal abstract TimeInterval CalcNewSelectionInterval(TimeInterval selectionInterval);
		/// <summary>How far the view is to scroll for the new interval to come into sight; zero when it need not.</summary>
		protected internal abstract TimeSpan CalcVisibleIntervalsOffset();
		protected internal abstract bool IsViewVisibleIntervalsContainInterval(TimeInterval interval);
		protected internal override void ExecuteCore() {
			TimeScale scale = CreateScale();
			SchedulerViewSelection selection = InnerControl.Selection;
			TimeInterval current = selection.Interval;
			if (current == null || current.Duration <= TimeSpan.Zero)
				current = GetCell(scale, View.GetVisibleDays()[0].Start);
			TimeInterval anchor = GetAnchor(scale, current, selection.FirstSelectedInterval);
			TimeInterval lead = anchor.Start == current.Start ? GetCell(scale, current.End.AddTicks(-1)) : GetCell(scale, current.Start);
			NewSelectionInterval = CalcNewSelectionInterval(lead);
			InnerControl.BeginUpdate();
			try {
				for (TimeSpan offset = CalcVisibleIntervalsOffset(); offset != TimeSpan.Zero; offset = CalcVisibleIntervalsOffset())
					InnerControl.Start = InnerControl.Start + offset;
				if (!IsViewVisibleIntervalsContainInterval(NewSelectionInterval))
					InnerControl.Start = NewSelectionInterval.Start;
				if (ExtendSelection)
					selection.Interval = new TimeInterval(DateTimeHelper.Min(anchor.Start, NewSelectionInterval.Start), DateTimeHelper.Max(anchor.End, NewSelectionInterval.End));
				else {
					selection.Interval = NewSelectionInterval;
					anchor = NewSelectionInterval;
				}
				selection.FirstSelectedInterval = anchor;
				InnerControl.RaiseChanged();
			}
			finally {
				InnerControl.EndUpdate();
			}
		}
		/// <summary>The cell of the scale that holds the date.</summary>
		static TimeInterval GetCell(TimeScale scale, DateTime date) {
			DateTime start = scale.Floor(date);
			return new TimeInterval(start, scale.GetNextDate(start));
		}
		/// <summary>The cell the selection was started from, where it still lies at one end of the selection; else the selection's first cell.</summary>
		static TimeInterval GetAnchor(TimeScale scale, TimeInterval current, TimeInterval first) {
			if (first != null && current.Contains(first) && (first.Start == current.Start || first.End == current.End))
				return first;
			return GetCell(scale, current.Start);
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
	#endregion
}
