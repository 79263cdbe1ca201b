/*
 * Defines the built-in tab buttons, each of which turns a click into one scheduler command using
 * the resource and category stored in its ButtonInfo. The add and more buttons anchor their popup
 * to a rectangle taken from their own laid-out bounds in the panel that the builder links them to.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Buttons {
	/// <summary>
	/// Built-in buttons never show a caption; ExecuteCommand is what a click runs when the
	/// scheduler's button-click event does not stop it.
	/// </summary>
	abstract class DefaultSchedulerButton : SchedulerButton, IDefaultButton {
		[Browsable(false)]
		public override bool UseCaption { get { return false; } }
		public abstract void ExecuteCommand(InnerSchedulerControl control);
	}
	class CloseResourceSchedulerButton : DefaultSchedulerButton {
		public override void ExecuteCommand(InnerSchedulerControl control) {
			CloseResourceTabCommand.Execute(control, ButtonInfo.ResourceCategory.Id, ButtonInfo.Resource);
		}
	}
	class AddResourceSchedulerButton : DefaultSchedulerButton {
		public override void ExecuteCommand(InnerSchedulerControl control) {
			BaseButtonInfo buttonInfo = ButtonsPanel.ViewInfo.Buttons.FirstOrDefault(x => x.Button is AddResourceSchedulerButton);
			// The anchor keeps the button's left and top, has zero width and spans the panel's
			// height; e.g. a button at (120, 4) in a 30-high panel gives (120, 4, 0, 30).
			Rectangle buttonBounds = new Rectangle(buttonInfo.Bounds.X, buttonInfo.Bounds.Y, 0, ButtonsPanel.Bounds.Height);
			ShowCategoryResourceSelectorCommand.Execute(control, buttonBounds, ButtonInfo.ResourceCategory.Id);
		}
	}
	class MoreResourcesSchedulerButton : DefaultSchedulerButton {
		public override void ExecuteCommand(InnerSchedulerControl control) {
			BaseButtonInfo buttonInfo = ButtonsPanel.ViewInfo.Buttons.FirstOrDefault(x => x.Button is MoreResourcesSchedulerButton);
			Rectangle buttonBounds = new Rectangle(buttonInfo.Bounds.X, buttonInfo.Bounds.Y, 0, ButtonsPanel.Bounds.Height);
			MoreResourcesTabCommand.Execute(control, buttonBounds, ButtonInfo.ResourceCategory.Id);
		}
	}
}
