/*
 * Pages the active view through its filtered resources while the control groups by resource. Every
 * command reads the same state on the view: the resource count, the page size
 * (ActualResourcesPerPage) and the first visible index. The moves go through the
 * FirstResourceIndex setter, which clamps the index so that a full page stays in sight; the
 * per-page commands change the page size itself. UpdateUIStateCore enables a command only under
 * resource grouping and only when its CanExecuteCore holds.
 */
using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Commands {
	#region ResourceNavigationCommandBase
	/// <summary>
	/// A command of the resource navigator: it pages through the resources the active view shows
	/// when grouped by resource (ResourcesPerPage of them, from FirstVisibleResourceIndex on).
	/// </summary>
	public abstract class ResourceNavigationCommandBase : SchedulerMenuItemSimpleCommand {
		protected ResourceNavigationCommandBase(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		/// <summary>
		/// The public view that owns the inner active view; the count, the page size and the first
		/// index below all come from it.
		/// </summary>
		protected internal SchedulerViewBase View { get { return InnerControl.ActiveView.Owner as SchedulerViewBase; } }
		protected internal int ResourceCount { get { return View.FilteredResources.Count; } }
		/// <summary>How many resources are shown at once: all of them when the view sets no page size.</summary>
		protected internal int ActualResourcesPerPage {
			get {
				int count = ResourceCount;
				// A page size of zero or less means no paging: with 7 resources, size 0 gives 7,
				// size 10 gives 7 and size 3 gives 3.
				return View.ResourcesPerPage > 0 ? Math.Min(View.ResourcesPerPage, count) : count;
			}
		}
		/// <summary>The first resource shown; it is kept so that a whole page stays in sight.</summary>
		protected internal int FirstResourceIndex {
			// Reads ActualFirstVisibleResourceIndex, while the setter writes
			// FirstVisibleResourceIndex.
			get { return View.ActualFirstVisibleResourceIndex; }
			// Clamps to 0 through count minus page size: with 10 resources and 3 per page the
			// range is 0 to 7, so 9 becomes 7 and -2 becomes 0; the upper bound never goes below
			// zero, as the page size never exceeds the count.
			set { View.FirstVisibleResourceIndex = Math.Max(0, Math.Min(value, ResourceCount - ActualResourcesPerPage)); }
		}
		protected internal virtual bool CanScrollBackward() {
			return FirstResourceIndex > 0;
		}
		protected internal virtual bool CanScrollForward() {
			// True while resources lie past the page: first index 6 with 3 per page of 10 shows 6
			// to 8, and 6 + 3 < 10 holds; at 7 it fails.
			return FirstResourceIndex + ActualResourcesPerPage < ResourceCount;
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Visible = true;
			// Outside resource grouping every navigation command is disabled, whatever
			// CanExecuteCore says.
			state.Enabled = InnerControl.GroupType == SchedulerGroupType.Resource && CanExecuteCore();
		}
		protected internal abstract bool CanExecuteCore();
	}
	#endregion
	public class NavigateFirstResourceCommand : ResourceNavigationCommandBase {
		public NavigateFirstResourceCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateFirstResource; } }
		protected internal override bool CanExecuteCore() {
			return CanScrollBackward();
		}
		protected internal override void ExecuteCore() {
			FirstResourceIndex = 0;
		}
	}
	public class NavigateLastResourceCommand : ResourceNavigationCommandBase {
		public NavigateLastResourceCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateLastResource; } }
		protected internal override bool CanExecuteCore() {
			return CanScrollForward();
		}
		protected internal override void ExecuteCore() {
			// The start of the last full page: 10 - 3 = 7.
			FirstResourceIndex = ResourceCount - ActualResourcesPerPage;
		}
	}
	public class NavigateNextResourceCommand : ResourceNavigationCommandBase {
		public NavigateNextResourceCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateNextResource; } }
		protected internal override bool CanExecuteCore() {
			return CanScrollForward();
		}
		protected internal override void ExecuteCore() {
			FirstResourceIndex++;
		}
	}
	public class NavigatePrevResourceCommand : ResourceNavigationCommandBase {
		public NavigatePrevResourceCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigatePrevResource; } }
		protected internal override bool CanExecuteCore() {
			return CanScrollBackward();
		}
		protected internal override void ExecuteCore() {
			FirstResourceIndex--;
		}
	}
	public class NavigateResourcePageForwardCommand : ResourceNavigationCommandBase {
		public NavigateResourcePageForwardCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateResourcePageForward; } }
		protected internal override bool CanExecuteCore() {
			return CanScrollForward();
		}
		protected internal override void ExecuteCore() {
			// Can overshoot and be clamped: from 5 with 3 per page of 10, 8 becomes 7, so the last
			// page overlaps the one before it.
			FirstResourceIndex += ActualResourcesPerPage;
		}
	}
	public class NavigateResourcePageBackwardCommand : ResourceNavigationCommandBase {
		public NavigateResourcePageBackwardCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.NavigateResourcePageBackward; } }
		protected internal override bool CanExecuteCore() {
			return CanScrollBackward();
		}
		protected internal override void ExecuteCore() {
			// From 2 with 3 per page, -1 is clamped to 0.
			FirstResourceIndex -= ActualResourcesPerPage;
		}
	}
	/// <summary>Shows one resource more at once, while some are out of sight.</summary>
	public class IncrementResourcePerPageCountCommand : ResourceNavigationCommandBase {
		public IncrementResourcePerPageCountCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.IncrementResourcePerPageCount; } }
		protected internal override bool CanExecuteCore() {
			return ActualResourcesPerPage < ResourceCount;
		}
		protected internal override void ExecuteCore() {
			// Builds on the actual size, so with 3 per page the view is set to 4; it is not
			// reached while no paging is set, since the actual size then equals the count.
			View.ResourcesPerPage = ActualResourcesPerPage + 1;
		}
	}
	/// <summary>Shows one resource less at once, down to one.</summary>
	public class DecrementResourcePerPageCountCommand : ResourceNavigationCommandBase {
		public DecrementResourcePerPageCountCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.DecrementResourcePerPageCount; } }
		protected internal override bool CanExecuteCore() {
			return ActualResourcesPerPage > 1;
		}
		protected internal override void ExecuteCore() {
			// With no page size set and 5 resources the actual size is 5, so this sets 4 and turns
			// paging on.
			View.ResourcesPerPage = ActualResourcesPerPage - 1;
		}
	}
}
