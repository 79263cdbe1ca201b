/*
 * Handles the main window's ribbon and chart-panel events for manual measurement work. It
 * downloads curve graphs from connected force and pressure devices, runs a countdown-driven manual
 * recording, and refreshes the charts once that countdown window closes. The download handler
 * checks several gates in order: the licensed feature, an active location, and devices with
 * measurements in the current session. It then lets the most recently measured device's type and
 * mode decide whether to pause device triggers around DownloadData. The remaining helpers drive a
 * progress bar looked up by name and reset chart zoom ranges. They also keep four peak and four
 * vacuum constant lines in step with the pressure graph data and the session settings, where
 * picked series colours and line visibility are stored too.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.ViewModels;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using DevExpress.Garsator.Charts;
using MoreLinq;
using DevExpress.Garsator.Printing;
using DevExpress.DalratraPrinting;
using DevExpress.Mvvm;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Editors;
using Microsoft.Win32;
using CalvoMex.Translate;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        #region Ribbon Event Handlers

        /// <summary>
        /// Checks its gates in order: the MiniManual licence feature, then a non-null location view
        /// model and location list, then at least one active location. A null view model or list
        /// returns silently, while every other failed gate shows an alert, a status message or a
        /// message box.
        /// </summary>
        private async void downloadDataButton_ItemClick(Object sender, ItemClickEventArgs e)
        {
            if (listLicTypes.Contains(AuditFeature.MiniManual))
            {
                if (this.mainViewModel.LocationViewModel == null) return;
                if (this.mainViewModel.LocationViewModel.Locations == null) return;
                if (this.mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                {
                    // Candidates are EasyForceII or Pressure devices whose session is active and
                    // which have at least one measurement in the current session.
                    List<EZSimpleDevice> connecteddevices = new List<EZSimpleDevice>(mainViewModel.Connect.Devices.Where(m => m.SessionActive && (m.Type == DeviceType.EasyForceII || m.Type == DeviceType.Pressure) && m.CurSessionMeasurements.Count > 0));
                    
                    if (connecteddevices.Count > 0)
                    {
                        List<EZSimpleDevice> devices = new List<EZSimpleDevice>();
                        // Sorts ascending by the timestamp of each device's latest measurement, so
                        // devices.Last() is the device measured most recently and its type picks
                        // the branch below. For example, a force device last measured at 10:00:05
                        // and a pressure device at 10:00:09 lead to the pressure branch.
                        devices.AddRange(connecteddevices.Where(m => m.CurSessionMeasurements != null && m.CurSessionMeasurements.Count > 0).OrderBy(m => m.CurSessionMeasurements.Last().TimeStamp));
                        // A download happens only when the newest complete measurement's Id
                        // differs from LastDownloadedCurve, so clicking again after a download
                        // reaches the "already downloaded" alert.
                        if (devices.Last().Type == DeviceType.EasyForceII && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0 && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id != mainViewModel.LastDownloadedCurve)
                        {
                            // Force devices may download only in Download, Start or Stop mode. The
                            // mode checked belongs to the first session-active EasyForceII in the
                            // sorted list.
                            if (devices.Where(m => m.Type == DeviceType.EasyForceII && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Download || devices.Where(m => m.Type == DeviceType.EasyForceII && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Start || devices.Where(m => m.Type == DeviceType.EasyForceII && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Stop)
                            {
                                // Triggers on every candidate device are stopped before the
                                // awaited download and allowed again after it, so devices are held
                                // from triggering while curves are transferred.
                                devices.ForEach(d => mainViewModel.Connect.Select(d).StopDeviceTrigger());
                                await DownloadData();
                                devices.ForEach(d => mainViewModel.Connect.Select(d).AllowDeviceTrigger());
                            }
                            else
                            {
                                AlertQueue.Enqueue(new AlertInfo { Title = "Attention", Caption = "This operation can not be performed in this mode", ButtonOptions = MessageBoxButton.OK });
                            }
                        }
                        else if (devices.Last().Type == DeviceType.Pressure && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0 && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id != mainViewModel.LastDownloadedCurve)
                        {
                            // Pressure devices, unlike force devices, may download only in Ready
                            // mode.
                            if (devices.Where(m => m.Type == DeviceType.Pressure && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Ready)
                            {
                                devices.ForEach(d => mainViewModel.Connect.Select(d).StopDeviceTrigger());
                                await DownloadData();
                                devices.ForEach(d => mainViewModel.Connect.Select(d).AllowDeviceTrigger());
                            }
                            else
                            {
                                AlertQueue.Enqueue(new AlertInfo { Title = "Attention", Caption = "This Pressure Operation Can Not Be Performed In This Mode", ButtonOptions = MessageBoxButton.OK });
                            }
                        }
                        else
                        {
                            AlertQueue.Enqueue(new AlertInfo { Title = "Attention", Caption = "Graphs for this measurement have already been downloaded", ButtonOptions = MessageBoxButton.OK });
                        }
                    }
                    else if (connecteddevices.Count == 0)
                    { 
                        AlertQueue.Enqueue(new AlertInfo { Title = "Attention", Caption = "No Energy or Pressure Measurements To Graph", ButtonOptions = MessageBoxButton.OK });
                    }
                    else
                    {
                        AlertQueue.Enqueue(new AlertInfo { Title = "Attention", Caption = "Can not graph. Measurement is in progress", ButtonOptions = MessageBoxButton.OK });
                    }
                }
                else 
                {
                    // A missing active location is reported in the status bar in the warning
                    // colour rather than through the alert queue.
                    SetStatusText(WarningColor, "No active door");
                }
            }
            else
            {
                // Without the MiniManual feature, a modal message box is shown instead of any
                // device work.
                DXMessageBox.Show("Your license does not support this action.  Please contact CalvoMex if you are interested in this feature");
            }
        }

        /// <summary>
        /// Counts Pressure and EasyForceII devices whose status is Connected; session state does
        /// not matter here. It opens the countdown only when a location is active and at least one
        /// such device exists.
        /// </summary>
        private async void recordDataButton_ItemClick(Object sender, ItemClickEventArgs e)
        {
            List<EZSimpleDevice> devices = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.Pressure || m.Type == DeviceType.EasyForceII) && m.Status == InitializationStatus.Connected).ToList();
            if (this.mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
            {
                if (devices.Count > 0)
                {
                    countdownWin = new CountDownWindow(mainViewModel, this);
                    // CountdownClosed is subscribed before the modal ShowDialog call, so the
                    // graphing work runs as soon as the countdown window closes. IsManual is set
                    // here and cleared again in CountdownClosed.
                    countdownWin.Closed += CountdownClosed;
                    IsManual = true;
                    countdownWin.ShowDialog();                 
                }
                else
                {
                    // Both failure paths uncheck the toggle button, so the ribbon does not show
                    // manual mode as started.
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        SetStatusText(WarningColor, "No devices connected. Please connect a device before going into manual mode");
                        recordDataButton.IsChecked = false;
                    }));                
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    SetStatusText(WarningColor, "No door active. Please select door before going into manual mode");
                    recordDataButton.IsChecked = false;
                }));                
            }
        }

        /// <summary>
        /// Runs after the countdown window closes. It shows the progress overlay, clears IsManual
        /// and graphs only the last filtered measurement. Any exception is swallowed, so the
        /// overlay is always hidden at the end.
        /// </summary>
        public async void CountdownClosed(object sender, EventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    progressControl.Visibility = Visibility.Visible;
                    progressTextblock.Text = "Downloading... Please Wait";
                }));

                this.IsManual = false;
                // Only show results for the last measurement requested
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Count() != 0)
                {
                    // Pressure series names are set from the last measurement before its curves
                    // are graphed.
                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().Measurements.Any(x => x.Type == MeasurementType.Pressure))
                    {
                        SetPressureSeriesNames(mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last());
                    }

                    // The curve is graphed only when the measurement has curve data. ShowCurve is
                    // set first, and then the curves for that measurement's Id are requested.
                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().HasCurveData)
                    {
                        mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().ShowCurve = true;
                        // A ContinueWith continuation may run off the UI thread, so UpdateCharts
                        // is marshalled through the dispatcher. Awaiting the continuation task
                        // means the charts are updated before HideorShowGraphFromMeasurements
                        // runs.
                        await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().Id).ContinueWith(t => { 
                        Application.Current.Dispatcher.Invoke(new Action(() => UpdateCharts()));
                    });
                    }
                }
                HideorShowGraphFromMeasurements(false);
            }
            catch (Exception)
            {
            }
            // Background priority queues the hide behind pending higher-priority dispatcher work
            // such as layout and rendering.
            Application.Current.Dispatcher.Invoke(() => progressControl.Visibility = Visibility.Hidden, DispatcherPriority.Background);
        }

        /// <summary>
        /// Starts the countdown bar full. Maximum and Value are both set to max and the text shows
        /// that value, so max 5 shows a full bar labelled "5". Nothing happens if either named
        /// element is not found on the application's main window.
        /// </summary>
        private void SetupProgess(int max)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                var pb1 = (ProgressBar)Application.Current.MainWindow.FindName("manualProgressBar");
                var tb1 = (TextBlock)Application.Current.MainWindow.FindName("manualBarTextBlock");

                if (pb1 != null && tb1 != null)
                {
                    pb1.Maximum = max;
                    pb1.Value = max;
                    tb1.Text = pb1.Value.ToString();
                }
            }));

        }

        /// <summary>
        /// When decrement is true, lowers the bar by one and mirrors the new value in the text
        /// block. When it is false, only the text is refreshed. After SetupProgess(5), two
        /// decrements show "3". Any exception is ignored.
        /// </summary>
        private void UpdateProgress(bool decrement, String text)
        {
            try
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    var pb1 = (ProgressBar)Application.Current.MainWindow.FindName("manualProgressBar");
                    var tb1 = (TextBlock)Application.Current.MainWindow.FindName("manualBarTextBlock");

                    if (pb1 != null && tb1 != null)
                    {
                        if (decrement)
                        {
                            pb1.Value -= 1;                            
                        }

                        tb1.Text = pb1.Value.ToString();
                    }
                }));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sets the X and Y visual ranges of both diagrams, and the speed axis range, back to
        /// automatic so every chart shows its full data again.
        /// </summary>
        private void ZoomOutInGraphs()
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                energyForceDiagram.ActualAxisX.ActualVisualRange.SetAuto();
                energyForceDiagram.ActualAxisY.ActualVisualRange.SetAuto();
                pressureDiagram.ActualAxisX.ActualVisualRange.SetAuto();
                pressureDiagram.ActualAxisY.ActualVisualRange.SetAuto();
                speedAxis.VisualRange.SetAuto();
            }));
        }

        /// <summary>
        /// Dispatcher.Invoke called on the UI thread runs the delegate inline, so this resets every
        /// chart immediately.
        /// </summary>
        private void btnResetAngleCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                ZoomOutInGraphs();
            }));            
        }

        /// <summary>
        /// Resets the pressure axes, then ZoomOutInGraphs resets every chart, so this button also
        /// resets the force and speed zoom.
        /// </summary>
        private void btnResetPressureCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            pressureDiagram.ActualAxisX.ActualVisualRange.SetAuto();
            pressureDiagram.ActualAxisY.ActualVisualRange.SetAuto();
            ZoomOutInGraphs();
        }

        /// <summary>
        /// As with the pressure button, ZoomOutInGraphs afterwards resets all charts, not only the
        /// force diagram.
        /// </summary>
        private void btnResetForceCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            energyForceDiagram.ActualAxisX.ActualVisualRange.SetAuto();
            energyForceDiagram.ActualAxisY.ActualVisualRange.SetAuto();
            ZoomOutInGraphs();
        }

        /// <summary>
        /// The null check skips the update while the chart field is still unset. This covers
        /// selection events raised during window initialisation, before named elements have been
        /// assigned.
        /// </summary>
        private void cmbangletime_changed(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ezenergyEnergyForceChart != null)
            {
                UpdateCharts();
                // The tab switch runs at Background priority, after pending dispatcher work, so
                // the energy curve tab is shown once UpdateCharts has been dispatched.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    graphTabControl.SelectedItem = energyCurveGraphTab;
                }), DispatcherPriority.Background);
            }
        }
                

        /// <summary>
        /// Applies the stored line visibility first. It then pairs up to four distinct device names
        /// containing "Pressure", in first-seen order, with the four peak/vacuum line slots.
        /// Devices beyond the fourth get no lines, and slots without a device stay hidden.
        /// </summary>
        private void UpdatePressureLineValues()
        {
            TogglePressureLines(App.SessionSettings.PressureLinesVisible);
            List<CurveData> pressures = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.DistinctBy(d => d.DeviceName).Where(d => d.DeviceName.Contains("Pressure")).ToList();
            List<ConstantLine> peaks = new List<ConstantLine>() { pressurePeak1Line, pressurePeak2Line, pressurePeak3Line, pressurePeak4Line }; 
            List<ConstantLine> vacuums = new List<ConstantLine>() { pressureVacuum1Line, pressureVacuum2Line, pressureVacuum3Line, pressureVacuum4Line };
            double peak = 0.0;
            double vacuum = 0.0;

            if (pressures.Any())
            {               
                for (int i = 0; i < 4; i++)
                {
                    if (i < pressures.Count())
                    {
                        if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Any(d => d.DeviceName == pressures[i].DeviceName))
                        {
                            // The peak is the device's largest GraphValue and the vacuum its
                            // smallest; the line positions are set to these raw values.
                            peak = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Where(d => d.DeviceName == pressures[i].DeviceName).MaxBy(d => d.GraphValue).GraphValue;
                            vacuum = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Where(d => d.DeviceName == pressures[i].DeviceName).MinBy(d => d.GraphValue).GraphValue;
                            peaks[i].Value= peak;
                            vacuums[i].Value = vacuum;

                            // Decimal places depend on the unit: none for kgf/cm², one for Torr
                            // and two for every other unit. For example, a peak of 1234.567 in
                            // Torr is labelled "1,234.6" in an invariant-style culture, because
                            // the n format adds group separators.
                            if (App.SessionSettings.PressureUnits == UnitsOfMeasurement.Kgforcepersquarecentimeter)
                            {
                                peaks[i].Title.Content = pressures[i].DeviceName.ToString() + " Peak Pressure: " + string.Format("{0:n0} {1}", peak, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                                vacuums[i].Title.Content = pressures[i].DeviceName.ToString() + " Vacuum Pressure: " + string.Format("{0:n0} {1}", vacuum, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));                               
                            }
                            else if (App.SessionSettings.PressureUnits == UnitsOfMeasurement.Torr)
                            {
                                peaks[i].Title.Content = pressures[i].DeviceName.ToString() + " Peak Pressure: " + string.Format("{0:n1} {1}", peak, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                                vacuums[i].Title.Content = pressures[i].DeviceName.ToString() + " Vacuum Pressure: " + string.Format("{0:n1} {1}", vacuum, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                            }                            
                            else
                            {
                                peaks[i].Title.Content = pressures[i].DeviceName.ToString() + " Peak Pressure: " + string.Format("{0:n2} {1}", peak, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                                vacuums[i].Title.Content = pressures[i].DeviceName.ToString() + " Vacuum Pressure: " + string.Format("{0:n2} {1}", vacuum, Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits));
                            }                            
                        }
                        else
                        {
                            // Without data for this device the labels carry only the device name,
                            // and the line values keep whatever they held before.
                            peaks[i].Title.Content = pressures[i].DeviceName + " Peak Pressure";
                            vacuums[i].Title.Content = pressures[i].DeviceName + " Vacuum Pressure";
                        }  
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same distinct, first-seen ordering as UpdatePressureLineValues, so slot i
        /// always matches the same device's labels. Slots with no device are hidden whatever show
        /// is.
        /// </summary>
        private void TogglePressureLines(bool show)
        {
            List<CurveData> pressures = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.DistinctBy(d => d.DeviceName).Where(d => d.DeviceName.Contains("Pressure")).ToList();
           
            List<ConstantLine> peaks = new List<ConstantLine>() { pressurePeak1Line, pressurePeak2Line, pressurePeak3Line, pressurePeak4Line };
            List<ConstantLine> vacuums = new List<ConstantLine>() { pressureVacuum1Line, pressureVacuum2Line, pressureVacuum3Line, pressureVacuum4Line };

            

            for (int i = 0; i < 4; i++)
            {
                if (i < pressures.Count())
                {
                    peaks[i].Visible = show;
                    vacuums[i].Visible = show;
                }
                else
                {
                    peaks[i].Visible = false;
                    vacuums[i].Visible = false;
                }
            }

            // Persisting the flag lets UpdatePressureLineValues reapply the same visibility after
            // new data is graphed.
            App.SessionSettings.PressureLinesVisible = show;
        }

        private void pressureSeries1ColorPicker_ColorChanged(object sender, RoutedEventArgs e)
        {
            // Stores the picked colour's string form in session settings, one setting per pressure
            // series slot.
            App.SessionSettings.PressureSeries1Color = pressureSeries1ColorPicker.Color.ToString();
        }

        private void pressureSeries2ColorPicker_ColorChanged(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.PressureSeries2Color = pressureSeries2ColorPicker.Color.ToString();
        }

        private void pressureSeries3ColorPicker_ColorChanged(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.PressureSeries3Color = pressureSeries3ColorPicker.Color.ToString();
        }

        private void pressureSeries4ColorPicker_ColorChanged(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.PressureSeries4Color = pressureSeries4ColorPicker.Color.ToString();
        }

        private void togglePressureLinesCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            TogglePressureLines(true);
            // UpdateLayout forces the chart to re-measure immediately, so the visibility change
            // shows without waiting for the next layout pass.
            ezPressureChart.UpdateLayout();
        }

        private void togglePressureLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking hides every slot and saves false, so later refreshes keep the lines
            // hidden.
            TogglePressureLines(false);
            ezPressureChart.UpdateLayout();
        }
        #endregion
    }
}
