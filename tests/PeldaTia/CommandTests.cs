using System.Drawing;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.Utils.Menu;
using Xunit;

namespace Tests.PeldaTia {
	public class CommandTests {
		// A menu item made from the move-focus command shows the command's caption and state, and
		// clicking it moves the focus from the scheduler to the next control of the form.
		[Fact]
		public void MenuItemOfTheMoveFocusCommandMovesTheFocusToTheNextControl() {
			using (Form form = new Form { ClientSize = new Size(400, 300) }) {
				SchedulerControl scheduler = new SchedulerControl { Bounds = new Rectangle(0, 0, 400, 250), DataStorage = SchedulerDataStorage.CreateWithoutTimers(), TabIndex = 0 };
				TextBox next = new TextBox { Bounds = new Rectangle(0, 260, 200, 20), TabIndex = 1 };
				form.Controls.Add(scheduler);
				form.Controls.Add(next);
				form.Show();
				Application.DoEvents();
				scheduler.Focus();
				Assert.True(scheduler.Focused);

				SchedulerMenuItem item = (SchedulerMenuItem)new SchedulerMenuItemCommandWinAdapter(new MoveFocusNextCommand(scheduler)).CreateMenuItem(DXMenuItemPriority.Normal);
				Assert.Equal(SchedulerLocalizer.GetString(SchedulerStringId.MenuCmd_None), item.Caption);
				Assert.Equal(SchedulerMenuItemId.Custom, item.Id);
				item.Enabled = false;
				item.GenerateUpdateEvent();
				Assert.True(item.Enabled && item.Visible);
				item.GenerateClickEvent();
				Application.DoEvents();
				Assert.True(next.Focused);
			}
		}
	}
}
