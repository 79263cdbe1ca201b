/*
 * Shows an About and licence dialog with version details and the current licence state taken from
 * a ProductChecker, and lets the user import a licence update file or start a licence request. The
 * constructor fills the view model and a local EzKeyData snapshot from the checker, then calls
 * UpdateUI, which picks one of three layouts: editable request fields for unregistered software,
 * read-only licence details coloured by the result of CheckProductLicense, or a bare "no valid
 * licence" view. Importing a .v2c file pushes the decoded key into the checker, then repeats the
 * same snapshot, view-model and UpdateUI steps. Placeholder text in the three request boxes is
 * managed by focus handlers and CheckInputFields, which enables or disables the request button.
 * Other handlers close the window and run the update callback, or find, launch or download a
 * separate updater executable.
 */
using DevExpress.Garsator.Core;
using CalvoMex.Data;
using CalvoMex.DRM;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Net;
using UserControl = System.Windows.Controls.UserControl;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Window = System.Windows.Window;
using MessageBoxButton = System.Windows.MessageBoxButton;
using System.ComponentModel;
using System.Text.RegularExpressions;
using KeyProductType = CalvoMex.DRM.EzKey.EzKeyType;

namespace CalvoMex.UI.Windows
{
    /// <summary>
    /// Interaction logic for SoftwareAdminWindow.xaml
    /// </summary>
    public partial class SoftwareAdminWindow : DXWindow
    {
        #region members
        /// <summary>
        /// Callback run by the update button after the window closes; when it is null the
        /// constructor hides and disables that button.
        /// </summary>
        private Action UpdateButtonAction;
        /// <summary>
        /// Snapshot of the checker's key fields, built in the constructor and rebuilt after a
        /// successful import; the request handler overwrites its names before passing it on.
        /// </summary>
        private EzKeyData _localKeyData = null;
        /// <summary>
        /// Source of every licence value and status this window shows; UpdateUI reads it on each
        /// call instead of caching anything.
        /// </summary>
        private ProductChecker appProductChecker;
        /// <summary>
        /// Placeholder texts; CheckInputFields compares the boxes against these exact strings and
        /// TextBox_LostFocus restores them, so changing one here changes both the shown hint and
        /// what counts as empty.
        /// </summary>
        private const string orgName_default = "Enter Company Name here";
        private const string userName_default = "Enter User Name here";
        private const string email_default = "Enter your Email here";
        /// <summary>
        /// Taken from the XAML resource "theViewModel" in the constructor; it holds the
        /// organisation, user name and email that UpdateUI and the request handler read.
        /// </summary>
        private SoftwareAdminViewModel viewModel;
        private IntPtr HWND;
        /// <summary>
        /// Win32 call used to raise the main window of an already running updater process instead
        /// of starting a second one.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion members
        public EzKeyData LocalKeyData { get { return _localKeyData; } set { _localKeyData = value; } }
        private string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                    return "";
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }
        /// <summary>
        /// Same lookup as AssemblyCopyright, but for the company attribute; an empty string comes
        /// back when no attribute is present.
        /// </summary>
        private string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                    return "";
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        private string AssemblyVersion
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
        }
        private string AssemblyName
        {
            get { return Assembly.GetEntryAssembly().GetName().Name; }
        }

        public SoftwareAdminWindow(Action _updateButtonAction, ProductChecker _productChecker, string engineVersion = null)
        {
            // The named controls and the XAML resources exist only after InitializeComponent, so
            // every step below must come after it.
            this.InitializeComponent();

            // The "as" cast yields null if the resource is missing or of another type, and the
            // view-model assignments further down would then throw.
            viewModel = this.Resources["theViewModel"] as SoftwareAdminViewModel;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The title uses the checker's product name, except for the EZAnything product, which
            // takes the entry assembly's name.
            if (_productChecker.MyProduct != Product.EZAnything)
                Title = "About " + _productChecker.MyProduct;
            else
                Title = "About " + AssemblyName;

            // Fixed text, set without using the AssemblyCopyright or AssemblyCompany values.
            copyrightText.Text = "Copyright © 2020 ";
            companyText.Text = "Northwind Instruments. All Rights Reserved.";

            var dotIndex1 = AssemblyVersion.IndexOf(".") + 1;
            var dotIndex2 = AssemblyVersion.IndexOf(".", dotIndex1 + 1) + 1;
            var dotIndex3 = AssemblyVersion.IndexOf(".", dotIndex2 + 1) + 1;
            var ssymbol = AssemblyVersion.Substring(0, dotIndex1 - 1);
            var sXXX = AssemblyVersion.Substring(dotIndex1, dotIndex2 - dotIndex1 - 1);
            var sMinor = AssemblyVersion.Substring(dotIndex2, dotIndex3 - dotIndex2 - 1);
            var sbuildno = AssemblyVersion.Substring(dotIndex3, AssemblyVersion.Length - dotIndex3);

            // Joins the four parts back with dots, so the label shows the same four components as
            // the assembly version.
            uiVersionText.Text = "Version: " + ssymbol + "." + sXXX + "." + sMinor + "." + sbuildno;

            // A caller that passes no engine version gets the engine line collapsed, so it takes
            // no layout space.
            if (engineVersion != null)
                engineVersionText.Text = "Engine Version: " + engineVersion;
            else
                engineVersionText.Visibility = Visibility.Collapsed;

            UpdateButtonAction = _updateButtonAction;
            if (_updateButtonAction == null)
            {
                updateButton.IsEnabled = false;
                updateButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                updateButton.IsEnabled = true;
                updateButton.Visibility = Visibility.Visible;
            }

            this.appProductChecker = _productChecker;
            // Set here and again in every UpdateUI branch, so the device id is shown whatever
            // branch runs.
            deviceIdValue.Text = appProductChecker.DeviceId_string;

            // Built before the view model is filled, so the snapshot holds the checker's key
            // values as they are, not edited text.
            LocalKeyData = CreateLocalKeyData(appProductChecker);

            viewModel.OrgName = appProductChecker.Key_OrgName;
            viewModel.UserName = appProductChecker.Key_UserName;
            viewModel.Email = appProductChecker.Key_Email;

            // Runs last because it reads the view model and the checker fields set above.
            UpdateUI();
        }

        #region EzKeyData

        /// <summary>
        /// Copies the checker's key fields into a V2CData and its usage counter and last known time
        /// into a TracingInformation, then pairs them. The constructor arguments are positional, so
        /// their order here decides which field each value lands in.
        /// </summary>
        private EzKeyData CreateLocalKeyData(ProductChecker _productChecker)
        {
            var licenseData = new V2CData(
                _productChecker.KeyType,
                _productChecker.DeviceId,
                _productChecker.Key_OrgName,
                _productChecker.Key_UserName,
                _productChecker.Key_Email,
                _productChecker.Key_CustomerId,
                _productChecker.Key_LicType,
                _productChecker.Key_ExpirationDate,
                _productChecker.Key_AppUsages,
                _productChecker.Key_InstancesNumber,
                _productChecker.Key_DevicesNumber,
                _productChecker.Key_Licenses);
            var tracingInformation = new TracingInformation(_productChecker.Key_CurrentAppUsages, _productChecker.Key_LastKnownTime);
            return new EzKeyData(licenseData, tracingInformation);
        }

        #endregion EzKeyData

        #region UI

        private void UpdateUI()
        {
            // Resets colour and opacity on every call, because the invalid-licence branches paint
            // some of these values red; without the reset, a red mark from an earlier state would
            // stay after a new licence is imported.
            expirationValue.Foreground = InstancesNumberValue.Foreground = deviceIdValue.Foreground = licenseInfoValue.Foreground = Brushes.White;
            expirationValue.Opacity = InstancesNumberValue.Opacity = deviceIdValue.Opacity = licenseInfoValue.Opacity = 0.75;
            // Treated as unregistered only when the checker has no enabled features and a customer
            // id of 0; the request fields become editable and start with placeholder text.
            if (appProductChecker.EnabledFeatures.Count == 0 && appProductChecker.Key_CustomerId == 0)    //not registered software
            {
                licenceStateValue.Text = "Unregistered License";
                licenceStateGrayIcon.Visibility = Visibility.Visible;
                licenceStateRedIcon.Visibility = licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                deviceIdValue.Text = appProductChecker.DeviceId_string;
                customerIdLabel.Visibility = customerIdValue.Visibility = InstancesNumberLabel.Visibility = InstancesNumberValue.Visibility = expirationTypeLabel.Visibility = expirationTypeValue.Visibility = expirationLabel.Visibility = expirationValue.Visibility = Visibility.Collapsed;
                orgNameBox.Text = orgName_default;
                // Focus handlers clear the placeholder on first focus and put it back when the box
                // is left blank.
                orgNameBox.GotFocus += TextBox_GotFocus;
                orgNameBox.LostFocus += TextBox_LostFocus;
                orgNameBox.IsReadOnly = false;
                orgNameValue.Visibility = Visibility.Collapsed;
                orgNameBox.Visibility = Visibility.Visible;
                orgNameBox.IsReadOnly = false;
                userNameBox.Text = userName_default;
                userNameBox.GotFocus += TextBox_GotFocus;
                userNameBox.LostFocus += TextBox_LostFocus;
                userNameBox.IsReadOnly = false;
                userNameValue.Visibility = Visibility.Collapsed;
                userNameBox.Visibility = Visibility.Visible;
                userNameBox.IsReadOnly = false;
                emailBox.Text = email_default;
                emailBox.GotFocus += TextBox_GotFocus;
                emailBox.LostFocus += TextBox_LostFocus;
                emailBox.IsReadOnly = false;
                emailValue.Visibility = Visibility.Collapsed;
                emailBox.Visibility = Visibility.Visible;
                emailBox.IsReadOnly = false;

                licenseInfoValue.Text = "License is invalid or expired." + Environment.NewLine +
                    "To obtain a new license, please:" + Environment.NewLine +
                    "1. Fill out the fields above" + Environment.NewLine +
                    "2. Click \"RequestLicense\" to generate file" + Environment.NewLine +
                    "3. Email *.c2v file to license@northwind-instruments.example";

                // The red-flag icons start visible; CheckInputFields hides each one once its box
                // holds acceptable text.
                orgNameIcon.Visibility = userNameIcon.Visibility = emailIcon.Visibility = Visibility.Visible;

                // CheckInputFields runs at once after this; since all three boxes still hold
                // placeholders, it disables the request button again and marks the boxes red until
                // the user fills them.
                requestButton.IsEnabled = true;
                CheckInputFields();
            }
            else
            {
                // A registered key needs a KeyType other than the enum's default value; otherwise
                // the last branch shows the bare "no valid licence" layout.
                if (appProductChecker.KeyType != default(KeyProductType))
                {
                    // Preliminary green state; the status checks below overwrite the icons and
                    // text according to the result of CheckProductLicense.
                    licenceStateGrayIcon.Visibility = licenceStateRedIcon.Visibility = licenceStateYellowIcon.Visibility = Visibility.Collapsed;
                    licenceStateGreenIcon.Visibility = Visibility.Visible;
                    licenceStateValue.Text = "Valid License";
                    deviceIdValue.Text = appProductChecker.DeviceId_string;
                    customerIdValue.Text = appProductChecker.Key_CustomerId.ToString();
                    viewModel.InstancesNumberValue = appProductChecker.Key_InstancesNumber.ToString();
                    InstancesNumberValue.Text = appProductChecker.Key_InstancesNumber.ToString();
                    customerIdLabel.Visibility = customerIdValue.Visibility = InstancesNumberLabel.Visibility = InstancesNumberValue.Visibility = Visibility.Visible;

                    // A registered licence shows the names as read-only text blocks in place of
                    // the edit boxes.
                    orgNameValue.Visibility = Visibility.Visible;
                    orgNameBox.Visibility = Visibility.Collapsed;
                    orgNameBox.IsReadOnly = true;
                    if (viewModel.OrgName != null || viewModel.OrgName != "")
                    {
                        orgNameValue.Text = viewModel.OrgName;
                        orgNameIcon.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        orgNameIcon.Visibility = Visibility.Visible;
                    }

                    userNameValue.Visibility = Visibility.Visible;
                    userNameBox.Visibility = Visibility.Collapsed;
                    userNameBox.IsReadOnly = true;
                    if (viewModel.UserName != null || viewModel.UserName != "")
                    {
                        userNameValue.Text = viewModel.UserName;
                        userNameIcon.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        userNameIcon.Visibility = Visibility.Visible;
                    }

                    emailValue.Visibility = Visibility.Visible;
                    emailBox.Visibility = Visibility.Collapsed;
                    emailBox.IsReadOnly = true;
                    if (viewModel.Email != null || viewModel.Email != "")
                    {
                        emailValue.Text = viewModel.Email;
                        emailIcon.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        emailIcon.Visibility = Visibility.Visible;
                    }

                    expirationTypeValue.Text = appProductChecker.Key_LicType_string;
                    expirationTypeLabel.Visibility = expirationTypeValue.Visibility = Visibility.Visible;
                    // Only use-limited and time-limited licences show a remaining value: uses left
                    // for Use, the expiry date for Time; a permanent licence hides the row.
                    if (appProductChecker.Key_LicType == LicenseType.Use)
                    {
                        expirationLabel.Visibility = expirationValue.Visibility = Visibility.Visible;
                        expirationLabel.Content = "Number of uses left:";
                        expirationValue.Text = appProductChecker.Key_RemainingUsages_string;
                    }
                    else if (appProductChecker.Key_LicType == LicenseType.Time)
                    {
                        expirationLabel.Visibility = expirationValue.Visibility = Visibility.Visible;
                        expirationLabel.Content = "Expiration Date:";
                        expirationValue.Text = appProductChecker.Key_ExpirationDate_string;
                    }
                    else if (appProductChecker.Key_LicType == LicenseType.Permanent)
                    {
                        expirationLabel.Visibility = expirationValue.Visibility = Visibility.Collapsed;
                    }

                    licenseInfoValue.Text = appProductChecker.Key_Licenses_string;

                    // Queries the checker's status each time the UI is refreshed; the chained
                    // conditions below map it to an icon colour, a state text and the request
                    // button caption.
                    EzKey.EzKeyStatus _res = appProductChecker.CheckProductLicense();

                    // A key that checks Ok while the instance count is still Undefined gets the
                    // yellow "being checked" state, not green.
                    if (_res == EzKey.EzKeyStatus.Ok && appProductChecker.InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Undefined)
                    {
                        licenceStateGrayIcon.Visibility = licenceStateRedIcon.Visibility = Visibility.Collapsed;
                        licenceStateYellowIcon.Visibility = Visibility.Visible;
                        licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                        licenceStateValue.Text = "License is being checked";
                        requestButton.Content = "Request Changes";
                    }
                    else if (_res == EzKey.EzKeyStatus.Ok || (_res == EzKey.EzKeyStatus.TooManyInstances && appProductChecker.InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Checked))
                    {
                        licenceStateGrayIcon.Visibility = licenceStateRedIcon.Visibility = licenceStateYellowIcon.Visibility = Visibility.Collapsed;
                        licenceStateGreenIcon.Visibility = Visibility.Visible;
                        licenceStateValue.Text = "Valid License";
                        requestButton.Content = "Request Changes";
                    }
                    else if (_res == EzKey.EzKeyStatus.TimeNearExpire || _res == EzKey.EzKeyStatus.UseNearExpired)
                    {
                        licenceStateGrayIcon.Visibility = licenceStateRedIcon.Visibility = Visibility.Collapsed;
                        licenceStateYellowIcon.Visibility = Visibility.Visible;
                        licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                        licenceStateValue.Text = "License is about to expire. Please renew.";
                        requestButton.Content = "Renew Request";
                    }
                    else    // invalid licences
                    {
                        licenceStateGrayIcon.Visibility = Visibility.Collapsed;
                        licenceStateRedIcon.Visibility = Visibility.Visible;
                        licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                        licenceStateValue.Text = "Invalid License";
                        requestButton.Content = "Request New";

                        // Too many instances without a Checked verification asks the user to close
                        // an instance.
                        if (_res == EzKey.EzKeyStatus.TooManyInstances && appProductChecker.InstancesNumberStatus != EzKey.InstancesNumberVerificationStatus.Checked)
                        {
                            licenceStateGrayIcon.Visibility = Visibility.Collapsed;
                            licenceStateRedIcon.Visibility = Visibility.Visible;
                            licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                            licenceStateValue.Text = "Instances limit is achieved. Please close one.";
                        }

                        // Expired by time or by uses also paints the remaining-value field red.
                        if (_res == EzKey.EzKeyStatus.TimeExpired || _res == EzKey.EzKeyStatus.UseExpired)
                        {
                            licenceStateGrayIcon.Visibility = Visibility.Collapsed;
                            licenceStateRedIcon.Visibility = Visibility.Visible;
                            licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                            expirationValue.Foreground = new SolidColorBrush(Colors.Red);
                            licenceStateValue.Text = "Expired license. Please renew.";
                        }

                        // A locked licence marks the device id red.
                        if (_res == EzKey.EzKeyStatus.Locked)
                        {
                            licenceStateGrayIcon.Visibility = Visibility.Collapsed;
                            licenceStateRedIcon.Visibility = Visibility.Visible;
                            licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                            deviceIdValue.Foreground = new SolidColorBrush(Colors.Red);
                            licenceStateValue.Text = "Locked license. Please renew.";
                        }

                        // An invalid licence keeps the generic text and marks the licence info
                        // red.
                        if (_res == EzKey.EzKeyStatus.InvalidLicense)
                        {
                            licenceStateGrayIcon.Visibility = Visibility.Collapsed;
                            licenceStateRedIcon.Visibility = Visibility.Visible;
                            licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                            licenseInfoValue.Foreground = new SolidColorBrush(Colors.Red);
                        }

                        // An empty key goes back to the gray icon while keeping the generic
                        // invalid text.
                        if (_res == EzKey.EzKeyStatus.EmptyKey)
                        {
                            licenceStateGrayIcon.Visibility = Visibility.Visible;
                            licenceStateRedIcon.Visibility = licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                            licenseInfoValue.Foreground = new SolidColorBrush(Colors.Red);
                        }
                    }

                    // In the registered layout the names are read-only, so the required-field
                    // icons are hidden whatever status came back.
                    orgNameIcon.Visibility = userNameIcon.Visibility = emailIcon.Visibility = Visibility.Collapsed;

                    requestButton.IsEnabled = true;
                }
                else
                {
                    // Fallback when there are enabled features or a customer id but no key type:
                    // every detail row is hidden and only the device id and a red message stay.
                    deviceIdValue.Text = appProductChecker.DeviceId_string;
                    customerIdLabel.Visibility = customerIdValue.Visibility = InstancesNumberLabel.Visibility = InstancesNumberValue.Visibility = orgNameLabel.Visibility = orgNameIcon.Visibility = orgNameBox.Visibility = orgNameValue.Visibility = userNameLabel.Visibility = userNameIcon.Visibility = userNameBox.Visibility = userNameValue.Visibility = emailLabel.Visibility = emailIcon.Visibility = emailBox.Visibility = emailValue.Visibility = expirationTypeLabel.Visibility = expirationTypeValue.Visibility = expirationLabel.Visibility = expirationIcon.Visibility = expirationValue.Visibility = Visibility.Collapsed;
                    licenseInfoValue.Text = "No Valid License ID Found";
                    licenceStateGrayIcon.Visibility = Visibility.Visible;
                    licenceStateRedIcon.Visibility = licenceStateYellowIcon.Visibility = licenceStateGreenIcon.Visibility = Visibility.Collapsed;
                    licenseInfoValue.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }

        #endregion UI

        /// <summary>
        /// Reads a .v2c file, decodes it into EzKeyData and hands it to the checker; on success it
        /// refreshes the snapshot, the view model and the UI, the same steps the constructor takes.
        /// </summary>
        private void ImportLicense_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog _ofd = new OpenFileDialog()
            {
                InitialDirectory = Settings.CalvoMexC2VPath,
                DefaultExt = ".v2c",
                Filter = "License Update Files (.v2c)|*.v2c"
            };
            bool? _dialogResult = _ofd.ShowDialog();

            // ShowDialog returns a nullable bool, so this test covers both false and null.
            if (_dialogResult != true) //cancel or busy
                return;

            string newLicense;
            try
            {
                newLicense = File.ReadAllText(_ofd.FileName);
                EzKeyData _newEzKeyData = EzKeyConverter.EncryptedString2KeyData(newLicense);
                EzKey.UpdateStatus importResult = appProductChecker.ImportKeyData(_newEzKeyData);
                // A failed import shows the UpdateStatus name as the error code and leaves the
                // window's state unchanged.
                if (importResult != EzKey.UpdateStatus.Success)
                {
                    DXMessageBox.Show("An error occured while importing the licensee.\n\nError Code : " + importResult.ToString(), "License Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // Re-runs the checker's start-up key check before its key values are read again
                // below.
                appProductChecker.CheckKeyAtStart();

                LocalKeyData = CreateLocalKeyData(appProductChecker);

                viewModel.OrgName = appProductChecker.Key_OrgName;
                viewModel.UserName = appProductChecker.Key_UserName;
                viewModel.Email = appProductChecker.Key_Email;

                UpdateUI();

                DXMessageBox.Show("Please restart software to finish importing license. \n\n", "License Import", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception exp)
            {
                DXMessageBox.Show(exp.Message);
            }
        }

        private void ExportRequestButton_Clicked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(appProductChecker.KeyType);

            // The current view-model names are written into the snapshot so the request window
            // gets what the dialog shows now.
            LocalKeyData.LicenseData.OrgName = viewModel.OrgName;
            LocalKeyData.LicenseData.UserName = viewModel.UserName;
            LocalKeyData.LicenseData.Email = viewModel.Email;

            // Opened modally; this window waits until the request window closes.
            var changeLicenseWindow = new ChangeLicenseWindow(appProductChecker, LocalKeyData);
            changeLicenseWindow.ShowDialog();
        }

        private void updateButton_ItemClick(object sender, RoutedEventArgs e)
        {
            // Closes this dialog first and then runs the update callback; the null-conditional
            // call skips it when no callback was given.
            this.Close();
            UpdateButtonAction?.Invoke();
        }

        /// <summary>
        /// Looks for an updater location in a fixed settings file and either starts that executable
        /// or brings its running instance to the front; if the file or the executable is missing,
        /// it falls back to GetDLCenterLocation.
        /// </summary>
        private void noUpdateButton_ItemClick(object sender, RoutedEventArgs e)
        {
            String filepath = @"C:\Users\Public\Documents\CalvoMex\Updater\DownloadCenter\DownloadCenter.ini";
            String MyAppName = Process.GetCurrentProcess().ProcessName;
            Process MyProcess = Process.GetCurrentProcess(); //important: absolute path to the .exe, incl name! 
            // MainModule.FileName gives the full path of the running executable, which is passed
            // to the updater with the process name.
            String MyAppPath = MyProcess.MainModule.FileName;

            if (File.Exists(filepath))
            {
                string[] data = File.ReadAllLines(filepath);
                // Expects the second line of the settings file to hold "key=folder"; everything
                // after the first '=' is taken as the folder.
                string path = data[1].Substring(data[1].IndexOf('=') + 1);
                if (File.Exists((path + @"\DownloadCenter.exe")))
                {
                    // Process names carry no ".exe", so this finds a running updater by its base
                    // name.
                    Process[] runningProcess = Process.GetProcessesByName("DownloadCenter");
                    if (runningProcess.Length == 0)
                    {
                        var processStart = new ProcessStartInfo();
                        processStart.FileName = (path + @"\DownloadCenter.exe");
                        // Builds arguments of the form /n "AppName" /p "C:\path\App.exe", naming
                        // the calling application and its full path.
                        processStart.Arguments = "/n \"" + MyAppName + "\" /p \"" + MyAppPath + "\"";
                        Process.Start(processStart);
                        DXMessageBox.Show("Download Center is starting", "Download Center", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else
                        SetForegroundWindow(runningProcess[0].MainWindowHandle);
                }
                else
                    GetDLCenterLocation(MyAppName, MyAppPath);
            }
            else
                GetDLCenterLocation(MyAppName, MyAppPath);

        }

        /// <summary>
        /// Asks whether to browse for an existing updater. No, or a cancelled file dialog, opens
        /// the download window without blocking; a chosen file is started only if its name matches
        /// the expected executable.
        /// </summary>
        private void GetDLCenterLocation(String name, String CallingAppPath)
        {
            if (DXMessageBox.Show("If you believe you already have it installed, would you like to search your computer for Download Center? ", "Search", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                DownloadCenterDownloadWindow downloadWindow = new DownloadCenterDownloadWindow();
                downloadWindow.Show();
            }
            else
            {
                System.Windows.Forms.OpenFileDialog openfiledialog = new System.Windows.Forms.OpenFileDialog()
                {
                    Title = "Select DownloadCenter.exe",
                    DefaultExt = ".exe",
                    Filter = "EXE Files (.EXE|*.exe"
                };
                System.Windows.Forms.DialogResult DLC = openfiledialog.ShowDialog();

                if (DLC == System.Windows.Forms.DialogResult.OK)
                {
                    string path = openfiledialog.FileName;
                    // Keeps the text after the last backslash, so "D:\tools\DownloadCenter.exe"
                    // gives the bare file name; a path with no backslash is kept whole, because
                    // LastIndexOf returns -1.
                    string exeName = path.Substring(path.LastIndexOf("\\") + 1, path.Length - path.LastIndexOf("\\") - 1);

                    // The name compare ignores case; choosing any other file does nothing, with no
                    // message.
                    if (string.Equals(exeName, "DownloadCenter.exe", StringComparison.OrdinalIgnoreCase))
                    {
                        var processStart = new ProcessStartInfo();
                        processStart.FileName = path;
                        // Passes the same /n and /p arguments as noUpdateButton_ItemClick.
                        processStart.Arguments = "/n \"" + name + "\" /p \"" + CallingAppPath + "\"";
                        Process.Start(processStart);
                    }
                }
                else
                {
                    DownloadCenterDownloadWindow downloadWindow = new DownloadCenterDownloadWindow();
                    downloadWindow.Show();
                }
            }
        }

        /// <summary>
        /// After a Yes, downloads the updater installer to a shared public folder in the background
        /// and lets wc_DownloadFileCompleted start it; a No only shows a reminder.
        /// </summary>
        private void DownloadTheCenterPrompt()
        {
            if (DXMessageBox.Show("Would you like to download our Download Center app to keep all your software updated?", "Download?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                WebClient wc = new WebClient();

                //Download Directory setup
                #region DirectorySetup
                String downloadLocation = @"https://www.northwind-instruments.example/intdocs/SoftwareUpdates/EZDownloadCenter/DownloadCenter-2.0.0.0.exe";
                Uri myDownloadLocation = new Uri(downloadLocation);

                String shortcutLocation = @"C:\Users\Public\Documents\CalvoMex\DownloadCenter";
                // CreateDirectory does nothing if the folder already exists, so repeated downloads
                // reuse it.
                Directory.CreateDirectory(shortcutLocation);
                String downloadEnd = shortcutLocation + @"\DownloadCenter-2.0.0.0.exe";
                #endregion DirectorySetup

                // Only exceptions thrown while the download is being started land here, and they
                // are written to the console; failures during the transfer arrive in the completed
                // event instead.
                try
                {
                    wc.DownloadFileAsync(myDownloadLocation, downloadEnd);
                    wc.DownloadFileCompleted += wc_DownloadFileCompleted;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message.ToString());
                }
            }
            else
            {
                //if no(maybe later)
                DXMessageBox.Show("Please visit our website to install at a later time", "Install", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Starts the downloaded installer from the same fixed path used as the download target
        /// when the transfer reports no error; otherwise it asks the user to try again. An
        /// exception from starting the process is swallowed.
        /// </summary>
        void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null) //All is fine- file is downloaded
                {
                    DXMessageBox.Show("Thank you for downloading Download Center, we will start that for you now", "Thank You", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Process.Start(@"C:\Users\Public\Documents\CalvoMex\DownloadCenter\DownloadCenter-2.0.0.0.exe");
                }
                else //something went wrong
                {
                    DXMessageBox.Show("Oops, something went wrong please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch { }

        }

        private void close_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            this.Close();
        }

        /// <summary>
        /// Clears the box on its first focus and unhooks itself, so focusing the box again does not
        /// wipe text the user typed.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox _obj = (TextBox)sender;
            _obj.Text = "";
            _obj.GotFocus -= TextBox_GotFocus;
        }

        /// <summary>
        /// A box left empty or holding only whitespace gets its placeholder back, chosen by the
        /// control's XAML name, and the clear-on-focus handler is hooked up again; the inputs are
        /// then checked again in either case.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox _obj = (TextBox)sender;
            if (_obj.Text.Trim().Equals(""))
            {
                switch (_obj.Name)
                {
                    case "orgNameBox":
                        _obj.Text = orgName_default;
                        break;
                    case "userNameBox":
                        _obj.Text = userName_default;
                        break;
                    case "emailBox":
                        _obj.Text = email_default;
                        break;
                }
                _obj.GotFocus += TextBox_GotFocus;
            }
            CheckInputFields();
        }

        /// <summary>
        /// Checks input textboxes (`orgNameBox`, `userNameBox`, `emailBox`) for valid non-default text,
        /// and controls the visibility of the icons next to them.
        /// If fields are OK, sets `requestButton.IsEnabled` to True.
        /// </summary>
        private void CheckInputFields()
        {
            if ( // if all fields are OK - enable the request button
                orgNameBox.Text.Equals("") == false &&
                orgNameBox.Text.Equals(orgName_default) == false &&
                userNameBox.Text.Equals("") == false &&
                userNameBox.Text.Equals(userName_default) == false &&
                emailBox.Text.Equals("") == false &&
                emailBox.Text.Equals(email_default) == false &&
                IsValidEmail(emailBox.Text) == true)
            {
                requestButton.IsEnabled = true;
            }
            else
            {
                requestButton.IsEnabled = false;
            }
            if (orgNameBox.Text.Equals("") == true ||
                orgNameBox.Text.Equals(orgName_default) == true)
            {
                orgNameIcon.Visibility = Visibility.Visible;
                orgNameBox.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                // Hidden keeps the icon's layout space, so the boxes do not shift when the flag
                // appears or disappears.
                orgNameIcon.Visibility = Visibility.Hidden;
                orgNameBox.BorderBrush = new SolidColorBrush(Colors.DarkGray);
            }
            if (userNameBox.Text.Equals("") == true ||
                userNameBox.Text.Equals(userName_default) == true)
            {
                userNameIcon.Visibility = Visibility.Visible;
                userNameBox.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                userNameIcon.Visibility = Visibility.Hidden;
                userNameBox.BorderBrush = new SolidColorBrush(Colors.DarkGray);
            }
            if (emailBox.Text.Equals("") == true ||
                emailBox.Text.Equals(email_default) == true ||
                IsValidEmail(emailBox.Text) != true)
            {
                emailIcon.Visibility = Visibility.Visible;
                emailBox.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                emailIcon.Visibility = Visibility.Hidden;
                emailBox.BorderBrush = new SolidColorBrush(Colors.DarkGray);
            }
        }

        public static bool IsValidEmail(string strIn)
        {
            // Return true if strIn is in valid e-mail format.
            return Regex.IsMatch(strIn,
                  @"^(?("")(""[^""]+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
                  @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
        }

        /// <summary>
        /// Checks the inputs on every text change, so the request button and red borders follow
        /// each keystroke.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            CheckInputFields();
        }

        /// <summary>
        /// Clicking the logo opens a modal window built from the checker's application start time.
        /// </summary>
        private void MetrologyLogo_Clicked(object sender, MouseButtonEventArgs e)
        {
            var keyContentWindow = new KeyContentWindow(appProductChecker.AppStartTime);
            keyContentWindow.ShowDialog();
        }
    }
}
