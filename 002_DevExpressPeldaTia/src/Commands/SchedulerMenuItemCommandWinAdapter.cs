/*
 * Adapts a SchedulerCommand into a clickable scheduler menu item, wiring its click and update
 * callbacks to the adapter and copying the command's caption and menu id along with the given
 * priority.
 */
using DevExpress.Utils.Commands;
using System.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.PeldaTia;
using DevExpress.DalratraEditors;
namespace DevExpress.PeldaTia.Commands {
	public class SchedulerMenuItemCommandWinAdapter : DXMenuItemCommandAdapter<SchedulerMenuItemId> {
		public SchedulerMenuItemCommandWinAdapter(SchedulerCommand command)
			: base(command) {
		}
		public override IDXMenuItem<SchedulerMenuItemId> CreateMenuItem(DXMenuItemPriority priority) {
			SchedulerMenuItem item = new SchedulerMenuItem(Command.MenuCaption, OnClick, null, OnUpdate);
			if (WindowsFormsSettings.GetAllowDefaultSvgImages())
				item.ImageOptions.SvgImage = Command.SvgImage;
			// Raster images are a fallback used only when no SVG image was set, either because
			// default SVG images are disallowed or because the command has none.
			if (item.ImageOptions.SvgImage == null) {
				Image largeImage = Command.LargeImage;
				if (largeImage != null)
					item.LargeImage = largeImage;
				Image image = Command.Image;
				if (image != null)
					item.ImageOptions.Image = image;
			}
			SchedulerCommand schedulerCommand = (SchedulerCommand)Command;
			item.Id = schedulerCommand.MenuId;
			item.Priority = priority;
			return item;
		}
	}
}
