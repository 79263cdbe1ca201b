/*
 * A borderless editor whose popup is a fixed-size CategoryResourceSelectorPopupControl with no
 * close button. SetParameters is handed to that popup, which hands it on to the selector inside.
 */
using System;
using DevExpress.Utils.Behaviors;
using DevExpress.PeldaTia.Native;
using DevExpress.DalratraEditors;
using DevExpress.LookAndFeel;
using DevExpress.DalratraEditors.Controls;

namespace DevExpress.PeldaTia.UI {
	[DXToolboxItem(DXToolboxItemKind.Hidden)]
	internal class CategoryResourceSelectorPopupContainerEdit : PopupContainerEdit {
		public CategoryResourceSelectorPopupContainerEdit()
			: base() {
			CategoryResourceSelectorPopupControl = new CategoryResourceSelectorPopupControl();
			Properties.PopupControl = CategoryResourceSelectorPopupControl;
			Properties.ShowPopupCloseButton = false;
			Properties.PopupSizeable = false;
			BorderStyle = BorderStyles.NoBorder;
		}
		CategoryResourceSelectorPopupControl CategoryResourceSelectorPopupControl { get; set; }
		internal void SetParameters(SchedulerControl schedulerControl, object resourceCategoryId) {
			CategoryResourceSelectorPopupControl.SetParameters(schedulerControl, resourceCategoryId);
		}
		#region IDisposable implementation
		protected override void Dispose(bool disposing) {
			try {
				// The base editor is disposed first. The finally block still disposes the popup
				// control if the base throws. Nulling it makes a second Dispose skip it.
				base.Dispose(disposing);
			}
			finally {
				if (disposing && CategoryResourceSelectorPopupControl != null) {
					CategoryResourceSelectorPopupControl.Dispose();
					CategoryResourceSelectorPopupControl = null;
				}
			}
	}
		#endregion
	}
}
