/*
 * A popup panel for choosing which of the active view's filtered resources belong to one resource
 * category. SetParameters resolves the category and fills a checked list, checking each resource
 * the category already holds. OK writes every check state back through the scheduler's category
 * controller inside a batched update, then closes the hosting popup. Cancel closes the popup
 * without writing anything. The search box filters the list.
 */
using DevExpress.Utils.Behaviors;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia.Localization;

namespace DevExpress.PeldaTia.UI {
	[DXToolboxItem(DXToolboxItemKind.Hidden)]
	class CategoryResourceSelectorControl : DalratraUserControl {
		internal static readonly object onCloseUp = new object();
		IContainer components;
		TableLayoutPanel tableLayoutPanel1;
		SimpleButton btnCancel;
		SimpleButton btnOk;
		SearchControl edtSearch;
		CheckedListBoxControl chkResourceListBox;
		BehaviorManager behaviorManager1;
		public CategoryResourceSelectorControl() {
			InitializeComponent();
			btnOk.Text = SchedulerLocalizer.GetString(SchedulerStringId.DropDownMenu_OK);
			btnCancel.Text = SchedulerLocalizer.GetString(SchedulerStringId.DropDownMenu_Cancel);
			edtSearch.Properties.NullValuePrompt = SchedulerLocalizer.GetString(SchedulerStringId.Category_ResourcePopupSearchField);
		}
		SchedulerControl SchedulerControl { get; set; }
		ResourceCategory ResourceCategory { get; set; }
		/// <summary>
		/// The controller is asked first; if it does not know the id, the active view's filtered
		/// categories are searched. If neither finds it, the list stays empty.
		/// </summary>
		internal void SetParameters(SchedulerControl schedulerControl, object resourceCategoryId) {
			SchedulerControl = schedulerControl;
			ResourceCategory = schedulerControl.ResourceCategoryController.GetResourceCategoryById(resourceCategoryId);
			if (ResourceCategory == null)
				ResourceCategory = schedulerControl.ActiveView.FilteredResourceCategories.FirstOrDefault(x => x.Id == resourceCategoryId);
			InitListBoxItems();
		}
		void InitListBoxItems() {
			if (SchedulerControl == null || ResourceCategory == null)
				return;
			// Clearing first keeps repeated SetParameters calls from stacking duplicate items.
			chkResourceListBox.Items.Clear();
			ResourceBaseCollection resources = SchedulerControl.ActiveView.GetFilteredResources();
			foreach (Resource resource in resources)
				chkResourceListBox.Items.Add(new ResourceCheckedListBoxItem(resource), ResourceCategory.Resources.Contains(resource));
		}
		void OnApply() {
			if (SchedulerControl == null || ResourceCategory == null)
				return; 
			// Both the control and its data storage are batched so the many Add and Remove calls
			// below apply together. The finally block ends both updates even when a call throws.
			SchedulerControl.BeginUpdate();
			SchedulerControl.DataStorage?.BeginUpdate();
			try {
				var resourcecontroller = SchedulerControl.ResourceCategoryController;
				// A read-only category while the controller holds none: copies of all filtered
				// categories are added to the controller. The target is then found again by its
				// first resource, so edits go to the controller's copy.
				if (ResourceCategory.IsReadOnly && resourcecontroller.ResourceCategories.Count == 0) {
					List<ResourceCategory> filteredcategories = new List<ResourceCategory>(SchedulerControl.ActiveView.FilteredResourceCategories);
					foreach (ResourceCategory filteredcategory in filteredcategories) {
						ResourceCategory clone = new ResourceCategory(filteredcategory.Resources);
						resourcecontroller.ResourceCategories.Add(clone);
					}
					ResourceCategory = resourcecontroller.GetResourceCategoryByResource(ResourceCategory.Resources.FirstOrDefault());
				}
				// Checked items are added and unchecked ones removed, so the category ends up
				// matching the list for every listed resource.
				foreach (CheckedListBoxItem item in chkResourceListBox.Items) {
					var resource = (((ResourceCheckedListBoxItem)item.Value)).Resource;
					if (item.CheckState == CheckState.Checked) {
						resourcecontroller.AddResource(ResourceCategory.Id, resource);
					}
					else {
						resourcecontroller.RemoveResource(ResourceCategory.Id, resource);
					}
				}
			}
			finally {
				SchedulerControl.DataStorage?.EndUpdate();
				SchedulerControl.EndUpdate();
			}
		}
		void btnOk_Click(object sender, EventArgs e) {
			// Changes are applied before the popup closes.
			OnApply();
			PopupContainerControl popup = Parent as PopupContainerControl;
			if (popup != null)
				popup.OwnerEdit.ClosePopup();
		}
		void btnCancel_Click(object sender, EventArgs e) {
			// Nothing is written, so unapplied check changes are simply dropped.
			PopupContainerControl popup = Parent as PopupContainerControl;
			if (popup != null)
				popup.OwnerEdit.CancelPopup();
		}
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		/// <summary>
		/// The search box spans all three columns on top and the list fills the middle row. OK and
		/// Cancel sit in the fixed columns of the last row. The search box's Client is the list, so
		/// typing filters it.
		/// </summary>
		void InitializeComponent() {
			components = new Container();
			tableLayoutPanel1 = new TableLayoutPanel();
			edtSearch = new SearchControl();
			chkResourceListBox = new CheckedListBoxControl();
			btnOk = new SimpleButton();
			btnCancel = new SimpleButton();
			behaviorManager1 = new BehaviorManager(components);
			tableLayoutPanel1.SuspendLayout();
			((ISupportInitialize)edtSearch.Properties).BeginInit();
			((ISupportInitialize)chkResourceListBox).BeginInit();
			((ISupportInitialize)behaviorManager1).BeginInit();
			SuspendLayout();
			// tableLayoutPanel1
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
			tableLayoutPanel1.Controls.Add(edtSearch, 0, 0);
			tableLayoutPanel1.Controls.Add(btnOk, 1, 2);
			tableLayoutPanel1.Controls.Add(btnCancel, 2, 2);
			tableLayoutPanel1.Controls.Add(chkResourceListBox, 0, 1);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new Size(157, 300);
			tableLayoutPanel1.TabIndex = 0;
			// edtSearch
			edtSearch.Client = chkResourceListBox;
			tableLayoutPanel1.SetColumnSpan(edtSearch, 3);
			edtSearch.Dock = DockStyle.Fill;
			edtSearch.EditValue = "";
			edtSearch.Location = new Point(5, 5);
			edtSearch.Margin = new Padding(5);
			edtSearch.Name = "edtSearch";
			edtSearch.Properties.Buttons.AddRange(new EditorButton[] { new ClearButton(), new SearchButton() });
			edtSearch.Properties.Client = chkResourceListBox;
			edtSearch.Size = new Size(147, 20);
			edtSearch.TabIndex = 1;
			// chkResourceListBox
			chkResourceListBox.CheckOnClick = true;
			tableLayoutPanel1.SetColumnSpan(chkResourceListBox, 3);
			chkResourceListBox.Dock = DockStyle.Fill;
			chkResourceListBox.Location = new Point(5, 30);
			chkResourceListBox.Margin = new Padding(5, 0, 5, 0);
			chkResourceListBox.Name = "chkResourceListBox";
			chkResourceListBox.Size = new Size(147, 236);
			chkResourceListBox.TabIndex = 2;
			// btnOk
			btnOk.Location = new Point(47, 271);
			btnOk.Margin = new Padding(5, 5, 0, 5);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(50, 24);
			btnOk.TabIndex = 3;
			btnOk.Click += new EventHandler(btnOk_Click);
			// btnCancel
			btnCancel.Location = new Point(102, 271);
			btnCancel.Margin = new Padding(5);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(50, 24);
			btnCancel.TabIndex = 4;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			// CategoryResourceSelectorControl
			Appearance.BackColor = Color.Transparent;
			Appearance.Options.UseBackColor = true;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			Name = "CategoryResourceSelectorControl";
			Size = new Size(157, 300);
			tableLayoutPanel1.ResumeLayout(false);
			((ISupportInitialize)edtSearch.Properties).EndInit();
			((ISupportInitialize)chkResourceListBox).EndInit();
			((ISupportInitialize)behaviorManager1).EndInit();
			ResumeLayout(false);
		}
	}
}
