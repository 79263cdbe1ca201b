/*
 * Handles the ribbon buttons that download curve data from the connected measuring devices and
 * start a manual recording, plus the handlers that reset chart zoom and redraw a chart when a
 * selector changes. The download handler checks the license, the active location and which device
 * type measured last, then wraps DownloadData between StopDeviceTrigger and AllowDeviceTrigger on
 * every selected device. The record handler sets IsManual and opens a modal countdown window. When
 * that window closes, CountdownClosed clears IsManual, graphs the newest filtered measurement and
 * hides the progress overlay. UI changes go through Application.Current.Dispatcher.
 */
namespace Audit
{
    using DevExpress.Mvvm.Native;
    using DevExpress.Garsator.Bars;
    using DevExpress.Garsator.Charts;
    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.Docking;
    using DevExpress.Garsator.Ribbon;
    using CalvoMex;
    using CalvoMex.DRM;
    using CalvoMex.EZAnything;
    using CalvoMex.EZAnything.Data;
    using CalvoMex.EZAnything.Data.Models;
    using MahApps.Metro.Controls;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Checks run in a fixed order: the NextGen license feature, then a location list with an
        /// active entry, then at least one qualifying device. Each failed check reports in its own
        /// way: a message box for the license, status text for no active location, and AlertQueue
        /// entries for device and measurement problems.
        /// </summary>
        private async void downloadDataButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (listLicTypes.Contains(AuditFeature.NextGen))
            {
                // A null location view model or location list returns with no message. A list with
                // no active entry sets the "No active door" status instead.
                if (mainViewModel.LocationViewModel == null) return;
                if (mainViewModel.LocationViewModel.Locations == null) return;
                if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                {

                    // Only EZEnergy, EZPressure, Energy2 and ForcePod devices count, and only
                    // those with an active session and at least one measurement in the current
                    // session. The matches are copied into a new list once, here.
                    List<EZSimpleDevice> connecteddevices = new List<EZSimpleDevice>(mainViewModel.Connect.Devices.Where(m =>
                        m.SessionActive
                        && (m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZPressure || m.Type == DeviceType.Energy2 || m.Type == DeviceType.ForcePod)
                        && m.CurSessionMeasurements.Count > 0));

                    if (connecteddevices.Count > 0)
                    {

                        List<EZSimpleDevice> devices = new List<EZSimpleDevice>();

                        // Ordering by each device's last current-session timestamp makes
                        // devices.Last() the device that measured most recently. Example:
                        // EZPressure last measured at 10 s and EZEnergy at 14 s, so the EZEnergy
                        // branch is chosen.
                        devices.AddRange(connecteddevices.Where(m => m.CurSessionMeasurements != null && m.CurSessionMeasurements.Count > 0).OrderBy(m => m.CurSessionMeasurements.Last().TimeStamp));
                        // The branch depends on the type of the most recent device, and each
                        // branch needs a non-empty CompleteMeasurements. Comparing the last
                        // complete measurement's Id with LastDownloadedCurve stops the same curve
                        // from downloading twice. Here that check is nested, so a repeat gets its
                        // own alert. The other branches put it in the condition, so a repeat for
                        // them falls to the final else.
                        if (devices.Last().Type == DeviceType.EZEnergy && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0)
                        {
                            if ((mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id != mainViewModel.LastDownloadedCurve))
                            {

                                // The mode is read from the first active EZEnergy device in the
                                // list, not necessarily devices.Last(). Manual, Standalone and
                                // ChangeRequest are accepted. Any other mode queues an alert and
                                // downloads nothing.
                                if (devices.Where(m => m.Type == DeviceType.EZEnergy && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Manual || devices.Where(m => m.Type == DeviceType.EZEnergy && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Standalone || (devices.Where(m => m.Type == DeviceType.EZEnergy && m.SessionActive).FirstOrDefault().Mode == DeviceMode.ChangeRequest))
                                {
                                    // Triggers stop on every device in the list, not only the
                                    // EZEnergy one, so none can start a new measurement during
                                    // DownloadData. AllowDeviceTrigger runs only after the awaited
                                    // download completes without throwing.
                                    devices.ForEach(d => mainViewModel.Connect.Select(d).StopDeviceTrigger());
                                    await DownloadData();
                                    devices.ForEach(d => mainViewModel.Connect.Select(d).AllowDeviceTrigger());
                                }

                                else
                                {
                                    // A mode mismatch leaves all device triggers untouched.
                                    AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "This operation can not be performed in this mode", ButtonOptions = MessageBoxButton.OK });
                                }
                            }

                            else
                            {
                                // Reached only when the last complete measurement's Id equals
                                // LastDownloadedCurve.
                                AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "Graphs for this measurement have already been downloaded", ButtonOptions = MessageBoxButton.OK });
                            }

                        }
                        else if (devices.Last().Type == DeviceType.EZPressure && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0 && (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id != mainViewModel.LastDownloadedCurve))
                        {
                            // The pressure download requires the first active EZPressure device to
                            // be in DeviceMode.Pressure.
                            if (devices.Where(m => m.Type == DeviceType.EZPressure && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Pressure)
                            {
                                devices.ForEach(d => mainViewModel.Connect.Select(d).StopDeviceTrigger());
                                await DownloadData();
                                devices.ForEach(d => mainViewModel.Connect.Select(d).AllowDeviceTrigger());
                            }

                            else
                            {
                                AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "This Pressure Operation Can Not Be Performed In This Mode", ButtonOptions = MessageBoxButton.OK });
                            }

                        }

