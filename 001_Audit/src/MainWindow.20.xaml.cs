/*
 * Part of the main window's code-behind. It turns the licensed feature list into enabled and
 * disabled ribbon controls and picks the active location. It also builds door images from embedded
 * bitmaps, restores saved grid and dock layouts, and records chart zoom and scroll ranges. Finally
 * it handles Enter-key focus movement and the clamping of device setting editors, pushing clamped
 * values to each device whose status is Success and whose type is EZeLoader. SetUiPrivileges and
 * LoadAuditCore both fall back to CreateUnassignedDoor and both hide the busy indicator after
 * fixed delays unless populating is set. The energy diagram's scroll and zoom handlers store axis
 * ranges that averageForceSpeedEditor_EditValueChanged reapplies.
 */
using DevExpress.Data.Filtering;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Core.Serialization;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Docking.VisualElements;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.ExpressionEditor;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.LayoutControl;
using DevExpress.Garsator.Ribbon;
using CalvoMex;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Common;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.Models;
using CalvoMex.MVVMWrapper;
using CalvoMex.Repositories;
using CalvoMex.Services;
using Instruments.Connections;
using Instruments.Helpers;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DataControlBase = DevExpress.Garsator.Grid.DataControlBase;
using TreeViewNode = DevExpress.Garsator.Grid.TreeViewNode;
using DevExpress.Garsator.Core.Native;
using Instruments;
using System.Security.Cryptography;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Applies the Standard, Tracking and Network features to the controls. With Standard, it
        /// makes sure an active location exists, filters measurements for every viewed location and
        /// shows the active vehicle, location name and image. Without Standard, it falls back to
        /// the placeholder door. Being async void, callers cannot await it.
        /// </summary>
        private async void SetUiPrivileges()
        {
            if (listLicTypes.Contains(AuditFeature.Standard))
            {
                BtnEditSelectedMeasurements.IsEnabled = ToggleVehiclesViewButton.IsEnabled = createVehicleButton.IsEnabled = VehicleSelection.IsEnabled = barcodeReaderButton.IsEnabled = true;

                // With Standard but an empty location list, the active-door display and the
                // measurement filtering are skipped entirely.
                if (mainViewModel.LocationViewModel.Locations.Any())
                {
                    // Guarantees that the active-location lookups below find something. For
                    // example, with three locations and none active, the first becomes active.
                    if (!mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                    {
                        mainViewModel.LocationViewModel.Locations.First().IsActive = true;
                    }

                    string viewLocation = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name;

                    Location activeLocation = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                    // Marking the active location as viewed puts it in the filter loop below,
                    // together with any locations that were already viewed.
                    activeLocation.IsViewed = true;

                    // Filters run one after another, each awaited before the next location starts.
                    foreach (Location loc in mainViewModel.LocationViewModel.Locations.Where(loc => loc.IsViewed))
                    {
                        await mainViewModel.CompleteMeasurementsViewModel
                                .FilterMeasurementsByLocation(loc);
                    }

                    ActiveDoorVehicle.Text = (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive)?.FirstOrDefault()).Vehicle.Name.ToString();
                    ActiveDoorLocation.Text = viewLocation.ToString();
                    ActiveDoorImage.Source = FindRightImage(viewLocation);
                    HideorShowGraphFromMeasurements(false);
                    // Column visibility is only adjusted when StaticColumns is false.
                    if (!StaticColumns) ShowWantedColumns();
                }
            }
            else
            {
                // Without Standard, the placeholder location becomes the only active and viewed
                // one. The view-active handler is then called directly with a dummy sender and
                // empty event args.
                CreateUnassignedDoor();
                viewActiveButton_Click(new object(), new RoutedEventArgs());
                BtnEditSelectedMeasurements.IsEnabled = barcodeReaderButton.IsEnabled = BtnEditSelectedMeasurements.IsEnabled = createVehicleButton.IsEnabled = false;
            }

            // Without Tracking, the graph tabs are left in whatever state they already had; only
            // recording, download and the two graph exports are turned off.
            if(listLicTypes.Contains(AuditFeature.Tracking))
            {
                exportCurrnetGraphCsvButton.IsEnabled = true;
                exportCurrnetGraphExcelButton.IsEnabled = true;
                energyCurveGraphTab.IsEnabled = true;
                pressureCurveGraphTab.IsEnabled = true;
            }
            else
            {

                recordDataButton.IsEnabled = false;
                downloadDataButton.IsEnabled = false;
                exportCurrnetGraphCsvButton.IsEnabled = false;
                exportCurrnetGraphExcelButton.IsEnabled = false;
            }

            

            // The connect-all button follows the Network feature exactly, in both directions.
            if (listLicTypes.Contains(AuditFeature.Network))
            {
                connectAllDevicesButton.IsEnabled = true;
            }
            else
            {
                connectAllDevicesButton.IsEnabled = false;
            }



            UpdateToggleButtons();
            CheckActiveDoorLocation();
            // Waits 500 ms; then, if not populating, waits another 1000 ms (1.5 s in total) before
            // hiding the busy indicator. While populating, the indicator is left visible. The
            // saved layout is loaded last so it overrides the visibility changes made above.
            await Task.Delay(500);
            if (!populating)
            {
                await Task.Delay(1000);
                EnableSpinnyGif(false);
            }
            LoadLayout();
        }

        /// <summary>
        /// Sets up the window without consulting the feature list. It enables device settings,
        /// exports, view toggles and the settings grids, and disables vehicle creation, recording,
        /// download, connect-all, editing and the barcode reader. Unlike SetUiPrivileges, it
        /// restores the layout first and then selects the placeholder door.
        /// </summary>
        private async void LoadAuditCore()
        {
            LoadLayout();
            devicesSettingsTab.IsEnabled = removeselected.IsEnabled = searchForDevicesButton.IsEnabled = addWifiDeviceButton.IsEnabled = true;
            barcodeReaderButton.IsEnabled = false;
            createVehicleButton.IsEnabled = downloadDataButton.IsEnabled = recordDataButton.IsEnabled = false;
            toggleSessionButton.IsEnabled = true;
            exportMeasurementsButton.IsEnabled = exportVehiclesButton.IsEnabled = exportCurrnetGraphExcelButton.IsEnabled = exportCurrnetGraphCsvButton.IsEnabled = exportCurrentGraphPngButton.IsEnabled = true;
            connectAllDevicesButton.IsEnabled = false;
            BtnEditSelectedMeasurements.IsEnabled = false;
            VehicleSelection.IsEnabled = ManageVehicles.IsEnabled = true;
            MeasurementSelection.IsEnabled = managemeasurmentsbtn.IsEnabled = ToggleAutoUpdateMeasurementsButton.IsEnabled = true;
            ToggleshowActiveOnlyButton.IsEnabled =
                viewNoneButton.IsEnabled =
                viewAllButton.IsEnabled =
                ToggleDevicesViewButton.IsEnabled =
                ToggleMeasurementsViewButton.IsEnabled =
                ToggleGraphsViewButton.IsEnabled =
                setDefaultLayoutButton.IsEnabled = true;
            ToggleActiveVehicleViewButton.IsEnabled = true;
            softwareButton.IsEnabled = true;


            generalGrid.IsEnabled = true;
            energyCurveGraphTab.IsEnabled = true;
            pressureCurveGraphTab.IsEnabled = true;
            ezpressureSettingsGrid.IsEnabled = true;
            ezenergySettingsGrid.IsEnabled = true;
            ezspeedSettingsGrid.IsEnabled = true;
            CreateUnassignedDoor();
            viewActiveButton_Click(new object(), new RoutedEventArgs());
            // IsChecked is a nullable bool, so only an explicit true is unchecked; null and false
            // are left alone.
            if (barcodeReaderButton.IsChecked == true) barcodeReaderButton.IsChecked = false;
            await Task.Delay(500);
            if (!populating)
            {
                await Task.Delay(1000);
                EnableSpinnyGif(false);
            }
        }

        /// <summary>
        /// Ensures a placeholder vehicle and location exist, makes every location named "Unassigned
        /// Door" active and viewed, and clears both flags on all others. Because it is async void,
        /// a caller continues as soon as CreateVehicle is first awaited, so the flag loop and the
        /// text updates may run after the caller's next statements.
        /// </summary>
        private async void CreateUnassignedDoor()
        {
            // Existence is checked by vehicle name, while activation below matches by location
            // name.
            if (!mainViewModel.LocationViewModel.Locations.Any(l => l.Vehicle.Name == "Unassigned Vehicle"))
            {
                await mainViewModel.LocationViewModel.CreateVehicle("Unassigned Door", "", "Unassigned Vehicle", "", true);
            }

            foreach (var l in mainViewModel.LocationViewModel.Locations)
            {
                if (l.Name == "Unassigned Door")
                {
                    l.IsActive = true;
                    l.IsViewed = true;
                }
                else
                {
                    l.IsViewed = false;
                    l.IsActive = false;
                }
            }

            // The texts are set directly rather than read from a location, so they show the
            // placeholder even before CreateVehicle finishes.
            ActiveDoorVehicle.Text = "Unassigned Vehicle";
            ActiveDoorLocation.Text = "Unassigned Door";
            ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
        }

        /// <summary>
        /// Maps an exact, case-sensitive location name to an embedded bitmap. "Default Door" gives
        /// the car button image, and any other name gives the no-door image. Each call builds a new
        /// BitmapSource from a fresh GDI handle.
        /// </summary>
        ImageSource FindRightImage(string q)
        {
            if (q == "Left Front Door")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.FrontLeftDoor.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Left Rear Door")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.RearLeftDoor.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Right Front Door")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.FrontRightDoor.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Right Rear Door")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.RearRightDoor.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Trunk")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.Trunk.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Hood")
            {

                return CreateBitmapSourceAndRelease(
                Properties.Resources.Hood.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Left Front Window")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.FrontLeftWindow.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Left Rear Window")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.RearLeftWindow.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Right Front Window")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.FrontRightWindow.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Right Rear Window")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.RearRightWindow.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else if (q == "Default Door")
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.carbutton.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            else
            {
                return CreateBitmapSourceAndRelease(
                Properties.Resources.NoDoor.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
        }

        /// <summary>
        /// Win32 call that frees a GDI object handle such as the one returned by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// GetHbitmap allocates a GDI bitmap that the caller must free. The finally block deletes
        /// it even when the conversion throws, so repeated image lookups do not exhaust GDI
        /// handles.
        /// </summary>
        private static BitmapSource CreateBitmapSourceAndRelease(IntPtr hBitmap, IntPtr palette, Int32Rect sourceRect, BitmapSizeOptions sizeOptions)
        {
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, palette, sourceRect, sizeOptions);
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Restores the locations grid, the dock layout and the measurement grid from their saved
        /// files, in that order. Each file is optional, and a missing file leaves that part
        /// unchanged.
        /// </summary>
        private void LoadLayout()
        {
            if (File.Exists(locationGridLayoutPath))
            {
                var gridLayoutSavior = new GridControlLayoutSavior();
                gridLayoutSavior.LoadSavedLayout(locationsGrid, locationGridLayoutPath);
            }

            if (File.Exists(dockLayoutPath))
            {
                dockManager.RestoreLayoutFromXml(dockLayoutPath);
            }

            if (File.Exists(measurementGridLayoutPath))
            {
                var gridLayoutSavior = new GridControlLayoutSavior();
                gridLayoutSavior.LoadSavedLayout(measurementGrid, measurementGridLayoutPath);
            }
        }

        /// <summary>
        /// Stores the moving-average window, recomputes the energy and energy-angle average curves
        /// one after the other, then redraws the charts on the UI thread. The cast truncates toward
        /// zero, so an editor value of 7.9 stores 7.
        /// </summary>
        private async void averageForceSpeedEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            App.SessionSettings.MovingAverageForceSpeed = (int)averageForceSpeedEditor.Value;
            await mainViewModel.CompleteMeasurementsViewModel.CalcEnergyAverageCurveAsync();
            await mainViewModel.CompleteMeasurementsViewModel.CalcEnergyAngleAverageCurveAsync();

            // Chart and tab updates run through the application dispatcher, so they happen on the
            // UI thread after both curve calculations have finished.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                UpdateCharts();
                // Switches to the energy tab before restoring the ranges captured by
                // energyForceDiagram_Scroll or energyForceDiagram_Zoom, then returns both axes to
                // automatic ranges.
                graphTabControl.SelectedItem = energyCurveGraphTab;

                (energyForceDiagram.ActualAxisX as Axis2D).ActualVisualRange.SetMinMaxValues(xAxisRangeMin, xAxisRangeMax);
                (energyForceDiagram.ActualAxisY as Axis2D).ActualVisualRange.SetMinMaxValues(yAxisRangeMin, yAxisRangeMax);

                (energyForceDiagram.ActualAxisX as Axis2D).ActualVisualRange.SetAuto();
                (energyForceDiagram.ActualAxisY as Axis2D).ActualVisualRange.SetAuto();
            }));

        }


        /// <summary>
        /// For every scroll event type except ScrollEnd, saves the range from before that step.
        /// These fields are what averageForceSpeedEditor_EditValueChanged reapplies.
        /// </summary>
        private void energyForceDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            if (e.Type != XYDiagram2DScrollEventType.ScrollEnd)
            {
                xAxisRangeMax = e.OldXRange.Max;
                xAxisRangeMin = e.OldXRange.Min;
                yAxisRangeMax = e.OldYRange.Max;
                yAxisRangeMin = e.OldYRange.Min;

            }
        }
        /// <summary>
        /// Same capture as the scroll handler, triggered by every zoom event type except ZoomEnd.
        /// </summary>
        private void energyForceDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            if (e.Type != XYDiagram2DZoomEventType.ZoomEnd)
            {
                xAxisRangeMax = e.OldXRange.Max;
                xAxisRangeMin = e.OldXRange.Min;
                yAxisRangeMax = e.OldYRange.Max;
                yAxisRangeMin = e.OldYRange.Min;
            }
        }

        /// <summary>
        /// Keeps a separate set of ranges for the energy-angle diagram, so its scrolling never
        /// overwrites the energy diagram's saved ranges.
        /// </summary>
        private void energyAngleForceDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            if (e.Type != XYDiagram2DScrollEventType.ScrollEnd)
            {
                anglexAxisRangeMax = e.OldXRange.Max;
                anglexAxisRangeMin = e.OldXRange.Min;
                angleyAxisRangeMax = e.OldYRange.Max;
                angleyAxisRangeMin = e.OldYRange.Min;

            }
        }
        /// <summary>
        /// Zoom counterpart for the energy-angle diagram; it writes the same four angle fields.
        /// </summary>
        private void energyAngleForceDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            if (e.Type != XYDiagram2DZoomEventType.ZoomEnd)
            {
                anglexAxisRangeMax = e.OldXRange.Max;
                anglexAxisRangeMin = e.OldXRange.Min;
                angleyAxisRangeMax = e.OldYRange.Max;
                angleyAxisRangeMin = e.OldYRange.Min;
            }
        }

        /// <summary>
        /// Updates visibility first and then persists the choice; an indeterminate checkbox is
        /// saved as false.
        /// </summary>
        private void hideSettingsCheckbox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ToggleSettingsVisibility();
            App.SessionSettings.HideDeviceSettings = hideSettingsCheckbox.IsChecked.GetValueOrDefault(false);
        }

        /// <summary>
        /// Enter acts like Tab in the spin editors.
        /// </summary>
        private void SpinEditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MoveToNextElement(e);
            }
        }

        /// <summary>
        /// Truncates toward zero to two decimals, so 3.14159 becomes 3.14 and -1.239 becomes -1.23.
        /// Any failure, such as a sender that is not a SpinEdit, is ignored.
        /// </summary>
        private void EditArrows_click(object sender, EventArgs e)
        {
            try
            {

                var editor = (SpinEdit)sender;

                editor.Value = Math.Truncate(100 * editor.Value) / 100;
            }
            catch { }
        }

        /// <summary>
        /// Marks the key as handled only if focus actually moved. When there is no next element,
        /// Enter keeps routing to other handlers.
        /// </summary>
        private void MoveToNextElement(KeyEventArgs e)
        {
            FocusNavigationDirection focusDirection = FocusNavigationDirection.Next;
            TraversalRequest request = new TraversalRequest(focusDirection);

            UIElement focusedElement = Keyboard.FocusedElement as UIElement;
            if (focusedElement != null)
            {
                if (focusedElement.MoveFocus(request)) e.Handled = true;
            }
        }

        /// <summary>
        /// In combo boxes, Enter opens the popup instead of moving on; ComboBoxEdit_PopupClosed
        /// advances focus after a choice.
        /// </summary>
        private void ComboBoxEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ((ComboBoxEdit)sender).ShowPopup();
            }
        }

        /// <summary>
        /// Starts from the logical focus recorded in the device settings tab's focus scope, not
        /// from keyboard focus. DeviceSettingsItems_GotFocus keeps that record current.
        /// </summary>
        private void SetFocusedElementCB()
        {
            FocusNavigationDirection focusDirection = FocusNavigationDirection.Next;
            TraversalRequest request = new TraversalRequest(focusDirection);

            UIElement elementWithFocus = FocusManager.GetFocusedElement(devicesSettingsTab) as UIElement;
            if (elementWithFocus != null)
            {
                elementWithFocus.MoveFocus(request);
            }
        }

        /// <summary>
        /// Rewrites the editor text so its decimal separator matches the current culture, then
        /// rounds it. ezspeed editors round to 2 places in inches per second and to 3 places
        /// otherwise; all other editors round to 2. For example, with a "," culture, "1.2345"
        /// becomes "1,2345", which parses to 1.2345 and shows "1,23". A parse failure is swallowed,
        /// but the focus record below is still updated.
        /// </summary>
        private void DeviceSettingsItems_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                string n = ((SpinEdit)sender).Text;
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (n.Contains('.')) n = n.Replace('.', ',');
                }
                else
                {
                    if (n.Contains(',')) n = n.Replace(',', '.');
                }
                var num = Convert.ToDouble(n);
                if (((SpinEdit)sender).Name.Contains("ezspeed") && App.SessionSettings.SpeedUnits == UnitsOfMeasurement.InchesPerSecond)
                {
                    num = Math.Round(num, 2, MidpointRounding.AwayFromZero);
                }
                else if (((SpinEdit)sender).Name.Contains("ezspeed") && App.SessionSettings.SpeedUnits != UnitsOfMeasurement.InchesPerSecond)
                {
                    num = Math.Round(num, 3, MidpointRounding.AwayFromZero);
                }
                else
                {
                    num = Math.Round(num, 2, MidpointRounding.AwayFromZero);
                }
                ((SpinEdit)sender).Text = num.ToString();
            }
            catch { }
            // Records the keyboard-focused element as the tab's logical focus, so
            // SetFocusedElement and SetFocusedElementCB can find it later.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;

            FocusManager.SetFocusedElement(devicesSettingsTab, elementWithFocus);
            e.Handled = true;

        }
        /// <summary>
        /// Refocuses the tab's recorded element only when it differs from Temp, then remembers it
        /// in Temp, so calling again for the same element does nothing.
        /// </summary>
        private void SetFocusedElement()
        {
            var focused = FocusManager.GetFocusedElement(devicesSettingsTab) as IInputElement;
            if (!ReferenceEquals(Temp, focused))
            {
                if (focused != null)
                {
                    Temp = focused;
                    focused.Focus();
                }
            }
        }

        /// <summary>
        /// Advances focus only when the selected item's value and the edit value print the same
        /// text. If either is null, the resulting exception is swallowed and focus stays put.
        /// </summary>
        private void ComboBoxEdit_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            try
            {
                if (((ComboBoxEdit)sender).SelectedItemValue.ToString() == ((ComboBoxEdit)sender).EditValue.ToString())
                {
                    SetFocusedElementCB();

                }
            }
            catch { }
        }

        /// <summary>
        /// Clamps the stored max angle to the range 0 to 99.99 and writes any clamped value back to
        /// both the editor and the setting. It then sends the value and the tolerances to each
        /// EZeLoader device with Success status, one at a time, showing the busy indicator for 500
        /// ms per device; three such devices take about 1.5 s. Finally it restores focus and moves
        /// the chart's max-angle line.
        /// </summary>
        private async void ezenergyMaxAngleEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reads the session setting rather than the editor, so it relies on the editor having
            // already written its value into that setting.
            double newVal = App.SessionSettings.EzEnergyMaBase;

            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyMaxAngleEditor.Value = (decimal)99.99;
                App.SessionSettings.EzEnergyMaBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyMaxAngleEditor.Value = 0M;
                App.SessionSettings.EzEnergyMaBase = newVal;
            }

            foreach (var loader in mainViewModel.Connect.Devices)
            {
                if (loader.Status == InitializationStatus.Success && loader.Type == DeviceType.EZeLoader)
                {
                    // Select is called again for each send, and the value sent is the clamped
                    // setting.
                    mainViewModel.Connect.Select(loader).SetMaxAngle(App.SessionSettings.EzEnergyMaBase);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(loader).SendTolerances(false);
                    await Task.Delay(500);
                    EnableSpinnyGif(false);
                    Console.WriteLine(loader.Name);
                }
            }
            SetFocusedElement();
            maxAngleEnergyLine.Value = App.SessionSettings.EzEnergyMaBase;
        }

        /// <summary>
        /// Same clamp-and-send sequence for the multimode angle, range 0 to 99.99. Afterwards it
        /// refreshes the measurement grid instead of moving a chart line.
        /// </summary>
        private async void ezenergyMultimodeEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            double newVal = App.SessionSettings.EzEnergyMmAngleBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyMultimodeEditor.Value = (decimal)99.99;
                App.SessionSettings.EzEnergyMmAngleBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyMultimodeEditor.Value = 0M;
                App.SessionSettings.EzEnergyMmAngleBase = newVal;
            }

            foreach (var loader in mainViewModel.Connect.Devices)
            {
                if (loader.Status == InitializationStatus.Success && loader.Type == DeviceType.EZeLoader)
                {
                    mainViewModel.Connect.Select(loader).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(loader).SendTolerances(false);
                    await Task.Delay(500);
                    EnableSpinnyGif(false);
                    Console.WriteLine(loader.Name);
                }
            }

            measurementGrid.RefreshData();
            SetFocusedElement();
        }

        /// <summary>
        /// Same sequence for the radius of curvature, with a narrower range of 0 to 9.999.
        /// </summary>
        private async void ezenergyRadiusEditor_LostFocus(object sender, RoutedEventArgs e)

        {
            double newVal = App.SessionSettings.EzEnergyRaBase;
            if (newVal > 9.999)
            {
                newVal = 9.999;
                ezenergyRadiusEditor.Value = (decimal)9.999;
                App.SessionSettings.EzEnergyRaBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyRadiusEditor.Value = 0M;
                App.SessionSettings.EzEnergyRaBase = newVal;
            }

            foreach (var loader in mainViewModel.Connect.Devices)
            {
                if (loader.Status == InitializationStatus.Success && loader.Type == DeviceType.EZeLoader)
                {
                    mainViewModel.Connect.Select(loader).SetRadiusofCurvature(App.SessionSettings.EzEnergyRaBase);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(loader).SendTolerances(false);
                    await Task.Delay(500);
                    EnableSpinnyGif(false);
                    Console.WriteLine(loader.Name);
                }
            }

            SetFocusedElement();
            measurementGrid.RefreshData();

        }

        /// <summary>
        /// Same sequence for the upper tolerance, range 0 to 99.99. Before sending, the value is
        /// truncated to two decimals, while the stored setting keeps full precision.
        /// </summary>
        private async void ezenergyUpperToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            double newVal = App.SessionSettings.EzEnergyUtBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyUpperToleranceEditor.Value = (decimal)99.99;
                App.SessionSettings.EzEnergyUtBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyUpperToleranceEditor.Value = 0M;
                App.SessionSettings.EzEnergyUtBase = newVal;
            }

            foreach (var loader in mainViewModel.Connect.Devices)
            {
                if (loader.Status == InitializationStatus.Success && loader.Type == DeviceType.EZeLoader)
                {
                    double temp = App.SessionSettings.EzEnergyUtBase;
                    // Only values with a fractional part are truncated; since clamping keeps the
                    // value non-negative, the remainder test is reliable. For example, 12.349 is
                    // sent as 12.34, and 12 is sent unchanged.
                    if (temp % 1 > 0)
                        temp = Math.Truncate(temp * 100) / 100;
                    mainViewModel.Connect.Select(loader).SetUpperTolerance(temp);
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(loader).SendTolerances(false);
                    await Task.Delay(500);
                    EnableSpinnyGif(false);
                    Console.WriteLine(loader.Name);
                }
            }
            SetFocusedElement();
            // The chart line shows the untruncated setting, which can differ slightly from what
            // the devices received.
            upperToleranceEnergyLine.Value = App.SessionSettings.EzEnergyUtBase;
        }
    }
}
