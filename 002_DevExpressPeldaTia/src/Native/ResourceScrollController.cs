/*
 * Connects a resource navigator control to a scheduler view. Button types map to scheduler command
 * ids, which are turned into commands through the control's command factory service, either to run
 * them or to report whether they are enabled. Scroll bar changes move the view's resource scroll
 * value. The view's values are pushed back into the scroll bar under a locker, so that this
 * refresh does not re-enter the value-changed handler. Thumb dragging also locks the animation
 * service until the scroll ends.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.UI;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Services.Internal;
namespace DevExpress.PeldaTia.Native {
	#region ResourceScrollController
	public class ResourceScrollController {
		/// <summary>
		/// Set while UpdateResourceNavigator writes the scroll bar values;
		/// ResourceNavigatorScrollValueChanged ignores changes while it is set.
		/// </summary>
		SchedulerLocker scrollBarValueChangedLocker = new SchedulerLocker();
		public ResourceScrollController(SchedulerViewBase view) {
			if (view == null)
				Exceptions.ThrowArgumentException("view", view);
			this.View = view;
			CreateCommands();
		}
		internal SchedulerViewBase View { get; private set; }
		protected internal Dictionary<NavigatorButtonType, SchedulerCommandId> Commands { get; private set; }
		internal void OnAction(ScrollNotifyAction action, ResourceNavigator resourceNavigator) {
			if (resourceNavigator != null)
				resourceNavigator.NavigatorControl.ScrollBar.OnAction(action);
		}
		protected internal virtual void CreateCommands() {
			this.Commands = new Dictionary<NavigatorButtonType, SchedulerCommandId>();
			PopulateCommandTable();
		}
		/// <summary>
		/// Each button type is added once. Add throws on a duplicate key, so an override that adds
		/// more entries must not repeat these.
		/// </summary>
		protected internal virtual void PopulateCommandTable() {
			this.Commands.Add(NavigatorButtonType.Append, SchedulerCommandId.IncrementResourcePerPageCount);
			this.Commands.Add(NavigatorButtonType.Remove, SchedulerCommandId.DecrementResourcePerPageCount);			
			this.Commands.Add(NavigatorButtonType.First, SchedulerCommandId.NavigateFirstResource);
			this.Commands.Add(NavigatorButtonType.PrevPage, SchedulerCommandId.NavigateResourcePageBackward);
			this.Commands.Add(NavigatorButtonType.Prev, SchedulerCommandId.NavigatePrevResource);
			this.Commands.Add(NavigatorButtonType.Next, SchedulerCommandId.NavigateNextResource);
			this.Commands.Add(NavigatorButtonType.NextPage, SchedulerCommandId.NavigateResourcePageForward);
			this.Commands.Add(NavigatorButtonType.Last, SchedulerCommandId.NavigateLastResource);
		}
		protected internal virtual SchedulerCommand LookupCommand(NavigatorButtonType type) {
			SchedulerCommandId commandId;
			if (this.Commands.TryGetValue(type, out commandId)) {
				// The result is null when the type has no mapping or the factory service is
				// missing.
				InnerSchedulerControl innerControl = View.Control.InnerControl;
				ISchedulerCommandFactoryService commandFactory = innerControl.GetService<ISchedulerCommandFactoryService>();
				if (commandFactory == null)
					return null;
				return commandFactory.CreateCommand(commandId);
			} else
				return null;
		}
		protected internal virtual bool IsResourceNavigatorActionEnabled(NavigatorButtonType type) {
			SchedulerCommand command = LookupCommand(type);
			if (command != null) {
				DevExpress.Utils.Commands.DefaultCommandUIState state = new DevExpress.Utils.Commands.DefaultCommandUIState();
				command.UpdateUIState(state);
				return state.Enabled;
			}
			// Buttons with no command stay enabled rather than disabled.
			return true;
		}
		protected internal virtual void ExecuteResourceNavigatorAction(NavigatorButtonType type) {
			SchedulerCommand command = LookupCommand(type);
			if (command != null)
				command.Execute();
		}
		protected internal virtual void UpdateResourceNavigator(ResourceNavigator resourceNavigator) {
			ScrollBarBase scrollBar = resourceNavigator.NavigatorControl.ScrollBar;
			scrollBarValueChangedLocker.DoLockedAction(() => {
				// BeginUpdate and EndUpdate batch the five property writes, and finally makes sure
				// EndUpdate runs even if a view getter throws.
				scrollBar.BeginUpdate();
				try {
					scrollBar.Minimum = 0;
					scrollBar.Maximum = View.GetResourceScrollMaxValue();
					scrollBar.SmallChange = View.GetResourceSmallChange();
					scrollBar.LargeChange = View.GetResourceScrollLargeChange();
					scrollBar.Value = View.GetResourceScrollValue();
				} finally { 
					scrollBar.EndUpdate();
				}
			});
		}
		protected internal virtual void ResourceNavigatorScrollValueChanged(ResourceNavigator resourceNavigator) {
			// Skips the change raised by UpdateResourceNavigator's own value assignment.
			if (scrollBarValueChangedLocker.IsLocked)
				return;
			ScrollBarBase scrollBar = resourceNavigator.NavigatorControl.ScrollBar;
			DoScrollResources(scrollBar.Value, resourceNavigator);
		}	   
		internal void DoScrollResources(int scrollPosition, ResourceNavigator resourceNavigator = null) {
			// Negative positions are clamped to zero. In per-pixel mode the navigator is refreshed
			// from the view's values after setting; otherwise only the view is updated.
			if (scrollPosition < 0)
				scrollPosition = 0;
			if (View.IsPerPixelScroll()) {
				View.SetResourceScrollValue(scrollPosition);
				if (resourceNavigator != null)
					UpdateResourceNavigator(resourceNavigator);
			} else
				View.SetResourceScrollValue(scrollPosition);
		}
		protected internal void ResourceNavigatorScrollHappened(System.Windows.Forms.ScrollEventType type) {
			IAnimationService animationService = View.Control.GetService<IAnimationService>();
			if (animationService == null)
				return;
			// ThumbTrack events lock animation and EndScroll unlocks it; other event types leave
			// the lock as it is.
			if (type == System.Windows.Forms.ScrollEventType.ThumbTrack)
				animationService.Lock();
			if (type == System.Windows.Forms.ScrollEventType.EndScroll)
				animationService.Unlock();
		}
	}
	#endregion
}
