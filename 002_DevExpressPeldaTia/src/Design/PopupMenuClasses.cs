/*
 * Builds a popup menu of the resources whose tabs are hidden in one resource category's tab
 * header. Clicking an item makes its resource the category's selected resource and also the
 * scheduler's selected resource, inside one update batch.
 */
using DevExpress.Utils.Menu;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Design {
	using System;
	using System.Linq;
	public class MoreResourcesPopupMenu : DXPopupMenu {
		SchedulerControl scheduler;
		public MoreResourcesPopupMenu(SchedulerControl scheduler)
			: base((DevExpress.Utils.DPI.ScaleHelper)null) {
			this.scheduler = scheduler;
		}
		protected internal void PopulatePopupMenu(object resourceCategoryId) {
			// Both ids are compared with ==, where one side is typed object, so the match is by
			// reference and not by value.
			SchedulerHeader header = scheduler.ActiveView.ViewInfo.ResourceHeaders?.FirstOrDefault(x => x.ResourceCategory.Id == resourceCategoryId);;
			TabArea tabArea = header as TabArea;
			// If no header matches, or the matching header is not a tab area, the menu is left
			// unchanged.
			if (tabArea == null)
				return;
			ResourceBaseCollection resources = scheduler.ActiveView.GetFilteredResources();
			foreach (SchedulerHeaderTab tab in tabArea.HeaderTabs) {
				// Only tabs that are not visible get items, since visible ones are already on
				// screen.
				if (!tab.IsVisible)
					this.Items.Add(new ResourceCategoryMenuItem(tab.Resource.Caption, OnClick, tab.Resource, resourceCategoryId));
			}
		}
		protected internal void OnClick(object sender, EventArgs e) {
			ResourceCategoryMenuItem item = sender as ResourceCategoryMenuItem;
			// The finally block ensures EndUpdate runs even if the category lookup or an
			// assignment throws.
			this.scheduler.BeginUpdate();
			try {
				ResourceCategory resourceCategory = scheduler.ResourceCategories.FirstOrDefault(x => x.Id == item.ResourceCategoryId);
				resourceCategory.SelectedResource = item.Resource;
				this.scheduler.Selection.Resource = item.Resource;
			} finally {
				this.scheduler.EndUpdate();
			}
		}
	}
	/// <summary>
	/// Menu item that carries the resource and its category id, which OnClick uses to find and
	/// update the category.
	/// </summary>
	public class ResourceCategoryMenuItem : SchedulerMenuItem {
		public ResourceCategoryMenuItem(string caption, EventHandler click, Resource resource, object resourceCategoryId)
			: base(caption, click) {
			this.Resource = resource;
			this.ResourceCategoryId = resourceCategoryId;
		}
		protected internal Resource Resource { get; set; }
		protected internal object ResourceCategoryId { get; set; }
	}
}
