/*
 * Maps the license check result onto the status bar license item, the window title and a startup
 * step, and drives the ribbon toggles that swap the graph chart and the device tile in the central
 * area. ApplyLicense builds a LicenseStatusDisplay around the window's license bar item, lets one
 * of its methods set the icon and message, then writes that message plus the product name into the
 * item. The graph handlers share state through mainViewModel.LocationViewModel.IsChecked and the
 * HideorShowGraph and ShowCurrentMeasurement check items, so each handler reads and rewrites those
 * flags. Close releases devices, cameras and EA before closing the base window.
 * UpdateMetrologyConfig briefly points EA's config path at another file to rewrite its IP address.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.LayoutControl;
using DevExpress.Garsator.Ribbon;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Audit.Data.ViewModels;
using System.IO.Compression;
using Audit.Data;
using AuditLicense = Audit.License;
using Audit.View;
using Audit.Updater;
using DevExpress.Garsator.Editors;
using CalvoMex.EZAnything;

#region Namespaces Explicit Reference
using Measurement = CalvoMex.EZAnything.Data.Models.Measurement;
using Location = CalvoMex.EZAnything.Data.Models.Location;
using License = Audit.License;
using CalvoMex.EZAnything.Data.Models;
using DevExpress.Garsator.Core;
#endregion Namespaces Explicit Reference

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        
        #region License Check Methods

        /// <summary>
        /// Shows warning lable on status bar and tells why particular feature is disabled
        /// </summary>
        private void WarnLicenseStatus()
        {
            // Writes a fixed message in WarningColor through SetStatusText; the license icon and
            // title are left as they are.
            SetStatusText(WarningColor, "Can not perform this operation with current license.");
        }

        /// <summary>
        /// Holds the license icon and the status message shown for the current license state.
        /// </summary>
        private sealed class LicenseStatusDisplay
        {
            /// <summary>
            /// ApplyLicense assigns this before calling any Show method. Every Show method
            /// dereferences it, so one called on a new instance without it throws
            /// NullReferenceException.
            /// </summary>
            public BarStaticItem SoftwareLicenseIcon;
            /// <summary>
            /// ApplyLicense puts this in front of the product name. The two Checking methods leave
            /// it null, which string concatenation treats as empty, so in those states the item's
            /// Content ends up as the product name alone.
            /// </summary>
            public string MessageStatus;

            internal void ShowNoLicenseFound()
            {
                // Each method loads its icon from an application resource through an absolute pack
                // URI: off, yellow, green or red, by state.
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                MessageStatus = "No License Found";
            }

            internal void ShowChecking()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                // Writes Content directly instead of MessageStatus; ApplyLicense overwrites
                // Content after the switch.
                SoftwareLicenseIcon.Content = "License is being checked...";
            }

            internal void ShowValid()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Green.ico", UriKind.Absolute));
                MessageStatus = "Licensed Audit Modules: ";
            }

            internal void ShowExpiryNear()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                MessageStatus = "License Date is about to expire!";
            }

            internal void ShowCountNear()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                MessageStatus = "License Usage Count near limit!";
            }

            internal void ShowCheckingHidden()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                SoftwareLicenseIcon.Content = "License is being checked...";
            }

            internal void ShowInvalid()
            {
                SoftwareLicenseIcon.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                MessageStatus = "Invalid License!";
                // Only the invalid state also opens a modal error box, so ApplyLicense does not go
                // on until the user presses OK.
                DXMessageBox.Show("Invalid License. (EZS0001)", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            internal void ShowUnregisteredBase()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                MessageStatus = "Unregistered Base License.";
            }

            internal void ShowInvalidDate()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                MessageStatus = "Invalid License!";
            }

            internal void ShowExpiredDate()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                MessageStatus = "Expired license date.";
            }

            internal void ShowOverCount()
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                MessageStatus = "Exceeded usage count.";
            }
        }

        /// <summary>
        /// Sets up the application to run in accordance with the product license selected
        /// </summary>
        private async void ApplyLicense()
        {
            // The license is obtained through EA, and GetCheckLicenceCode yields the status code
            // that the switch maps to one display method.
            AuditLicense license = AuditLicense.GetLicense(this.EA);
            LicenseStatusDisplay statusDisplay = new LicenseStatusDisplay();

            statusDisplay.SoftwareLicenseIcon = SoftwareLicenseIcon;
            // Only the three valid codes (plain, date expiry near, count near) set IsValid, which
            // gates the product activation check below. A code not listed in the switch leaves the
            // icon unchanged and the message null.
            bool IsValid = false;
            switch (license.GetCheckLicenceCode())
            {
                case EMLICS.EMLicsNoLicenceFound: statusDisplay.ShowNoLicenseFound(); break;
                //Loading License
                case EMLICS.EMLicsChecking: statusDisplay.ShowChecking(); break;
                case EMLICS.EMLicsLicenceValid: statusDisplay.ShowValid(); IsValid = true; break;
                case EMLICS.EMLicsLicenceValidDateExpiryNear: statusDisplay.ShowExpiryNear(); IsValid = true; break;
                case EMLICS.EMLicsLicenceValidDateCountNear: statusDisplay.ShowCountNear(); IsValid = true; break;
                //Loading License
                case EMLICS.EMLicsCheckingHidden: statusDisplay.ShowCheckingHidden(); break;
                case EMLICS.EMLicsLicenceInvalid: statusDisplay.ShowInvalid(); break;
                case EMLICS.EMLicsLicenceStdRegLicence: statusDisplay.ShowUnregisteredBase(); break;
                case EMLICS.EMLicsLicenceInvalidDate: statusDisplay.ShowInvalidDate(); break;
                case EMLICS.EMLicsLicenceExpDate: statusDisplay.ShowExpiredDate(); break;
                case EMLICS.EMLicsLicenceOverCount: statusDisplay.ShowOverCount(); break;
            }
            // Title is rebuilt from the assembly product name on each call, so repeated calls
            // don't stack suffixes. The suffix comes from Handler.IsLicenseValid, not from the
            // switch above.
            Title = Utility.AssemblyProduct;
            Title += Handler.IsLicenseValid ? " - Licensed" : " - Unlicensed";
            // For example, the prefix "Licensed Audit Modules: " and a product name of "Metrology
            // Audit " give "Licensed Audit Modules: Audit", because "Metrology" is removed and the
            // rest is trimmed.
            SoftwareLicenseIcon.Content = statusDisplay.MessageStatus + license.GetProductName().Replace("Metrology", "").Trim();


            if (IsValid)
            {
                // A valid license that lacks this product's activation sets ExitResult to
                // FatalError without closing anything here. Otherwise the startup logging step is
                // awaited.
                if (!license.IsLicenseActive(CalvoMex.Product.EZAudit_4_0))
                {
                    ExitResult = Result.FatalError;
                }
                else
                {
                    // The method is async void, so callers can't await it; this await finishes
                    // after the title and status item are already set.
                    await LogStartupError();
                }
            }

           

        }
        #endregion License Check Methods

        #region Ribbon Pages - General

        /// <summary>
        /// Updates the ribbon pages collection with pages in accordance with the selected license
        /// </summary>
        private void UpdateRibbonPages()
        {
            // Removes the ribbon page category named ThemesCategory when the collection contains
            // it; no other category is touched.
            if (MasterRibbon.PageCategories.Contains(MasterRibbon.PageCategories["ThemesCategory"]))
            {
                MasterRibbon.PageCategories.Remove(MasterRibbon.PageCategories["ThemesCategory"]);
            }
        }

        #endregion Ribbon Pages - General
        #region Ribbon Page - Specific
        private async void TestTheme_ItemClick(object sender, RoutedEventArgs e)
        {

            // Only shows the splash screen; nothing in this handler hides it again.
            await DXSplashScreen.ShowAsync();



        }

        private async void HideorShowGraph_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                bool isVisible;
                // isVisible refers to the device tile. When the graph toggle is checked, the
                // current-measurement flag and its ribbon item are cleared first, and false is
                // passed so that the chart is built and the tile hidden.
                if (WindowSettingItem.HideorShowGraph.IsChecked == true)
                {
                    mainViewModel.LocationViewModel.IsChecked = false;
                    WindowSettingItem.ShowCurrentMeasurement.IsChecked = false;
                    isVisible = false;
                }
                else
                {
                    isVisible = true;
                }
                // tileShowInDropSlcroll also calls this handler with null sender and arguments,
                // which works because neither is read.
                HideorShowGraphFromMeasurements(isVisible);
            }
            catch(Exception exe)
            {

            }
            
        }
        private void HideorShowGraphFromMeasurements(bool isVisible)
        {
            try
            {
                if (mainViewModel.LocationViewModel.SelectedLocation != null)
                {
                    // Only locations flagged IsViewed feed the chart. With no selected location,
                    // or with no viewed location, nothing changes.
                    var locList = mainViewModel.LocationViewModel.Locations.Where(l => l.IsViewed).ToList();

                    if (locList.Count > 0)
                    {
                        if (isVisible == false)
                        {
                            // With two viewed locations, for example, CreateGraphChart gets that
                            // two-item list. The tile is set to Hidden, so it keeps its layout
                            // space.
                            centralView.CreateGraphChart(locList);
                            tile_DevicePart.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            centralView.DeleteGraphChart();
                            tile_DevicePart.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            catch(Exception e)
            {

            }
        }

        private async void NewWindow_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Hides the current main window rather than closing it, so the old instance stays
            // alive. A new MainWindow then becomes the application's MainWindow.
            Application.Current.MainWindow.Hide();
            MainWindow newWindow = new MainWindow();
            Application.Current.MainWindow = newWindow;
            newWindow.Show();
        }
        /// <summary>
        /// None stays when no location is selected, or when no location is viewed while IsChecked
        /// is true. Only Show maps to true in ToggleDeviceVisibility.
        /// </summary>
        private enum GraphToggleState { None=0,Hide,Show }
        private async void ShowCurrentMeasurement_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The beep plays after the toggle finishes, whatever state it returns.
            bool state=await ToggleDeviceVisibility();
            Beep b = new Beep();
            b.Player.Play();

        }

        /// <summary>
        /// IsChecked acts as the current-measurement mode flag. When it is false, the chart is torn
        /// down, the device tile is shown and the result is true. When it is true, the measurement
        /// display, summary and bar chart are run again, the tile is hidden and the result is
        /// false.
        /// </summary>
        private async Task<bool> ToggleDeviceVisibility()
        {
            GraphToggleState graphState = GraphToggleState.None;
            if (mainViewModel.LocationViewModel.SelectedLocation != null)
            {
                var locList = mainViewModel.LocationViewModel.Locations.Where(l => l.IsViewed).ToList();

                if (locList.Count > 0)
                {
                    if (mainViewModel.LocationViewModel.IsChecked == false)
                    {
                        centralView.DeleteGraphChart();
                        // The graph toggle is set true and then false, so it ends up unchecked.
                        WindowSettingItem.HideorShowGraph.IsChecked = true;
                        tile_DevicePart.Visibility = Visibility.Visible;
                        mainViewModel.LocationViewModel.IsChecked = false;
                        WindowSettingItem.HideorShowGraph.IsChecked = false;

                        // reset graph and device visibility
                        graphState = GraphToggleState.Show;
                    }
                    else
                    {
                        mainViewModel.LocationViewModel.IsChecked = true;
                        WindowSettingItem.HideorShowGraph.IsChecked = false;
                        tile_DevicePart.Visibility = Visibility.Hidden;
                        // These steps run in order: the current measurement is shown, then the
                        // summary is loaded for the viewed locations, then the bar chart is
                        // generated.
                        await mainViewModel.LocationViewModel.ShowCurrentMeasurement(WindowSettingItem.ShowCurrentMeasurement);
                        await mainViewModel.LocationViewModel.DataSummaryVM.LoadDataSummary(locList);
                        mainViewModel.LocationViewModel.GenerateMeasureBarChart();
                        if (WindowSettingItem.ResetConnectionAtMeasurement.IsChecked == true)
                        {
                            
                            try
                            {
                                // Runs only when ResetConnectionAtMeasurement is checked. A
                                // failure in the reset or the flag update does not stop the method
                                // from returning false.
                                mainViewModel.LocationViewModel.SelectedLocation.Device.Reset(false);
                                mainViewModel.LocationViewModel.SelectedLocation.Device.IsConnected = true;
                            }
                            catch
                            {
                            }
                        }
                        
                        // remove graph and device visibility
                        graphState = GraphToggleState.Hide;
                    }
                }
                else
                {
                    // cleanup graph values, if any - reset device visibility
                    if (mainViewModel.LocationViewModel.IsChecked == false)
                    {
                        // With no viewed locations, the tile is restored only if the mode flag is
                        // off. If the flag is on, graphState stays None and the result is false.
                        centralView.DeleteGraphChart();
                        WindowSettingItem.HideorShowGraph.IsChecked = true;
                        tile_DevicePart.Visibility = Visibility.Visible;
                        mainViewModel.LocationViewModel.IsChecked = false;
                        WindowSettingItem.HideorShowGraph.IsChecked = false;
                        graphState = GraphToggleState.Show;
                    }
                }
            }
            // True only for Show; both None and Hide give false.
            bool state = graphState == GraphToggleState.Show ? true : false;
            return state;

        }

        private async void ResetConnection_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        #endregion Ribbon Page - Specific

        #region Custom Methods

        void Graph_DragOutCompleted(object sender, DragStopedEventArgs e)
        {
            // The chart is always deleted first. It is rebuilt, without a location list, only when
            // the pane is dropped anywhere other than the floating position.
            centralView.DeleteGraphChart();
            if (e.DropPane == PanePosition.Floating)
            {
                return;
            }
            centralView.CreateGraphChart();

        }

        private void NotifyIcon_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        private async Task Close()
        {

            // flagStayOpen changes only when ResetConnectAtExit is set, taking the value from
            // CloseEzDevices. When it is true, resources are still released below, but the base
            // window stays open.
            bool flagStayOpen = false;
            // The cleanup task runs only when RefreshDatabaseWithCleanup returns true.
            if (mainViewModel.RefreshDatabaseWithCleanup())
                mainViewModel.DataBase.ResetCleanUp.Run();

            if (ResetConnectAtExit)
                flagStayOpen = await mainViewModel.CloseEzDevices();
            if (llb != null)
                llb.Close();


            // Both cameras are disposed and set to null, so a second Close call skips them. EA is
            // disposed but keeps its reference.
            if (Handler.MainCamera != null)
            {
                Handler.MainCamera.Dispose();
                Handler.MainCamera = null;
            }

            if (AuxCamera != null)
            {
                AuxCamera.Dispose();
                AuxCamera = null;
            }

            if (EA != null)
            {
                EA.Dispose();
            }

            if (!flagStayOpen) 
            base.Close();

            // In WPF, setting DialogResult throws InvalidOperationException when the window was
            // not shown as a dialog; that case is ignored.
            try
            {
                DialogResult = true;
            }
            catch (InvalidOperationException)
            {
            }
        }

      

        /// <summary>
        /// Escapes the specified filename to remove all characters not allowed in a filename.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="replaceChar">The replace character.</param>
        /// <returns>The escaped filename.</returns>
        private static string EscapeFileName(string filename, char replaceChar = '-')
        {
            // Each of the nine characters \ / : * ? " < > | is replaced by replaceChar. For
            // example, "a:b/c?.txt" becomes "a-b-c-.txt" with the default '-'.
            return filename.Replace('\\', replaceChar).Replace('/', replaceChar).Replace(':', replaceChar)
                .Replace('*', replaceChar).Replace('?', replaceChar).Replace('"', replaceChar).Replace('<', replaceChar).Replace('>', replaceChar).Replace('|', replaceChar);
        }
        #endregion Custom Methods
        #region Custom Methods - Saving
        #endregion Custom Methods - Saving
        #region Custom Methods - Startup

        #endregion Custom Methods - Startup



        void tileShowInDropSlcroll()
        {
            // Builds the chart, then runs the graph toggle handler, which reads the toggle's
            // checked state. The toggle button is hidden when IsChecked is false, because the
            // lifted negation of false compares equal to true.
            centralView.CreateGraphChart();
            HideorShowGraph_ItemClick(null, null);
            if (!WindowSettingItem.HideorShowGraph.IsChecked == true) 

            WindowSettingItem.HideorShowGraph.Visibility = Visibility.Hidden;
            // Puts the tile into its drop-scroll state and lets the key measurements dock follow
            // its parent's auto-hide setting.
            tile_HideORCloseGraph.ChangeTileState(TileState.HideGraphCloseInDropScroll);
            dockKeyMeasurments.AutoHideExpandState = AutoHideExpandState.UseParentSetting;
        }

        void TileHideGraph()
        {
            // Removes the chart and shows the graph toggle again. The dock is pinned to
            // FixedMinSize, the opposite of tileShowInDropSlcroll.
            centralView.DeleteGraphChart();
            tile_HideORCloseGraph.ChangeTileState(TileState.HideOrCloseGraph);
            WindowSettingItem.HideorShowGraph.Visibility = Visibility.Visible;
            dockKeyMeasurments.AutoHideExpandState = AutoHideExpandState.FixedMinSize;
        }

        void TileCloseGraph()
        {
            centralView.DeleteGraphChart();
            // The chart is deleted, then tileShowInDropSlcroll rebuilds it and sets
            // UseParentSetting. The next line then changes the dock to FixedMinSize.
            tileShowInDropSlcroll();
            dockKeyMeasurments.AutoHideExpandState = AutoHideExpandState.FixedMinSize;
        }

        #region Metrology Config

        /// <summary>
        /// Updates the current metrology configuration file with new EZ-Tool IP address.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="ip">The ip.</param>
        private void UpdateMetrologyConfig(string filePath, string ip)
        {
            try
            {
                // The config path is swapped only around each EA call and restored in a finally
                // block, so EA's current path is kept even when the load or save throws.
                var unsavedConfig = EA.Folder.ConfigFilePath;
                EA.Folder.ConfigFilePath = filePath;
                EZManagerConfig loadedConfig;
                try
                {
                    loadedConfig = EA.GetConfig<EZManagerConfig>();
                }
                finally
                {
                    EA.Folder.ConfigFilePath = unsavedConfig;
                }

                // Only the IP address changes; the other settings loaded from filePath are written
                // back as they were loaded.
                loadedConfig.IPAddress = ip;

                unsavedConfig = EA.Folder.ConfigFilePath;
                EA.Folder.ConfigFilePath = filePath;
                try
                {
                    EA.SaveConfig(loadedConfig);
                }
                finally
                {
                    EA.Folder.ConfigFilePath = unsavedConfig;
                }
            }
            catch 
            {
            }
        }

        #endregion Metrology Config

        #region Import Export Methods
        #endregion Import Export Methods
    }
}
