/*
 * Shows the contents of a license key that is read during construction. The key data goes into a
 * view model, which becomes the DataContext, and two lists are built from it. The license list
 * shows every product as a disabled gray header followed by its licensed features. The tracing
 * list pairs working and waiting-line values by index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Garsator.Core;

using CalvoMex.DRM;


namespace CalvoMex.UI.Windows
{
    /// <summary>
    /// Interaction logic for KeyContentWindow.xaml
    /// </summary>
    public partial class KeyContentWindow : DXWindow
    {
        public DateTime NewExpireDate = DateTime.Now;
        private DRM.EZKeyViewModel myKeyDataViewModel = new DRM.EZKeyViewModel();
        public static string PrivateKey = DRM.EzKey.EzVendorcode;
        public KeyContentWindow(long _productChecker_AppStartTime)
        {
            this.InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;


            EzKeyData myKeyData; // temp

            EzKey.EzKeyType myKeyType = EzKey.EzKeyType.Default;
            int myLoginSlot;
            EzKey.LoginStatusType myLoginStatus;
            bool myIsManualConnexion = true;
            // myIsManualConnexion is passed as true by reference and may be changed by the call.
            // The key type, slot and login status results are not used afterwards.
            EzKey.ReadDataFromKey(ref myKeyType, out myKeyData, out myLoginSlot, out myLoginStatus, ref myIsManualConnexion);

            myKeyDataViewModel.KeyData = myKeyData;
            DataContext = myKeyDataViewModel;
            // The start time is shown as its decimal string.
            myKeyDataViewModel.AppIdString = _productChecker_AppStartTime.ToString();

            LoadLicenseInfo();
            LoadTracingInfo();
        }

        /// <summary>
        /// Empty input gives DateTime.MinValue. A date-only string is at most 10 characters
        /// (yyyy/MM/dd), while one with a time has at least 14 (yyyy/M/d H:m:s), so a length under
        /// 11 selects the date-only format. Text of any other shape makes ParseExact throw
        /// FormatException.
        /// </summary>
        public DateTime String2DateTime(string str)
        {
            return str == string.Empty
                ? DateTime.MinValue
                : str.Length < 11
                    ? DateTime.ParseExact(str, "yyyy/M/d", System.Globalization.CultureInfo.InvariantCulture)
                    : DateTime.ParseExact(str, "yyyy/M/d H:m:s", System.Globalization.CultureInfo.InvariantCulture);
        }

        #region Handlers
        private void CloseButton_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region Utilities
        private void LoadLicenseInfo()       
        {
            SelectedFeatureListString.Items.Clear();
            
            foreach (DRM.Product prod in Enum.GetValues(typeof(DRM.Product)))
            {
                var productItem = new ListBoxItem
                {
                    Content = prod.ToString(),
                    IsEnabled = false,
                    Background = Brushes.DarkGray
                };
                SelectedFeatureListString.Items.Add(productItem);

                // This lookup runs before the license check, so it happens for unlicensed products
                // too.
                System.Type test = DRM.Enums.ProductFeature[prod];
                if (!myKeyDataViewModel.KeyData.LicenseData.Licenses.ContainsKey(prod))
                    continue;

                foreach (int featureNum in myKeyDataViewModel.KeyData.LicenseData.Licenses[prod])
                {
                    // Enum.Parse on the decimal text returns the member with that value, and its
                    // name is shown. A value with no matching member still parses and displays as
                    // the digits themselves.
                    string featureString = featureNum.ToString();
                    var featureItem = new ListBoxItem
                    {
                        Content = new Feature
                        {
                            Product = prod,
                            FeatureName = Enum.Parse(test, featureString).ToString()
                        }
                    };
                    // Feature.ToString puts " - " in front of the name, so features appear
                    // indented under their product header.
                    SelectedFeatureListString.Items.Add(featureItem);
                }
            }
        }

        private void LoadTracingInfo()
        {
            TracingInfoListString.Items.Clear();
            // WaitingLineApps is indexed with the WorkingApps count, so it must hold at least as
            // many entries.
            for (int i = 0; i < myKeyDataViewModel.KeyData.TracingInfo.WorkingApps.Count; i++)
            {
                var newEntry = new ListBoxItem
                {
                    Content = new AppWorkState()
                    {
                        WorkingApp = myKeyDataViewModel.KeyData.TracingInfo.WorkingApps[i],
                        WaitingLineApp = myKeyDataViewModel.KeyData.TracingInfo.WaitingLineApps[i]
                    }
                };
                TracingInfoListString.Items.Add(newEntry);
            }
        }
        #endregion
    }

    public class Feature
    {
        public CalvoMex.DRM.Product Product;
        public string FeatureName;

        public override string ToString()
        {
            return " - " + FeatureName;
        }
    }

    public class AppWorkState
    {
        public long WorkingApp;
        public long WaitingLineApp;

        /// <summary>
        /// For example, WorkingApp 5 and WaitingLineApp 2 display as Working: 5 - Waiting: 2.
        /// </summary>
        public override string ToString()
        {
            return "Working: " + WorkingApp + " - Waiting: " + WaitingLineApp;
        }
    }

    public class ConnectedDeviceState
    {
        public long ConnectedDevice;
        public long WaitingLineDevice;
    }
}
