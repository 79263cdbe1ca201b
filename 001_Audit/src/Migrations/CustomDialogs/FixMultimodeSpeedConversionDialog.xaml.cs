/*
 * Holds two migration pieces: a validation rule for a numeric angle threshold, and a modal,
 * topmost dialog where the user picks how stored speeds should be read: linear, angular or split
 * by threshold. The dialog binds to itself, and its constructor shows the warning text and button
 * that match either a database update or an archive import. The update button may ask the user to
 * confirm when no backup exists, then sets DialogResult to true. The Closing handler lets a close
 * go through only after that, after the user confirms cancelling an import, or when the process
 * exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DevExpress.Garsator.Core;

namespace Audit.Migrations.CustomDialogs
{
    /// <summary>
    /// Accepts only string input that double.TryParse reads as zero or more, so "0" passes. For
    /// example "-5" gets the "greater than 0" message, while "abc" or a null value gets the
    /// "positive number" message.
    /// </summary>
    public class AngleThresholdValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string stringValue = value as string;
            double doubleValue;
            if (stringValue != null && double.TryParse(stringValue, out doubleValue))
            {
                if (doubleValue >= 0)
                    return ValidationResult.ValidResult;
                return new ValidationResult(false, "Threshold must be greater than 0!");
            }
            return new ValidationResult(false, "Threshold must be a positive number!");
        }
    }
    /// <summary>
    /// Interaction logic for FixMultimodeSpeedConversionDialog.xaml
    /// </summary>
    public partial class FixMultimodeSpeedConversionDialog : DXWindow
    {
        public enum DialogType
        {
            AuditDataContext,
            ImportHolder
        }

        /// <summary>
        /// Set once in the constructor; it decides which warning and button are visible and what
        /// cancelling the dialog leads to.
        /// </summary>
        private readonly DialogType dialogType;
        /// <summary>
        /// True when the caller reports that no backup was made; the update button then warns
        /// before any choice other than linear goes ahead.
        /// </summary>
        private readonly bool shouldWarnDataLoss;

        /// <summary>
        /// Starts at 360, set by the constructor; the window is its own DataContext, so the XAML
        /// can bind to it.
        /// </summary>
        public double AngleThreshold { get; set; }

        public enum SelectionResult
        {
            AssumeLinear,
            AssumeAngular,
            UseThreshold
        }

        /// <summary>
        /// Read from the radio buttons, with Angular checked before Both; any other state,
        /// including None or Linear being checked, gives AssumeLinear.
        /// </summary>
        public SelectionResult Selection
        {
            get
            {
                if (RadioButtonAngular.IsChecked.GetValueOrDefault())
                {
                    return SelectionResult.AssumeAngular;
                }
                else if (RadioButtonBoth.IsChecked.GetValueOrDefault())
                {
                    return SelectionResult.UseThreshold;
                }
                else
                {
                    return SelectionResult.AssumeLinear;
                }
            }
        }

        public FixMultimodeSpeedConversionDialog(bool madeBackup = true, DialogType dialogType = DialogType.AuditDataContext)
        {
            shouldWarnDataLoss = !madeBackup;

            this.dialogType = dialogType;

            Topmost = true;
            InitializeComponent();
            // Named elements exist only after InitializeComponent, so the visibility changes below
            // must come after it.
            DataContext = this;
            AngleThreshold = 360;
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
            // Stores the radio button that is checked now, so a declined warning can restore it;
            // First throws if none of the four is checked.
            RadioButton check = (new List<RadioButton>() { RadioButtonNone, RadioButtonLinear, RadioButtonAngular, RadioButtonBoth }).First(rb => rb.IsChecked.GetValueOrDefault());
            // GetValueOrDefault(true) treats an indeterminate checkbox as checked; in that case
            // the choice is forced to UseThreshold before the warning check.
            if (CheckBoxUseDefaults.IsChecked.GetValueOrDefault(true))
            {
                RadioButtonBoth.IsChecked = true;
            }
            if (shouldWarnDataLoss && Selection != SelectionResult.AssumeLinear)
            {
                string messageBoxText = "WARNING: Audit failed to save a backup of your database.\n\nAre you sure you want to continue with the update?\n\n(If you created a restore point through Download Center, you can ignore this message.)";
                // No is the default answer. Yes continues to accept the choice, No restores the
                // earlier radio button and keeps the dialog open, and Cancel restores it and then
                // closes, which runs DXWindow_Closing.
                switch (DXMessageBox.Show(messageBoxText, "Database Backup Failure", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation, MessageBoxResult.No))
                {
                    case MessageBoxResult.Yes:
                        break; // Go to "DialogResult = true"
                    case MessageBoxResult.No:
                        check.IsChecked = true;
                        return;
                    case MessageBoxResult.Cancel:
                        check.IsChecked = true;
                        Close();
                        return;
                }
            }

            // DialogResult true is the flag DXWindow_Closing checks to let the close pass without
            // questions.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Runs on every close attempt that has not accepted a choice. It asks whether to go back,
        /// with Yes as the default. On No, a database update asks to shut down: OK exits the
        /// process with code 0, and Cancel keeps the window open. An import clears DialogResult and
        /// lets the window close.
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

            // Reached when the user goes back or refuses the shutdown; cancelling the close keeps
            // the dialog on screen.
            e.Cancel = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Passes the link's absolute URI to Process.Start and marks the navigation as handled.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
