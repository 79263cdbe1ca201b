/*
 * Command that opens a popup menu listing more resources for a resource category, anchored under a
 * given rectangle. The static Execute obtains the command through the scheduler's command factory,
 * fills its ResourceCategoryCommandUIState with the category id and bounds, and forces execution;
 * ForceExecute then builds and shows the menu.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Design;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia.Commands {
	public class MoreResourcesTabCommand : SchedulerCommand {
		/// <summary>
		/// Does nothing when the factory service or the command is missing; the category id and
		/// bounds are filled in only when the created state is a ResourceCategoryCommandUIState.
		/// </summary>
		internal static void Execute(InnerSchedulerControl control, Rectangle bounds, object resourceCategoryId) {
			ISchedulerCommandFactoryService factoryService = control.GetService<ISchedulerCommandFactoryService>();
			SchedulerCommand cmd = factoryService?.CreateCommand(SchedulerCommandId.MoreResourcesMenu);
			ICommandUIState state = cmd?.CreateDefaultCommandUIState();
			var value = state as ResourceCategoryCommandUIState;
			if(value != null) {
				value.ResourceCategoryId = resourceCategoryId;
				value.Bounds = bounds;
			}
			cmd?.ForceExecute(state);
		}
		public MoreResourcesTabCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId {
			get { return SchedulerMenuItemId.Custom; }	
	}
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override void ForceExecute(ICommandUIState state) {
			if(state == null)
				return;
			SchedulerControl control = (SchedulerControl)Control?.Owner;
			var menu = CreatePopupMenu();
			var resourceCategoryState = state as ResourceCategoryCommandUIState;
			menu.PopulatePopupMenu(resourceCategoryState.ResourceCategoryId);
			// The menu opens at the bottom-left corner of the bounds, e.g. bounds at (10, 20) with
			// height 30 give the point (10, 50).
			menu.ShowPopup(control, new Point(resourceCategoryState.Bounds.Location.X, resourceCategoryState.Bounds.Bottom));
		}
		private MoreResourcesPopupMenu CreatePopupMenu() {
			return new MoreResourcesPopupMenu((SchedulerControl)Control?.Owner);
		}
		public override ICommandUIState CreateDefaultCommandUIState() {
			return new ResourceCategoryCommandUIState();
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {}
	}
}
