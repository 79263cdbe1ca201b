/*
 * Shows a modal, topmost confirmation dialog for a second speed-measurement migration that follows
 * the threshold dialog. Its warning and closing flow copy that dialog's, but it has no selection
 * to restore. The constructor decides whether a data-loss warning applies, based on the backup
 * state and the earlier selection. When consent was given before, the Loaded handler runs the
 * update click at once, so the dialog can close without user input.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using DevExpress.Garsator.Core;

namespace Audit.Migrations.CustomDialogs
{
    /// <summary>
    /// Interaction logic for HomogenizeEZEnergySpeedMeasurementsDialog.xaml
    /// </summary>
    public partial class HomogenizeEZEnergySpeedMeasurementsDialog : DXWindow
    {
        public enum DialogType
        {
            AuditDataContext,
            ImportHolder
        }

        private readonly DialogType dialogType;
        private readonly bool shouldWarnDataLoss;
        /// <summary>
        /// True unless the caller passes givenConsent; when false, DXWindow_Loaded accepts the
        /// update on its own.
        /// </summary>
        private readonly bool shouldAskConsent;

        public HomogenizeEZEnergySpeedMeasurementsDialog(FixMultimodeSpeedConversionDialog.SelectionResult? previousSelection, bool madeBackup = true, bool givenConsent = false, DialogType dialogType = DialogType.AuditDataContext)
        {
            // Warns only when no backup was made and the earlier choice was not AssumeAngular. For
            // example, no backup with AssumeAngular gives false, while no backup with UseThreshold
            // or null gives true.
            shouldWarnDataLoss = !(madeBackup || previousSelection == FixMultimodeSpeedConversionDialog.SelectionResult.AssumeAngular);
            shouldAskConsent = !givenConsent;

            this.dialogType = dialogType;

            Topmost = true;
            InitializeComponent();
            DataContext = this;
            switch (dialogType)
            {
                case DialogType.AuditDataContext:
                    TextBlockDBWarning.Visibility = Visibility.Visible;
                    ButtonUpdateDatabase.Visibility = Visibility.Visible;
                    TextBlockImportWarning.Visibility = Visibility.Collapsed;
                    ButtonImportArchive.Visibility = Visibility.Collapsed;
                    break;
                case DialogType.ImportHolder:
                    TextBlockDBWarning.Visibility = Visibility.Collapsed;
                    ButtonUpdateDatabase.Visibility = Visibility.Collapsed;
                    TextBlockImportWarning.Visibility = Visibility.Visible;
                    ButtonImportArchive.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void UpdateDatabase_Click(object sender, RoutedEventArgs e)
        {
            if (shouldWarnDataLoss)
            {
                string messageBoxText = "WARNING: Audit failed to save a backup of your database.\n\nAre you sure you want to continue with the update?\n\n(If you created a restore point through Download Center, you can ignore this message.)";
                // The message box is owned by this window. No keeps the dialog open, and Cancel
                // closes it through DXWindow_Closing with DialogResult not set.
                switch (DXMessageBox.Show(this, messageBoxText, "Database Backup Failure", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation, MessageBoxResult.No))
                {
                    case MessageBoxResult.Yes:
                        break; // Go to close :)
                    case MessageBoxResult.No:
                        return;
                    case MessageBoxResult.Cancel:
                        Close();
                        return;
                }
            }

            // Marks the dialog as accepted so DXWindow_Closing lets the close pass.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Same confirmation flow as the threshold dialog: going back cancels the close, a declined
        /// database update can exit the process with code 0, and a declined import clears
        /// DialogResult and closes.
        /// </summary>
        private void DXWindow_Closing(object sender, CancelEventArgs e)
        {
            if (DialogResult == true)
                return;

            string messageBoxText = string.Empty;
            switch (dialogType)
            {
                case DialogType.AuditDataContext:
                    messageBoxText = "Audit cannot continue without updating saved measurements!\n\nWould you like to go back and make a selection?\n\n(Otherwise, Audit will have to shutdown.)";
                    break;
                case DialogType.ImportHolder:
                    messageBoxText = "Audit cannot continue without updating imported measurements!\n\nWould you like to go back and make a selection?\n\n(Otherwise, the import will be canceled.)";
                    break;
            }

            if (DXMessageBox.Show(messageBoxText, "Cancel Update", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
            {
                switch (dialogType)
                {
                    case DialogType.AuditDataContext:
                        if (DXMessageBox.Show("Audit will now shutdown.", "Shutdown Notice", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                        {
                            Environment.Exit(0);
                        }
                        break;
                    case DialogType.ImportHolder:
                        DialogResult = null;
                        return;
                }
            }

            // Reached when the user goes back or cancels the shutdown notice, so the dialog stays
            // open.
            e.Cancel = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// With consent already given, the dialog calls its own update handler once loaded. It
        /// closes at once, or first shows the backup warning when shouldWarnDataLoss is set.
        /// </summary>
        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!shouldAskConsent)
            {
                UpdateDatabase_Click(this, e);
            }
        }
    }
}
