/*
 * Maps vehicle location names to images, restores saved grid and dock layouts, and handles the
 * chart-averaging, chart-range and device-setting editors of the main window. The averaging
 * handlers show a loading panel, write a window size into App.SessionSettings, await curve
 * recalculations on CompleteMeasurementsViewModel, then redraw the charts on the dispatcher. The
 * zoom and scroll handlers store the axis ranges from before each change in shared fields, and the
 * averaging handlers later apply those ranges. Each LostFocus handler clamps one session setting
 * and pushes it to every connected EZSpeed device, waiting 500 ms per device, then restores focus
 * and updates a chart line or the grid. Focus handling depends on the logical focus recorded for
 * devicesSettingsTab in DeviceSettingsItems_GotFocus.
 */
using DevExpress.Garsator.Ribbon;
using CalvoMex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using mainData = CalvoMex.EZAnything.Data;
using DevExpress.DalratraPrinting;
using DevExpress.Garsator.Editors;
using System.Windows.Media;
using DevExpress.Garsator.Grid;
using System.Data.SqlServerCe;
using System.Threading;
using ClosedXML.Excel;
using DevExpress.DalratraReports.UI;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Docking;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Charts;
using Microsoft.Win32;
using System.Drawing;
using System.Threading.Tasks;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Point = System.Windows.Point;
using ZipFile = System.IO.Compression.ZipFile;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>



    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Matches the name with exact, case-sensitive string equality against a fixed set of
        /// labels. Any other value, including an empty string or null, falls through to the NoDoor
        /// image, so every path returns the result of CreateDoorBitmapSource.
        /// </summary>
        private ImageSource FindRightImage(string locationName)
        {
            if (locationName == "Left Front Door")
            {
             return Utility.CreateDoorBitmapSource(Properties.Resources.FrontLeftDoor);
            }
            else if (locationName == "Left Rear Door")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.RearLeftDoor);
            }
            else if (locationName == "Right Front Door")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.FrontRightDoor);
            }
            else if (locationName == "Right Rear Door")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.RearRightDoor);
            }
            else if (locationName == "Trunk/Decklid" || locationName == "Trunk")
            {
                // Both the "Trunk/Decklid" label and the shorter "Trunk" label resolve to the same
                // resource.
                return Utility.CreateDoorBitmapSource(Properties.Resources.Trunk);
            }
            else if (locationName == "Hood")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.Hood);
            }
            else if (locationName == "Left Front Window")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.FrontLeftWindow);
            }
            else if (locationName == "Left Rear Window")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.RearLeftWindow);
            }
            else if (locationName == "Right Front Window")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.FrontRightWindow);
            }
            else if (locationName == "Right Rear Window")
            {
                return Utility.CreateDoorBitmapSource(Properties.Resources.RearRightWindow);
            }
            else if (locationName == "Default Door")
            {
                // "Default Door" uses the carbutton resource rather than a door-specific picture.
                return Utility.CreateDoorBitmapSource(Properties.Resources.carbutton);
            }
            else
            {
                // Fallback for every name not matched above.
                return Utility.CreateDoorBitmapSource(Properties.Resources.NoDoor);
            }
        }


        /// <summary>
        /// Each saved layout file is optional. A missing grid layout file leaves that grid as it
        /// is, while a missing dock layout calls ResetLayout so the docking is still put into a
        /// known arrangement. ShowWantedColumns runs last so that its column choices are applied on
        /// top of whatever grid layouts were restored.
        /// </summary>
        private void LoadLayout()
        {
            if (File.Exists(locationGridLayoutPath))
            {
                // A separate saver is created for each grid, and the two loads share no state.
                GridControlLayoutSavior saveandload = new GridControlLayoutSavior();

                saveandload.LoadSavedLayout(locationsGrid, locationGridLayoutPath);
            }

            if (File.Exists(dockLayoutPath))
            {
                dockManager.RestoreLayoutFromXml(dockLayoutPath);
            }
            else
            {
                ResetLayout();
            }

            if (File.Exists(measurementGridLayoutPath))
            {
                GridControlLayoutSavior saveandload = new GridControlLayoutSavior();

                saveandload.LoadSavedLayout(measurementGrid, measurementGridLayoutPath);
            }

            ShowWantedColumns();
        }



        #region Ez Anything Event Handler

        #region Power Liftgate

        /// <summary>
        /// Async void click handler that runs on the UI thread. The 300 ms delay yields control so
        /// the loading panel can render before the recalculation starts. The editor value is cast
        /// to int, which truncates toward zero (7.9 becomes 7). If either recalculation throws, the
        /// final block never runs and the panel stays visible.
        /// </summary>
        private async void UpdateForceSpeedAverage_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => { energyLoadingPanel.Visibility = Visibility.Visible; });


            await Task.Delay(300);
            App.SessionSettings.MovingAverageForceSpeed = (int)averageForceSpeedEditor.Value;

            // The energy average curve is awaited to completion before the angle average curve
            // starts, so the two never run at once.
            await mainViewModel.CompleteMeasurementsViewModel.CalcEnergyAverageCurveAsync();

            await mainViewModel.CompleteMeasurementsViewModel.CalcEnergyAngleAverageCurveAsync();

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Charts are redrawn only after both curves are recalculated, and the energy tab
                // is then brought to the front.
                UpdateCharts();
                graphTabControl.SelectedItem = energyCurveGraphTab;

            });

            Application.Current.Dispatcher.Invoke(() =>
            {

                // Applies the ranges last recorded by the energy, nextGen or pinch zoom handlers
                // or the energy scroll handler, then switches both axes to automatic range. The
                // panel is hidden in the same dispatcher call, so it disappears only after the
                // charts are updated.
                energyForceDiagram.ActualAxisX.ActualVisualRange.SetMinMaxValues(xAxisRangeMin, xAxisRangeMax);
                energyForceDiagram.ActualAxisY.ActualVisualRange.SetMinMaxValues(yAxisRangeMin, yAxisRangeMax);

                energyForceDiagram.ActualAxisX.ActualVisualRange.SetAuto();
                energyForceDiagram.ActualAxisY.ActualVisualRange.SetAuto();
                energyLoadingPanel.Visibility = Visibility.Collapsed;
            });
            
        }

        /// <summary>
        /// Marked async but contains no await, so it runs synchronously. It does not write the
        /// editor value into the session settings. It redraws the charts, brings the nextGen tab to
        /// the front, and applies the recorded X/Y range before switching the axes to automatic
        /// range.
        /// </summary>
        private async void averageNextGenEditor_EditValueChanged(object sender, DevExpress.Garsator.Editors.EditValueChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                UpdateCharts();
                graphTabControl.SelectedItem = nextGenGraphTab;


                nextGenDiagram.ActualAxisX.ActualVisualRange.SetMinMaxValues(xAxisRangeMin, xAxisRangeMax);
                nextGenDiagram.ActualAxisY.ActualVisualRange.SetMinMaxValues(yAxisRangeMin, yAxisRangeMax);

                nextGenDiagram.ActualAxisX.ActualVisualRange.SetAuto();
                nextGenDiagram.ActualAxisY.ActualVisualRange.SetAuto();
            });
        }

        #endregion

        #region Pinch Liftgate


        /// <summary>
        /// Follows the same pattern as the force/speed handler, with a 300 ms yield for the pinch
        /// panel and an int truncation of the pinch editor value. The magnitude curve is awaited
        /// before the average curve, and the charts are redrawn only after both finish.
        /// </summary>
        private async void UpdatePinchAverage_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => { pinchLoadingPanel.Visibility = Visibility.Visible; });

            await Task.Delay(300);
            App.SessionSettings.MovingAveragePinch = (int)averagePinchEditor.Value;

            await mainViewModel.CompleteMeasurementsViewModel.CalcPinchMagnitudeCurveAsync();
            await mainViewModel.CompleteMeasurementsViewModel.CalcPinchAverageCurveAsync();




            Application.Current.Dispatcher.Invoke(() =>
            {
                UpdateCharts();
                graphTabControl.SelectedItem = pinchgraphtab;


                // Uses the xAxis/yAxis fields. The pinch scroll handler writes the angle fields
                // instead, so only a pinch zoom changes the values used here.
                pinchForceDiagram.ActualAxisX.ActualVisualRange.SetMinMaxValues(xAxisRangeMin, xAxisRangeMax);
                pinchForceDiagram.ActualAxisY.ActualVisualRange.SetMinMaxValues(yAxisRangeMin, yAxisRangeMax);

                pinchForceDiagram.ActualAxisX.ActualVisualRange.SetAuto();
                pinchForceDiagram.ActualAxisY.ActualVisualRange.SetAuto();

                pinchLoadingPanel.Visibility = Visibility.Collapsed;
            });
        }
        #endregion

        #endregion

        #region GraphsChanged


        /// <summary>
        /// Skips cancelled scrolls. Otherwise it stores the range from before the scroll
        /// (OldXRange/OldYRange) into the shared xAxisRange/yAxisRange fields. For example,
        /// scrolling X from 0–100 to 10–110 stores 0 and 100.
        /// </summary>
        private void energyForceDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            if (e.Type != XYDiagram2DScrollEventType.Cancel)
            {
                xAxisRangeMax = e.OldXRange.Max;
                xAxisRangeMin = e.OldXRange.Min;
                yAxisRangeMax = e.OldYRange.Max;
                yAxisRangeMin = e.OldYRange.Min;
            }
        }

        /// <summary>
        /// These fields are shared with the nextGen and pinch zoom handlers, so the most recent
        /// non-cancelled zoom or scroll on any of those charts overwrites the range that every
        /// averaging handler applies.
        /// </summary>
        private void energyForceDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            if (e.Type != XYDiagram2DZoomEventType.Cancel)
            {
                xAxisRangeMax = e.OldXRange.Max;
                xAxisRangeMin = e.OldXRange.Min;
                yAxisRangeMax = e.OldYRange.Max;
                yAxisRangeMin = e.OldYRange.Min;
            }
        }



        /// <summary>
        /// Writes to the same xAxis/yAxis fields as the energy chart, not to fields of its own.
        /// </summary>
        private void nextGenDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            if (e.Type != XYDiagram2DZoomEventType.Cancel)
            {
                xAxisRangeMax = e.OldXRange.Max;
                xAxisRangeMin = e.OldXRange.Min;
                yAxisRangeMax = e.OldYRange.Max;
                yAxisRangeMin = e.OldYRange.Min;
            }
        }

        /// <summary>
        /// Zooming from X 0–100 to 20–50 stores min 0 and max 100, the range before the zoom.
        /// </summary>
        private void pinchForceDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            if (e.Type != XYDiagram2DZoomEventType.Cancel)
            {
                xAxisRangeMax = e.OldXRange.Max;
                xAxisRangeMin = e.OldXRange.Min;
                yAxisRangeMax = e.OldYRange.Max;
                yAxisRangeMin = e.OldYRange.Min;
            }
        }

        private void nextGenDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            if (e.Type != XYDiagram2DScrollEventType.Cancel)
            {
                anglexAxisRangeMax = e.OldXRange.Max;
                anglexAxisRangeMin = e.OldXRange.Min;
                angleyAxisRangeMax = e.OldYRange.Max;
                angleyAxisRangeMin = e.OldYRange.Min;
            }
        }

        /// <summary>
        /// Writes the angle range fields, which are shared with the nextGen and energyAngle
        /// handlers.
        /// </summary>
        private void pinchForceDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            if (e.Type != XYDiagram2DScrollEventType.Cancel)
            {
                anglexAxisRangeMax = e.OldXRange.Max;
                anglexAxisRangeMin = e.OldXRange.Min;
                angleyAxisRangeMax = e.OldYRange.Max;
                angleyAxisRangeMin = e.OldYRange.Min;
            }
        }

        /// <summary>
        /// Stores the range from before the scroll in the angle fields unless the scroll was
        /// cancelled.
        /// </summary>
        private void energyAngleForceDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            if (e.Type != XYDiagram2DScrollEventType.Cancel)
            {
                anglexAxisRangeMax = e.OldXRange.Max;
                anglexAxisRangeMin = e.OldXRange.Min;
                angleyAxisRangeMax = e.OldYRange.Max;
                angleyAxisRangeMin = e.OldYRange.Min;
            }

        }

        /// <summary>
        /// Stores the range from before the zoom in the angle fields unless the zoom was cancelled.
        /// </summary>
        private void energyAngleForceDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            if (e.Type != XYDiagram2DZoomEventType.Cancel)
            {
                anglexAxisRangeMax = e.OldXRange.Max;
                anglexAxisRangeMin = e.OldXRange.Min;
                angleyAxisRangeMax = e.OldYRange.Max;
                angleyAxisRangeMin = e.OldYRange.Min;
            }

        }


        #endregion

        #region Menu Ribbon Commands

      



        #endregion




        #region Settings Area

        /// <summary>
        /// Visibility is toggled before the setting is saved. An indeterminate (null) checkbox
        /// state is stored as false.
        /// </summary>
        private void hideSettingsCheckbox_EditValueChanged(object sender, DevExpress.Garsator.Editors.EditValueChangedEventArgs e)
        {
            ToggleSettingsVisibility();
            App.SessionSettings.HideDeviceSettings = hideSettingsCheckbox.IsChecked.GetValueOrDefault(false);
        }

        /// <summary>
        /// Enter moves focus to the next element, as Tab would. Other keys pass through unhandled.
        /// </summary>
        private void SpinEditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                MoveToNextElement(e);

            }

        }






        /// <summary>
        /// Truncates the value toward zero to two decimals, for example 3.14159 becomes 3.14 and
        /// -1.239 becomes -1.23. A sender that is not a SpinEdit, or an overflow when multiplying
        /// by 100, is swallowed by the empty catch and the value is left unchanged.
        /// </summary>
        private void EditArrows_click(object sender, EventArgs e)
        {
            try
            {
                SpinEdit s = (SpinEdit)sender;
                s.Value = (Math.Truncate(100 * s.Value) / 100);
            }
            catch
            {

            }
        }


        void MoveToNextElement(KeyEventArgs e)
        {
            //Creating a FocusNavigationDirection object and setting it to a local field that contains the direction selected.
            FocusNavigationDirection focusDirection = FocusNavigationDirection.Next;

            //MoveFocus takes a TraveralReqest as its argument.
            TraversalRequest request = new TraversalRequest(focusDirection);

            //Gets the element with keyboard focus.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;

            //Change keyboard focus.
            if (elementWithFocus != null)
            {
                // The key event is marked handled only when focus actually moved, so with no next
                // element the Enter key keeps routing.
                if (elementWithFocus.MoveFocus(request)) e.Handled = true;
            }
        }

        /// <summary>
        /// Enter opens the combo popup. The event is not marked handled.
        /// </summary>
        private void ComboBoxEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ComboBoxEdit cb = (ComboBoxEdit)sender;
                cb.ShowPopup();
            }
        }

        /// <summary>
        /// Reads the logical focus recorded for devicesSettingsTab, not the current keyboard focus,
        /// and moves it to the next element. Nothing happens when that scope has no recorded focus.
        /// </summary>
        void SetFocusedElementCB()
        {
            FocusNavigationDirection focusDirection = FocusNavigationDirection.Next;

            //MoveFocus takes a TraveralReqest as its argument.
            TraversalRequest request = new TraversalRequest(focusDirection);

            UIElement elementWithFocus = (UIElement)FocusManager.GetFocusedElement(this.devicesSettingsTab);


            if (elementWithFocus != null)
                elementWithFocus.MoveFocus(request);

        }

        private void DeviceSettingsItems_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                string s = ((SpinEdit)sender).Text;
             

                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    if (s.Contains('.'))
                        s = s.Replace('.', ',');
                }
                else
                {
                    if (s.Contains(','))
                        s = s.Replace(',', '.');
                }

                var value = Convert.ToDouble(s);

                // Editors whose name contains "ezspeed" keep 2 decimals under Metric speed units
                // and 3 decimals otherwise. All other editors keep 2 decimals. AwayFromZero rounds
                // a midpoint upward in magnitude, so 0.125 becomes 0.13.
                if (((SpinEdit)sender).Name.Contains("ezspeed"))
                {
                    if (App.SessionSettings.SpeedUnits == mainData.UnitsOfMeasurement_Legacy.Metric)
                    {
                         value = Math.Round(value, 2, MidpointRounding.AwayFromZero);

                    }
                    else
                    {
                        value = Math.Round(value, 3, MidpointRounding.AwayFromZero);
                    }
                }
                else
                {
                    value = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                }

                ((SpinEdit)sender).Text = value.ToString();

            }
            catch
            {

            }

            // Runs whether or not parsing succeeded. It records the element as logical focus of
            // devicesSettingsTab, which SetFocusedElement and SetFocusedElementCB later read.
            // Marking the event handled stops it from routing further.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;

            FocusManager.SetFocusedElement(this.devicesSettingsTab, elementWithFocus);
            
            e.Handled = true;

        }

        /// <summary>
        /// Refocuses the recorded element only when it differs from lastRefocusedElement and is not
        /// null. If the same element is recorded twice in a row, it is focused only the first time.
        /// </summary>
        void SetFocusedElement()
        {
            var focusedElement = FocusManager.GetFocusedElement(this.devicesSettingsTab);
           

            if (lastRefocusedElement != focusedElement)
            {
                if (focusedElement != null)
                {
                    lastRefocusedElement = focusedElement;
                    focusedElement.Focus();
                }
            }
        }

        /// <summary>
        /// Moves focus on only when the string form of the selected item's value equals the string
        /// form of the edit value. A null value throws inside the try, and the exception is
        /// swallowed, so focus stays put.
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
            catch
            {

            }

        }


        /// <summary>
        /// Works from the session setting rather than the editor's value. It clamps the setting to
        /// the range 0–99.99: decimal(9999,0,0,false,2) is 99.99, so 120 becomes 99.99 and -3
        /// becomes 0. The clamped value is written back to both the editor and the setting.
        /// </summary>
        private async void ezenergyMaxAngleEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newVal = App.SessionSettings.EzEnergyMaBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyMaxAngleEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyMaBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyMaxAngleEditor.Value = new decimal(0);
                App.SessionSettings.EzEnergyMaBase = newVal;
            }

            // Only devices that are both Connected and of type EZSpeed receive the value. Each
            // device is awaited in turn with a 500 ms pause, so three such devices take about 1.5
            // s before focus is restored.
            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {
                    // The value is set on the device before SendTolerances transmits it.
                    this.mainViewModel.Connect.Select(dev).SetMaxAngle(App.SessionSettings.EzEnergyMaBase);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            SetFocusedElement();

            // The chart line is updated last, from the clamped setting.
            maxAngleEnergyLine.Value = App.SessionSettings.EzEnergyMaBase;
       
        }

        /// <summary>
        /// Uses the same clamping and per-device send pattern as the other LostFocus handlers, but
        /// through SetAngleforSpeed. Afterwards it refreshes measurementGrid instead of moving a
        /// chart line.
        /// </summary>
        private async void ezenergyMultimodeEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newVal = App.SessionSettings.EzEnergyMmAngleBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                // This handler clamps the multimode angle and writes the clamped value back into
                // the multimode editor.
                ezEnergyMultimodeEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyMmAngleBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezEnergyMultimodeEditor.Value = new decimal(0);
                App.SessionSettings.EzEnergyMmAngleBase = newVal;
            }
            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {
                    this.mainViewModel.Connect.Select(dev).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            measurementGrid.RefreshData();

            SetFocusedElement();
        }

        /// <summary>
        /// mval starts from ezenergyRadiusEditor_LastValidValue and replaces a session radius that
        /// is zero or below.
        /// </summary>
        private async void ezenergyRadiusEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal mval = ezenergyRadiusEditor_LastValidValue;
            if (mval <= 0)
            {
                if (mval > new decimal(9999, 0, 0, false, 3))
                {
                    mval = new decimal(10, 0, 0, false, 1);
                }
            }
            // Clamps the setting to the range 0.01–9.999. For example, 12 becomes 9.999
            // (decimal(9999,0,0,false,3)), 0.004 becomes 0.01 (decimal(1,0,0,false,2)), and -1
            // becomes the last valid value. The order of the checks matters: the <= 0 case must
            // come before the < 0.01 case.
            var newVal = App.SessionSettings.EzEnergyRaBase;

            if (newVal > 9.999)
            {
                newVal = 9.999;
                ezenergyRadiusEditor.Value = new decimal(9999, 0, 0, false, 3);
                App.SessionSettings.EzEnergyRaBase = newVal;
            }
            
            else if (newVal <= 0)
            {
                newVal = (double)mval;

                ezenergyRadiusEditor.Value = mval;
                App.SessionSettings.EzEnergyRaBase = newVal;
            }
            
            else if (newVal < 0.01)
            {
                newVal = 0.01;
                ezenergyRadiusEditor.Value = new decimal(1, 0, 0, false, 2);
                App.SessionSettings.EzEnergyRaBase = newVal;
            }


            // Writes the setting back to the editor on every path, so the editor always shows the
            // stored radius even when nothing was clamped.
            ezenergyRadiusEditor.Value = (decimal)(App.SessionSettings.EzEnergyRaBase);
            
            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {
                    this.mainViewModel.Connect.Select(dev).SetRadiusofCurvature(App.SessionSettings.EzEnergyRaBase);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            // Focus is restored before the grid refresh and the speed chart update.
            SetFocusedElement();

            measurementGrid.RefreshData();

            UpdateSpeedCharts();
        }

        /// <summary>
        /// Clamps the setting to the range 0–99.99 like the other tolerance editors, then sends it
        /// to each connected EZSpeed device.
        /// </summary>
        private async void ezenergyUpperToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            var newVal = App.SessionSettings.EzEnergyUtBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyUpperToleranceEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyUtBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyUpperToleranceEditor.Value = new decimal(0);
                App.SessionSettings.EzEnergyUtBase = newVal;
            }
            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {
                    // Only the value sent to the device is truncated to two decimals, and the
                    // stored setting keeps full precision. For example, 12.349 is sent as 12.34.
                    // Whole numbers skip the truncation because temp % 1 is 0.
                    var temp = App.SessionSettings.EzEnergyUtBase;
                    if (temp % 1 > 0)
                        temp = Math.Truncate(temp * 100) / 100;
                    this.mainViewModel.Connect.Select(dev).SetUpperTolerance(temp);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            SetFocusedElement();

            // The chart line uses the untruncated setting, not the value sent to the device.
            upperToleranceEnergyLine.Value = App.SessionSettings.EzEnergyUtBase;
        }

        /// <summary>
        /// Follows the same clamp, truncate and send sequence as the upper tolerance handler, using
        /// SetUpperWarning and the upper warning editor.
        /// </summary>
        private async void ezenergyUpperWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {

            var newVal = App.SessionSettings.EzEnergyUwBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyUpperWarningToleranceEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyUwBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyUpperWarningToleranceEditor.Value = new decimal(0);
                App.SessionSettings.EzEnergyUwBase = newVal;
            }
            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {
                    // Truncates toward zero to two decimals for the device only, so 5.678 is sent
                    // as 5.67.
                    var temp = App.SessionSettings.EzEnergyUwBase;
                    if (temp % 1 > 0)
                        temp = Math.Truncate(temp * 100) / 100;
                    this.mainViewModel.Connect.Select(dev).SetUpperWarning(temp);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            SetFocusedElement();

            upperWarningEnergyLine.Value = App.SessionSettings.EzEnergyUwBase;
        }

        /// <summary>
        /// Follows the same clamp, truncate and send sequence, using SetLowerWarning and the lower
        /// warning editor.
        /// </summary>
        private async void ezenergyLowerWarningEditor_LostFocus(object sender, RoutedEventArgs e)
        {

            var newVal = App.SessionSettings.EzEnergyLwBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyLowerWarningToleranceEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyLwBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyLowerWarningToleranceEditor.Value = new decimal(0);
                App.SessionSettings.EzEnergyLwBase = newVal;
            }

            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {

                    var temp = App.SessionSettings.EzEnergyLwBase;
                    if (temp % 1 > 0)
                        temp = Math.Truncate(temp * 100) / 100;
                    this.mainViewModel.Connect.Select(dev).SetLowerWarning(temp);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            SetFocusedElement();

            lowerWarningEnergyLine.Value = App.SessionSettings.EzEnergyLwBase;

        }

        /// <summary>
        /// Follows the same clamp, truncate and send sequence, using SetLowerTolerance. Unlike the
        /// other tolerance handlers, it also marks the event handled before restoring focus.
        /// </summary>
        private async void ezenergyLowerToleranceEditor_LostFocus(object sender, RoutedEventArgs e)
        {

            var newVal = App.SessionSettings.EzEnergyLtBase;
            if (newVal > 99.99)
            {
                newVal = 99.99;
                ezenergyLowerToleranceEditor.Value = new decimal(9999, 0, 0, false, 2);
                App.SessionSettings.EzEnergyLtBase = newVal;
            }
            else if (newVal < 0)
            {
                newVal = 0;
                ezenergyLowerToleranceEditor.Value = new decimal(0);
                App.SessionSettings.EzEnergyLtBase = newVal;
            }

            foreach (var dev in this.mainViewModel.Connect.Devices)
            {
                if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                {
                    var temp = App.SessionSettings.EzEnergyLtBase;
                    if (temp % 1 > 0)
                        temp = Math.Truncate(temp * 100) / 100;
                    this.mainViewModel.Connect.Select(dev).SetLowerTolerance(temp);

                    EnableSpinnyGif(true);

                    this.mainViewModel.Connect.Select(dev).SendTolerances();

                    await System.Threading.Tasks.Task.Delay(500);

                    EnableSpinnyGif(false);

                    Console.WriteLine(dev.Name);
                }
            }

            e.Handled = true;
            SetFocusedElement();

            lowerTolerenceEnergyLine.Value = App.SessionSettings.EzEnergyLtBase;

        }
        /// <summary>
        /// Reads the checked state from e.Source as a ToggleButton. The spinner stays on for the
        /// whole device loop rather than once per device, and it is cleared only after all sends
        /// have finished.
        /// </summary>
        private async void energyGapModeDisableCheckBoxClick(object sender, RoutedEventArgs e)
        {
            EnableSpinnyGif(true);

            // When checked, the gap editor is disabled before sending, each connected EZSpeed
            // device receives a gap tolerance of 0, and the disabled flag is stored.
            if (((System.Windows.Controls.Primitives.ToggleButton)e.Source).IsChecked == true)
            {
                ezenergyGapToleranceEditor.IsEnabled = false;
                foreach (var dev in this.mainViewModel.Connect.Devices)
                {
                    if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                    {
                        this.mainViewModel.Connect.Select(dev).SetGapTolerance(00);
                        this.mainViewModel.Connect.Select(dev).SendGapTolerance();

                        await System.Threading.Tasks.Task.Delay(500);
                    }
                }

                App.SessionSettings.EzEnergyGapModeDisabled = true;
            }

            else
            {

                foreach (var dev in this.mainViewModel.Connect.Devices)
                {
                    if (dev.Status == mainData.InitializationStatus.Connected && dev.Type == mainData.DeviceType.EZSpeed)
                    {
                        // When unchecked, each device receives the stored gap tolerance after it
                        // has been passed through ConvertandRoundTolerance for that device. The
                        // editor is re-enabled and the flag cleared only after all sends complete.
                        this.mainViewModel.Connect.Select(dev).SetGapTolerance(ConvertandRoundTolerance(dev, App.SessionSettings.EzEnergyGtBase));
                        this.mainViewModel.Connect.Select(dev).SendGapTolerance();

                        await System.Threading.Tasks.Task.Delay(500);
                    }
                }

                ezenergyGapToleranceEditor.IsEnabled = true;
                App.SessionSettings.EzEnergyGapModeDisabled = false;
            }

            EnableSpinnyGif(false);

            // Runs after the flag has been written, in either branch.
            UpdateEnergyChartLines();
            

        }








        #endregion

        #region Make Nominal Force




        #endregion

        #region Make Nominal Displacement
      

        #endregion

        #region Make Nominal Angle
       

        #endregion

        #region Data Swap Area
       


        #endregion


    }
}
