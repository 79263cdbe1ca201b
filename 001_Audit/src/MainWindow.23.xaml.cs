/*
 * Asks the product license checker for a status and shows the result as one status item on the
 * right side of the ribbon, with a coloured glyph and a text label. qe clears the ribbon's right
 * items, builds a new BarStaticItem, gets a status from App.MyProductChecker, and picks the glyph,
 * log entry and text from that status, changing UI objects through Dispatcher.Invoke. An invalid
 * license or too many instances stops the checker and ends the process. Every other outcome ends
 * by adding the item to the ribbon and calling SetStatusChangeLocationsButton. AlertInfo groups
 * the data for a message box, and nq refreshes a chart's layout.
 */
namespace Audit
{
    using Data;
    using DevExpress.Garsator.Bars;
    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.Ribbon;
    using CalvoMex.DRM;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media.Imaging;
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Each call builds a new license item, and clearing RightItems first keeps repeated calls
        /// from stacking several icons.
        /// </summary>
        private void qe()
        {
            DevExpress.Garsator.Bars.BarStaticItem SoftwareLicenseIcon = new DevExpress.Garsator.Bars.BarStaticItem();

            // The dispatcher lambdas capture this variable, and Dispatcher.Invoke runs
            // synchronously, so values assigned inside them are visible to the lines after each
            // call.
            string MessageStatus = "";
            RibbonControl.RightItems.Clear();
            // Sets the "off" glyph first so the item has an image even when no branch below
            // replaces it.
            Dispatcher.Invoke(
                new Action(() =>
                {
                    SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                    MessageStatus = ("No License Found");
                })
            );

            // Empty is the fallback when no checker exists, so that case goes to the Empty branch
            // below.
            EzKey.EzKeyStatus status = EzKey.EzKeyStatus.Empty;

            if (App.MyProductChecker != null)
                status = App.MyProductChecker.CheckProductLicense();

            // Any status other than the six listed enters this block, including Verified,
            // TimeNearExpire and UseNearExpired.
            if (status != EzKey.EzKeyStatus.InstancesNumberExceded
                && status != EzKey.EzKeyStatus.KeyChanged
                && status != EzKey.EzKeyStatus.KeyLicenseInvalid
                && status != EzKey.EzKeyStatus.TimeExpired
                && status != EzKey.EzKeyStatus.UseExpired
                && status != EzKey.EzKeyStatus.Empty)
            {
                Dispatcher.Invoke(
                    new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                        SoftwareLicenseIcon.Content = "License is being checked...";
                    })
                );

