// Stand-in for DevExpress.DalratraEditors (outside assembly): the settings of combo box editors
// (a duration combo box among them) and the items collection that describes their items.
using DevExpress.DalratraEditors.Repository;
namespace DevExpress.DalratraEditors.Repository {
	/// <summary>The settings of a combo box editor.</summary>
	public class RepositoryItemComboBox : RepositoryItemTextEdit {
	}
	/// <summary>The settings of a combo box of time spans; ShowEmptyItem adds an item for no duration.</summary>
	public class RepositoryItemDuration : RepositoryItemComboBox {
		public bool ShowEmptyItem { get; set; }
	}
}
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>The items of a combo box editor, each shown as its description.</summary>
	public class ComboBoxItemCollection : System.Collections.ObjectModel.Collection<object> {
		public ComboBoxItemCollection(RepositoryItemComboBox properties) {
			Properties = properties;
		}
		public RepositoryItemComboBox Properties { get; private set; }
		/// <summary>The text an item is shown with: its own text, or nothing for no item.</summary>
		public virtual string GetItemDescription(object item) {
			return item == null ? string.Empty : item.ToString();
		}
	}
}
