// TEMPORARY (pelda-vp): the static Execute of the three tab-area button commands that Buttons/Buttons.cs calls, until
// Commands/TabCommands.cs, MoreResourcesTabCommand.cs and ShowCategoryResourceSelectorCommand.cs are in the build;
// whoever brings those files in deletes this file. The buttons do nothing until then.
using System.Drawing;
namespace DevExpress.PeldaTia.Commands {
	public class CloseResourceTabCommand {
		internal static void Execute(InnerSchedulerControl control, object resourceCategoryId, Resource resource) {
		}
	}
	public class ShowCategoryResourceSelectorCommand {
		internal static void Execute(InnerSchedulerControl control, Rectangle bounds, object resourceCategoryId) {
		}
	}
	public class MoreResourcesTabCommand {
		internal static void Execute(InnerSchedulerControl control, Rectangle bounds, object resourceCategoryId) {
		}
	}
}
