/*
 * Creates the built-in buttons for a tab area and for each resource tab header from the
 * scheduler's resource category options, which the constructor copies once, so later option
 * changes do not reach an existing builder. Each BuildButtons overload wraps its work in
 * BeginUpdate and EndUpdate on the header's panel. It adds the built-in buttons that the options
 * turn on and gives them the header's resource and category. It then walks every button in the
 * panel, including any added before the call, merging the area or tab appearance into it and
 * linking it to the panel so its command can look up its own bounds.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Buttons.Internal;

namespace DevExpress.PeldaTia.Buttons.Internal { 
	class ButtonsBuilder {
		public ButtonsBuilder(SchedulerControl control, DevExpress.Utils.AppearanceObject tabAreaButtonAppearance, DevExpress.Utils.AppearanceObject tabButtonAppearance) {
			this.TabAreaButtonAppearance = tabAreaButtonAppearance;
			this.TabButtonAppearance = tabButtonAppearance;
			ResourceCategoryOptions resourceCategoryOptions = control.OptionsView.ResourceCategories;
			this.UserTabAreaButtons = resourceCategoryOptions.TabAreaButtons;
			this.UserTabButtons = resourceCategoryOptions.TabHeaderButtons;
			this.ShowCloseButton = resourceCategoryOptions.ShowCloseButton;
			this.ShowAddButton= resourceCategoryOptions.ShowAddButton;
			this.ShowMoreButton = resourceCategoryOptions.ShowMoreButton;
		}
		AppearanceObject TabAreaButtonAppearance { get; }
		AppearanceObject TabButtonAppearance { get; }
		BaseButtonCollection UserTabAreaButtons { get; }
		BaseButtonCollection UserTabButtons { get; }
		bool ShowCloseButton { get; }
		bool ShowAddButton { get; }
		bool ShowMoreButton { get; }
		/// <summary>
		/// The add button starts visible and the more button starts hidden; both stay enabled.
		/// </summary>
		public void BuildButtons(TabArea header) {
			header.ButtonsPanel.BeginUpdate();
			if (ShowAddButton) {
				AddResourceSchedulerButton button = new AddResourceSchedulerButton();
				AssignHeaderProperties(button, header);
				AppearanceHelper.Combine(button.Appearance, button.Appearance, TabAreaButtonAppearance);
				button.Visible = true;
				button.Enabled = true;
				header.ButtonsPanel.Buttons.AddButtonInternal(button);
			}
			if (ShowMoreButton) {
				MoreResourcesSchedulerButton button = new MoreResourcesSchedulerButton();
				AssignHeaderProperties(button, header);
				AppearanceHelper.Combine(button.Appearance, button.Appearance, TabAreaButtonAppearance);
				button.Visible = false;
				button.Enabled = true;
				header.ButtonsPanel.Buttons.AddButtonInternal(button);
			}
			foreach (SchedulerButton button in header.ButtonsPanel.Buttons) {
				AppearanceHelper.Combine(button.Appearance, button.Appearance, TabAreaButtonAppearance);
				button.ButtonsPanel = header.ButtonsPanel;
			}
			header.ButtonsPanel.EndUpdate();
		}
		public void BuildButtons(SchedulerHeaderTab header) {
			header.ButtonsPanel.BeginUpdate();
			// A null category gives null, which is not equal to false, so a header without a
			// category gets no close button, and neither does a read-only category.
			bool isCloseButtonVisible = header.ResourceCategory?.IsReadOnly == false;
			if (ShowCloseButton && isCloseButtonVisible) {
				CloseResourceSchedulerButton button = new CloseResourceSchedulerButton();
				AssignHeaderProperties(button, header);
				button.Visible = true;
				button.Enabled = true;
				header.ButtonsPanel.Buttons.AddButtonInternal(button);
			}
			// Tab header buttons take TabButtonAppearance, not the tab area appearance.
			foreach (SchedulerButton button in header.ButtonsPanel.Buttons) {
				AppearanceHelper.Combine(button.Appearance, button.Appearance, TabButtonAppearance);
				button.ButtonsPanel = header.ButtonsPanel;
			}
			
			header.ButtonsPanel.EndUpdate();
		}
		/// <summary>
		/// ExecuteCommand later reads these values from ButtonInfo to know which resource and
		/// category to act on.
		/// </summary>
		void AssignHeaderProperties(SchedulerButton button, SchedulerHeader header) {
			button.ButtonInfo.Resource = header.Resource;
			button.ButtonInfo.ResourceCategory = header.ResourceCategory;
		}
	}
}
