/*
 * Shows open and save file dialogs on behalf of the scheduler and turns the chosen path into a
 * Stream, returning null when the user cancels. Dialogs come from DialogProvider, which falls back
 * to the shared CommonDialogProvider.Instance unless a provider has been assigned. Each method
 * prefers the provider's default dialog and uses the standard one when that returns null. The
 * caller owns any returned stream and must dispose it.
 */
namespace DevExpress.PeldaTia.Services.Internal {
	using System.IO;
	using DevExpress.Utils.CommonDialogs;
	using DevExpress.Utils.CommonDialogs.Internal;
	public class FileOperationService : IFileOperationService {
		CommonDialogProviderBase dialogProvider;
		public SchedulerControl Scheduler { get; }
		internal CommonDialogProviderBase DialogProvider {
			get => dialogProvider ?? CommonDialogProvider.Instance;
			set => dialogProvider = value;
		}
		public FileOperationService(SchedulerControl scheduler) {
			Scheduler = scheduler;
		}
		public Stream OpenRead(string fileName, string filter, int filterIndex) {
			IOpenFileDialog dlg = DialogProvider.CreateDefaultOpenFileDialog() ?? DialogProvider.CreateStandardOpenFileDialog();
			dlg.Filter = filter;
			dlg.RestoreDirectory = true;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.DereferenceLinks = true;
			dlg.ValidateNames = true;
			dlg.AddExtension = true;
			dlg.FileName = fileName;
			dlg.FilterIndex = filterIndex;
			DialogResult dlgResult = dlg.ShowDialog(Scheduler);
			if (dlgResult != DialogResult.OK)
				return null;
			// The file is checked again after the dialog closes, and a missing file yields null
			// instead of an attempt to open it.
			if (!File.Exists(dlg.FileName))
				return null;
			FileInfo documentFile = new FileInfo(dlg.FileName);
			return documentFile.OpenRead();
		}
		public Stream OpenWrite(string fileName, string filter, int filterIndex) {
			ISaveFileDialog dlg = DialogProvider.CreateDefaultSaveFileDialog() ?? DialogProvider.CreateStandardSaveFileDialog();
			dlg.Filter = filter;
			dlg.RestoreDirectory = true;
			dlg.CheckFileExists = false;
			dlg.CheckPathExists = true;
			dlg.OverwritePrompt = true;
			dlg.DereferenceLinks = true;
			dlg.ValidateNames = true;
			dlg.AddExtension = true;
			dlg.FileName = fileName;
			dlg.FilterIndex = filterIndex;
			DialogResult dlgResult = dlg.ShowDialog(Scheduler);
			if (dlgResult != DialogResult.OK)
				return null;
			FileInfo existingFile = new FileInfo(dlg.FileName);
			// An existing file is truncated so that shorter new content leaves no trailing bytes
			// from the old file; a path with no file gets a new one.
			if (existingFile.Exists)
				return existingFile.Open(FileMode.Truncate, FileAccess.Write);
			return new FileInfo(dlg.FileName).OpenWrite();
		}
	}
}
