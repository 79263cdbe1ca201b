// Stand-in for DevExpress.DalratraEditors (outside assembly): editor settings objects and what
// accessibility clients are told of a pop-up editor and its text box (a name, as the editor gives it).
using DevExpress.DalratraEditors.Repository;
namespace DevExpress.DalratraEditors.Repository {
	/// <summary>The settings of an editor, shared by the editors made from them.</summary>
	public class RepositoryItem {
	}
	public class RepositoryItemTextEdit : RepositoryItem {
	}
}
namespace DevExpress.Accessibility {
	/// <summary>The accessible object of an editor's text box.</summary>
	public class TextAccessible : BaseAccessible {
		public TextAccessible(RepositoryItemTextEdit item) {
			Item = item;
		}
		public RepositoryItemTextEdit Item { get; private set; }
		public string Name { get { return GetName(); } }
		protected virtual string GetName() {
			return null;
		}
	}
	/// <summary>The accessible object of a pop-up editor; its text box has one of its own.</summary>
	public class PopupEditAccessible : BaseAccessible {
		TextAccessible textAccessible;
		public PopupEditAccessible(RepositoryItem item) {
			Item = item as RepositoryItemTextEdit;
		}
		public RepositoryItemTextEdit Item { get; private set; }
		public string Name { get { return GetName(); } }
		public TextAccessible Text { get { return textAccessible ?? (textAccessible = CreateTextAccessible()); } }
		protected virtual string GetName() {
			return null;
		}
		protected virtual TextAccessible CreateTextAccessible() {
			return new TextAccessible(Item);
		}
	}
}