                if (status == EzKey.EzKeyStatus.Verified)
                {
                    // A verified license gets the green glyph and a label made of the
                    // MessageStatus prefix and the feature list.
                    Logger.Log("License Ok", LogType.Info);
                    Dispatcher.Invoke(
                            new Action(() =>
                            {
                                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Green.ico", UriKind.Absolute));
                                MessageStatus = ("Licensed Audit Modules: ");
                            })
                        );
                    // Joins every feature in listLicTypes except Unknown, so two features A and B
                    // give " A, B," and the trim below leaves " A, B".
                    string LicLabel = "";
                    foreach (AuditFeature item in listLicTypes)
                    {
                        if(item != AuditFeature.Unknown)
                            LicLabel += " " + item + ",";
                    }
                    // This guard stops Remove from getting index -1 when no feature was added.
                    if (LicLabel.Length > 0)
                    {
                        var i = LicLabel.Length;
                        LicLabel = LicLabel.Remove(i - 1, 1);
                    }

                    SoftwareLicenseIcon.Content = MessageStatus + LicLabel;
                }
                // This is a separate if, so the chain below still runs after the Verified branch,
                // where only the InstancesNumberStatus test can match; if it does, the glyph and
                // text go back to the yellow checking state.
                if (status == EzKey.EzKeyStatus.TimeNearExpire)
                {
                    Logger.Log("Time Near Expire", LogType.Warning);
                    Dispatcher.Invoke(
                        new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            MessageStatus = ("License Date is about to expire!");
                        })
                    );
                }
                else if (status == EzKey.EzKeyStatus.UseNearExpired)
                {
                    Logger.Log("Use Near Expired", LogType.Warning);
                    Dispatcher.Invoke(
                        new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            MessageStatus = ("License Usage Count near limit!");
                        })
                    );
                }
                else if (App.MyProductChecker?.InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Undefined)
                {
                    // The ?. above gives null when there is no checker, so this branch is skipped
                    // in that case instead of throwing.
                    Logger.Log("InstancesNumberStatus = Undefined", LogType.Warning);
                    Dispatcher.Invoke(
                        new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            SoftwareLicenseIcon.Content = "License is being checked...";
                        })
                    );
                }
            }
            else if (status == EzKey.EzKeyStatus.KeyLicenseInvalid)
            {
                Logger.Log("Invalid License", LogType.Fatal);
                // Invoke blocks until the message box is closed, so stopping the checker and
                // exiting both wait for the user.
                Dispatcher.Invoke(
                             new Action(() =>
                             {
                                 SoftwareLicenseIcon.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                                 MessageStatus = ("Invalid License!");
                                 DXMessageBox.Show("Invalid License. (EZS0001)", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                             })
                         );

                // The checker can't be null here, because status starts as Empty and only
                // CheckProductLicense can return KeyLicenseInvalid; Exit(0) then ends the process,
                // so the icon is never added on this path.
                App.MyProductChecker.StopContinuousCheck();
                App.MyProductChecker.RemoveRecordFromKey("");
                System.Environment.Exit(0);
            }
            else if (status == EzKey.EzKeyStatus.Empty)
            {
                // This branch is also reached when App.MyProductChecker is null.
                Logger.Log("Empty Key", LogType.Warning);
                Dispatcher.Invoke(
                             new Action(() =>
                             {
                                 SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                                 MessageStatus = ("Unregistered Base License.");
                             })
                         );
            }
            else if (status == EzKey.EzKeyStatus.KeyChanged)
            {
                Logger.Log("The key was changed or removed and the app will be closed. Please start the EZSlam-X again.", LogType.Fatal);
                // This branch neither exits nor shows a dialog; it sets the red glyph and lets the
                // item be added below.
                Dispatcher.Invoke(
                             new Action(() =>
                             {
                                 SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                                 MessageStatus = ("Invalid License!");
                             })
                         );
            }
            else if (status == EzKey.EzKeyStatus.InstancesNumberExceded)
            {
                // The synchronous Invoke makes the process exit only after the dialog is
                // dismissed, and on this path the license item is never added.
                var response = Dispatcher.Invoke(() => DXMessageBox.Show("License limit exceeded. Please check if there are any other instances of this software running. For further assistance, contact support@company.example.",
                               "Too many instances", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand));
                if (App.MyProductChecker != null)
                    App.MyProductChecker.StopContinuousCheck();
                System.Environment.Exit(0);
            }
            else if (status == EzKey.EzKeyStatus.TimeExpired)
            {
                // An expired date or usage count keeps the app running and only shows the red
                // glyph.
                Logger.Log("Time Expired", LogType.Error);
                Dispatcher.Invoke(
                             new Action(() =>
                             {
                                 SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                                 MessageStatus = ("Expired license date.");
                             })
                         );
            }
            else if (status == EzKey.EzKeyStatus.UseExpired)
            {
                Logger.Log("Use Expired", LogType.Error);
                Dispatcher.Invoke(
                             new Action(() =>
                             {
                                 SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                                 MessageStatus = ("Exceeded usage count.");
                             })
                         );
            }
            // Every path that does not call Exit reaches this point, so the item is added once per
            // call.
            RibbonControl.RightItems.Add(SoftwareLicenseIcon);
            SetStatusChangeLocationsButton();
        }

        /// <summary>
        /// Holds the data for one message box: title, caption text, button set, and a callback that
        /// receives the MessageBoxResult the user picked.
        /// </summary>
        public class AlertInfo
        {
            public string Title;
            public string Caption;
            public MessageBoxButton ButtonOptions;
            public Action<MessageBoxResult> CallBack;
        }

        /// <summary>
        /// Runs a WPF measure and arrange pass on ezPressureChart at once instead of waiting for
        /// the next layout cycle.
        /// </summary>
        private void nq()
        {
            ezPressureChart.UpdateLayout();
        }
    }
    
}
