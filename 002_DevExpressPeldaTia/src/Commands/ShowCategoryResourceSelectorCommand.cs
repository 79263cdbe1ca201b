/*
 * Command that shows a category resource selector editor over a rectangle of the scheduler. The
 * static Execute creates the command through the command factory, fills a
 * ResourceCategoryCommandUIState with the category id and bounds, and forces execution;
 * ForceExecute then places a popup container edit on the scheduler at those bounds and opens its
 * popup.
 */
using System.Drawing;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.UI;

namespace DevExpress.PeldaTia.Commands {
	public class ShowCategoryResourceSelectorCommand : SchedulerCommand {
		/// <summary>
		/// A missing service or command makes this a no-op; the state is filled only if it is a
		/// ResourceCategoryCommandUIState.
		/// </summary>
		internal static void Execute(InnerSchedulerControl control, Rectangle bounds, object resourceCategoryId) {
			ISchedulerCommandFactoryService factoryService = control.GetService<ISchedulerCommandFactoryService>();
			SchedulerCommand cmd = factoryService?.CreateCommand(SchedulerCommandId.ShowCategoryResourceSelector);
			ICommandUIState state = cmd?.CreateDefaultCommandUIState();
			var value = state as ResourceCategoryCommandUIState;
			if(value != null) {
				value.ResourceCategoryId = resourceCategoryId;
				value.Bounds = bounds;
			}
			cmd?.ForceExecute(state);
		}
		public ShowCategoryResourceSelectorCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId {
			get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override ICommandUIState CreateDefaultCommandUIState() {
			return new ResourceCategoryCommandUIState();
		}
		public override void ForceExecute(ICommandUIState state) {

			if (state == null)
				return;
			var container = new CategoryResourceSelectorPopupContainerEdit();
			var scheduler = (SchedulerControl)this.Control?.Owner;
			var resourceCategoryState = state as ResourceCategoryCommandUIState;
			container.Parent = scheduler;
			// The minimum size equals the bounds size so the editor cannot be laid out smaller
			// than the area it covers.
			container.MinimumSize = resourceCategoryState.Bounds.Size;
			container.Bounds = resourceCategoryState.Bounds;
			container.SetParameters(scheduler, resourceCategoryState.ResourceCategoryId);
			container.ShowPopup();
		}

		protected override void UpdateUIStateCore(ICommandUIState state) {
		}
	}
}
