// Stand-in for Ookii.Dialogs.Wpf.VistaFolderBrowserDialog (Ookii.Dialogs.Wpf is not served here):
// the members SealScan's MainViewModel calls, handed on to the framework's WinForms folder dialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; } = "";
        public bool UseDescriptionForTitle { get; set; }
        public bool ShowNewFolderButton { get; set; } = true;
        public string SelectedPath { get; set; } = "";

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Description, ShowNewFolderButton = ShowNewFolderButton, SelectedPath = SelectedPath })
            {
                bool ok = dialog.ShowDialog() == DialogResult.OK;
                if (ok) SelectedPath = dialog.SelectedPath;
                return ok;
            }
        }
    }
}
