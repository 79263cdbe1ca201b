// Stand-in for DevExpress.Utils (outside assembly): the common file dialogs behind one provider.
// The suite's own skinned dialogs are not here (CreateDefault* give none), so callers fall back to
// the standard dialogs, which hand on to the WinForms OpenFileDialog and SaveFileDialog.
using System.Windows.Forms;
namespace DevExpress.Utils.CommonDialogs {
	public enum DialogResult { None, OK, Cancel, Abort, Retry, Ignore, Yes, No }
	public interface IFileDialog {
		string Filter { get; set; }
		int FilterIndex { get; set; }
		string FileName { get; set; }
		bool RestoreDirectory { get; set; }
		bool CheckFileExists { get; set; }
		bool CheckPathExists { get; set; }
		bool DereferenceLinks { get; set; }
		bool ValidateNames { get; set; }
		bool AddExtension { get; set; }
		DialogResult ShowDialog(IWin32Window owner);
	}
	public interface IOpenFileDialog : IFileDialog {
	}
	public interface ISaveFileDialog : IFileDialog {
		bool OverwritePrompt { get; set; }
	}
}
namespace DevExpress.Utils.CommonDialogs.Internal {
	public abstract class CommonDialogProviderBase {
		/// <summary>The suite's own open dialog; none in this stand-in.</summary>
		public virtual IOpenFileDialog CreateDefaultOpenFileDialog() {
			return null;
		}
		public virtual ISaveFileDialog CreateDefaultSaveFileDialog() {
			return null;
		}
		public virtual IOpenFileDialog CreateStandardOpenFileDialog() {
			return new StandardOpenFileDialog();
		}
		public virtual ISaveFileDialog CreateStandardSaveFileDialog() {
			return new StandardSaveFileDialog();
		}
	}
	/// <summary>The provider callers use unless they are given another.</summary>
	public class CommonDialogProvider : CommonDialogProviderBase {
		public static readonly CommonDialogProviderBase Instance = new CommonDialogProvider();
	}
	/// <summary>A WinForms file dialog behind the dialog interfaces.</summary>
	public abstract class StandardFileDialog<T> : IFileDialog where T : FileDialog {
		protected StandardFileDialog(T dialog) {
			Dialog = dialog;
		}
		protected T Dialog { get; private set; }
		public string Filter { get { return Dialog.Filter; } set { Dialog.Filter = value; } }
		public int FilterIndex { get { return Dialog.FilterIndex; } set { Dialog.FilterIndex = value; } }
		public string FileName { get { return Dialog.FileName; } set { Dialog.FileName = value; } }
		public bool RestoreDirectory { get { return Dialog.RestoreDirectory; } set { Dialog.RestoreDirectory = value; } }
		public bool CheckFileExists { get { return Dialog.CheckFileExists; } set { Dialog.CheckFileExists = value; } }
		public bool CheckPathExists { get { return Dialog.CheckPathExists; } set { Dialog.CheckPathExists = value; } }
		public bool DereferenceLinks { get { return Dialog.DereferenceLinks; } set { Dialog.DereferenceLinks = value; } }
		public bool ValidateNames { get { return Dialog.ValidateNames; } set { Dialog.ValidateNames = value; } }
		public bool AddExtension { get { return Dialog.AddExtension; } set { Dialog.AddExtension = value; } }
		public DialogResult ShowDialog(IWin32Window owner) {
			return (DialogResult)(int)Dialog.ShowDialog(owner);
		}
	}
	public class StandardOpenFileDialog : StandardFileDialog<OpenFileDialog>, IOpenFileDialog {
		public StandardOpenFileDialog() : base(new OpenFileDialog()) { }
	}
	public class StandardSaveFileDialog : StandardFileDialog<SaveFileDialog>, ISaveFileDialog {
		public StandardSaveFileDialog() : base(new SaveFileDialog()) { }
		public bool OverwritePrompt { get { return Dialog.OverwritePrompt; } set { Dialog.OverwritePrompt = value; } }
	}
}
