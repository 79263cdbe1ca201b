/*
 * Builds the ribbon's device status items and handles the location grid in the main window. Device
 * items pair a serial number with an icon that CreateDeviceIcon chooses from packed resources by
 * device type and connection text. Selecting a location checks listLicTypes, detaches the four
 * graph collection handlers, shows the busy indicator, filters measurements for the location and
 * re-fits the speed chart axes, then reattaches the handlers. Unselecting or toggling a location
 * also updates graph visibility and, unless StaticColumns is set, the visible columns. Popup
 * handlers empty the ribbon and grid context menus, and the tab handler restores the axis combo
 * boxes from App.SessionSettings.
 */
using Audit.Data.ViewModels;
using DevExpress.Mvvm.UI;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Data;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Settings;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Helpers;
using CalvoMex.EZAnything.Data.Models;
using MahApps.Metro.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using HelpButton = DevExpress.Garsator.Bars.BarButtonItem;
using ListBox = System.Windows.Controls.ListBox;
using Button = System.Windows.Controls.Button;
using Audit.CustomDialogs;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {

        /// <summary>
        /// Adds a disabled "No Devices Found" item to the ribbon's left area, using the generic
        /// warning icon.
        /// </summary>
        public void AddEmptyWarningToList()
        {
            Image icon = new Image();
            icon.Height = 17;
            icon.Width = 60;

            DevExpress.Garsator.Bars.BarStaticItem barStaticItem1 = new DevExpress.Garsator.Bars.BarStaticItem();
            barStaticItem1.GlyphSize = DevExpress.Garsator.Bars.GlyphSize.Large;
            barStaticItem1.IsVisible = true;
            barStaticItem1.ShowBorder = false;



            // "None" matches none of the type branches in CreateDeviceIcon, so the result is
            // Device-Warning.png whatever the connection text says.
            icon = CreateDeviceIcon("None", "Disconnected");

            // Only the bitmap is copied into the bar item; the Image control itself is never
            // placed in the visual tree.
            barStaticItem1.Glyph = icon.Source;
            barStaticItem1.Content = "No Devices Found";
            barStaticItem1.GlyphSize = DevExpress.Garsator.Bars.GlyphSize.Large;
            barStaticItem1.IsEnabled = false;
            barStaticItem1.IsEnabled = false;


            // Each call appends a new item to LeftItems, and this method does not remove items
            // added earlier.
            RibbonControl.LeftItems.Add(barStaticItem1);
        }
        /// <summary>
        /// Adds one ribbon item for a device, showing its serial number next to an icon for its
        /// type and connection status.
        /// </summary>
        public void AddDeviceStackToList(EZSimpleDevice device)
        {
            // Default image without a Source, so a device whose Type is not Speed, Energy or
            // Pressure gets an item with no glyph.
            Image icon = new Image()
            {
                Height = 30,
                Width = 60,
            };
            Label temp = new Label
            {
                Content = device.SerialNumber.ToString(),
            };
            StackPanel stackpanel1 = new StackPanel();
            stackpanel1.Orientation = Orientation.Horizontal;

            DevExpress.Garsator.Bars.BarStaticItem barStaticItem1 = new DevExpress.Garsator.Bars.BarStaticItem();
            barStaticItem1.GlyphSize = DevExpress.Garsator.Bars.GlyphSize.Large;
            barStaticItem1.IsVisible = true;
            barStaticItem1.ShowBorder = false;

            // The three checks compare against different values, so at most one applies; for
            // example, an Energy device whose ConnectionStatus is "Connected" gets
            // Energy-Connected.png.
            if (device.Type == DeviceType.Speed)
            {
                icon = CreateDeviceIcon("Speed", device.ConnectionStatus);
            }
            if (device.Type == DeviceType.Energy)
            {
                icon = CreateDeviceIcon("Energy", device.ConnectionStatus);

            }
            if (device.Type == DeviceType.Pressure)
            {
                icon = CreateDeviceIcon("Pressure", device.ConnectionStatus);

            }


            barStaticItem1.Glyph = icon.Source;
            barStaticItem1.Content = device.SerialNumber.ToString();
            barStaticItem1.GlyphSize = DevExpress.Garsator.Bars.GlyphSize.Large;
            // Keeps the status item from taking keyboard focus.
            barStaticItem1.Focusable = false;

            this.RibbonControl.LeftItems.Add(barStaticItem1);
        }

        /// <summary>
        /// Create image of device based on its type and whether or not it is connected
        /// </summary>
        /// <param name="type">Type of device</param>
        /// <param name="connection">Status of device</param>
        /// <returns></returns>
        public System.Windows.Controls.Image CreateDeviceIcon(string type, string connection)
        {
            // Every returned icon is 30 high and 60 wide, whichever bitmap it shows.
            System.Windows.Controls.Image icon = new System.Windows.Controls.Image()
            {
                Height = 30,
                Width = 60
            };
            // Type and connection are compared with exact, case-sensitive string equality, so
            // "speed" falls through to the warning icon. Any connection value other than
            // "Connected", including null or "Connecting", selects the Disconnected image.
            if (type == "Speed")
            {
                if (connection == "Connected")
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Speed-Connected.png"));

                }
                else
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Speed-Disconnected.png"));

                }
            }
            else if (type == "Energy")
            {
                if (connection == "Connected")
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Energy-Connected.png"));

                }
                else
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Energy-Disconnected.png"));

                }
            }
            else if (type == "Pressure")
            {
                if (connection == "Connected")
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Pressure-Connected.png"));

                }
                else
                {
                    icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Pressure-Disconnected.png"));
                }
            }
            else
            {
                // An unrecognised type gets the warning icon whether or not the device is
                // connected.
                icon.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/Device-Warning.png"));

            }
            return icon;

        }


        public void SetUpBottomRightLicense()
        {
            Application.Current.Dispatcher.Invoke(new Action(() => 
            {
            }));
        }

        /// <summary>
        /// Enables the session toggle only when the active-door text is not exactly "No Active
        /// Door". Dispatcher.Invoke runs the check on the UI thread and blocks the caller until it
        /// finishes, so this method can be called from a background thread.
        /// </summary>
        private void CheckActiveDoorLocation()
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                if (ActiveDoorLocation.Text == "No Active Door")
                {
                    toggleSessionButton.IsEnabled = false;
                }
                else
                {
                    toggleSessionButton.IsEnabled = true;
                }
            }));
        }

        public void UserSettingsButton_ItemClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Walks the visual tree depth first and lazily yields every descendant of type T, with
        /// each parent yielded before its children. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(System.Windows.DependencyObject depObj) where T : System.Windows.DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    System.Windows.DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // The search continues below each child even when that child matched, so a T
                    // nested inside another T is also returned.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
       

        /// <summary>
        /// Opens the theme picker as a modal window that is owned by and centred on this window.
        /// ChangeTheme receives the shared mainViewModel, and ShowDialog returns only after the
        /// picker closes.
        /// </summary>
        private void UserSettingsButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            Window wnd = new Window
            {
                Title = "Change Theme",
                Content = new ChangeTheme(mainViewModel),
                Width = 400,
                Height = 400
            };
            wnd.Owner = this;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
        }

        /// <summary>
        /// Applies the view model's SelectedUserTheme to the whole window that hosts this control.
        /// </summary>
        private void Theme_Changed(object sender, EventArgs e)
        {
            Theme theme = mainViewModel.SelectedUserTheme;
            Window win = Window.GetWindow(this);
            ThemeManager.SetTheme(win, theme);
        }

        /// <summary>
        /// When user selects a location. Pulls up it's measurements and Graphs.
        /// </summary>
        private async void ActiveVehicle_Selected(object sender, RoutedEventArgs e)
        {
            // Without the LocalDatabaseUpload feature the user sees a message and the handler
            // returns before any handlers are detached or the busy indicator is shown.
            if (!listLicTypes.Contains(AuditFeature.LocalDatabaseUpload))
            {
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                   {

                       EZMessageBox.ShowDialog("Can not open location because the ability to open a location is not available in this version of software.");

                   }));
                return;
            }

            UnhookAllListeners();

            EnableSpinnyGif(true);
            // Awaiting the delay releases the UI thread briefly, so the busy indicator can be
            // drawn before the load starts.
            await Task.Delay(100);
            // Counts selections for the rest of the window's life and writes the running total to
            // the console.
            activecount = activecount + 1;
            Console.WriteLine("Active Selected" + activecount);
            // The grid row under the clicked element is cast to Location, so a row holding any
            // other type throws here.
            Location location = (Location)RowData.GetRowData(sender as DependencyObject).Row;
            int index = RowData.GetRowData(sender as DependencyObject).RowHandle.Value;

            // The row is read on the UI thread before the load starts.
            {
                    // With no devices in Connect, the location is marked not viewed and an error
                    // is logged. No measurements are loaded, but the handlers are still reattached
                    // and the busy indicator is hidden.
                    if (mainViewModel.Connect.Devices.Count() == 0)
                    {
                        location.IsViewed = false;
                        mainViewModel.EventLogViewModel.AddErrorMessageToLog("Location", "Active Vehcile", new Exception("Didn't Open"));
                    }
                    else
                    {
                        // The selection is set before filtering. The awaited filter completes
                        // before both axes are reset to auto range, so the chart fits the newly
                        // loaded data.
                        mainViewModel.LocationViewModel.SelectedLocation = location;
                        await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(location);
                        ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
                        ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
                }

            }

            HookAllListeners();
            EnableSpinnyGif(false);

        }


        /// <summary>
        /// Must stay paired with HookAllListeners. Removing a handler that is not subscribed does
        /// nothing, but hooking twice without an unhook in between makes each handler run twice.
        /// </summary>
        private void UnhookAllListeners()
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged -= CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged -= CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.CollectionChanged -= CurrentEZEnergyForceGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.CollectionChanged -= CurrentEZEnergySpeedGraphData_CollectionChanged;
        }


        private void HookAllListeners()
        {
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged += CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.CollectionChanged += CurrentEZEnergyForceGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.CollectionChanged += CurrentEZEnergySpeedGraphData_CollectionChanged;
        }


        /// <summary>
        /// When user unselects a location. Clears all door locations and graph/measurement datagrids
        /// </summary>
        private async void ActiveVehicle_Unselected(object sender, RoutedEventArgs e)
        {
            // The device reset runs only when no locations remain. With the feature enabled, each
            // device whose Status is Completed shows its ADC doors, waits 2 seconds, activates the
            // ADC door and clears its Location. Devices are processed one at a time, so three
            // devices keep the busy indicator up for about 6 seconds.
            EnableSpinnyGif(true);

            if (!mainViewModel.LocationViewModel.Locations.Any())
            {
                mainViewModel.LocationViewModel.SelectedLocation = null;

                if (listLicTypes.Contains(AuditFeature.LocalDatabaseUpload))
                {
                    foreach (EZSimpleDevice active in mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Completed))
                    {

                        mainViewModel.Connect.Select(active).DisplayDoors(DoorLocation.ADC);
                        await Task.Delay(2000);
                        mainViewModel.Connect.Select(active).ActivateDoor(DoorLocation.ADC);

                        active.Location = null;
                    }
                }


            }

            // Graph visibility is updated whether or not any locations remain.
            HideorShowGraphFromMeasurements(false);

            if (!StaticColumns)
            {
                ShowWantedColumns();
            }

            EnableSpinnyGif(false);
        }


        /// <summary>
        /// Set graph and measurements of location whose IsViewed is checked to true
        /// </summary>
        private async void IsViewed_Clicked(object sender, RoutedEventArgs e)
        {

            // IsViewed is flipped before the load, and the 1.5 second wait passes before the
            // measurements are filtered by the new state.
            Location location = (Location)RowData.GetRowData(sender as DependencyObject).Row;

            int index = RowData.GetRowData(sender as DependencyObject).RowHandle.Value;

            location.IsViewed = !location.IsViewed;
            EnableSpinnyGif(true);

            await Task.Delay(1500);
            await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(location);

            // Reset the chart ranges and hide/show the graphs
            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
            // Column visibility is recalculated only when StaticColumns is false.
            if (!StaticColumns)
            {
                ShowWantedColumns();
            }

            HideorShowGraphFromMeasurements(false);
            EnableSpinnyGif(false);
        }

        /// <summary>
        /// Empties and closes the ribbon popup menu so that no context menu is shown. Any exception
        /// from closing it is ignored.
        /// </summary>
        private void RibbonPopupWindowShow(object sender, RibbonPopupMenuShowingEventArgs e)
        {
            e.Menu.Items.Clear();
            try
            {
                e.Menu.ClosePopup();
            }
            catch { }
        }

        /// <summary>
        /// Does the same for the grid's docking context menu: clears its items and closes it,
        /// ignoring any exception.
        /// </summary>
        private void GridContextMenuShowing(object sender, DevExpress.Garsator.Docking.Base.ShowingMenuEventArgs e)
        {
            e.Menu.Items.Clear();
            try
            {
                e.Menu.Close();
            }
            catch { }
        }

        //graph type change to corresponding axis change

        private void GraphTabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // Each time the graph tab changes, the four axis combo boxes are restored from the
            // session settings. Each box has its own try, so an exception for one box resets only
            // that box to index 0 and leaves the others unaffected.
            try
            {
                ezSpeedAxisOptionComboBox.SelectedIndex = App.SessionSettings.EzSpeedAxisOption;
            }
            catch { ezSpeedAxisOptionComboBox.SelectedIndex = 0; }
           
            try
            {
                ezenergyEnergyAxisOptionComboBox.SelectedIndex = App.SessionSettings.EzEnergyEnergyAxisOption;
            }
            catch { ezenergyEnergyAxisOptionComboBox.SelectedIndex = 0; }

            try
            {
                ezEnergySpeedAxisOptionComboBox.SelectedIndex = App.SessionSettings.EZEnergySpeedAxisOption;
            }
            catch { ezEnergySpeedAxisOptionComboBox.SelectedIndex = 0; }

            try
            {
                ezEnergyForceAxisOptionComboBox.SelectedIndex = App.SessionSettings.EZEnergyForceAxisOption;
            }
            catch { ezEnergyForceAxisOptionComboBox.SelectedIndex = 0; }
           

        }
    
        private void HelpButton_ItemClick(object sender, ItemClickEventArgs e)
        {

           
        }
    }
}
