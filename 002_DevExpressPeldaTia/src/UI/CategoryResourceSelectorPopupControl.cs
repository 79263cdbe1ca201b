/*
 * A popup container holding one CategoryResourceSelectorControl that fills it. The container takes
 * its size from that control's designed size, 157 by 300. SetParameters only forwards to the
 * control.
 */
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia;
using System;
using System.Windows.Forms;

namespace DevExpress.PeldaTia.UI {
	[DXToolboxItem(DXToolboxItemKind.Hidden)]
	internal class CategoryResourceSelectorPopupControl : PopupContainerControl {
		public CategoryResourceSelectorPopupControl()
			: base() {
			CategoryResourceSelectorControl = new CategoryResourceSelectorControl();
			CategoryResourceSelectorControl.Dock = System.Windows.Forms.DockStyle.Fill;
			Size = CategoryResourceSelectorControl.Size;
			Controls.Add(CategoryResourceSelectorControl);
		}
		CategoryResourceSelectorControl CategoryResourceSelectorControl { get; set; }
		internal void SetParameters(SchedulerControl schedulerControl, object resourceCategoryId) {
			CategoryResourceSelectorControl.SetParameters(schedulerControl, resourceCategoryId);
		}
		#region IDisposable implementation
		protected override void Dispose(bool disposing) {
			try {
				// The inner control is disposed and cleared before the base. The finally block
				// ensures base disposal runs even if the control's disposal throws.
				if (disposing && CategoryResourceSelectorControl != null) {
					CategoryResourceSelectorControl.Dispose();
					CategoryResourceSelectorControl = null;
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
		#endregion
	}
}
