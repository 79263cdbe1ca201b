/*
 * Lets the user enter an organization, a user name and an email for a license, checks them as they
 * are typed, and saves the license key data as a .c2v request file. The constructor fills the
 * three boxes from the passed key data and runs the check once. Text changes and loss of focus
 * rerun CheckInputFields, which enables the request button and marks each field with a red or gray
 * border and a warning icon. Placeholder prompts are cleared on first focus and put back when a
 * box is left blank. Exporting copies the box texts back into LocalKeyData, turns it into text
 * with EzKey.ExportKeyData and writes it to the path the user picks.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

using DevExpress.Garsator.Core;

using CalvoMex.Data;
using CalvoMex.DRM;

using Microsoft.Win32;

namespace CalvoMex.UI.Windows
{
    public partial class ChangeLicenseWindow : DXWindow
    {
        #region Members
        /// <summary>
        /// Supplies the device id used in the suggested request file name.
        /// </summary>
        private ProductChecker AppProductChecker;
        private EzKeyData _localKeyData;
        public EzKeyData LocalKeyData
        {
            get
            {
                return _localKeyData;
            }
            set
            {
                _localKeyData = value;
            }
        }
        #endregion

        #region Constructors
        public string CopanyName = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLicenseWindow"/> class.
        /// </summary>
        /// <param name="_appProductChecker"> The application product checker. </param>
        /// <param name="_keyData"> The key data. </param>
        public ChangeLicenseWindow(ProductChecker _appProductChecker, EzKeyData _keyData) : base()
        {
            InitializeComponent();

            // Other Initializations
            AppProductChecker = _appProductChecker;
            LocalKeyData = _keyData;

            // Filling the boxes before UpdateUI makes the first check use the loaded license data
            // rather than empty fields.
            orgNameBox.Text = LocalKeyData.LicenseData.OrgName;
            userNameBox.Text = LocalKeyData.LicenseData.UserName;
            emailBox.Text = LocalKeyData.LicenseData.Email;

            UpdateUI();
        }
        #endregion

        #region Functions
        private void UpdateUI()
        {
            // Starts disabled; CheckInputFields enables it again only if all three fields pass.
            requestButton.IsEnabled = false;
            CheckInputFields();
        }

        #region Methods
        public void OnUpdate()
        {

        }
        #endregion

        #endregion

        #region Handlers
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckInputFields();
        }
        /// <summary>
        /// Placeholder prompts. CheckInputFields treats a box that holds one of these exactly as if
        /// it were empty.
        /// </summary>
        private const string orgName_default = "Enter Company Name here";
        private const string userName_default = "Enter User Name here";
        private const string email_default = "Enter your Email here";
        private void ExportRequestButton(object sender, RoutedEventArgs e)
        {
            // Builds a UTC stamp to the minute in yyyyMMdd_HHmm form, with month, day, hour and
            // minute padded to two digits, so a request saved at 9:05 UTC ends in _0905. Each part
            // reads UtcNow separately.
            string TimeStamp =
                DateTime.UtcNow.Year.ToString() +
                DateTime.UtcNow.Month.ToString("00") +
                DateTime.UtcNow.Day.ToString("00") +
                "_" +
                DateTime.UtcNow.Hour.ToString("00") +
                DateTime.UtcNow.Minute.ToString("00");
            // The suggested name has the form EZLID_<device id>_<stamp>_Request.c2v, and the
            // dialog opens in the configured request folder.
            SaveFileDialog dialog = new SaveFileDialog()
            {
                FileName = "EZLID_" + AppProductChecker.DeviceId_string + "_" + TimeStamp + "_Request",
                DefaultExt = "c2v",
                InitialDirectory = CalvoMex.Data.Settings.CalvoMexC2VPath,
                Filter = "License Information File (.c2v)|*.c2v"
            };

            // A cancelled dialog returns before the key data is touched.
            if (dialog.ShowDialog() != true)
                return;

            // update tbe keyData with informations
            LocalKeyData.LicenseData.OrgName = orgNameBox.Text;
            LocalKeyData.LicenseData.UserName = userNameBox.Text;
            LocalKeyData.LicenseData.Email = emailBox.Text;

            // Export key Data
            string keyData = DRM.EzKey.ExportKeyData(LocalKeyData);

            // The key data has already taken the box texts by this point, so a failed write still
            // leaves those values in LocalKeyData. Any exception from the write goes to the catch,
            // and the window stays open.
            try
            {
                File.WriteAllText(dialog.FileName, keyData);
                // The window closes before the confirmation box appears.
                this.Close();
                DXMessageBox.Show("Your license request has been prepared and saved succesfully. " +
                            "\n\nPlease submit the file via email to License@vendor.example",
                    "License Request", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch
            {
                DXMessageBox.Show("An error occured while trying to save the license.",
                    "License Request", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // All three boxes share this handler; the sender decides which box is handled.
            TextBox TheBox = (TextBox)sender;
            // if it's the initialization message, clear it
            if (TheBox.Text.Contains("Enter"))
            {
                // The test matches any text that contains Enter, and every placeholder does.
                TheBox.Text = "";
            }
            TheBox.SelectAll();
            // Unhooking after the first focus stops later visits from clearing or reselecting
            // typed text. LostFocus hooks the handler back only when it restores a placeholder.
            TheBox.GotFocus -= TextBox_GotFocus;
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox TheBox = (TextBox)sender;
            // Text made only of whitespace counts as blank here and is replaced by the
            // placeholder.
            if (TheBox.Text.Trim().Equals(""))
            {
                // restore initialization message
                switch (TheBox.Name)
                {
                    case "orgNameBox":
                        TheBox.Text = orgName_default;
                        break;
                    case "userNameBox":
                        TheBox.Text = userName_default;
                        break;
                    case "emailBox":
                        TheBox.Text = email_default;
                        break;
                }
                // Hooked again so that the next focus clears the restored prompt. A box whose name
                // matches no case keeps its blank text but is hooked again as well.
                TheBox.GotFocus += TextBox_GotFocus;
            }

            CheckInputFields();
        }

        /// <summary>
        /// Handles a property change by checking the fields again; the event data is not read.
        /// </summary>
        private void OnC2VDataChanged(object sender, PropertyChangedEventArgs _eventArgs)
        {
            CheckInputFields();
        }

        #endregion

        #region Utilities
        private void CheckInputFields()
        {
            // The button needs all three fields to be non-empty and not a placeholder, and the
            // email must also pass IsValidEmail. A failing set also calls OnUpdate, whose body is
            // empty.
            if (orgNameBox.Text.Equals("") ||
                orgNameBox.Text.Equals(orgName_default) ||
                userNameBox.Text.Equals("") ||
                userNameBox.Text.Equals(userName_default) ||
                emailBox.Text.Equals("") ||
                emailBox.Text.Equals(email_default) ||
                !IsValidEmail(emailBox.Text))
            {
                requestButton.IsEnabled = false;
                OnUpdate();
            }
            else
            {
                requestButton.IsEnabled = true;
            }

            // Each field is marked by repeating the same tests on its own. A failing box gets a
            // red border and a visible icon, and a passing one goes back to dark gray. Hidden
            // rather than Collapsed keeps the icon's layout space.
            if (orgNameBox.Text.Equals("") ||
                orgNameBox.Text.Equals(orgName_default))
            {
                orgNameIcon.Visibility = Visibility.Visible;
                orgNameBox.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                orgNameIcon.Visibility = Visibility.Hidden;
                orgNameBox.BorderBrush = new SolidColorBrush(Colors.DarkGray);
            }

            if (userNameBox.Text.Equals("") ||
                userNameBox.Text.Equals(userName_default))
            {
                userNameIcon.Visibility = Visibility.Visible;
                userNameBox.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                userNameIcon.Visibility = Visibility.Hidden;
                userNameBox.BorderBrush = new SolidColorBrush(Colors.DarkGray);
            }

            if (emailBox.Text.Equals("") ||
                emailBox.Text.Equals(email_default) ||
                !IsValidEmail(emailBox.Text))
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
            return Regex.IsMatch(strIn,
            @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
        }
        #endregion
    }

    /// <summary>
    /// Declares no members and a constructor with an empty body, so its instances carry no data.
    /// </summary>
    class ChangeLicenseEventArgs
    {
        #region members

        #endregion

        #region Constructors
        public ChangeLicenseEventArgs()
        {

        }
        #endregion

        #region Functions

        #endregion
    }
}
