/*
 * Runs a timed measurement dialog for ready EZPressure and EZEnergy devices. The constructor puts
 * each device into auto data-session mode and picks a countdown length. The start button triggers
 * manual mode and runs a one-second countdown, and reaching zero or pressing stop asks the main
 * view model to download the last data. A second one-second timer polls the view model's
 * DownloadIsReady flag to switch the stop-download button and reset the display, and the
 * stop-download button runs a full manual download while polling Downloading. Both timers fire on
 * thread-pool threads, so control changes go through the application dispatcher, and closing ends
 * each device's session and restores its configured mode, units and configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using DevExpress.Garsator.Core;
using Microsoft.Win32;
using CalvoMex.EZAnything.Data.Models;

namespace Audit
{
    /// <summary>
    /// Interaction logic for CountDownWindow.xaml
    /// </summary>
    public partial class CountDownWindow : DXWindow
    {
        /// <summary>
        /// Ticks the countdown down one second at a time. It runs only from start until zero or
        /// stop, and its Enabled state tells CheckIfDownloadReady whether a countdown is in
        /// progress.
        /// </summary>
        public System.Timers.Timer timer = new System.Timers.Timer(1000);
        /// <summary>
        /// Polls every second for a finished download. Both constructors start it, and a manual
        /// download pauses it so that it cannot re-enable buttons partway through.
        /// </summary>
        public System.Timers.Timer downloadchecktimer = new System.Timers.Timer(1000);
        private bool timerexpired = true;

        /// <summary>
        /// Ready EZPressure and EZEnergy devices captured once at construction. The start, stop,
        /// zero and close paths loop over this list, not the live device collection.
        /// </summary>
        readonly List<EZSimpleDevice> devices;
        private readonly Audit.Data.ViewModels.MainViewModel mainViewModel;
        /// <summary>
        /// Static, so it is shared by every instance and holds the main window passed to the most
        /// recently constructed one.
        /// </summary>
        private static MainWindow mainWindow;

        private bool download = false; 

        public bool DownloadData {get; private set; }

        /// <summary>
        /// Remaining countdown seconds: 5 when an EZPressure device sets the rate, otherwise 25 for
        /// EZEnergy. It is reset to the same rule after each zero or stop.
        /// </summary>
        private int seconds;
        private int count = 0;
        private Guid lastId;

        /// <summary>
        /// Starts only the download-check timer; the devices, the view model and the countdown
        /// length stay unset on this path.
        /// </summary>
        public CountDownWindow()
        {
            InitializeComponent();
            downloadchecktimer.Elapsed += CheckIfDownloadReady;
            downloadchecktimer.Start();
        }
        public CountDownWindow(Audit.Data.ViewModels.MainViewModel OGViewModel, MainWindow OGmainWindow)
        {
            InitializeComponent();

            mainViewModel = OGViewModel;
            mainWindow = OGmainWindow;

            downloadchecktimer.Elapsed += CheckIfDownloadReady;
            downloadchecktimer.Start();

          //if automeasurement, set all devices to session mode         
            devices = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZPressure || m.Type == DeviceType.EZEnergy) && m.Status == InitializationStatus.READY).ToList();
            foreach (EZSimpleDevice d in devices)
            {
              if ((d.Type == DeviceType.EZEnergy) || (d.Type == DeviceType.EZPressure))
              {
                mainViewModel.Connect.Select(d).SetMode(DeviceMode.AutoDataSession);
                mainViewModel.Connect.Select(d).ChangeMode().StartNewSession();
              }
            }

            // Removed again in OnClose; the handler itself does nothing.
            mainViewModel.Connect.DataDownloadedReady += Device_DownloadDataReady;
          
            // Countdown length follows the sample rate. With one device it is 5 s for EZPressure
            // or 25 s for EZEnergy; with several, any ready EZPressure forces 5 s, so one pressure
            // plus two energy devices gives 5.
            if (devices.Count == 1)
            {
                // Re-queries with the same filter that built devices, so with exactly one listed
                // device this finds that device unless its status changed meanwhile.
                EZSimpleDevice onedevice = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZPressure || m.Type == DeviceType.EZEnergy) && m.Status == InitializationStatus.READY).FirstOrDefault();
                if (onedevice.Type == DeviceType.EZPressure)
                {
                    seconds = 5;
                    timerTextToolTip.Text = "EZPressure has a sample rate of 5 seconds"; 
                }
                else if (onedevice.Type == DeviceType.EZEnergy)
                {
                    seconds = 25;
                    timerTextToolTip.Text = "EZEnergy has a sample rate of 25 seconds";
                }
            }
            else
            {
                EZSimpleDevice checkifpressure = mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure && m.Status == InitializationStatus.READY).FirstOrDefault();
                if(checkifpressure != null)
                {
                    seconds = 5;
                    timerTextToolTip.Text = "All devices set to match EZPressures sample rate of 5 seconds";
                }
                else
                {
                    seconds = 25;
                    timerTextToolTip.Text = "All devices have a sample rate of 25 seconds";
                }
            }
            // The countdown timer is subscribed here but not started; startButton_Click starts it.
            timer.Elapsed += TimerOnElapsed;
            timerTextBlock.Text = seconds.ToString();
            SpinnySpinnyControlArea.Visibility = Visibility.Collapsed;
            startButton.IsEnabled = true;
            stopButton.IsEnabled = false;
            stopdownloadButton.IsEnabled = false;

            // Remembers the Id of the newest completed measurement, or a new Guid when there are
            // none; start refreshes it.
            if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Any()) { lastId = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id; }
            else { lastId = new Guid(); }
        }

        /// <summary>
        /// Runs on a timer thread each second. While the view model reports a download ready and no
        /// countdown is running, it enables stop-download, restores the large timer text and hides
        /// the spinner. This is what clears the "Receiving Measurement" state left by stop or zero;
        /// otherwise stop-download stays disabled.
        /// </summary>
        private void CheckIfDownloadReady(object sender, ElapsedEventArgs elapsed)
        {
            if (mainViewModel.DownloadIsReady)
            {
                Application.Current.Dispatcher.Invoke(() => {
                    if (timer.Enabled == false)
                    { 
                        stopdownloadButton.IsEnabled = true;
                        timerTextBlock.FontSize = 72; 
                        SpinnySpinnyControlArea.Visibility = Visibility.Collapsed;
                        timerTextBlock.Text = seconds.ToString();
                    }
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => {
                    stopdownloadButton.IsEnabled = false;
                });
            }
        }
        /// <summary>
        /// Decrements off the UI thread, then updates the display through the dispatcher. Invoke
        /// with an async lambda returns that lambda's Task, so the await also covers the 5-second
        /// delay below. Starting from 5, the fifth tick, about five seconds after start, reaches 0.
        /// </summary>
        private async void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            seconds --;

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                timerTextBlock.Text = seconds.ToString();

                if (seconds == 0)
                {
                    // Stops further ticks first so seconds cannot go below zero, and disables stop
                    // because the measurement is already being received.
                    timerTextBlock.FontSize = 12; SpinnySpinnyControlArea.Visibility = Visibility.Visible; timerTextBlock.Text = "Receiving Measurement"; timer.Stop(); stopButton.IsEnabled = false;

                    // When a pressure device set the 5-second length among several devices, the
                    // EZEnergy devices are taken out of manual mode here; a single device or an
                    // all-energy group is left unchanged.
                    if ((devices.Count() > 1) && devices.Any(d => d.Type == DeviceType.EZPressure))
                        SendStopIfMultiDevice();
                    timerexpired = true;
                    SpinnySpinnyControlArea.Visibility = Visibility.Collapsed; 

                    if (devices.Count == 1)
                    {
                        // Falls back to the captured device if it is no longer READY, so the reset
                        // length still follows its type.
                        EZSimpleDevice onedevice = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZPressure || m.Type == DeviceType.EZEnergy) && m.Status == InitializationStatus.READY).FirstOrDefault() ?? devices[0];
                        if (onedevice.Type == DeviceType.EZPressure)
                        { seconds = 5; }
                        else if(onedevice.Type == DeviceType.EZEnergy )
                        { seconds = 25; }
                    }
                    else
                    {
                        EZSimpleDevice checkifpressure = mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure && m.Status == InitializationStatus.READY).FirstOrDefault();
                        if (checkifpressure != null)
                        {
                            seconds = 5;
                        }
                        else
                        {
                            seconds = 25;
                        }
                    }

                    // Waits 5 s before re-enabling start and close and requesting the last data;
                    // the dispatcher stays free during this await.
                    await Task.Delay(5000);
                    startButton.IsEnabled = true;
                    stopdownloadButton.IsEnabled = false;
                    closeButton.IsEnabled = true;

                    count = 0;
                    // Flags the view model to download the last measurement and starts its
                    // download timer; the stop button does the same without the delay.
                    mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = true;
                    mainViewModel.CompleteMeasurementsViewModel.duodownloadtimer.Start();
                }
            });
        }

        private void SendStopIfMultiDevice()
        {
            // Only EZEnergy devices get the manual-mode release.
            foreach (EZSimpleDevice d in devices.Where(d => d.Type == DeviceType.EZEnergy))
            {
                mainViewModel.Connect.Select(d).TriggerManualMode(false);
            }
        }

        /// <summary>
        /// Marks each captured device SessionActive, which stopDownloadButton_Click later uses to
        /// pick devices for a manual download. It then triggers manual mode on each device and
        /// starts the countdown. It also clears DownloadLastData, which zero or stop sets again,
        /// and DownloadStopAndDownload.
        /// </summary>
        private void startButton_Click(object sender, RoutedEventArgs e)
        {
            timerTextBlock.FontSize = 72;
            timerTextBlock.Text = seconds.ToString();
            foreach (EZSimpleDevice d in devices)
            {
                d.SessionActive = true;
            }

            // Keeps DataDownloadManualMeasZeroChanged from showing its invalid-measurement
            // message.
            download = false;

            startButton.IsEnabled = false;
            stopdownloadButton.IsEnabled = false;
            stopButton.IsEnabled = true;
            closeButton.IsEnabled = false;

            if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count() > 0) { lastId = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id; }

            foreach (EZSimpleDevice d in devices)
            {
              mainViewModel.Connect.Select(d).TriggerManualMode(true);
            }
            timer.Start();
            SpinnySpinnyControlArea.Visibility = Visibility.Visible;
            mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = false;
            mainViewModel.CompleteMeasurementsViewModel.DownloadStopAndDownload = false;
        }

        /// <summary>
        /// Ends the countdown early. Every captured device leaves manual mode, the length is reset
        /// by the constructor's rule, and the last data is requested at once, without the 5-second
        /// wait used at zero. The spinner stays visible until CheckIfDownloadReady sees the
        /// download ready.
        /// </summary>
        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            SpinnySpinnyControlArea.Visibility = Visibility.Collapsed; 
            startButton.IsEnabled = true;
            stopdownloadButton.IsEnabled = false;
            stopButton.IsEnabled = false;
            closeButton.IsEnabled = true;

            foreach (EZSimpleDevice d in devices)
            {
                mainViewModel.Connect.Select(d).TriggerManualMode(false);
            }
            if (devices.Count == 1)
            {
                EZSimpleDevice onedevice =  mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZPressure || m.Type == DeviceType.EZEnergy) && m.Status == InitializationStatus.READY).FirstOrDefault() ?? devices[0];
                if (onedevice.Type == DeviceType.EZPressure)
                { seconds = 5; }
                else if (onedevice.Type == DeviceType.EZEnergy)
                { seconds = 25; }
            }
            else
            {
                EZSimpleDevice checkifpressure = mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZPressure && m.Status == InitializationStatus.READY).FirstOrDefault();
                if (checkifpressure != null)
                {
                    seconds = 5;
                }
                else
                {
                    seconds = 25;
                }
            }


            timerTextBlock.Text = seconds.ToString();
            timerTextBlock.FontSize = 12;
            SpinnySpinnyControlArea.Visibility = Visibility.Visible;
            timerTextBlock.Text = "Receiving Measurement";
            mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = true;
            mainViewModel.CompleteMeasurementsViewModel.duodownloadtimer.Start();
        }

        /// <summary>
        /// Stops the readiness poll so it cannot re-enable stop-download mid-download, then hands
        /// every SessionActive device to the view model as a manual download.
        /// </summary>
        private async void stopDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            downloadchecktimer.Stop();
            Application.Current.Dispatcher.Invoke(() => { stopdownloadButton.IsEnabled = false; });

            var devicecheck = mainViewModel.Connect.Devices.Where(x => x.SessionActive == true);
            mainViewModel.CurrentDevicesToDownloadManual = devicecheck.ToList();
            mainViewModel.ManualMode = true;

            Application.Current.Dispatcher.Invoke(() => { stopdownloadButton.IsEnabled = false;  startButton.IsEnabled = false; stopButton.IsEnabled = false; closeButton.IsEnabled = false; timerTextBlock.FontSize = 12; timerTextBlock.Text = "Downloading...";  SpinnySpinnyControlArea.Visibility = Visibility.Visible; }); 
            await mainViewModel.OnDownloadBtnPressed();
            // Polls at the download-check interval, 1000 ms. If no devices remain connected,
            // Downloading is cleared here so the loop ends.
            while (mainViewModel.Downloading)
            {
                if(mainViewModel.Connect.DevicesConnected.Count == 0)
                    mainViewModel.Downloading = false;
                await Task.Delay(TimeSpan.FromMilliseconds(downloadchecktimer.Interval));
            }
            // Restores the idle countdown display and buttons before resuming the readiness poll.
            Application.Current.Dispatcher.Invoke(() => { timerTextBlock.FontSize = 72; timerTextBlock.Text = seconds.ToString(); SpinnySpinnyControlArea.Visibility = Visibility.Collapsed;  stopdownloadButton.IsEnabled = false; startButton.IsEnabled = true; stopButton.IsEnabled = false; closeButton.IsEnabled = true; });
            downloadchecktimer.Start();
        }

        private void Device_DownloadDataReady(object sender, DownloadDataReadyArgs e)
        {
        }

        private void DataDownloadManualMeasZeroChanged(object sender, DownloadDataZeroEventArgs e)
        {
            if (download == true) //Use this flag so when start download is pressed on Manual Measurements, the download doesn't occur twice. 
            {
                DXMessageBox.Show("Invalid measurement. Data unable to download");
                mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = false;
            }
        }

        /// <summary>
        /// As an async void handler it returns to its caller at the first await, so closing
        /// proceeds while the per-device steps continue. For each device it releases manual mode,
        /// ends the session and waits 2 s. On a worker thread it then reapplies the mode and units
        /// from App.SessionSettings and reconfigures the device, with 800 ms pauses between
        /// commands.
        /// </summary>
        private async void OnClose(object sender, CancelEventArgs e)
        {
            downloadchecktimer.Stop();
            foreach (EZSimpleDevice device in devices)
            {
                mainViewModel.Connect.Select(device).TriggerManualMode(false);
                mainViewModel.Connect.Select(device).EndSession();

                await Task.Delay(2000);

                // This line and the event removals below run once per device, not once per close.
                mainWindow.recordDataButton.IsChecked = false;

                mainViewModel.Connect.DataDownloadedZero -= DataDownloadManualMeasZeroChanged;
                mainViewModel.Connect.DataDownloadedReady -= Device_DownloadDataReady;

                await Task.Run(() => {
                    if (device.Type == DeviceType.EZPressure)
                    {
                        mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZPressureMode);
                        System.Threading.Thread.Sleep(800);
                        mainViewModel.Connect.Select(device).ChangeMode();
                        System.Threading.Thread.Sleep(800);
                        mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                        System.Threading.Thread.Sleep(800);
                    }
                    else if (device.Type == DeviceType.EZEnergy)
                    {
                        mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZEnergyMode);
                        System.Threading.Thread.Sleep(800);
                        mainViewModel.Connect.Select(device).ChangeMode();
                        System.Threading.Thread.Sleep(800);
                        mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                        System.Threading.Thread.Sleep(800);
                    }
                    mainViewModel.Connect.Select(device).ConfigureDevice();
                    System.Threading.Thread.Sleep(800);
                });

                mainViewModel.CurrentDevicesToDownloadManual.Clear();
            }
            // Runs after every device is restored, clearing the main window's manual flag on the
            // UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => mainWindow.IsManual = false);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Does the same as the close button, for callers outside the window.
        /// </summary>
        public void CloseFromMainViewModel()
        {
            Close();
        }
    }
}
