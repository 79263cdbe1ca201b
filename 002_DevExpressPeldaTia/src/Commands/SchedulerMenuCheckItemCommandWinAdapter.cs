/*
 * Adapts a SchedulerCommand into a checkable scheduler menu item whose checked changes and updates
 * call back into the adapter. Images go by preference: the command's SVG image when default SVG
 * images are allowed, otherwise its large image and regular image, where a
 * ChangeAppointmentPropertyImageCommand supplies its own Image.
 */
using DevExpress.Utils.Menu;
using DevExpress.Utils.Commands;
using System.Drawing;
using DevExpress.PeldaTia;
using DevExpress.DalratraEditors;
namespace DevExpress.PeldaTia.Commands {
	public class SchedulerMenuCheckItemCommandWinAdapter : DXMenuCheckItemCommandAdapter<SchedulerMenuItemId> {
		public SchedulerMenuCheckItemCommandWinAdapter(SchedulerCommand command)
			: base(command) {
		}
		public override IDXMenuCheckItem<SchedulerMenuItemId> CreateMenuItem(string groupId) {
			// The item starts unchecked and with no image; the command's caption becomes its text.
			SchedulerMenuCheckItem item = new SchedulerMenuCheckItem(Command.MenuCaption, false, null, OnCheckedChanged, OnUpdate);
			SchedulerCommand schedulerCommand = (SchedulerCommand)Command;
			if (WindowsFormsSettings.GetAllowDefaultSvgImages())
				item.ImageOptions.SvgImage = Command.SvgImage;
			// Raster images are applied only when no SVG image ended up on the item, which
			// includes the case where SVGs are allowed but the command has none.
			if (item.ImageOptions.SvgImage == null) {
				Image largeImage = Command.LargeImage;
				if (largeImage != null)
					item.LargeImage = largeImage;
				Image commandImage = GetCommandImage();
				if (commandImage != null)
					item.ImageOptions.Image = commandImage;
			}
			item.Id = schedulerCommand.MenuId;
			return item;
		}
		protected Image GetCommandImage() {
			ChangeAppointmentPropertyImageCommand changeAppointmentPropertyCommand = Command as ChangeAppointmentPropertyImageCommand;
			if (changeAppointmentPropertyCommand != null)
				return changeAppointmentPropertyCommand.Image;
			return Command.Image;
		}
	}
}
