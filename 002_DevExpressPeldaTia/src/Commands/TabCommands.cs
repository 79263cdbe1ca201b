/*
 * Scheduler commands for resource tabs and resource navigation. CloseResourceTabCommand and
 * SwitchActiveTabCommand each have a static Execute helper. It builds the command through the
 * control's command factory service, fills a TabCommandUIState with the category id and resource,
 * and calls ForceExecute, which reads them back. The Win navigation commands wrap the base
 * resource-navigation commands. When the active view uses per-pixel resource scrolling, they work
 * on the view's ResourcePerPixelScrollManager offset instead of whole resource indexes. Otherwise
 * they defer to the base behaviour. Changes made through the control are bracketed by
 * BeginUpdate/EndUpdate.
 */
using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Commands;
using System.Drawing;
namespace DevExpress.PeldaTia.Commands {
	public class CloseResourceTabCommand : SchedulerCommand {
		/// <summary>
		/// Every step is null-conditional, so a missing factory service or a null command makes the
		/// call do nothing. If the created state is not a TabCommandUIState, it is passed on
		/// without the category id and resource.
		/// </summary>
		internal static void Execute(InnerSchedulerControl control, object resourceCategoryId, Resource resource) {
			var service = control.GetService<DevExpress.PeldaTia.Services.ISchedulerCommandFactoryService>();
			var command = service?.CreateCommand(SchedulerCommandId.CloseResourceTab);
			var state = command?.CreateDefaultCommandUIState();
			var tabState = state as TabCommandUIState;
			if (tabState != null) {
				tabState.ResourceCategoryId = resourceCategoryId;
				tabState.Resource = resource;
			}
			command?.ForceExecute(state);
		}
		public CloseResourceTabCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId { get { return (SchedulerMenuItemId)(-1); } }
		public override DevExpress.PeldaTia.Localization.SchedulerStringId MenuCaptionStringId { get { return (DevExpress.PeldaTia.Localization.SchedulerStringId)55; } }
		public override DevExpress.PeldaTia.Localization.SchedulerStringId DescriptionStringId { get { return (DevExpress.PeldaTia.Localization.SchedulerStringId)55; } }
		/// <summary>
		/// The state is expected to be a TabCommandUIState carrying the category id and resource,
		/// as the static Execute supplies. The owner is cast explicitly, so an owner that is not a
		/// SchedulerControl throws InvalidCastException instead of returning.
		/// </summary>
		public override void ForceExecute(ICommandUIState state) {
			if (state == null)
				return;
			SchedulerControl control = (SchedulerControl)Control?.Owner;
			TabCommandUIState tabState = state as TabCommandUIState;
			if (control == null || state == null)
				return;
			// The update lock batches the removal and the selection change. The finally block
			// releases it even if removal throws, so the control is not left in update mode.
			control.BeginUpdate();
			try {
				// The resource returned by RemoveResource becomes the selected resource. When it
				// returns null, the category is passed to RemoveCategoryIfEmpty instead.
				Resource activeResource = control.ResourceCategoryController.RemoveResource(tabState.ResourceCategoryId, tabState.Resource);
				if (activeResource != null)
					control.Selection.Resource = activeResource;
				else
					control.ResourceCategoryController.RemoveCategoryIfEmpty(tabState.ResourceCategoryId);
			} finally {
				control.EndUpdate();
			}
		}
		/// <summary>
		/// Returns a new, empty TabCommandUIState, which the static Execute helper then fills
		/// before calling ForceExecute.
		/// </summary>
		public override ICommandUIState CreateDefaultCommandUIState() {
			return new TabCommandUIState();
		}
		/// <summary>
		/// Empty, so UI state updates leave the state object as it is.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state) {
		}
	}
	/// <summary>
	/// UI state carrying only a resource category id plus an internal Bounds rectangle. The
	/// ICommandUIState members are explicit auto-properties, so they can only be read or set
	/// through an ICommandUIState reference.
	/// </summary>
	public class ResourceCategoryCommandUIState : ICommandUIState {
		public object ResourceCategoryId { get; set; }
		#region ICommandUIState Members
		bool ICommandUIState.Enabled {
			get;
			set;
		}
		bool ICommandUIState.Visible {
			get;
			set;
		}
		bool ICommandUIState.Checked {
			get;
			set;
		}
		object ICommandUIState.EditValue {
			get;
			set;
		}
		#endregion
		internal Rectangle Bounds { get; set; }
	}
	/// <summary>
	/// Adds no members. Because it derives from TabCommandUIState, it passes the "as
	/// TabCommandUIState" checks in the tab commands.
	/// </summary>
	public class SwitchActiveTabCommandUIState : TabCommandUIState {
	}
	/// <summary>
	/// Identifies the tab a tab command acts on: the category it belongs to and the resource it
	/// shows. Its ICommandUIState flags are explicit auto-properties with no logic of their own.
	/// </summary>
	public class TabCommandUIState : ICommandUIState {
		public object ResourceCategoryId { get; set; }
		public Resource Resource { get; set; }
		#region ICommandUIState Members
		bool ICommandUIState.Enabled {
			get;
			set;
		}
		bool ICommandUIState.Visible {
			get;
			set;
		}
		bool ICommandUIState.Checked {
			get;
			set;
		}
		object ICommandUIState.EditValue {
			get;
			set;
		}
		#endregion
	}
	public class DecrementResourcePerPageCountWinCommand : DecrementResourcePerPageCountCommand {
		public DecrementResourcePerPageCountWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// Hides the command whenever the active view scrolls resources per pixel. With no owner or
		/// no active view, the visibility set by the base update stays as it is.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl control = Control?.Owner as SchedulerControl;
			SchedulerViewBase view = control?.ActiveView;
			if(view != null)
				state.Visible = !view.IsPerPixelScroll();
		}
	}
	public class IncrementResourcePerPageCountWinCommand : IncrementResourcePerPageCountCommand {
		public IncrementResourcePerPageCountWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// Applies the same per-pixel hiding rule as the decrement command, but in
		/// UpdateUIStateCore rather than UpdateUIState.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state) {
			base.UpdateUIStateCore(state);
			SchedulerControl control = Control?.Owner as SchedulerControl;
			SchedulerViewBase view = control?.ActiveView;
			if(view != null)
				state.Visible = !view.IsPerPixelScroll();
		}
	}
	#region #NavigateFirstResourceWinCommand
	public class NavigateFirstResourceWinCommand : NavigateFirstResourceCommand {
		public NavigateFirstResourceWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// The base ExecuteCore handles the case with no per-pixel scroll manager or no per-pixel
		/// scrolling. Otherwise both the first visible resource index and the pixel offset are
		/// reset to zero. The control then applies an ActiveView change followed by a repaint
		/// inside one update lock.
		/// </summary>
		protected internal override void ExecuteCore() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				base.ExecuteCore();
				return;
			}
			schedulerControl.BeginUpdate();
			try {
				schedulerControl.ActiveView.FirstVisibleResourceIndex = 0;
				resourceManager.ResourceScrollOffset = 0;
				schedulerControl.ApplyChanges(DevExpress.PeldaTia.Native.SchedulerControlChangeType.ActiveView);
				schedulerControl.ApplyChanges(DevExpress.PeldaTia.Native.SchedulerControlChangeType.Repaint);
			} finally {
				schedulerControl.EndUpdate();
			}
		}
		/// <summary>
		/// In per-pixel mode, backward scrolling is possible whenever the offset is above zero,
		/// even by a fraction of a resource.
		/// </summary>
		protected internal override bool CanScrollBackward() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				return base.CanScrollBackward();
			}
			var offset = resourceManager.ResourceScrollOffset;
			return offset > 0;
		}
		/// <summary>
		/// Visibility set by the base is always overwritten. The command is hidden only for
		/// per-pixel scrolling with GroupType None, and is shown in every other case, including
		/// when there is no owner or view.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var activeView = schedulerControl?.ActiveView;
			if (activeView != null && activeView.IsPerPixelScroll() && schedulerControl.GroupType == DevExpress.PeldaTia.SchedulerGroupType.None) {
				state.Visible = false;
				return;
			}
			state.Visible = true;
		}
	}
	#endregion #NavigateFirstResourceWinCommand
	#region #NavigateLastResourceWinCommand
	public class NavigateLastResourceWinCommand : NavigateLastResourceCommand {
		public NavigateLastResourceWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// In per-pixel mode, this moves to the maximum offset reported by the scroll manager.
		/// </summary>
		protected internal override void ExecuteCore() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				base.ExecuteCore();
				return;
			}
			schedulerControl.BeginUpdate();
			try {
				// Order matters here. The offset is set first so that CalcExactlyFirstVisibleIndex
				// is read at the maximum offset. It is then written again so the final offset is
				// the maximum regardless of what assigning FirstVisibleResourceIndex did.
				var maxResourceScrollOffset = resourceManager.CalcExactlyMaxResourceScrollOffset();
				resourceManager.ResourceScrollOffset = maxResourceScrollOffset;
				schedulerControl.ActiveView.FirstVisibleResourceIndex = (int)resourceManager.CalcExactlyFirstVisibleIndex();
				resourceManager.ResourceScrollOffset = maxResourceScrollOffset;
				schedulerControl.ApplyChanges(DevExpress.PeldaTia.Native.SchedulerControlChangeType.ActiveView);
				schedulerControl.ApplyChanges(DevExpress.PeldaTia.Native.SchedulerControlChangeType.Repaint);
			} finally {
				schedulerControl.EndUpdate();
			}
		}
		/// <summary>
		/// In per-pixel mode, forward scrolling is possible while the offset is strictly below the
		/// maximum.
		/// </summary>
		protected internal override bool CanScrollForward() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				return base.CanScrollForward();
			}
			var offset = resourceManager.ResourceScrollOffset;
			var maxResourceScrollOffset = resourceManager.CalcExactlyMaxResourceScrollOffset();
			return offset < maxResourceScrollOffset;
		}
		/// <summary>
		/// Same visibility rule as the other Win navigation commands: hidden only for per-pixel
		/// scrolling without grouping, visible otherwise.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var activeView = schedulerControl?.ActiveView;
			if (activeView != null && activeView.IsPerPixelScroll() && schedulerControl.GroupType == DevExpress.PeldaTia.SchedulerGroupType.None) {
				state.Visible = false;
				return;
			}
			state.Visible = true;
		}
	}
	#endregion #NavigateLastResourceWinCommand
	#region #NavigateNextResourceWinCommand
	public class NavigateNextResourceWinCommand : NavigateNextResourceCommand {
		public NavigateNextResourceWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// In per-pixel mode, this moves to the next whole resource after the one at the top. For
		/// example, a first visible index of 2.4 or 2.0 both give FirstResourceIndex 3. Only a
		/// repaint is requested here, not an ActiveView change.
		/// </summary>
		protected internal override void ExecuteCore() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				base.ExecuteCore();
				return;
			}
			schedulerControl.BeginUpdate();
			try {
				var resVisibleIndex = resourceManager.CalcExactlyFirstVisibleIndex();
				FirstResourceIndex = (int)(Math.Floor(resVisibleIndex) + 1);
				schedulerControl.ApplyChanges(DevExpress.PeldaTia.Native.SchedulerControlChangeType.Repaint);
			} finally {
				schedulerControl.EndUpdate();
			}
		}
		/// <summary>
		/// Requires at least one unit of room: with a maximum of 10, an offset of 9.5 gives false
		/// while 8.9 gives true.
		/// </summary>
		protected internal override bool CanScrollForward() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				return base.CanScrollForward();
			}
			var offset = resourceManager.ResourceScrollOffset;
			var maxResourceScrollOffset = resourceManager.CalcExactlyMaxResourceScrollOffset();
			return offset < maxResourceScrollOffset - 1;
		}
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var activeView = schedulerControl?.ActiveView;
			if (activeView != null && activeView.IsPerPixelScroll() && schedulerControl.GroupType == DevExpress.PeldaTia.SchedulerGroupType.None) {
				state.Visible = false;
				return;
			}
			state.Visible = true;
		}
	}
	#endregion #NavigateNextResourceWinCommand
	#region #NavigatePrevResourceWinCommand
	public class NavigatePrevResourceWinCommand : NavigatePrevResourceCommand {
		public NavigatePrevResourceWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// In per-pixel mode, this snaps back to the previous resource boundary. A first visible
		/// index of 2.4 gives ceiling 3 minus 1 = 2, the start of the partly hidden resource. An
		/// index of 2.0 gives 1. Results below zero are clamped, so 0.3 and 0 both give 0.
		/// </summary>
		protected internal override void ExecuteCore() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				base.ExecuteCore();
				return;
			}
			schedulerControl.BeginUpdate();
			try {
				var resVisibleIndex = resourceManager.CalcExactlyFirstVisibleIndex();
				var rowIndex = (int)(Math.Ceiling(resVisibleIndex) - 1);
				rowIndex = Math.Max(0, rowIndex);
				// When FirstResourceIndex already equals the target, as with 2.4 giving 2, the
				// manager's first visible index is set directly. The resource scroll bar value is
				// then updated before the same index is assigned.
				if (FirstResourceIndex == rowIndex) {
					resourceManager.SetFirstVisibleResourceIndex(rowIndex);
					schedulerControl.UpdateResourceScrollBarValue();
				}
				FirstResourceIndex = rowIndex;
				schedulerControl.ApplyChanges(DevExpress.PeldaTia.Native.SchedulerControlChangeType.Repaint);
			} finally {
				schedulerControl.EndUpdate();
			}
		}
		/// <summary>
		/// Backward scrolling is possible whenever the per-pixel offset is above zero.
		/// </summary>
		protected internal override bool CanScrollBackward() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				return base.CanScrollBackward();
			}
			var offset = resourceManager.ResourceScrollOffset;
			return offset > 0;
		}
		/// <summary>
		/// Hidden only for per-pixel scrolling with GroupType None; shown in every other case.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var activeView = schedulerControl?.ActiveView;
			if (activeView != null && activeView.IsPerPixelScroll() && schedulerControl.GroupType == DevExpress.PeldaTia.SchedulerGroupType.None) {
				state.Visible = false;
				return;
			}
			state.Visible = true;
		}
	}
	#endregion #NavigatePrevResourceWinCommand
	#region #NavigateResourcePageBackwardWinCommand
	public class NavigateResourcePageBackwardWinCommand : NavigateResourcePageBackwardCommand {
		public NavigateResourcePageBackwardWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// In per-pixel mode, this moves back by the manager's LargeChange, clamped at zero. For
		/// example, an offset of 150 with LargeChange 100 gives 50, and 60 gives 0. The value goes
		/// through the view's SetResourceScrollValue, without an update lock here.
		/// </summary>
		protected internal override void ExecuteCore() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				base.ExecuteCore();
				return;
			}
			var offset = Math.Max(0, resourceManager.ResourceScrollOffset - resourceManager.LargeChange);
			schedulerControl?.ActiveView?.SetResourceScrollValue(offset);
		}
		/// <summary>
		/// Backward paging is possible whenever the per-pixel offset is above zero.
		/// </summary>
		protected internal override bool CanScrollBackward() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				return base.CanScrollBackward();
			}
			var offset = resourceManager.ResourceScrollOffset;
			return offset > 0;
		}
		/// <summary>
		/// Hidden only for per-pixel scrolling with GroupType None; shown otherwise.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var activeView = schedulerControl?.ActiveView;
			if (activeView != null && activeView.IsPerPixelScroll() && schedulerControl.GroupType == DevExpress.PeldaTia.SchedulerGroupType.None) {
				state.Visible = false;
				return;
			}
			state.Visible = true;
		}
	}
	#endregion #NavigateResourcePageBackwardWinCommand
	#region #NavigateResourcePageForwardWinCommand
	public class NavigateResourcePageForwardWinCommand : NavigateResourcePageForwardCommand {
		public NavigateResourcePageForwardWinCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>
		/// In per-pixel mode, this adds LargeChange to the offset with no upper clamp here. For
		/// example, 150 + 100 gives 250, passed to the view's SetResourceScrollValue.
		/// </summary>
		protected internal override void ExecuteCore() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				base.ExecuteCore();
				return;
			}
			var offset = resourceManager.ResourceScrollOffset + resourceManager.LargeChange;
			schedulerControl?.ActiveView?.SetResourceScrollValue(offset);
		}
		/// <summary>
		/// Forward paging is possible while the offset is below the maximum minus one.
		/// </summary>
		protected internal override bool CanScrollForward() {
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var resourceManager = schedulerControl?.ActiveView?.ViewInfo?.ResourcePerPixelScrollManager;
			if (resourceManager == null || !schedulerControl.ActiveView.IsPerPixelScroll()) {
				return base.CanScrollForward();
			}
			var offset = resourceManager.ResourceScrollOffset;
			var maxResourceScrollOffset = resourceManager.CalcExactlyMaxResourceScrollOffset();
			return offset < maxResourceScrollOffset - 1;
		}
		/// <summary>
		/// Hidden only for per-pixel scrolling with GroupType None; shown otherwise.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state) {
			base.UpdateUIState(state);
			SchedulerControl schedulerControl = Control?.Owner as SchedulerControl;
			var activeView = schedulerControl?.ActiveView;
			if (activeView != null && activeView.IsPerPixelScroll() && schedulerControl.GroupType == DevExpress.PeldaTia.SchedulerGroupType.None) {
				state.Visible = false;
				return;
			}
			state.Visible = true;
		}
	}
	#endregion #NavigateResourcePageForwardWinCommand
	public class SwitchActiveTabCommand : SchedulerCommand {
		/// <summary>
		/// Same pattern as CloseResourceTabCommand.Execute, but creates the SwitchActiveTab
		/// command. A missing factory service or null command makes the call do nothing.
		/// </summary>
		internal static void Execute(InnerSchedulerControl control, object resourceCategoryId, Resource resource) {
			var service = control.GetService<DevExpress.PeldaTia.Services.ISchedulerCommandFactoryService>();
			var command = service?.CreateCommand(SchedulerCommandId.SwitchActiveTab);
			var state = command?.CreateDefaultCommandUIState();
			var tabState = state as TabCommandUIState;
			if (tabState != null) {
				tabState.ResourceCategoryId = resourceCategoryId;
				tabState.Resource = resource;
			}
			command?.ForceExecute(state);
		}
		public SwitchActiveTabCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId { get { return (SchedulerMenuItemId)(-1); } }
		public override DevExpress.PeldaTia.Localization.SchedulerStringId MenuCaptionStringId { get { return (DevExpress.PeldaTia.Localization.SchedulerStringId)55; } }
		public override DevExpress.PeldaTia.Localization.SchedulerStringId DescriptionStringId { get { return (DevExpress.PeldaTia.Localization.SchedulerStringId)55; } }
		/// <summary>
		/// Expects a TabCommandUIState. The owner is cast explicitly, so a non-SchedulerControl
		/// owner throws.
		/// </summary>
		public override void ForceExecute(ICommandUIState state) {
			if (state == null)
				return;
			SchedulerControl control = (SchedulerControl)Control?.Owner;
			TabCommandUIState tabState = state as TabCommandUIState;
			if (control == null || state == null)
				return;
			control.BeginUpdate();
			try {
				// The resource is made active in its category and also selected on the control,
				// both inside one update lock released in finally.
				control.ResourceCategoryController.SetActiveResource(tabState.ResourceCategoryId, tabState.Resource);
				control.Selection.Resource = tabState.Resource;
			} finally {
				control.EndUpdate();
			}
		}
		/// <summary>
		/// Returns an empty TabCommandUIState, which the static Execute helper fills before calling
		/// ForceExecute.
		/// </summary>
		public override ICommandUIState CreateDefaultCommandUIState() {
			return new TabCommandUIState();
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
		}
	}
}
