// Stand-in for DevExpress.DalratraEditors (outside assembly): a user control with an appearance,
// a button, a search box, a checked list box, and an editor that drops a popup container down
// under itself; plain WinForms controls underneath, painting handed on to System.Drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Controls;
using DevExpress.Utils;
namespace DevExpress.DalratraEditors {
	/// <summary>A user control whose look is given by its appearance.</summary>
	public partial class DalratraUserControl : UserControl {
		readonly AppearanceObject appearance = new AppearanceObject();
		public AppearanceObject Appearance { get { return appearance; } }
	}
	public partial class SimpleButton : Button {
	}
	/// <summary>The settings of a search box: its prompt, its buttons and the list it searches.</summary>
	public class RepositoryItemSearchControl : ISupportInitialize {
		readonly List<EditorButton> buttons = new List<EditorButton>();
		public string NullValuePrompt { get; set; }
		public List<EditorButton> Buttons { get { return buttons; } }
		public object Client { get; set; }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}
	/// <summary>A text box for search text, with the list it searches as its client.</summary>
	public class SearchControl : TextBox {
		readonly RepositoryItemSearchControl properties = new RepositoryItemSearchControl();
		public RepositoryItemSearchControl Properties { get { return properties; } }
		public object Client { get { return properties.Client; } set { properties.Client = value; } }
		public object EditValue { get { return Text; } set { Text = Convert.ToString(value); } }
	}
	/// <summary>An item of a checked list box: its value (shown as its text) and its check state.</summary>
	public class CheckedListBoxItem {
		public CheckedListBoxItem(object value, bool isChecked) {
			Value = value;
			CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked;
		}
		public object Value { get; set; }
		public CheckState CheckState { get; set; }
		public override string ToString() {
			return Convert.ToString(Value);
		}
	}
	public class CheckedListBoxItemCollection : IEnumerable {
		readonly List<CheckedListBoxItem> items = new List<CheckedListBoxItem>();
		readonly Control owner;
		internal CheckedListBoxItemCollection(Control owner) {
			this.owner = owner;
		}
		public int Count { get { return items.Count; } }
		public CheckedListBoxItem this[int index] { get { return items[index]; } }
		public CheckedListBoxItem Add(object value, bool isChecked) {
			CheckedListBoxItem item = new CheckedListBoxItem(value, isChecked);
			items.Add(item);
			owner.Invalidate();
			return item;
		}
		public void Clear() {
			items.Clear();
			owner.Invalidate();
		}
		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}
	/// <summary>A list of items with check boxes, one row each; a click on a row toggles it when CheckOnClick is set.</summary>
	public class CheckedListBoxControl : Control, ISupportInitialize {
		public const int ItemHeight = 18;
		readonly CheckedListBoxItemCollection items;
		public CheckedListBoxControl() {
			items = new CheckedListBoxItemCollection(this);
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			BackColor = SystemColors.Window;
		}
		public CheckedListBoxItemCollection Items { get { return items; } }
		public bool CheckOnClick { get; set; }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
			int index = e.Y / ItemHeight;
			if (!CheckOnClick || index < 0 || index >= items.Count)
				return;
			CheckedListBoxItem item = items[index];
			item.CheckState = item.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
			Invalidate();
		}
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			for (int i = 0; i < items.Count; i++) {
				Rectangle row = new Rectangle(0, i * ItemHeight, Width, ItemHeight);
				ControlPaint.DrawCheckBox(e.Graphics, new Rectangle(row.Left + 2, row.Top + 2, ItemHeight - 4, ItemHeight - 4), items[i].CheckState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal);
				TextRenderer.DrawText(e.Graphics, items[i].ToString(), Font, new Rectangle(row.Left + ItemHeight + 2, row.Top, row.Width - ItemHeight - 2, row.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}
	}
	/// <summary>The control a popup container editor drops down; it knows the editor that shows it.</summary>
	public class PopupContainerControl : Panel {
		public PopupContainerEdit OwnerEdit { get; internal set; }
	}
	/// <summary>The settings of a popup container editor: the control it drops down and how.</summary>
	public class RepositoryItemPopupContainerEdit {
		public PopupContainerControl PopupControl { get; set; }
		public bool ShowPopupCloseButton { get; set; }
		public bool PopupSizeable { get; set; }
	}
	/// <summary>An editor that drops its popup control down under itself (ShowPopup) until ClosePopup or CancelPopup.</summary>
	public class PopupContainerEdit : Control {
		readonly RepositoryItemPopupContainerEdit properties = new RepositoryItemPopupContainerEdit();
		ToolStripDropDown dropDown;
		public RepositoryItemPopupContainerEdit Properties { get { return properties; } }
		public BorderStyles BorderStyle { get; set; }
		public bool IsPopupOpen { get { return dropDown != null && dropDown.Visible; } }
		public void ShowPopup() {
			PopupContainerControl popup = properties.PopupControl;
			if (popup == null)
				return;
			popup.OwnerEdit = this;
			if (dropDown == null) {
				dropDown = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty, Size = popup.Size };
				dropDown.Items.Add(new ToolStripControlHost(popup) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty, Size = popup.Size });
			}
			dropDown.Show(this, new Point(0, Height));
		}
		public void ClosePopup() {
			if (dropDown != null)
				dropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
		}
		public void CancelPopup() {
			ClosePopup();
		}
		protected override void Dispose(bool disposing) {
			if (disposing && dropDown != null) {
				dropDown.Items.Clear();
				dropDown.Dispose();
				dropDown = null;
			}
			base.Dispose(disposing);
		}
	}
}
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>A button of an editor (clear, search...).</summary>
	public class EditorButton {
	}
	public class ClearButton : EditorButton {
	}
	public class SearchButton : EditorButton {
	}
}
