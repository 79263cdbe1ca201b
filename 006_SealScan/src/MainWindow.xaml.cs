/*
 * Code-behind for the main window. It takes the shared view model from application resources,
 * hides the calibration tab when the license lacks that feature, and passes button clicks to the
 * view model's arm and arm-calculation objects. Most calibration steps follow one pattern: blur
 * the window, show a dialog, and refuse to continue if a session or single scan is already
 * running. They then query the base status, set a flag on the calculations object and run one
 * scan, clearing the flag again if the scan fails. Nominal circle and line definitions live in two
 * comma-separated text files in a shared folder; the combo boxes read names from these files, and
 * save or delete rewrites the whole file. Circle and line scans start an arm session and save the
 * scan file on stop, and export writes the fitted circle results with their nominal values to a
 * CSV file the user picks.
 */
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using BRAVOVEX;
using CalvoMex;
using CalvoMex.Data;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.UI.Windows;
using Microsoft.Win32;
using SealScan.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using Ookii.Dialogs.Wpf;
using CalvoMex.EZAnything.Data.DynamicSettings;
using Settings = BRAVOVEX.Settings;

namespace SealScan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXWindow
    {
        /// <summary>
        /// Static, so it already exists when the instance field initializers below combine it with
        /// the file names. Changing it after the window is constructed does not move the two file
        /// paths, which are fixed per instance.
        /// </summary>
        public static string PublicDocsPath = @"C:\Users\Public\Documents\CalvoMex\SealScan";
        /// <summary>
        /// Holds rows of the form name,X,Y,R. The circle combo box loads names from it, save and
        /// delete rewrite it, and ExportToCSV reads it again to attach nominal values to each
        /// fitted circle.
        /// </summary>
        private string CircleFilePath = Path.Combine(PublicDocsPath, CircleFileName);
        /// <summary>
        /// Holds rows of the form name,X,Y with one fewer field than the circle file. Unlike the
        /// circle file it gets no default rows: if it is missing, the line combo box creates it
        /// empty.
        /// </summary>
        private string LineFilePath = Path.Combine(PublicDocsPath, LineFileName);

        /// <summary>
        /// Internal object used only as a monitor. In this window only the measurement handler
        /// takes it.
        /// </summary>
        internal object writeLock = new object();

        /// <summary>
        /// Not created here: the constructor reads it from the application resource "ViewModel", so
        /// every consumer of that resource works on the same instance.
        /// </summary>
        private MainViewModel viewModel;

        private const string CircleFileName = "CircleData.txt";
        private const string LineFileName = "LineData.txt";

        /// <summary>
        /// Builds the XAML tree first so that named elements exist. It then applies the
        /// hidden-start switch, attaches the view model as DataContext, and subscribes the three
        /// view model events the window handles itself.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Element 0 is the executable path, so args[1] is the first user argument. For
            // example, "SealScan.exe --hidden" gives Length 2 and args[1] "--hidden".
            var args = Environment.GetCommandLineArgs();

            // A hidden start also changes Window_Loaded, which runs the license check only while
            // the window is visible.
            if (args.Length > 1 && args[1] == "--hidden")
            {
                Visibility = Visibility.Hidden;
            }

            // With this set to false, a text box keeps the characters the user is typing instead
            // of being redrawn from its bound value. A partial number such as "12." is therefore
            // not rewritten in the middle of entry.
            FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
            

            // The as-cast yields null if the resource is missing or of another type, and the event
            // subscriptions below would then throw NullReferenceException. The resource must be a
            // MainViewModel before this window is built.
            viewModel = Application.Current.Resources["ViewModel"] as MainViewModel;
            DataContext = viewModel; //this will set the data context for whole window

            // register any event handlers or additional code needed to setup your ViewModel
            viewModel.OnError += MainWindow_OnError;
            // License requests raised by the view model reach OpenLicenseWindow and CheckLicense
            // here. OpenLicenseWindow marshals to the UI thread itself.
            viewModel.openLicenseWindow += MainWindow_OpenLicenseWindow;
            viewModel.checkLicense += MainWindow_CheckLicense;
        }

        #region event handlers
        //the following are assigned via code-behind instead of via bindings.  This is
        // because the events will occur on background threads and we need to dispatch
        // the window creation back to the UI thread.  Doing the association in code 
        // is potentially cleaner than trying to introduce placeholder properties in the VM

        // hook into errors reported by ViewModel
        private void MainWindow_OnError(object sender, CalvoMex.EZAnything.ErrorEventArgs e)
        {
            // Errors reported by the view model are only written to the console; nothing is shown
            // to the user here.
            Console.WriteLine($"{e.ErrorMessage}: {e.ErrorTitle}");
        }

        // hook into events emitted by ViewModel
        private void MainWindow_OnMeasurement(object sender, CalvoMex.EZAnything.Data.Models.Measurement e)
        {
            // only grab good measurements
            if (e.LaserDistance == -9999)
                return;

            // Readings whose LaserDistance equals the sentinel -9999 have already returned above,
            // so only the remaining readings take writeLock.
            lock (writeLock)
            {
            }
        }

        /// <summary>
        /// Forwards the view model's request straight to CheckLicense, which subscribes
        /// OnKeyChanged again on every call.
        /// </summary>
        private void MainWindow_CheckLicense(object sender, EventArgs e)
        {
            CheckLicense();
        }

        /// <summary>
        /// Forwards to OpenLicenseWindow, which does its own Dispatcher.Invoke, so raising this
        /// event from any thread is handled there.
        /// </summary>
        private void MainWindow_OpenLicenseWindow(object sender, EventArgs e)
        {

            OpenLicenseWindow();
        }
        #endregion

        /// <summary>
        /// Runs once the window is loaded. The license check is skipped when the window started
        /// hidden. The base reference flag is restored from IDs that may have been loaded earlier.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Window.IsVisible)
                CheckLicense();

            // -1 marks an unset base ID. For example, a primary ID of 2 and a secondary ID of 5
            // set HasBaseReferenceInformation to true, while a secondary of -1 leaves the flag as
            // it was.
            if (viewModel.ArmCalculations.ID_PrimaryBase != -1 && viewModel.ArmCalculations.ID_SecondaryBase != -1)
            {
                viewModel.ArmCalculations.HasBaseReferenceInformation = true;
            }
        }

        /// <summary>
        /// Handles license key changes raised by the product checker. It checks the license again
        /// and collapses the calibration tab if the Calibration feature is absent; it only ever
        /// collapses the tab and never makes it visible again.
        /// </summary>
        private void OnKeyChanged(object sender, LicenseChangedEventArgs e)
        {
            // Starts at KeyLocked so that, without a product checker, the status can never be
            // InvalidLicense and nothing is logged.
            EzKey.EzKeyStatus status = EzKey.EzKeyStatus.KeyLocked;
            

            if (((App)Application.Current).AppProductChecker != null)
            {
                status = ((App)Application.Current).AppProductChecker.CheckProductLicense();
                // Cast throws InvalidCastException if any returned feature is not a MyPodFeature,
                // so the checker must return only that enum type for this product.
                List<MyPodFeature> featureList = ((App)Application.Current).AppProductChecker.GetProductFeaturesFor(Product.SealScanCalibration).Cast<MyPodFeature>().ToList();
                bool containsCalibrationKey = featureList.Any(feature => feature == MyPodFeature.Calibration);

                if (!containsCalibrationKey)
                {
                    // Hide Calibration Tab if need
                    TabItem calibrationTab = (TabItem)FindName("Tab_Calibrate");
                    if (calibrationTab != null)
                    {
                        calibrationTab.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Only InvalidLicense is reported. Every other status, including KeyLocked, passes
            // silently.
            if (status == EzKey.EzKeyStatus.InvalidLicense)
            {
                // Invoke runs the console write synchronously on the UI thread, because key
                // changes can be raised off that thread.
                Dispatcher.Invoke(() =>
                {
                    Console.WriteLine("Error : Invalid License. (EZS0001)");
                });
            }
        }

        //License
        private void CheckLicense()
        {
            // Without a product checker this returns before subscribing, so OnKeyChanged is then
            // never wired and the calibration tab stays as the XAML set it.
            if (((App)Application.Current).AppProductChecker == null) return;
            // Repeats the feature test from OnKeyChanged. Each call of this method also adds one
            // more OnKeyChanged subscription at its end, so after N calls a single key change runs
            // that handler N times.
            List<MyPodFeature> featureList = ((App)Application.Current).AppProductChecker.GetProductFeaturesFor(Product.SealScanCalibration).Cast<MyPodFeature>().ToList();
            bool containsCalibrationKey = featureList.Any(feature => feature == MyPodFeature.Calibration);
            
            // The tab is looked up by name at run time. If no element named Tab_Calibrate exists,
            // FindName returns null and nothing is hidden.
            if (!containsCalibrationKey)
            {
                // Hide Calibration Tab if need
                TabItem calibrationTab = (TabItem)FindName("Tab_Calibrate");
                if (calibrationTab != null)
                {
                    calibrationTab.Visibility = Visibility.Collapsed;
                }
            }
            ((App)Application.Current).AppProductChecker.OnKeyChanged += OnKeyChanged;

        }

        /// <summary>
        /// Shows the license administration window modally on the UI thread. Because Invoke waits
        /// for the delegate and ShowDialog blocks until the dialog closes, the calling thread waits
        /// until the user closes it.
        /// </summary>
        private void OpenLicenseWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The window receives the application's product checker, so changes made there
                // reach OnKeyChanged through the checker's event.
                SoftwareAdminWindow securitySystemWindow = new SoftwareAdminWindow(null, ((App)Application.Current).AppProductChecker);

                // Topmost is set before showing so the dialog opens above other windows, and the
                // Activated handler then turns it off.
                securitySystemWindow.Topmost = true;
                // Activated fires on every activation, not only the first. The handler sets
                // Topmost to false each time, which has no further effect after the first.
                securitySystemWindow.Activated += (s, e1) => OnLicenseWindowActivated(s, e1);

                securitySystemWindow.ShowDialog();
            });
        }

        /// <summary>
        /// The sender is the SoftwareAdminWindow created in OpenLicenseWindow; the cast depends on
        /// that being the only subscriber.
        /// </summary>
        private void OnLicenseWindowActivated(object sender, EventArgs e)
        {
            // Toggle back to false after activation to prevent overlapping with other apps
            ((SoftwareAdminWindow)sender).Topmost = false;
        }

        /// <summary>
        /// Kill ends the current process at once. Background work, open device connections and
        /// pending writes stop without running their own shutdown code, and the BTN_Exit_Click path
        /// through Close ends here as well.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // close all instances of this exe
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Walks the visual tree depth-first in pre-order and yields every descendant of type T.
        /// For example, a Grid holding a StackPanel with two TextBoxes yields the StackPanel's
        /// TextBoxes in order when T is TextBox. A null root yields nothing, and because of yield
        /// the walk runs lazily as the caller enumerates.
        /// </summary>
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // GetChildrenCount is evaluated again on every pass, so the count is read each
                // iteration rather than cached.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        // A match is yielded before its own children are searched, so parents
                        // appear ahead of nested matches of the same type.
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the same license dialog that the view model can request.
        /// </summary>
        private void BTN_License_Click(object sender, RoutedEventArgs e)
        {
            OpenLicenseWindow();
        }

        /// <summary>
        /// Connects only when a Bluetooth device is selected; with no selection the click does
        /// nothing. Exceptions from the connect attempt are written to the console and not shown.
        /// </summary>
        private void BTN_Connect_Click(object sender, EventArgs e)
        {
            try
            {

                if (viewModel.SelectedBluetoothDevice != null)
                {
                    viewModel.Arm.CheckAndConnectToBluetoothDevice(viewModel.SelectedBluetoothDevice);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"BTN_Connect_Click Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Starts the external update utility with the argument "SealScan" and then exits this
        /// application. With UseShellExecute set to true, the "runas" verb asks Windows for
        /// elevation. If the user declines, Process.Start throws, the catch logs the error and the
        /// application keeps running.
        /// </summary>
        private void CheckForUpdates()
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    // Launch Update Utility App with current app type as argument 
                    UseShellExecute = true,
                    WorkingDirectory = Environment.CurrentDirectory,
                    FileName = $"Update Utility.exe",
                    Verb = "runas",
                    Arguments = "SealScan"
                };

                // Activate the Updater
                Process.Start(startInfo);

                // Exit current process
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine("CheckForUpdates error: " + ex.Message);
            }
        }

        private void BTN_Disconnect_Click(object sender, EventArgs e)
        {
            // Passes null as the device. Unlike Connect, this call has no try/catch, so an
            // exception from the arm reaches the WPF dispatcher.
            viewModel.Arm.CheckAndConnectToDevice(null);
        }

        /// <summary>
        /// Shows the base switching test button while the box is checked and collapses it
        /// otherwise.
        /// </summary>
        private void ManualBaseSwitchCheckBox_Click(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;

            // IsChecked is nullable. The indeterminate state (null) falls into the else branch and
            // hides the button.
            if (checkBox.IsChecked.HasValue && checkBox.IsChecked.Value)
            {
                // Show the Base Switching Testing Button
                Button switchBTN = (Button)FindName("switchButton");
                if (switchBTN != null)
                {
                    switchBTN.Visibility = Visibility.Visible;
                }
            }
            else
            {
                Button switchBTN = (Button)FindName("switchButton");
                if (switchBTN != null)
                {
                    switchBTN.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void btnRefreshports_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes the device list; the combo box picks up the new list through the view
            // model's bindings.
            viewModel.RefreshBluetoothDevices();
        }

        private void BTN_Exit_Click(object sender, EventArgs e)
        {
            // Close raises Window_Closed, which kills the whole process.
            this.Close();
        }

        #region Arm Calibration

        private void btnLoadBaseRef_Click(object sender, RoutedEventArgs e)
        {
            // Loads the stored encoder angles for the base arm position into the calculations
            // object.
            viewModel.ArmCalculations.LoadEncoderAngles(BRAVOVEX.ArmCalculations.ArmPosition.Base);
        }

        /// <summary>
        /// Records the base reference. The user confirms placement first, and the click is then
        /// refused if a session or single scan is running. Base status is then read again from the
        /// device, and a scan runs only when the device reports BaseReady and the arm sits on a
        /// base. The blur is removed on every exit path.
        /// </summary>
        private async void btnTakeReference_Click(object sender, RoutedEventArgs e)
        {
            // The blur dims the window while dialogs are open. Every return below resets Effect to
            // null so that the window is not left blurred.
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            // The dialog is shown before the busy checks, so the user confirms placement even when
            // the click is then refused.
            DRADAVODialogView.Show("Place SealScan in both bases. \nVerify the ends are firmly locked in place.", "Base Alignment", MessageBoxButton.OK, MessageBoxImage.Warning);

            if (viewModel.Arm.IsStreaming)
            {
                Console.WriteLine("Please wait for the current session to finish.");
                this.Effect = null;
                return;
            }
            else if (viewModel.Arm.IsScanningOnce)
            {
                Console.WriteLine("Please wait for ScanOneTime to finish.");
                this.Effect = null;
                return;
            }

            // When no device exists or its status is not BaseReady, the whole block is skipped and
            // only the blur is removed, with no message shown.
            if (viewModel.Arm.SimpleDevice != null && viewModel.Arm.SimpleDevice.DeviceReady == DeviceReadyStatus.BaseReady)
            {
                try
                {
                    // Updates SimpleDevice.BaseStatus from the device. Any failure ends the
                    // handler quietly, because a reference taken with stale base status would be
                    // unreliable.
                    await viewModel.Arm.ScanConnect.GetBaseStatusAsync(viewModel.Arm.SimpleDevice);
                }
                catch
                {
                    this.Effect = null;
                    return;
                }

                if (viewModel.Arm.SimpleDevice.BaseStatus == SealScanBaseStatus.NotOnBase)
                {
                    DXMessageBox.Show("The arm is out of base. Please put it into a base before taking reference.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    this.Effect = null;
                    return;
                }

                // The flags are set before the scan so that the scan's results are treated as a
                // base reference. HasBaseReferenceInformation is set to true in advance and undone
                // below if the scan fails.
                viewModel.ArmCalculations.RefreshVariables();
                viewModel.ArmCalculations.TakeBaseReference = true;
                viewModel.ArmCalculations.HasBaseReferenceInformation = true;
                // The base status just read is passed along, so the scan knows which base the arm
                // is sitting in.
                bool success = await viewModel.Arm.ScanOneTime(viewModel.Arm.SimpleDevice.BaseStatus);

                if (!success)
                {
                    viewModel.ArmCalculations.TakeBaseReference = false;

                    // After a failure the flag stays true only if both base IDs were already
                    // known. For example, a primary ID of 3 with a secondary of -1 clears it.
                    if (viewModel.ArmCalculations.ID_PrimaryBase == -1 || viewModel.ArmCalculations.ID_SecondaryBase == -1)
                    {
                        viewModel.ArmCalculations.HasBaseReferenceInformation = false;
                    }

                    Console.WriteLine($"Scan one time triggered from '{((Button)sender).Content}' was not working as expected.");
                }
            }

            this.Effect = null;
        }

        /// <summary>
        /// Confirms with the user and then reloads the arm's parameters through TakeArmValues. The
        /// dialog warns that the current calibration profile is erased.
        /// </summary>
        private void btnReloadFromArm_Click(object sender, RoutedEventArgs e)
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            DRADAVODialogView.Show("Software will erase the current calibration profile and reload SealScan parameters.", "Calibration Step 1", MessageBoxButton.OK, MessageBoxImage.Warning);
            viewModel.ArmCalculations.TakeArmValues();
            this.Effect = null; // Remove the blur effect
        }

        /// <summary>
        /// Starts a new calibration session. When a session folder is created, the nominal circle
        /// series is hidden and earlier circle data is dropped. The initial values are reset and
        /// taken in either case.
        /// </summary>
        private void btnCalibNewSession_Click(object sender, RoutedEventArgs e)
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            DRADAVODialogView.Show("Software will ignore the current embedded calibration profile. \nReload the arm profile to rectivate embedded calibration.", "Calibration Step 1", MessageBoxButton.OK, MessageBoxImage.Warning);
            // Check if the session folder has been created
            if (viewModel.CreateCalibSessionFolder())
            {
                //Clear NominalCircle
                NominalCircle.ShowInLegend = false;
                NominalCircle.Visible = false;
                // Clear existing circle data and fit circles for new data
                viewModel.ArmCalculations.AllCirclesData.Clear();
                // FirstRun is set again here and after loading circle or line scans, so all three
                // paths leave the calculations object in the same starting state.
                viewModel.ArmCalculations.FirstRun = true;
            }
            // Runs whether or not the folder was created, so a failed folder creation still resets
            // the initial values.
            viewModel.ArmCalculations.ResetInitialValues();
            viewModel.ArmCalculations.TakeInitValues();
            this.Effect = null; // Remove the blur effect
        }

        /// <summary>
        /// Resets the initial values before copying them, unlike btnResetToInitValues_Click, which
        /// only copies them.
        /// </summary>
        private void btnResetInitialValues_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ArmCalculations.ResetInitialValues();
            viewModel.ArmCalculations.TakeInitValues();
        }

        private void btnResetToInitValues_Click(object sender, RoutedEventArgs e)
        {
            // Copies the stored initial values without resetting them first.
            viewModel.ArmCalculations.TakeInitValues();
        }

        /// <summary>
        /// Loads the calibration file picked in the combo box. The default file loads with the
        /// second argument true and no prompt. Any other file, once loaded, asks whether to make it
        /// the default.
        /// </summary>
        private void CbxAvailableCalibFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool isLoaded = false;
            bool defaultCalib = false;

            var comboBox = sender as ComboBox;
            var selectedItem = comboBox.SelectedItem as string;

            if (selectedItem != null)
            {
                // Runs only when an earlier selection was replaced, so a selection made when
                // nothing was selected before, such as the list's first population, loads nothing.
                if (e.RemovedItems.Count > 0)
                {
                    if (selectedItem == Settings.DefaultCalibFileName)
                    {
                        defaultCalib = true;
                        // Only the default file name passes true as the second argument; every
                        // other name passes false.
                        if (viewModel.ArmCalculations.LoadCalibration(selectedItem, true))
                            isLoaded = true;
                    }
                    else if (viewModel.ArmCalculations.LoadCalibration(selectedItem, false))
                        isLoaded = true;

                    if (isLoaded)
                    {
                        lblLoadStatus.Content = "Loaded Successfully";

                        if (!defaultCalib)
                        {
                            // Answering Yes applies the loaded values through UseCalibratedValues;
                            // answering No leaves them loaded but not in use.
                            MessageBoxResult result = DXMessageBox.Show("Calibration Load  Set as Default?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (result == MessageBoxResult.Yes)
                                viewModel.ArmCalculations.UseCalibratedValues();
                        }
                    }
                    else
                        lblLoadStatus.Content = "Error Loading the file";

                    // The storyboard comes from the window's resources. If "sbHideAnimation" is
                    // missing, the as-cast yields null and Begin throws.
                    Storyboard sb = Resources["sbHideAnimation"] as Storyboard;
                    sb.Begin(lblLoadStatus);
                }
            }
        }

        private void btnLoadCalibration_Click(object sender, RoutedEventArgs e)
        {
            // Passes no file name, so the calculations object decides which file to load. The
            // status and the default prompt appear only on success.
            if (viewModel.ArmCalculations.LoadCalibration(null, false))
            {
                lblLoadStatus.Content = "Loaded Successfully";
                Storyboard sb = Resources["sbHideAnimation"] as Storyboard;
                sb.Begin(lblLoadStatus);

                MessageBoxResult result = DXMessageBox.Show("Calibration Load  Set as Default?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)
                    viewModel.ArmCalculations.UseCalibratedValues();
            }
        }

        private void CbxAvailableCalibFiles_DropDownOpened(object sender, EventArgs e)
        {
            // Rebuilds the list each time the drop-down opens, so files saved since the last
            // opening are listed.
            viewModel.GetAvailableCalibrationFiles();
        }

        /// <summary>
        /// Calibration step 2: records encoder values in the folded position. It follows the busy
        /// checks and base status read of the base reference handler but has no BaseReady check,
        /// and busy states are reported in dialogs rather than on the console.
        /// </summary>
        private async void BtnMeasureFoldedSetup_Click(object sender, RoutedEventArgs e)
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            DRADAVODialogView.Show("Place SealScan in folded position. \nSealScan encoders will be recorded to determine initial offsets.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Warning);

            if (viewModel.Arm.IsStreaming)
            {
                DRADAVODialogView.Show("Please wait for the current session to finish.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Effect = null; // Remove the blur effect
                return;
            }
            else if (viewModel.Arm.IsScanningOnce)
            {
                DRADAVODialogView.Show("Please wait for current measurment to finish.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Effect = null; // Remove the blur effect
                return;
            }

            try
            {
                // Any exception here, including one from a missing device, ends the handler
                // quietly with the blur removed.
                await viewModel.Arm.ScanConnect.GetBaseStatusAsync(viewModel.Arm.SimpleDevice);
            }
            catch
            {
                this.Effect = null; // Remove the blur effect
                return;
            }

            // Set before the scan so that the scan result is stored as the folded position, and
            // cleared below if the scan fails.
            viewModel.ArmCalculations.RecordFoldedPos = true;
            bool success = await viewModel.Arm.ScanOneTime(viewModel.Arm.SimpleDevice.BaseStatus);

            if (!success)
            {
                viewModel.ArmCalculations.RecordFoldedPos = false;
                DRADAVODialogView.Show("Failed to read and record the current SealScan encoder positions.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                DRADAVODialogView.Show("Initial offsets have been set as start point of iteration.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            this.Effect = null; // Remove the blur effect
        }

        /// <summary>
        /// Loads a saved folded setup. The serial number read with it is copied to the arm, and
        /// ExportToCSV later writes that serial number into the CSV.
        /// </summary>
        private void BtnLoadFoldedSetup_Click(object sender, RoutedEventArgs e)
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            viewModel.ArmCalculations.LoadFoldedSetup();
            viewModel.Arm.SerialNumber = viewModel.ArmCalculations.SerialNo;
            DRADAVODialogView.Show("Initial offsets from file have been set as start values for the iteration.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Information);
            this.Effect = null; // Remove the blur effect
        }

        /// <summary>
        /// Calibration step 3: records encoder values in the triangular position. On success the
        /// resulting offsets become the new starting values.
        /// </summary>
        private async void BtnMeasureTriangleSetup_Click(object sender, RoutedEventArgs e)
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            DRADAVODialogView.Show("Place Sealscan in triangular position. \nSealScan encoders will be assigned refined offsets and activated in current calibration.", "Calibration Step 3", MessageBoxButton.OK, MessageBoxImage.Warning);

            if (viewModel.Arm.IsStreaming)
            {
                DRADAVODialogView.Show("Please wait for the current session to finish.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Effect = null; // Remove the blur effect
                return;
            }
            else if (viewModel.Arm.IsScanningOnce)
            {
                DRADAVODialogView.Show("Please wait for current measurment to finish.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Effect = null; // Remove the blur effect
                return;
            }

            try
            {
                await viewModel.Arm.ScanConnect.GetBaseStatusAsync(viewModel.Arm.SimpleDevice);
            }
            catch
            {
                this.Effect = null; // Remove the blur effect
                return;
            }

            // Set before the scan so that the scan result is stored as the triangle position, and
            // cleared below if the scan fails.
            viewModel.ArmCalculations.RecordTrianglePos = true;
            bool success = await viewModel.Arm.ScanOneTime(viewModel.Arm.SimpleDevice.BaseStatus);

            if (!success)
            {
                viewModel.ArmCalculations.RecordTrianglePos = false;
                DRADAVODialogView.Show("Failed to read and record the current SealScan encoder positions.", "Calibration Step 3", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // Copies the three current offsets into their _init fields, so that a later
                // TakeInitValues, which btnProcessData_Click runs first, starts from these refined
                // values.
                viewModel.ArmCalculations.O1Rad_init = viewModel.ArmCalculations.O1Rad;
                viewModel.ArmCalculations.O2Rad_init = viewModel.ArmCalculations.O2Rad;
                viewModel.ArmCalculations.O3Rad_init = viewModel.ArmCalculations.O3Rad;
                DRADAVODialogView.Show("Refined offsets have been applied to current calibration.", "Calibration Step 3", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            this.Effect = null; // Remove the blur effect
        }

        private void BtnLoadTriangleSetup_Click(object sender, RoutedEventArgs e)
        {
            this.Effect = new System.Windows.Media.Effects.BlurEffect();
            // Loads a saved triangle setup from file into the current calibration; unlike the
            // folded load, this one copies no serial number.
            viewModel.ArmCalculations.LoadTriangleSetup();
            DRADAVODialogView.Show("Initial offsets from file have been applied to current calibration.", "Calibration Step 2", MessageBoxButton.OK, MessageBoxImage.Information);
            this.Effect = null; // Remove the blur effect
        }

        /// <summary>
        /// Fills the circle combo box from the circle file. The folder and a file of default
        /// circles are created first if either is missing. Rows are split on commas, and any row
        /// with fewer than four fields, such as a blank line, is skipped.
        /// </summary>
        private void cbCircleSelection_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(PublicDocsPath)) Directory.CreateDirectory(PublicDocsPath);
            // If the file does not exist, add default circle data
            if (!File.Exists(CircleFilePath))
            {
                // Only a missing file gets the defaults. An existing empty file stays empty, and
                // the combo box then lists nothing.
                CreateDefaultCircles();
            }

            string[] data = File.ReadAllLines(CircleFilePath);
            foreach (string line in data)
            {
                string[] column = line.Split(',');

                // Skip lines that do not have enough data
                if (column.Length < 4)
                {
                    continue;
                }

                // Names are taken as written before the first comma, untrimmed. For example, "A1,
                // 240 , 50 , 25" adds "A1".
                string item = column[0];
                // The Contains check keeps the list free of duplicates when this handler runs
                // again after a delete.
                if (!cbCircleSelection.Items.Contains(item))
                {
                    cbCircleSelection.Items.Add(item);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Writes the built-in set of name,X,Y,R rows, replacing any existing file. The spaces
        /// around the commas are kept in the number fields, so selecting A1 puts " 240 " into the X
        /// box; ExportToCSV trims these fields.
        /// </summary>
        private void CreateDefaultCircles()
        {
            string[] defaultCircles = new string[]
            {
        "A1, 240 , 50 , 25",
        "A2, 240 , 120 , 25",
        "A3, 240 , 190 , 25",
        "A4, 240 , 420 , 25",
        "A5, 370 , 270 , 25",
        "A6, 370 , 120 , 25",
        "A7, 480 , 340 , 25",
        "C1, 253.73 , -350 , 25",
        "C2, 253.73 , -280 , 25",
        "C3, 253.73 , -210 , 25",
        "C4, 253.73 , 20 , 25",
        "C5, 383.73 , -130 , 25",
        "C6, 383.73 , -280 , 25",
        "C7, 493.73 , -60 , 25",
            };
            // WriteAllLines creates the file, or overwrites it if present, and ends each row with
            // a newline.
            File.WriteAllLines(CircleFilePath, defaultCircles);
        }

        /// <summary>
        /// Copies the selected circle's X, Y and R fields into the text boxes. The file is read
        /// again on every change, and if a name appears twice, the last matching row wins.
        /// </summary>
        private void cbCircleSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            var selectedItem = comboBox.SelectedItem as string;

            // With nothing selected the boxes are zeroed. The scan below then finds no match,
            // because no row's first field is null, so the zeros stay.
            if (selectedItem == null)
            {
                tbCircleX.Text = "0";
                tbCircleY.Text = "0";
                tbCircleR.Text = "0";
            }
            // Each row whose first field matches must have four fields, because indices 1 to 3 are
            // read without a length check.
            string[] data = File.ReadAllLines(CircleFilePath);
            foreach (string line in data)
            {
                String[] column = line.Split(',');
                if (selectedItem == column[0])
                {
                    tbCircleX.Text = column[1];
                    tbCircleY.Text = column[2];
                    tbCircleR.Text = column[3];
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A circle is valid only when all three text fields pass the view model's IsValidInput.
        /// </summary>
        private bool NominalCircle_valid()
        {
            if (viewModel.IsValidInput(tbCircleX.Text) && viewModel.IsValidInput(tbCircleY.Text) && viewModel.IsValidInput(tbCircleR.Text))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the circle named in the editable combo box. An existing name is replaced after a
        /// Yes to the prompt. A new name is added to the list and appended to the file. A blank
        /// name or invalid values only show a warning.
        /// </summary>
        private void btnCircleSave_Click(object sender, RoutedEventArgs e)
        {
            if (NominalCircle_valid())
            {
                Boolean isNew = true;
                string selectedItem = cbCircleSelection.Text;

                if (!string.IsNullOrWhiteSpace(selectedItem))
                {
                    string[] lines = File.ReadAllLines(CircleFilePath);
                    int line_index = 0;
                    foreach (var line in lines)
                    {
                        string[] column = line.Split(',');
                        // The typed name is trimmed but the stored first field is not. For
                        // example, typing " A1 " still matches the row "A1".
                        if (selectedItem.Trim() == column[0])
                        {
                            isNew = false;
                            MessageBoxResult result = DXMessageBox.Show("Replace " + cbCircleSelection.Text + " ?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (result == MessageBoxResult.Yes)
                            {
                                string updatedLine = selectedItem.Trim() + "," + tbCircleX.Text + "," + tbCircleY.Text + "," + tbCircleR.Text;
                                lines[line_index] = updatedLine;
                                File.WriteAllLines(CircleFilePath, lines);
                            }
                            // The loop stops at the first match whether or not the user agreed to
                            // replace it, so a No leaves the file untouched and adds no new row.
                            break;
                        }
                        line_index += 1;
                    }
                    if (isNew)
                    {
                        cbCircleSelection.Items.Add(selectedItem);
                        // Change ComboBox Selection
                        cbCircleSelection.SelectedItem = selectedItem;

                        string newLine = selectedItem + "," + tbCircleX.Text + "," + tbCircleY.Text + "," + tbCircleR.Text;
                        
                        // Read the existing content of the file
                        string fileContents = File.ReadAllText(CircleFilePath);

                        // Check if the file content is not empty and doesn't already end with a newline
                        if (fileContents.Length > 0 && !fileContents.EndsWith(Environment.NewLine))
                        {
                            fileContents += Environment.NewLine;  // Add a newline only if the file doesn't already end with one
                        }

                        // Add the new line
                        fileContents += newLine;

                        // Write the updated content back to the file
                        File.WriteAllText(CircleFilePath, fileContents);
                    }
                }
                else
                {
                    DXMessageBox.Show($"Circle name cannot be blank", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

            }
            else
            {
                DXMessageBox.Show($"Invalid circle values", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);

            }

        }

        /// <summary>
        /// Hides the nominal circle series, blanks the name, zeroes the values and puts focus back
        /// on the combo box, ready for a new name.
        /// </summary>
        private void btnCircleClear_Click(object sender, RoutedEventArgs e)
        {
            //Clear NominalCircle
            NominalCircle.ShowInLegend = false;
            NominalCircle.Visible = false;

            cbCircleSelection.Text = "";
            tbCircleX.Text = "0";
            tbCircleY.Text = "0";
            tbCircleR.Text = "0";
            cbCircleSelection.Focus();
        }

        /// <summary>
        /// Deletes the selected circle from both the file and the combo box, clears the form and
        /// reloads the list from the rewritten file.
        /// </summary>
        private void btnCircleDelete_Click(object sender, RoutedEventArgs e)
        {
            var item = cbCircleSelection.SelectedItem as string;

            if (item != "")
            {
                // Clear NominalCircle
                NominalCircle.ShowInLegend = false;
                NominalCircle.Visible = false;

                // The rows are read twice: the array is scanned for matches, and the list receives
                // the removals and is written back.
                List<string> lines = new List<string>(File.ReadAllLines(CircleFilePath));
                string[] data = File.ReadAllLines(CircleFilePath);
                int index = 0;
                foreach (var line in data)
                {
                    string[] column = line.Split(',');
                    if (item == column[0])
                    {
                        // index counts rows of the unchanged array, which is why it advances on
                        // every pass, including a match.
                        lines.RemoveAt(index);
                        cbCircleSelection.Items.Remove(item);
                        // Reuses the Clear handler, which hides the series, resets the fields and
                        // refocuses the combo box.
                        btnCircleClear_Click(sender, e);
                    }
                    index++;
                }
                File.WriteAllLines(CircleFilePath, lines.ToArray());
                // Reloading adds back any name still in the file; the deleted name stays out
                // because its row is gone.
                cbCircleSelection_Loaded(cbCircleSelection, e);
            }
            else
            {
                DXMessageBox.Show($"Please selet a Vin# to delete", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Starts a circle scan session. The click is refused while a session or single scan runs.
        /// Earlier CSV rows and variables are cleared and graphing is turned on. If the scan files
        /// can be created, the nominal circle is plotted and streaming starts.
        /// </summary>
        private void btnCircleScan_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.Arm.IsStreaming)
            {
                Console.WriteLine("Please wait for the current session to finish.");
                return;
            }
            else if (viewModel.Arm.IsScanningOnce)
            {
                Console.WriteLine("Please wait for ScanOneTime to finish.");
                return;
            }
            // The rows are cleared before the session starts, so the file saved at stop holds only
            // this scan.
            viewModel.ArmCalculations.Csv.Clear();
            viewModel.ArmCalculations.RefreshVariables();
            viewModel.ArmCalculations.GraphEnabled = true;

            // Reset the NominalPosition
            viewModel.ArmCalculations.NominalPosition = new ObservableCollection<Point>();

            // Check if the session folder has been created
            if (viewModel.CreateCircleCalibSessionFiles())
            {
                //Show NominalCircle in Legend
                NominalCircle.ShowInLegend = true;
                NominalCircle.Visible = true;

                // GraphEnabled was set to true just above, so the circle table is always built
                // here.
                if (viewModel.ArmCalculations.GraphEnabled) viewModel.ArmCalculations.CircleDataTable();
                // The chart plots each item of CircleData with its X property as the argument and
                // its Y property as the value.
                NominalCircle.DataSource = viewModel.ArmCalculations.CircleData;
                NominalCircle.ArgumentDataMember = "X";
                NominalCircle.ValueDataMember = "Y";
                viewModel.Arm.StartSession();
                // Disables Scan and enables Stop until btnCircleStop_Click reverses them.
                btnScanCircle.IsEnabled = false;
                btnStopCircle.IsEnabled = true;
            }
        }

        private async void btnCircleStop_Click(object sender, RoutedEventArgs e)
        {
            // The circle is saved only when the session ends successfully and a scan file path
            // exists. The buttons are restored either way, so a failed stop never leaves Scan
            // disabled.
            if (await viewModel.Arm.EndSession())
            {
                if (viewModel.ScanFilePath != "")
                {
                    viewModel.ArmCalculations.SaveCircle(viewModel.ScanFilePath);
                }
            }
            btnScanCircle.IsEnabled = true;
            btnStopCircle.IsEnabled = false;
        }

        private void btnLoadCircleScans_Click(object sender, RoutedEventArgs e)
        {
            // Loads saved circle scans. On success it shows the status and sets FirstRun, as a new
            // calibration session does.
            if (viewModel.ArmCalculations.LoadCircleScans())
            {
                lblLoadStatus.Content = "Loaded Successfully";
                Storyboard sb = Resources["sbHideAnimation"] as Storyboard;
                sb.Begin(lblLoadStatus);
                viewModel.ArmCalculations.FirstRun = true;
            }
        }

        #region line

        /// <summary>
        /// Fills the line combo box from the line file, skipping rows with fewer than three fields.
        /// If the file is missing, it is created empty instead of receiving defaults.
        /// </summary>
        private void cbLineSelection_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(PublicDocsPath)) Directory.CreateDirectory(PublicDocsPath);
            if (File.Exists(LineFilePath))
            {
                string[] data = File.ReadAllLines(LineFilePath);
                foreach (string line in data)
                {
                    String[] column = line.Split(',');
                    // Skip lines that do not have at least three columns
                    if (column.Length < 3)
                    {
                        continue; // Skip to the next iteration
                    }
                    String item = column[0];
                    if (!cbLineSelection.Items.Contains(item))
                    {
                        cbLineSelection.Items.Add(item);
                    }
                }
            }
            else
            {
                // Creating a zero-length file here lets the later ReadAllLines calls in selection,
                // save and delete run without FileNotFoundException.
                File.WriteAllText(LineFilePath, "");
            }

            e.Handled = true;
        }

        /// <summary>
        /// Copies the selected line's X and Y into the text boxes. Null selection and duplicate
        /// names behave as in the circle handler, and a matching row must have three fields.
        /// </summary>
        private void cbLineSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            var selectedItem = comboBox.SelectedItem as string;
            if (selectedItem == null)
            {
                tbLineX.Text = "0";
                tbLineY.Text = "0";
            }
            string[] data = File.ReadAllLines(LineFilePath);
            foreach (string line in data)
            {
                String[] column = line.Split(',');
                if (selectedItem == column[0])
                {
                    tbLineX.Text = column[1];
                    tbLineY.Text = column[2];
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A line is valid only when both the X and Y text fields pass IsValidInput.
        /// </summary>
        private bool NominalLine_valid()
        {
            if (viewModel.IsValidInput(tbLineX.Text) && viewModel.IsValidInput(tbLineY.Text))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same flow as the circle save, with two value fields. Replacing needs a Yes, the first
        /// match ends the search, and a new name is appended after making sure the file ends with a
        /// newline.
        /// </summary>
        private void btnLineSave_Click(object sender, RoutedEventArgs e)
        {
            if (NominalLine_valid())
            {
                Boolean isNew = true;
                string selectedItem = cbLineSelection.Text;

                if (!string.IsNullOrWhiteSpace(selectedItem))
                {
                    string[] lines = File.ReadAllLines(LineFilePath);
                    int line_index = 0;
                    foreach (var line in lines)
                    {
                        string[] column = line.Split(',');
                        if (selectedItem.Trim() == column[0])
                        {
                            isNew = false;
                            MessageBoxResult result = DXMessageBox.Show("Replace " + cbLineSelection.Text + " ?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (result == MessageBoxResult.Yes)
                            {
                                string updatedLine = selectedItem.Trim() + "," + tbLineX.Text + "," + tbLineY.Text;
                                lines[line_index] = updatedLine;
                                File.WriteAllLines(LineFilePath, lines);
                            }
                            break;
                        }
                        line_index += 1;
                    }
                    if (isNew)
                    {
                        // As with circles, selecting the new name first runs the selection
                        // handler, which finds no row yet and leaves the typed values in place.
                        cbLineSelection.Items.Add(selectedItem);
                        // Change ComboBox Selection
                        cbLineSelection.SelectedItem = selectedItem;

                        string newLine = selectedItem + "," + tbLineX.Text + "," + tbLineY.Text;

                        // Read the existing content of the file
                        string fileContents = File.ReadAllText(LineFilePath);

                        // Check if the file content is not empty and doesn't already end with a newline
                        if (fileContents.Length > 0 && !fileContents.EndsWith(Environment.NewLine))
                        {
                            fileContents += Environment.NewLine;  // Add a newline only if the file doesn't already end with one
                        }

                        // Add the new line
                        fileContents += newLine;

                        // Write the updated content back to the file
                        File.WriteAllText(LineFilePath, fileContents);
                    }
                }
                else
                {
                    DXMessageBox.Show($"Line name cannot be blank", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

            }
            else
            {
                DXMessageBox.Show($"Invalid Line values", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);

            }

        }

        /// <summary>
        /// Hides the nominal line series and resets the line name and values for new entry.
        /// </summary>
        private void btnLineClear_Click(object sender, RoutedEventArgs e)
        {
            //Clear NominalLine
            NominalLine.ShowInLegend = false;
            NominalLine.Visible = false;

            cbLineSelection.Text = "";
            tbLineX.Text = "0";
            tbLineY.Text = "0";
            cbLineSelection.Focus();
        }

        /// <summary>
        /// Deletes the selected line from the file and combo box, then reloads the list. Row
        /// indices come from the unchanged array, as in the circle delete.
        /// </summary>
        private void btnLineDelete_Click(object sender, RoutedEventArgs e)
        {
            var item = cbLineSelection.SelectedItem as string;

            if (item != "")
            {
                // Clear NominalLine
                NominalLine.ShowInLegend = false;
                NominalLine.Visible = false;

                List<string> lines = new List<string>(File.ReadAllLines(LineFilePath));
                string[] data = File.ReadAllLines(LineFilePath);
                int index = 0;
                foreach (var line in data)
                {
                    string[] column = line.Split(',');
                    if (item == column[0])
                    {
                        lines.RemoveAt(index);
                        cbLineSelection.Items.Remove(item);
                        btnLineClear_Click(sender, e);
                    }
                    index++;
                }
                // The reload adds back any name still in the file, so the list matches the file
                // again.
                File.WriteAllLines(LineFilePath, lines.ToArray());
                cbLineSelection_Loaded(cbLineSelection, e);
            }
            else
            {
                DXMessageBox.Show($"Please selet a Vin# to delete", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Starts a line scan session with the same busy checks as the circle scan. Unlike the
        /// circle scan, it does not turn graphing on and does not toggle the Scan and Stop buttons.
        /// The line table is built only if graphing was already enabled.
        /// </summary>
        private void btnLineScan_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.Arm.IsStreaming)
            {
                Console.WriteLine("Please wait for the current session to finish.");
                return;
            }
            else if (viewModel.Arm.IsScanningOnce)
            {
                Console.WriteLine("Please wait for ScanOneTime to finish.");
                return;
            }

            viewModel.ArmCalculations.Csv.Clear();
            viewModel.ArmCalculations.RefreshVariables();

            // Check if the session folder has been created
            if (viewModel.CreateLineCalibSessionFiles())
            {
                //Show NominalLine in Legend
                NominalLine.ShowInLegend = true;
                NominalLine.Visible = true;
                if (viewModel.ArmCalculations.GraphEnabled) viewModel.ArmCalculations.LineDataTable();
                // The chart plots LineData's X as the argument and Y as the value, matching the
                // circle series.
                NominalLine.DataSource = viewModel.ArmCalculations.LineData;
                NominalLine.ArgumentDataMember = "X";
                NominalLine.ValueDataMember = "Y";
                viewModel.Arm.StartSession();
            }
        }

        private async void btnLineStop_Click(object sender, RoutedEventArgs e)
        {
            // The line is saved only after a successful EndSession with a non-empty scan file
            // path; unlike the circle stop, no buttons are changed.
            if (await viewModel.Arm.EndSession())
            {
                if (viewModel.ScanFilePath != "")
                {
                    viewModel.ArmCalculations.SaveLine(viewModel.ScanFilePath);
                }
            }
        }

        private void btnLoadLineScans_Click(object sender, RoutedEventArgs e)
        {
            // Loads saved line scans and, on success, shows the status and sets FirstRun.
            if (viewModel.ArmCalculations.LoadLineScans())
            {
                lblLoadStatus.Content = "Loaded Successfully";
                Storyboard sb = Resources["sbHideAnimation"] as Storyboard;
                sb.Begin(lblLoadStatus);
                viewModel.ArmCalculations.FirstRun = true;
            }
        }

        #endregion

        /// <summary>
        /// Calibration step 5: takes the initial values before checking that the data set is
        /// complete, and only then starts the calibration.
        /// </summary>
        private void btnProcessData_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ArmCalculations.TakeInitValues();
            if (viewModel.ArmCalculations.ReadyToCalibrate())
            {
                // CalibrateAsync is not awaited, so the handler returns as soon as calibration has
                // started and does not observe its result here.
                viewModel.ArmCalculations.CalibrateAsync();
            }
            else
            {
                DRADAVODialogView.Show("Incomplete data set to perform a calibration.", "Calibration Step 5", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        /// <summary>
        /// Exports the fitted circles, with the application folder as the starting directory of the
        /// save dialog.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // Call the method that performs the export operation
            ExportToCSV(viewModel.ArmCalculations.AllCircleAfterCalibration, CalvoMex.Data.Settings.AppFullPath);
        }
        /// <summary>
        /// Builds the CSV in memory: date and serial number rows, one row per fitted circle that
        /// has a nominal entry in the circle file, and an overall row taken from the window's total
        /// text blocks. The user then picks a file through a save dialog. Write errors are shown in
        /// a message box.
        /// </summary>
        private void ExportToCSV(ObservableCollection<Circle> circles, string filePath)
        {
            // In a custom format string, "/" is the current culture's date separator. A culture
            // that uses "." gives "05.14.2024"-style text, which the Replace('/','-') below leaves
            // unchanged.
            string currentDate = DateTime.Now.ToString("MM/dd/yyyy");
            
            //Perfomed Date and the Serial Number
            string serialNumber = viewModel.Arm.SerialNumber;
                        
            // Initialize the list of lines to write
            var lines = new List<string>
            {
                $"Date,{currentDate},",
                $"SerialNumber,{serialNumber},",
                "Cylinders"
            };
            
            
            
            // Read the configuration file
            string[] configData = File.ReadAllLines(CircleFilePath);

            // Add test data for each circle
            foreach (var circle in circles)
            {
                // Search for a matching line in the configuration: C1, 241.73 , -350 , 25
                var configLine = configData.FirstOrDefault(l => l.StartsWith(circle.CircleName ?? ""));
                // Circles without a matching row in the circle file are left out of the export. A
                // null CircleName searches with an empty prefix, which matches the first row.
                if (configLine != null)
                {
                    // Columns 1 to 3 must exist in the matched row, and they are trimmed so that
                    // the spaced default rows export as plain numbers.
                    var configColumns = configLine.Split(',');
                    string x = configColumns[1].Trim();
                    string y = configColumns[2].Trim();
                    string r = configColumns[3].Trim();
                    // Column order: name, point count, fit error, radius, centre X, centre Y,
                    // centre error, then the nominal X, Y and R from the file.
                    lines.Add($"{circle.CircleName},{circle.PointCount},{circle.FitError},{circle.Radius},{circle.CentreX},{circle.CentreY},{circle.CentreError},{x},{y},{r}");
                }
            }

            // Get Total Circularity Value
            string circ = tblkTotalCirc.Text;
           
            // Get Mean Radius Value
            string rad = tblkTotalRad.Text;
            
            // Get Local Position
            string loc = tblkTotalLoc.Text;

            // Total Values
            lines.Add($"Overall");
            // The totals are copied from the displayed text blocks, so the export holds whatever
            // those blocks show at the moment of export.
            lines.Add($"Average Circ.,{circ},Average Rad.,{rad},Average Loc.,{loc}");

            try
            {
                // The file is chosen only after all rows are built, so cancelling discards the
                // rows and writes nothing.
                var dlg = new SaveFileDialog();
                dlg.InitialDirectory = filePath;
                dlg.FileName = "ExportData_" + currentDate.Replace('/', '-') + ".csv";
                dlg.Filter = "CSV File (*.csv)|*.csv|All files (*.*)|*.*";
                // Use try-catch to handle potential file write errors
                if (dlg.ShowDialog().GetValueOrDefault())
                {
                    // Write all lines to the file at once
                    File.WriteAllText(dlg.FileName, string.Empty);
                    // Emptying the file first and then appending leaves it with exactly these
                    // rows, even if an older, longer file had the same name.
                    File.AppendAllLines(dlg.FileName, lines);
                }
                else
                {
                    // Cancelling returns before the success message, so that message appears only
                    // after a write.
                    Console.WriteLine("Export data is cancelled.");
                    return;
                }
                // Inform the user about the successful export
                DXMessageBox.Show($"Data exported successfully to {filePath}", "Export Success", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Handle the exception by informing the user
                DXMessageBox.Show($"Error exporting data: {ex.Message}", "Export Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Saves the calibration. On success it refreshes the list of calibration files and the
        /// latest file, then shows "Saved".
        /// </summary>
        private void btnSaveCalibration_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.ArmCalculations.SaveCalibration())
            {
                viewModel.GetAvailableCalibrationFiles();
                viewModel.GetLatestCalibrationFile();
                lblLoadStatus.Content = "Saved";
                Storyboard sb = Resources["sbHideAnimation"] as Storyboard;
                sb.Begin(lblLoadStatus);
            }
        }

        /// <summary>
        /// Confirms with the user, saves the calibration to a file, then writes it to the device.
        /// The lists refresh only after the device save succeeds. Finally the device is told to
        /// save to flash, which the prompt says reboots it.
        /// </summary>
        private async void btnSaveToAllAndSaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = DXMessageBox.Show($"You are about to save the calibration data to a csv file and the device, and the device will be rebooted, continue?",
            "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result == MessageBoxResult.Yes)
            {
                if (viewModel.ArmCalculations.SaveCalibration())
                {
                    // A false result stops the handler before the lists are refreshed, even though
                    // the file save above has already succeeded.
                    if(!viewModel.SaveCalibrationDataToDevice())
                    {
                        DXMessageBox.Show("The software is not connected to the device.", "Warning", MessageBoxButton.OK);
                        return;
                    }
                    viewModel.GetAvailableCalibrationFiles();
                    viewModel.GetLatestCalibrationFile();
                    lblLoadStatus.Content = "Saved";
                    Storyboard sb = Resources["sbHideAnimation"] as Storyboard;
                    sb.Begin(lblLoadStatus);

                    if (viewModel.Arm.SimpleDevice != null)
                    {
                        // The status is set to Disconnected before the flash save, because the
                        // device reboots and the link drops.
                        viewModel.ConnectionStatusString = "Disconnected";
                        try
                        {
                            // Any exception from the flash save is swallowed, so the completion
                            // message appears only when the save finishes without one.
                            await viewModel.Arm.ScanConnect.SaveToFlashAsync(viewModel.Arm.SimpleDevice, SaveToFlashOption.SaveAll);

                            DXMessageBox.Show("Save to flash is finished!", "Information", MessageBoxButton.OK);
                        }
                        catch { }
                    }
                }
            }
        }

        private void btnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            // Applies the current calibrated values, the same action as answering Yes to the
            // default prompts.
            viewModel.ArmCalculations.UseCalibratedValues();
        }

        #endregion All

        #region Measurements

        /// <summary>
        /// Starts a free measurement session with graphing on, unless a session or single scan is
        /// already running.
        /// </summary>
        private async void btnStartStreaming_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.Arm.IsStreaming)
            {
                Console.WriteLine("Please wait for the current session to finish.");
                return;
            }
            else if (viewModel.Arm.IsScanningOnce)
            {
                Console.WriteLine("Please wait for ScanOneTime to finish.");
                return;
            }
            viewModel.ArmCalculations.GraphEnabled = true;

            viewModel.ArmCalculations.RefreshVariables();
            viewModel.Arm.StartSession();
        }

        private async void btnStopStreaming_Click(object sender, RoutedEventArgs e)
        {
            // Appends the session's CSV rows to the scan file only when saving is enabled, a save
            // file was created and the path is non-empty. It then increments the scan number and
            // clears saveFileCreated, so a second stop does not append the same rows again.
            await viewModel.Arm.EndSession();
            if (viewModel.SaveFilesSetting)
            {
                if (viewModel.saveFileCreated)
                {
                    if (viewModel.ScanFilePath != "")
                    {
                        File.AppendAllLines(viewModel.ScanFilePath, viewModel.ArmCalculations.Csv);
                        viewModel.ScanNo++;
                        viewModel.saveFileCreated = false;
                    }
                }
            }
        }

        private void BtnSendPointsQCAD_Click(object sender, RoutedEventArgs e)
        {
            // Sends the filtered points only while a QCAD client is connected; without one, the
            // click does nothing.
            if(viewModel.TCPServer.QCADClient != null)
                viewModel.TCPServer.QCADClient.Send(viewModel.ArmCalculations.GetFilteredPointsMessage());
        }

        private void ChbxGraphEnable_Click(object sender, RoutedEventArgs e)
        {
            // Turning graphing off also clears the collected CSV rows and variables and hides both
            // nominal series, so re-enabling it starts from empty data.
            if (((CheckBox)sender).IsChecked.GetValueOrDefault())
            {
                viewModel.ArmCalculations.GraphEnabled = true;
                ChartControl.IsEnabled = true;
            }
            else
            {
                viewModel.ArmCalculations.GraphEnabled = false;
                viewModel.ArmCalculations.Csv.Clear();
                viewModel.ArmCalculations.RefreshVariables();
                NominalLine.ShowInLegend = false;
                NominalCircle.ShowInLegend = false;
                NominalLine.Visible = false;
                NominalCircle.Visible = false;
                ChartControl.IsEnabled = false;
            }
        }

        private void ChbxSaveFiles_Click(object sender, RoutedEventArgs e)
        {
            // Saving files needs the Browse button. Turning the option off also clears BrowseDone,
            // so a folder must be chosen again after it is turned back on.
            if (((CheckBox)sender).IsChecked.GetValueOrDefault())
            {
                btnBrowse.IsEnabled = true;
                viewModel.SaveFilesSetting = true;
            }
            else
            {
                btnBrowse.IsEnabled = false;
                viewModel.SaveFilesSetting = false;
                viewModel.BrowseDone = false;
            }
        }
        #endregion

        private void BtnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // A new session from Browse hides the nominal circle and switches file saving on; if
            // NewSession returns false, nothing changes.
            if (viewModel.NewSession())
            {
                //Clear NominalCircle
                NominalCircle.ShowInLegend = false;
                NominalCircle.Visible = false;
                viewModel.SaveFilesSetting = true;
            }
        }
        /// <summary>
        /// Reads the encoder timeout from the device and then resumes streaming. The button stays
        /// disabled for the whole operation and is re-enabled in finally on every path. The inquiry
        /// runs through Task.Run so that the blocking device call stays off the UI thread.
        /// </summary>
        private async void BtnInquireEncoderTimeout_Click(object sender, RoutedEventArgs e)
        {
            btnInquireEncoderTimeout.IsEnabled = false;
            var arm = viewModel.Arm;

            try
            {
                // Runs only while connected and idle; a busy or disconnected arm gets a message
                // instead.
                if (arm.ConnectionStatus == ConnectionStatuses.Connected && !arm.IsStreaming && !arm.IsScanningOnce)
                {
                    await Task.Run(() => arm.ScanConnect.Select(arm.SimpleDevice).InquireEncoderTimeout());
                    // Streaming restarts with the device's current base status once the inquiry
                    // completes.
                    await arm.StartStreaming(arm.SimpleDevice.BaseStatus);
                }
                else
                {
                    MessageBox.Show("Device is currently disconnected, streaming or measuring. Please try again later.");
                }
            }
            catch (TimeoutException)
            {
                // A TimeoutException gets its own message; the general catch below reports every
                // other failure.
                MessageBox.Show("Device did not respond to the Encoder Timeout inquiry in time.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to inquire encoder timeout: " + ex.Message);
            }
            finally
            {
                btnInquireEncoderTimeout.IsEnabled = true;
            }
        }

        /// <summary>
        /// Copies the device's encoder timeout and sample percentage into its factory settings and
        /// saves everything to flash. It runs only while the arm is connected and idle, and the
        /// button is re-enabled in finally.
        /// </summary>
        private async void BtnSaveEncoderTimeout_Click(object sender, RoutedEventArgs e)
        {
            btnSaveEncoderTimeout.IsEnabled = false;
            var arm = viewModel.Arm;

            try
            {
                if (arm.ConnectionStatus == ConnectionStatuses.Connected && !arm.IsStreaming && !arm.IsScanningOnce)
                {
                    // Set encoder timeout (EncoderTimeoutMax) and encoder timeout sample percentage (EncoderTimeoutSamplePercentage) factory setting values in Arm.SimpleDevice's dictionary
                    arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_ENCODER_TIMEOUT].Value = arm.SimpleDevice.EncoderTimeout;
                    // Both settings are written before the single flash save, so a failure in that
                    // save leaves neither stored on the device.
                    arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_ENCODER_TIMEOUT_SAMPLE_PERCENTAGE].Value = arm.SimpleDevice.EncoderTimeoutSamplePercentage;

                    // Save the encoder timeout settings to the device
                    await arm.ScanConnect.SaveToFlashAsync(arm.SimpleDevice, SaveToFlashOption.SaveAll);
                    MessageBox.Show("Encoder timeout settings have been saved to the device.");
                }
                else
                {
                    MessageBox.Show("Device is currently disconnected, streaming or measuring. Please try again later.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to save encoder timeout: " + ex.Message);
            }
            finally
            {
                btnSaveEncoderTimeout.IsEnabled = true;
            }
        }

        private void SwitchButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs the base switching test; the button is shown only while the manual base switch
            // check box is checked.
            viewModel.BaseSwitchTesting();
        }
    }
}
