/*
 * Builds the main window's status-bar licence indicator and device icons, and handles several
 * grid, chart and ribbon events. The licence path starts in SetUpBottomRightLicense, which moves
 * the work onto the UI thread. LicenseStatusPanel then asks App.MyProductChecker for a status,
 * turns it into one icon-and-text item on the ribbon's right side, and for some statuses ends the
 * process. The location handlers filter measurements through mainViewModel and detach the graph
 * collection listeners around clearing the graph data, then reattach them. The chart handlers
 * share one routine that pads constant-line titles apart when their lines sit too close on the Y
 * axis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Audit.CustomDialogs;
using Audit.Data;
using Audit.Data.ViewModels;

using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Docking.Base;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        #region DeviceIcons
        /// <summary>
        /// Returns a new 60 by 30 Image on each call, since a WPF element can have only one visual
        /// parent. Only ConnectionStatuses.Connected picks the connected picture; every other
        /// status gets the disconnected one. A device type not listed in the switch gets the
        /// warning picture whatever its status.
        /// </summary>
        public Image CreateDeviceIcon(DeviceType type, ConnectionStatuses conStatus)
        {
            Image deviceIcon = new Image();
            deviceIcon.Height = 30;
            deviceIcon.Width = 60;
            switch (type)
            {
                case DeviceType.EZSpeed:
                    {
                        if (conStatus == ConnectionStatuses.Connected)
                            deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Speed-Connected.png"));
                        else deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Speed-Disconnected.png"));
                        break;
                    }

                case DeviceType.EZEnergy:
                    {
                        if (conStatus == ConnectionStatuses.Connected)
                            deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Energy-Connected.png"));
                        else deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Energy-Disconnected.png"));
                        break;
                    }

                case DeviceType.EZPressure:
                    {
                        if (conStatus == ConnectionStatuses.Connected)
                            deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Pressure-Connected.png"));
                        else deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Pressure-Disconnected.png"));
                        break;
                    }

                case DeviceType.ForcePod:
                    {
                        if (conStatus == ConnectionStatuses.Connected)
                            deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Pinch_Connected.png"));
                        else deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Pinch_Disconnected.png"));
                        break;
                    }

                case DeviceType.NextGenDoor:
                    {
                        if (conStatus == ConnectionStatuses.Connected)
                            deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/NextGen-Connected.png"));
                        else deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/NextGen-Disconnected.png"));
                        break;
                    }

                default:
                    {
                        deviceIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Device-Warning.png"));
                        break;
                    }
            }

            return deviceIcon;
        }
        #endregion

        #region Status Bar
        /// <summary>
        /// Runs LicenseStatusPanel on the application's UI thread and blocks until it finishes, so
        /// callers on worker threads can refresh the licence item. Because the panel then runs on
        /// the dispatcher thread, its own Dispatcher.Invoke calls execute inline instead of
        /// queueing.
        /// </summary>
        public void SetUpBottomRightLicense()
        {
            Application.Current.Dispatcher.Invoke(LicenseStatusPanel);
        }

        /// <summary>
        /// Shows the licence state (icon and licensed modules) in the right of the status bar.
        /// </summary>
        private void LicenseStatusPanel()
        {
            var SoftwareLicenseIcon = new BarStaticItem();
            string MessageStatus = "";
            // Clearing the right-hand items first keeps repeated calls from stacking several
            // licence items.
            RibbonControl.RightItems.Clear();
            // The starting state is the off icon with "No License Found". Invoke is synchronous,
            // so the captured local MessageStatus holds the new text as soon as the call returns.
            Dispatcher.Invoke(new Action(() =>
            {
                SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                MessageStatus = "No License Found";
            }));

            // With no product checker the status stays Empty_Key, so the Empty_Key case reports an
            // unregistered base licence.
            var status = EzKey.EzKeyStatus.Empty_Key;
            
            if (App.MyProductChecker != null)
                status = App.MyProductChecker.CheckProductLicense();
            switch (status)
            {
                // The default branch handles every status without its own case, including Ok,
                // Near_Expire_Time and Near_Expire_Use. It first shows the yellow "being checked"
                // item, and the checks below then override it.
                default:
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                        SoftwareLicenseIcon.Content = "License is being checked...";
                    }));

                    // For Ok the icon turns green, and the content becomes MessageStatus followed
                    // by the licensed features from listLicTypes and then ezaLicTypes.
                    if (status == EzKey.EzKeyStatus.Ok)
                    {
                        Logger.Log("License Ok", LogType.Info);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Green.ico", UriKind.Absolute));
                            MessageStatus = "Licensed Audit Modules: ";
                        }));
                        string strLicLimits = "";
                        
                        foreach (AuditFeature ft in listLicTypes)
                        {
                            strLicLimits += " " + ft.ToString() + ",";
                        }

                        foreach (EZAnythingFeature eza in ezaLicTypes)
                        {
                            strLicLimits += " " + eza.ToString() + ",";
                        }

                        // Each feature appends " Name,", so the text ends with exactly one comma,
                        // and removing the last character drops it. Example: features A and B give
                        // " A, B," and then " A, B". With no features the text stays empty and the
                        // content is just "Licensed Audit Modules: ".
                        if (strLicLimits.Length > 0)
                        {
                            int i = strLicLimits.Length;
                            strLicLimits = strLicLimits.Remove(i - 1, 1);
                        }

                        SoftwareLicenseIcon.Content = MessageStatus + strLicLimits;
                    }


                    // These checks run after the Ok block. An Ok status is neither near-expire
                    // value, so it reaches the instances check: when InstancesNumberStatus is
                    // Undefined, the item reverts to yellow "License is being checked..." and the
                    // module list is replaced. The near-expire branches change only the glyph and
                    // MessageStatus, so the content set earlier stays.
                    if (status == EzKey.EzKeyStatus.Near_Expire_Time)
                    {
                        Logger.Log("Time Near Expire", LogType.Warning);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            MessageStatus = "License Date is about to expire!";
                        }));
                    }
                    else if (status == EzKey.EzKeyStatus.Near_Expire_Use)
                    {
                        Logger.Log("Use Near Expired", LogType.Warning);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            MessageStatus = "License Usage Count near limit!";
                        }));
                    }
                    else if (App.MyProductChecker?.InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Undefined)
                    {
                        Logger.Log("InstancesNumberStatus = Undefined", LogType.Warning);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Yellow.ico", UriKind.Absolute));
                            SoftwareLicenseIcon.Content = "License is being checked...";
                        }));
                    }
                    break;

                // An invalid key logs a fatal entry and shows a blocking error box inside Invoke,
                // so nothing further happens until the user closes the box. It then stops the
                // checker's continuous check, calls RemoveRecordFromKey and ends the process, so
                // the item is never added to the ribbon.
                case EzKey.EzKeyStatus.Invalid:
                    Logger.Log("Invalid License", LogType.Fatal);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Invalid License!";

                        DXMessageBox.Show("Invalid License. (EZS0001)", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                    }));
                    App.MyProductChecker.StopContinuousCheck();
                    App.MyProductChecker.RemoveRecordFromKey("");
                    Environment.Exit(0);
                    break;
                // An empty key only logs a warning and shows the off icon; the application keeps
                // running.
                case EzKey.EzKeyStatus.Empty_Key:
                    Logger.Log("Empty Key", LogType.Warning);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Off.ico", UriKind.Absolute));
                        MessageStatus = "Unregistered Base License.";

                    }));
                    break;
                // Accepted is logged as fatal and given the red icon, but unlike Invalid this case
                // does not exit here.
                case EzKey.EzKeyStatus.Accepted:
                    Logger.Log("The key was changed or removed and the app will be closed. Please start the EZSlam-X again.", LogType.Fatal);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Invalid License!";
                    }));
                    break;
                // The blocking box is shown first. Continuous checking is then stopped when a
                // checker exists, and the process exits before the item is added.
                case EzKey.EzKeyStatus.Too_Many_Instances:
                    Dispatcher.Invoke(() => DXMessageBox.Show("License limit exceeded. Please check if there are any other instances of this software running. For further assistance, contact support@vendor.example.", "Too many instances", MessageBoxButton.OK, MessageBoxImage.Hand));
                    if (App.MyProductChecker != null)
                        App.MyProductChecker.StopContinuousCheck();
                    Environment.Exit(0);
                    break;
                // An expired date or an expired use count logs an error and shows the red icon
                // without closing the application.
                case EzKey.EzKeyStatus.Expired_Time:
                    Logger.Log("Time Expired", LogType.Error);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Expired license date.";
                    }));

                    break;
                case EzKey.EzKeyStatus.Expired_Use:
                    Logger.Log("Use Expired", LogType.Error);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        SoftwareLicenseIcon.Glyph = new BitmapImage(new Uri("pack://application:,,,/Resources/License_Red.ico", UriKind.Absolute));
                        MessageStatus = "Exceeded usage count.";
                    }));
                    break;
            }

            // Reached only by statuses that do not exit. SetStatusChangeLocationsButton runs after
            // the licence item is in place.
            RibbonControl.RightItems.Add(SoftwareLicenseIcon);

            SetStatusChangeLocationsButton();
        }
        #endregion

        #region Theme Handling
        /// <summary>
        /// Enables the session toggle only when the active door text differs from the exact string
        /// "No Active Door"; any other text, including empty, enables it. The check runs through
        /// the application dispatcher because it reads and writes controls.
        /// </summary>
        private void CheckActiveDoorLocation()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (ActiveDoorLocation.Text == "No Active Door") { toggleSessionButton.IsEnabled = false; }
                else { toggleSessionButton.IsEnabled = true; }
            });
        }

        public void UserSettingsButton_ItemClick(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Walks the visual tree depth-first, yielding each matching child before its descendants,
        /// and also descends into children that do not match. The sequence is lazy, so the tree is
        /// read only as it is enumerated, and a null root yields nothing. Example: a panel holding
        /// a border that holds a text box, searched for TextBox, yields only the text box two
        /// levels down.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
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
        /// Opens a 400 by 400 modal window that hosts ChangeTheme with the shared main view model.
        /// Making this window its owner keeps the dialog centred on and above the main window, and
        /// ShowDialog blocks until it closes.
        /// </summary>
        private void UserSettingsButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            var changeThemeWindow = new Window()
            {
                Title = "Change Theme",
                Content = new ChangeTheme(mainViewModel),
                Width = 400,
                Height = 400
            };

            changeThemeWindow.Owner = this;
            changeThemeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            changeThemeWindow.ShowDialog();
        }

        /// <summary>
        /// Applies the view model's SelectedUserTheme to the window that contains this control,
        /// through ThemeManager.SetTheme.
        /// </summary>
        private void Theme_Changed(object sender, EventArgs e)
        {
            Theme theme = mainViewModel.SelectedUserTheme;
            Window mainWindow = Window.GetWindow(this);

            ThemeManager.SetTheme(mainWindow, theme);
        }
        #endregion

        #region Change Location Handler

        /// <summary>
        /// Without the Measurements feature, only a message is shown and nothing is filtered.
        /// Otherwise the graph collection listeners are detached first, so clearing the five graph
        /// collections does not trigger their CollectionChanged handlers; they are reattached once
        /// the work finishes. If an awaited step throws, the exception leaves this async void
        /// handler before the listeners are reattached and the spinner is hidden.
        /// </summary>
        private async void ActiveVehicle_Selected(object sender, RoutedEventArgs e)
        {
            if (!listLicTypes.Contains(AuditFeature.Measurements))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show("This license type does not have the Measurement Devices.  Please upgrade your license to utilize the Measurements.");
                });
            }
            else
            {
                UnhookAllListeners();
                EnableSpinnyGif(true);
                await Task.Delay(100);//The UI Thread must update it spinnny gif
                // activecount counts selections and is only written to the console here.
                activecount++;
                Console.WriteLine("Active Selected" + activecount.ToString());
                // The Location comes from the grid row bound to the clicked element.
                Location location = (Location)RowData.GetRowData(sender as DependencyObject).Row;
                var index = RowData.GetRowData(sender as DependencyObject).RowHandle.Value;

                // Filtering runs on a thread-pool thread, while work on UI-bound state (hiding
                // graph elements, clearing collections) goes back through Dispatcher.
                // UpdatedMeasurements is set to null both before filtering and after the graphs
                // are cleared.
                await Task.Run(async () =>
                {
                    // Clean graphs when active door is changed
                    Dispatcher?.Invoke(() => mainViewModel.CompleteMeasurementsViewModel.HideAllGraphElements(false));

                    // Clear the Updated Measurements Collection
                    mainViewModel.CompleteMeasurementsViewModel.UpdatedMeasurements = null;

                    // Get all Active Measurements
                    await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(location);

                    // Invoke with an async lambda returns that lambda's Task, so awaiting it waits
                    // until the collections are cleared before the outer task completes.
                    await Dispatcher?.Invoke(async () => 
                    {
                        // Clear the Existing Graphs
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Any())
                            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Clear();
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Any())
                            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Clear();
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.Any())
                            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.Clear();
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.Any())
                            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.Clear();
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.Any())
                            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.Clear();

                        // Clear the Updated Measurements Graph
                        mainViewModel.CompleteMeasurementsViewModel.UpdatedMeasurements = null;
                    });
                });

                HookAllListeners();
                EnableSpinnyGif(false);
            }
        }

        /// <summary>
        /// Must stay paired with HookAllListeners. Removing a handler that is not attached does
        /// nothing, but attaching twice would run each handler twice per change.
        /// </summary>
        private void UnhookAllListeners()
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged -= CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged -= CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.CollectionChanged -= CurrentEZEnergyForceGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.CollectionChanged -= CurrentEZEnergySpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged -= CurrentEZPinchForceGraphData_CollectionChanged;
        }

        private void HookAllListeners()
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged += CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.CollectionChanged += CurrentEZEnergyForceGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.CollectionChanged += CurrentEZEnergySpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged += CurrentEZPinchForceGraphData_CollectionChanged;
        }

        /// <summary>
        /// Only when the location list is empty does it clear SelectedLocation and, with the
        /// Measurements feature, reset each device whose status is Ready. Devices are handled one
        /// after another with a two-second wait between DisplayDoors and ActivateDoor, so three
        /// ready devices take at least six seconds. ToList takes a snapshot of the devices, so
        /// changes to Devices during the waits do not affect the loop.
        /// </summary>
        private async void ActiveVehicle_Unselected(object sender, RoutedEventArgs e)
        {
            EnableSpinnyGif(true);
            if (!mainViewModel.LocationViewModel.Locations.Any())
            {
                mainViewModel.LocationViewModel.SelectedLocation = null;
                if (listLicTypes.Contains(AuditFeature.Measurements))
                {
                    foreach (CalvoMex.EZAnything.EZSimpleDevice s in mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Ready).ToList())
                    {
                        mainViewModel.Connect.Select(s).DisplayDoors(DoorLocation.A);
                        await Task.Delay(2000);
                        mainViewModel.Connect.Select(s).ActivateDoor(DoorLocation.A);
                        s.Location = null;
                    }
                }
            }

            HideorShowGraphFromMeasurements(false);
            if (!StaticColumns)
            {
                ShowWantedColumns();
            }
            EnableSpinnyGif(false);
        }

        private async void IsViewed_Clicked(object sender, RoutedEventArgs e)
        {
            Location location = (Location)RowData.GetRowData(sender as DependencyObject).Row;
            var index = RowData.GetRowData(sender as DependencyObject).RowHandle.Value;
            location.IsViewed = !location.IsViewed;
            EnableSpinnyGif(true);


            // This handler toggles IsViewed first, then waits 1.5 seconds before filtering by the
            // location bound to the clicked row.
            await Task.Delay(1500);
            // After filtering, curve series are rebuilt only when the location has just been
            // hidden. Both speed chart axes then return to an automatic visual range.
            await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(location);
            if (!location.IsViewed) UpdateAllCurveSeries();

            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();

            // The column layout is recomputed unless StaticColumns is set.
            if (!StaticColumns)
            {
                ShowWantedColumns();
            }
            
            HideorShowGraphFromMeasurements(false);
            EnableSpinnyGif(false);
        }
        #endregion

        #region Ribbon Management

        /// <summary>
        /// Empties the ribbon's popup menu and tries to close it so it never shows. Any exception
        /// is swallowed, including the null reference raised when the menu is not a BarPopupBase,
        /// which leaves an empty menu.
        /// </summary>
        private void RibbonPopupWindowShow(object sender, RibbonPopupMenuShowingEventArgs e)
        {
            // Clear the Items from the window
            e.Menu.Items.Clear();
            // Preferably close this so we never see it.

            try
            {
                ((e.Menu) as BarPopupBase).ClosePopup();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same treatment for the grid's context menu: its items are removed, and any exception
        /// from closing it is ignored.
        /// </summary>
        private void GridContextMenuShowing(object sender, ShowingMenuEventArgs e)
        {
            // Clear the Items from the window
            e.Menu.Items.Clear();
            // Preferably close this so we never see it.
            try
            {
                e.Menu.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each axis-option combo box is re-synced from App.SessionSettings when the graph tab
        /// changes. The enum value cast to int is used as the item index, so an option whose
        /// underlying value is 2 selects the third item. Each assignment has its own try, so a
        /// failure (for example, missing session settings) resets only that box to index 0 and the
        /// others still update.
        /// </summary>
        private void GraphTabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // need to refresh selected index display for speed axis options on power force graph
            try
            {
                ezSpeedAxisOptionComboBox.SelectedIndex = (int)App.SessionSettings.EzSpeedAxisOption;
            }
            catch
            {
                ezSpeedAxisOptionComboBox.SelectedIndex = 0;
            }

            // need to refresh selected index display for energy axis options
            try
            {
                ezenergyEnergyAxisOptionComboBox.SelectedIndex = (int)App.SessionSettings.EzEnergyEnergyAxisOption;
            }
            catch
            {
                ezenergyEnergyAxisOptionComboBox.SelectedIndex = 0;
            }

            // need to refresh selected index display for speed axis options on energy speed graph
            try
            {
                ezEnergySpeedAxisOptionComboBox.SelectedIndex = (int)App.SessionSettings.EZEnergySpeedAxisOption;
            }
            catch
            {
                ezEnergySpeedAxisOptionComboBox.SelectedIndex = 0;
            }

            // need to refresh selected index display for force axis options
            try
            {
                ezEnergyForceAxisOptionComboBox.SelectedIndex = (int)App.SessionSettings.EZEnergyForceAxisOption;
            }
            catch
            {
                ezEnergyForceAxisOptionComboBox.SelectedIndex = 0;
            }
        }
        #endregion

        #region Appbar management
        private void HelpButton_ItemClick(object sender, ItemClickEventArgs e)
        {

        }
        #endregion

        #region Grid Scroll Top

        /// <summary>
        /// Attaches MeasurementGrid_ScrollChanged to the scroll viewer found inside
        /// measurementGrid. That viewer is part of the grid's visual content, which is present once
        /// the grid has loaded.
        /// </summary>
        private void MeasurementGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Get the grid's scroll viewer
            ScrollViewer scrollViewer = GetScrollViewer(measurementGrid);
            scrollViewer.ScrollChanged += MeasurementGrid_ScrollChanged;
        }
        #endregion

        #region Fix Constant Line Title Overlapping  
        /// <summary>
        /// Works only on the two lines whose string titles contain "Current Gap:" and "Lowest
        /// Closed:", taking the first match of each; titles that are not strings never match.
        /// Nothing changes when the diagram is hidden, the visual range is unknown, or either line
        /// is missing.
        /// </summary>
        private void AxisY2D_FormatGapTitles(XYDiagram2D diagramToFormat)
        {
            if (!diagramToFormat.IsVisible)
                return;
            AxisY2D axisY = diagramToFormat.AxisY;
            if (axisY.ActualVisualRange == null)
                return;
            List<ConstantLine> constantLinesInFront = axisY.ConstantLinesInFront.OfType<ConstantLine>().ToList();
            ConstantLine currentGapConstantLine = constantLinesInFront.FirstOrDefault(cl => (cl.Title?.Content as string)?.Contains("Current Gap:") == true);
            ConstantLine lowestClosedConstantLine = constantLinesInFront.FirstOrDefault(cl => (cl.Title?.Content as string)?.Contains("Lowest Closed:") == true);
            if (currentGapConstantLine == null || lowestClosedConstantLine == null)
                return;
            // The axis span in value units and the diagram height in pixels let the helper convert
            // the gaps between lines into pixels.
            double axisRange = axisY.ActualVisualRange.ActualMaxValueInternal - axisY.ActualVisualRange.ActualMinValueInternal;
            double axisHeight = diagramToFormat.ActualHeight;
            PreventConstantLineTitleOverlapFor(new List<ConstantLine> { currentGapConstantLine, lowestClosedConstantLine }, axisRange, axisHeight);
        }

        /// <summary>
        /// The speed, energy and pinch charts adjust only their gap titles, while the pressure
        /// chart spreads every titled constant line in front of its Y axis.
        /// </summary>
        private void ezSpeedChartAxisY2D_FormatGapTitles(object sender, EventArgs e) => 
            AxisY2D_FormatGapTitles((XYDiagram2D)ezSpeedChart.Diagram);

        private void ezenergyEnergyChartAxisY2D_FormatGapTitles(object sender, EventArgs e) => 
            AxisY2D_FormatGapTitles((XYDiagram2D)ezenergyEnergyChart.Diagram);

        private void ezPressureChartAxisY2D_FormatPeakVacuumTitles(object sender, EventArgs e) => 
            AxisY2D_FormatConstantLineTitles((XYDiagram2D)ezPressureChart.Diagram);

        private void ezpinchPinchChartAxisY2D_FormatGapTitles(object sender, EventArgs e) => 
            AxisY2D_FormatGapTitles((XYDiagram2D)ezpinchPinchChart.Diagram);

        /// <summary>
        /// Uses the same guards as the gap version but passes every constant line in front of the Y
        /// axis, untitled ones included; the helper drops those.
        /// </summary>
        private void AxisY2D_FormatConstantLineTitles(XYDiagram2D diagramToFormat)
        {
            if (!diagramToFormat.IsVisible)
                return;
            AxisY2D axisY = diagramToFormat.AxisY;
            if (axisY.ActualVisualRange == null)
                return;
            List<ConstantLine> constantLinesInFront = axisY.ConstantLinesInFront.OfType<ConstantLine>().ToList();
            double axisRange = axisY.ActualVisualRange.ActualMaxValueInternal - axisY.ActualVisualRange.ActualMinValueInternal;
            double axisHeight = diagramToFormat.ActualHeight;
            PreventConstantLineTitleOverlapFor(constantLinesInFront, axisRange, axisHeight);
        }

        /// <summary>
        /// Sorts the titled lines by value and walks upward. Each title is pushed up with bottom
        /// padding when its line is closer to the line below than that line's font size plus that
        /// line's title bottom padding. Because the lower title's padding may just have been
        /// raised, pushes cascade through a tight cluster. Lines far enough apart get their padding
        /// reset to zero, which undoes earlier pushes.
        /// </summary>
        private void PreventConstantLineTitleOverlapFor(IEnumerable<ConstantLine> constantLines, double axisRange, double axisHeight)
        {
            var orderedTitledConstantLines = constantLines.Where(cl => cl.Title != null).OrderBy(cl => cl.Value).ToList();
            if (orderedTitledConstantLines.Count <= 1)
                return;
            // Example: a 300-pixel diagram over a 150-unit range gives 2 pixels per unit. Lines at
            // 10 and 14 are then 8 pixels apart, and with font size 12 and no padding below, the
            // upper title gets 12 - 8 + 2 = 6 pixels of bottom padding.
            var rangeToPixelMultiplier = axisHeight / axisRange;
            for (int i = 1; i < orderedTitledConstantLines.Count; i++)
            {
                ConstantLine previousConstantLine = orderedTitledConstantLines[i - 1];
                ConstantLine currentConstantLine = orderedTitledConstantLines[i];

                double minimumDesirablePixelsBetweenConstantLines = previousConstantLine.FontSize + previousConstantLine.Title.Padding.Bottom;
                double rangeBetweenConstantLines = (double)currentConstantLine.Value - (double)previousConstantLine.Value;
                double pixelsBetweenConstantLines = rangeToPixelMultiplier * rangeBetweenConstantLines;

                if (pixelsBetweenConstantLines < minimumDesirablePixelsBetweenConstantLines)
                {
                    currentConstantLine.Title.Padding = new Thickness(0, 0, 0, minimumDesirablePixelsBetweenConstantLines - pixelsBetweenConstantLines + 2);
                }
                else
                {
                    currentConstantLine.Title.Padding = new Thickness();
                }
            }
        }
        #endregion
    }
}