                        else if (devices.Last().Type == DeviceType.ForcePod && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0 && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id != mainViewModel.LastDownloadedCurve)
                        {
                            // ForcePod downloads require DeviceMode.PinchTool.
                            if (devices.Where(m => m.Type == DeviceType.ForcePod && m.SessionActive).FirstOrDefault().Mode == DeviceMode.PinchTool)
                            {
                                devices.ForEach(d => mainViewModel.Connect.Select(d).StopDeviceTrigger());
                                await DownloadData();
                                devices.ForEach(d => mainViewModel.Connect.Select(d).AllowDeviceTrigger());
                            }

                            else
                            {
                                AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "This operation can not be performed in this mode", ButtonOptions = MessageBoxButton.OK });
                            }

                        }

                        else if (devices.Last().Type == DeviceType.Energy2 && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements != null && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0 && mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id != mainViewModel.LastDownloadedCurve)
                        {

                            // Energy2 devices require the matching DeviceMode.Energy2.
                            if (devices.Where(m => m.Type == DeviceType.Energy2 && m.SessionActive).FirstOrDefault().Mode == DeviceMode.Energy2)
                            {
                                devices.ForEach(d => mainViewModel.Connect.Select(d).StopDeviceTrigger());

                                await DownloadData();
                                devices.ForEach(d => mainViewModel.Connect.Select(d).AllowDeviceTrigger());
                            }
                            else
                            {
                                AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "This operation can not be performed in this mode", ButtonOptions = MessageBoxButton.OK });
                            }
                        }
                        else
                        {
                            // This branch is reached when the most recent device's curve was
                            // already downloaded. It is also reached when CompleteMeasurements is
                            // null or empty.
                            AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "Graphs for this measurement have already been downloaded", ButtonOptions = MessageBoxButton.OK });
                        }
                    }

                    else if (connecteddevices.Count == 0 )
                    {
                        // No device had both an active session and current-session measurements.
                        AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "No curve data to graph.", ButtonOptions = MessageBoxButton.OK });
                    }

                    else
                    {
                        AlertQueue.Enqueue(new MainWindow.AlertInfo() { Title = "Attention", Caption = "Can not graph. Measurement is in progress", ButtonOptions = MessageBoxButton.OK });
                    }

                }
                else
                    SetStatusText(WarningColor, "No active door");
            }
            else
                DXMessageBox.Show("Your license does not support this action.  Please contact CalvoMex if you are interested in this feature");
        }

        /// <summary>
        /// This device filter differs from the download one: it needs InitializationStatus.OK and
        /// does not check the session or the measurement count. It also needs an active location
        /// before manual mode starts.
        /// </summary>
        private async void recordDataButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<EZSimpleDevice> devices = mainViewModel.Connect.Devices.Where((m) => (m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZPressure || m.Type == DeviceType.Energy2 || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.OK).ToList();
            if (mainViewModel.LocationViewModel.Locations.Any((m) => m.IsActive))
            {
                if (devices.Count > 0)
                {
                    countdownWin = new CountDownWindow(mainViewModel, this);
                    // The Closed handler is attached before ShowDialog, which blocks until the
                    // countdown window closes, so CountdownClosed runs after every countdown.
                    // IsManual stays true while the dialog is open and is cleared in
                    // CountdownClosed.
                    countdownWin.Closed += CountdownClosed;
                    IsManual = true;
                    countdownWin.ShowDialog();
                }
                else
                {
                    // Unchecks recordDataButton so the toggle does not stay pressed when manual
                    // mode cannot start.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SetStatusText(WarningColor, "No devices connected. Please connect a device before going into manual mode");
                        this.recordDataButton.IsChecked = false;
                    });
                }
            }
            else
            {
                // Same reset of the toggle, this time because no location is active.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SetStatusText(WarningColor, "No door active. Please select door before going into manual mode");
                    this.recordDataButton.IsChecked = false;
                });
            }
        }

        /// <summary>
        /// Runs when the countdown window closes. It shows the progress overlay, clears IsManual
        /// and graphs the last filtered measurement, then updates the NextGen series if needed and
        /// hides the graph through HideorShowGraphFromMeasurements(false). Exceptions are caught
        /// and ignored. The overlay is collapsed afterwards in either case.
        /// </summary>
        public async void CountdownClosed(object sender, EventArgs e)
        {
            try
            {

                Application.Current.Dispatcher.Invoke(() =>
                {
                    progressControl.Visibility = Visibility.Visible;
                    progressTextblock.Text = "Downloading... Please Wait";
                });
                IsManual = false;

                // With no filtered measurements, graphing is skipped, but the graph is still
                // hidden and the overlay collapsed.
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Count() != 0)
                {
                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().HasCurveData )
                    {
                        // ShowCurve is set before GraphCurvesAsync runs with the measurement's Id.
                        // The continuation can run off the UI thread, so UpdateCharts is sent to
                        // the dispatcher. Awaiting the ContinueWith task waits for that
                        // synchronous Invoke, so the charts are updated before the NextGen check.
                        mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().ShowCurve = true;
                        await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().Id).ContinueWith(t =>
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                UpdateCharts();

                            });

                        });
                    }
                    // This check is independent of HasCurveData. It runs whenever the last
                    // filtered measurement holds any NextGen entry.
                    if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Last().Measurements.Any(x => x.Type == MeasurementType.NextGen))
                    {
                        UpdateAllCurveSeries();
                    }
                }
                HideorShowGraphFromMeasurements(false);

            }
            catch (Exception)
            {
            }
            // Sits outside the try, so the overlay is collapsed at Background priority after
            // success or a swallowed exception.
            Application.Current.Dispatcher.Invoke(() => progressControl.Visibility = Visibility.Collapsed, DispatcherPriority.Background);
        }

        /// <summary>
        /// Looks up the manual progress bar and its text by name on the application's main window.
        /// It starts them full at max for UpdateProgress to count down. Example: max 5 shows 5, and
        /// three decrementing updates show 2. If either control is missing, nothing changes.
        /// </summary>
        private void SetupProgess(int max)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                System.Windows.Controls.ProgressBar manual = (System.Windows.Controls.ProgressBar)Application.Current.MainWindow.FindName("manualProgressBar");
                System.Windows.Controls.TextBlock txt = (System.Windows.Controls.TextBlock)Application.Current.MainWindow.FindName("manualBarTextBlock");
                if (manual != null && txt != null)
                {
                    manual.Maximum = max;
                    manual.Value = max;
                    txt.Text = manual.Value.ToString();
                }
            });
        }

        /// <summary>
        /// With decrement false, only the text is refreshed from the current value. WPF coerces a
        /// ProgressBar's Value to at least Minimum, so repeated decrements stop there. Any
        /// exception is ignored.
        /// </summary>
        private void UpdateProgress(bool decrement, string text)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    System.Windows.Controls.ProgressBar manual = (System.Windows.Controls.ProgressBar)Application.Current.MainWindow.FindName("manualProgressBar");
                    System.Windows.Controls.TextBlock txt = (System.Windows.Controls.TextBlock)Application.Current.MainWindow.FindName("manualBarTextBlock");
                    if (manual != null && txt != null)
                    {
                        if (decrement)
                            manual.Value--;
                        txt.Text = manual.Value.ToString();
                    }
                });
            }
            catch { }
        }

        /// <summary>
        /// Resets to automatic range the energy/force and pressure axes and speedAxis. Every reset
        /// button calls this, so each one also resets these shared charts.
        /// </summary>
        private void ZoomOutInGraphs()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Axis2D energyForceDiagram_X = energyForceDiagram.ActualAxisX;
                Axis2D energyForceDiagram_Y = energyForceDiagram.ActualAxisY;
                Axis2D pressureDiagram_X = pressureDiagram.ActualAxisX;
                Axis2D pressureDiagram_Y = pressureDiagram.ActualAxisY;
                energyForceDiagram_X.ActualVisualRange.SetAuto();
                energyForceDiagram_Y.ActualVisualRange.SetAuto();
                pressureDiagram_X.ActualVisualRange.SetAuto();
                pressureDiagram_Y.ActualVisualRange.SetAuto();
                speedAxis.VisualRange.SetAuto();
            });
        }

        /// <summary>
        /// Dispatcher.Invoke called from the UI thread runs the delegate at once, on the same
        /// thread.
        /// </summary>
        private void btnResetAngleCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ZoomOutInGraphs();
            });
        }

        /// <summary>
        /// ZoomOutInGraphs resets the pressure axes as well, so they are reset twice here.
        /// </summary>
        private void btnResetPressureCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            Axis2D pressureDiagram_X = this.pressureDiagram.ActualAxisX;
            Axis2D pressureDiagram_Y = this.pressureDiagram.ActualAxisY;
            pressureDiagram_X.ActualVisualRange.SetAuto();
            pressureDiagram_Y.ActualVisualRange.SetAuto();
            ZoomOutInGraphs();
        }

        private void btnResetForceCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            Axis2D energyForceDiagram_X = this.energyForceDiagram.ActualAxisX;
            Axis2D energyForceDiagram_Y = this.energyForceDiagram.ActualAxisY;
            energyForceDiagram_X.ActualVisualRange.SetAuto();
            energyForceDiagram_Y.ActualVisualRange.SetAuto();
            ZoomOutInGraphs();
        }

        /// <summary>
        /// The secondary Y axes also return to automatic range. ZoomOutInGraphs does not cover the
        /// NextGen diagram, so this is the only place its axes are reset.
        /// </summary>
        private void btnResetNextGenCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            Axis2D nextGenDiagram_X = this.nextGenDiagram.ActualAxisX;
            Axis2D nextGenDiagram_Y = this.nextGenDiagram.ActualAxisY;
            nextGenDiagram_X.ActualVisualRange.SetAuto();
            nextGenDiagram_Y.ActualVisualRange.SetAuto();

            foreach (var secondaryAxis in this.nextGenDiagram.SecondaryAxesY)
            {
                secondaryAxis.ActualVisualRange.SetAuto();
            }
            ZoomOutInGraphs();
        }

        /// <summary>
        /// The pinch axes are reset only here, then the shared charts through ZoomOutInGraphs.
        /// </summary>
        private void btnResetPinchCurveZoom_Click(object sender, RoutedEventArgs e)
        {
            Axis2D pinchForceDiagram_X = this.pinchForceDiagram.ActualAxisX;
            Axis2D pinchForceDiagram_Y = this.pinchForceDiagram.ActualAxisY;
            pinchForceDiagram_X.ActualVisualRange.SetAuto();
            pinchForceDiagram_Y.ActualVisualRange.SetAuto();
            ZoomOutInGraphs();
        }

        /// <summary>
        /// Skips the redraw while ezenergyEnergyForceChart is null. The tab switch is queued at
        /// Background priority, so it runs after the series and chart update.
        /// </summary>
        private void cmbangletime_changed(object sender, SelectionChangedEventArgs e)
        {
            if (ezenergyEnergyForceChart != null)
            {
                UpdateEnergyCurveSeries();
                UpdateCharts();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    graphTabControl.SelectedItem = energyCurveGraphTab;
                }, DispatcherPriority.Background);
            }
        }
        /// <summary>
        /// Same pattern for the NextGen chart: rebuild its series, refresh charts, then switch to
        /// nextGenGraphTab.
        /// </summary>
        private void cmbNextGenDimension_changed(object sender, SelectionChangedEventArgs e)
        {
            if (nextGenChart != null)
            {
                UpdateNextGenCurveSeries();
                UpdateCharts();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    graphTabControl.SelectedItem = nextGenGraphTab;
                }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Same pattern for the pinch chart, ending on pinchgraphtab.
        /// </summary>
        private void cmbPinchDimension_changed(object sender, SelectionChangedEventArgs e)
        {
            if (ezPinchForceChart != null)
            {
                UpdatePinchCurveSeries();
                UpdateCharts();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    graphTabControl.SelectedItem = pinchgraphtab;
                }, DispatcherPriority.Background);
            }
        }
    }
}
