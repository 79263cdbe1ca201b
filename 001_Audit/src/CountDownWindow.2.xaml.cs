/*
 * Runs a timed manual capture on the connected EZTorque, EZMeasure, SpeedPod and ForcePod devices,
 * then hands the results to the view model's download process. The constructor puts each
 * initialized device of those four types into static manual-capture mode, starts a new session on
 * each, and sets the countdown to the shortest recording time any of them allows. Start triggers
 * manual mode on the devices and runs a one-second countdown. The capture ends when the countdown
 * reaches zero, when Stop is pressed, or when the readiness poll sees a download ready while
 * counting; that poll also re-enables the buttons afterwards. The countdown, the poll and the
 * stop-and-download handler share the seconds field and the button states, and both timers tick on
 * thread-pool threads, so changes made from their ticks go through the dispatcher. Closing ends
 * the sessions and restores each device's mode and units from the session settings.
 */
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Core;
using MoreLinq;
using Debug = System.Diagnostics.Debug;
using Timer = System.Timers.Timer;
namespace Audit
{
    // See https://stackoverflow.com/questions/12533834/press-and-hold-a-button-for-certain-time-to-carry-out-an-operation/12534337#12534337
    // For help starting and stopping EZ-Pressure without using the OnReceiveManualCompleteMeasurement event

    public partial class CountDownWindow
    {
        public bool DownloadData { get; private set; }
        /// <summary>
        /// Countdown timer: fires every 1000 ms on a thread-pool thread once the Start button
        /// starts it, and each tick removes one second in TimerOnElapsed.
        /// </summary>
        public Timer timer = new Timer(1000);
        /// <summary>
        /// Readiness poll: also fires every second, from construction until the window closes. The
        /// stop-and-download handler pauses it so that its ticks cannot re-enable buttons in the
        /// middle of a download.
        /// </summary>
        public Timer downloadchecktimer = new Timer(1000);
        bool timerexpired = true;
        /// <summary>
        /// Seconds left on the countdown, and between runs the full recording time restored after
        /// each stop. Decremented on the timer thread in TimerOnElapsed and reassigned on the UI
        /// thread elsewhere.
        /// </summary>
        private int seconds;
        bool download = false;
        private Guid lastId;
        /// <summary>
        /// The devices this window controls, fixed at construction; Start, Stop and Close all act
        /// on this list.
        /// </summary>
        private readonly List<EZSimpleDevice> devices;
        private readonly MainViewModel mainViewModel;
        /// <summary>
        /// Static, so it holds the main window passed to the most recently constructed instance;
        /// OnClose uses it to reset the record button and the manual flag.
        /// </summary>
        private static MainWindow mainWindow;
        private int count = 0;

        /// <summary>
        /// Only builds the UI and starts the readiness poll; no view model, devices or countdown
        /// are set up.
        /// </summary>
        public CountDownWindow()
        {
            InitializeComponent();
            downloadchecktimer.Elapsed += CheckIfDownloadReady;
            downloadchecktimer.Start();
        }

        public CountDownWindow(MainViewModel OGViewModel, MainWindow OGmainWindow)
        {
            InitializeComponent();

            mainViewModel = OGViewModel;
            mainWindow = OGmainWindow;

            // Check if data is ready to be downloaded
            downloadchecktimer.Elapsed += CheckIfDownloadReady;
            downloadchecktimer.Start();

            // Get list of devices that will have its manual measurement recorded
            devices = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized).ToList();
            foreach (EZSimpleDevice d in devices)
            {
                // Start New Session for manual measurement for each device
                if (d.Type == DeviceType.EZMeasure || d.Type == DeviceType.EZTorque || d.Type == DeviceType.SpeedPod || d.Type == DeviceType.ForcePod)
                {
                    mainViewModel.Connect.Select(d).SetMode(DeviceMode.StaticManualCapture);
                    mainViewModel.Connect.Select(d).ChangeMode().StartNewSession();
                }
            }

            // Subscribed here and removed in OnClose; the handler body is empty.
            mainViewModel.Connect.DataDownloadedReady += Device_DownloadDataReady;

            // Listen for device being close from device view model
            mainViewModel.Connect.SessionEnd += Connect_SessionEnd;


            // Single device: the countdown equals that device's maximum recording time, buffer
            // size divided by sample rate, cast to int. Example: a buffer of 5000 at 2000 samples
            // per second gives 2 seconds, with the fraction dropped.
            if (devices.Count == 1)
            {
                 // get buffersize and samplerate for specific device
                 var device = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized).FirstOrDefault();

                if (device.Type == DeviceType.EZTorque)
                {
                    // display max number of seconds allowed to record
                    seconds = (int)(device.DownloadBufferSize / device.SampleRate);
                    timerTextToolTip.Text = $"EZPressure can record for {seconds} seconds";
                }
                else if (device.Type == DeviceType.EZMeasure)
                {
                    // display max number of seconds allowed to record
                    seconds = (int)(device.DownloadBufferSize / device.SampleRate);
                    timerTextToolTip.Text = $"EZEnergy can record for {seconds} seconds";
                }
                // This check and the next are separate ifs rather than else-ifs; a device has one
                // type, so only one branch runs.
                if (device.Type == DeviceType.SpeedPod)
                {
                    seconds = (int)(device.DownloadBufferSize / device.SampleRate);
                    timerTextToolTip.Text = $"At it's set sample rate of {device.SampleRate}, SpeedPod can record for {seconds} second(s).";
                }
                if (device.Type == DeviceType.ForcePod)
                {
                    seconds = (int)(device.DownloadBufferSize / device.SampleRate);
                    timerTextToolTip.Text = $"At it's set sample rate of {device.SampleRate}, EZPinch can record for {seconds} second(s).";
                }
            }

            else
            {
                // display the device with the shortest recording time
                var selected = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized);
                // Pairs each device's type with its truncated recording time and takes the first
                // pair with the smallest time. Example: EZTorque at 60 seconds and SpeedPod at 10
                // seconds give (SpeedPod, 10), so the countdown starts at 10 and the tooltip names
                // SpeedPod. On a tie, the device that comes first in Connect.Devices wins.
                var type_sec = selected.Select(d => (d.Type, (int)(d.DownloadBufferSize / d.SampleRate))).MinBy(ds => ds.Item2).First();
                seconds = type_sec.Item2;
                timerTextToolTip.Text = $"{type_sec.Type} is limiting recording time of all devices to {seconds} seconds";
            }

            // Only subscribed here; the timer does not run until the Start button starts it.
            timer.Elapsed += TimerOnElapsed;

            timerTextBlock.Text = seconds.ToString();

            timerTextBlockUnits.Visibility = Visibility.Visible;


            // Hide Progress bar
            SpinnySpinnyControlArea.Visibility = Visibility.Hidden;

            // Initial button state: only Start is usable until a capture begins.
            startButton.IsEnabled = true;
            stopButton.IsEnabled = false;
            stopdownloadButton.IsEnabled = false;

            // Remembers the Id of the newest complete measurement, or Guid.Empty when there are
            // none; Start refreshes it.
            if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Any())
                lastId = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id;

            else
                lastId = Guid.Empty;

        }
        /// <summary>
        /// Closes the window when a session ends for any device in this window's list; sessions
        /// that end on other devices are ignored.
        /// </summary>
        private void Connect_SessionEnd(object sender, SessionEndEventArgs e)
        {
            if (devices.Any(d => e.Device.Id == d.Id))
            {
                // Closed Close Countdown window
                Close();
            }
        }


        #region Downloads
        
        /// <summary>
        /// Runs every second on a thread-pool thread. When the view model reports a download ready
        /// and the countdown is still running, it disables Stop and sets seconds to 1, so the next
        /// countdown tick drops it to 0 and runs the normal end-of-countdown path. When the
        /// countdown is not running, it re-enables Start and stop-and-download and resets the
        /// display to the full time. When no download is ready, it keeps stop-and-download
        /// disabled.
        /// </summary>
        private void CheckIfDownloadReady(object sender, ElapsedEventArgs elapsed)
        {
            if (mainViewModel.DownloadIsReady == true)
            {
                // Invoke blocks this timer thread until the UI thread has run the delegate, so
                // timer.Enabled and the buttons are read and written on the UI thread.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (timer.Enabled == true)
                    {
                        stopButton.IsEnabled = false;
                        seconds = 1;
                    }
                    else
                    {
                        startButton.IsEnabled = true;
                        stopdownloadButton.IsEnabled = true;
                        // reset countdown window time box to original time selected
                        timerTextBlock.FontSize = 72;
                        SpinnySpinnyControlArea.Visibility = Visibility.Hidden;
                        timerTextBlock.Text = seconds.ToString();
                        timerTextBlockUnits.Visibility = Visibility.Visible;
                    }
                });
                
                  
                
            }
            else
            {
                if (stopdownloadButton != null)
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        if (stopdownloadButton != null)
                            stopdownloadButton.IsEnabled = false;
                    });
            }
        }
        




        /// <summary>
        /// Countdown tick. The decrement happens on the timer thread before dispatching. The rest
        /// runs on the UI thread through an async lambda; Invoke returns that lambda's Task, which
        /// this method awaits. Ticks that leave seconds above zero just show the new number.
        /// </summary>
        private async void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            seconds--;

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                timerTextBlock.Text = seconds.ToString();
                // Zero reached: stopping the timer inside this block ends the ticks for this
                // capture.
                if (seconds == 0)
                {
                    timerTextBlock.FontSize = 12;
                    SpinnySpinnyControlArea.Visibility = Visibility.Visible;
                    timerTextBlockUnits.Visibility = Visibility.Hidden;
                    timerTextBlock.Text = "Receiving Measurement";

                    timer.Stop();
                    stopButton.IsEnabled = false;

                    // Chooses how the devices are told to stop. Example: EZTorque with SpeedPod
                    // uses SendStopIfMultiDevice. A single EZTorque, or SpeedPod with ForcePod,
                    // uses the plain loop, which sends nothing if a download is already ready.
                    Action<Task> triggerStopTask;
                    // The stop order only changes when EZTorque is one of several devices.
                    // SendStopIfMultiDevice stops the other devices first and the EZMeasure and
                    // EZTorque devices last.
                    if (devices.Count() > 1 && devices.Any(d => d.Type == DeviceType.EZTorque))
                    {
                        // If there is more than one device, the EZTorque or EZMeasure needs to receive the manual stop last
                        // The other devices must receive the manual stop first so they are the one's sending the zero reading
                        triggerStopTask = (task) => SendStopIfMultiDevice();
                    }
                    else
                    {
                        triggerStopTask = (task) =>
                        {
                            if (!mainViewModel.DownloadIsReady)
                            {
                                foreach (EZSimpleDevice d in devices)
                                {
                                    mainViewModel.Connect.Select(d).TriggerManualMode(false);
                                }
                            }
                        };
                    }

                    // The continuation sends the stop 200 ms later on a thread-pool thread and is
                    // not awaited, so the steps below do not wait for it.
                    Task.Delay(200).ContinueWith(triggerStopTask);

                    timerexpired = true;
                    SpinnySpinnyControlArea.Visibility = Visibility.Hidden;

                    // get buffersize and samplerate for specific device
                    if (devices.Count == 1)
                    {
                        // Falls back to devices[0] when no device in the connection matches the
                        // filter any more. Recomputing seconds restores the full countdown for the
                        // next Start.
                        var onedevice = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized).FirstOrDefault() ?? devices[0];
                        // reset time to max seconds
                        seconds = (int)(onedevice.DownloadBufferSize / onedevice.SampleRate);
                    }
                    else
                    {
                        // use the device with the shortest recording time
                        var manydevice = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized);
                        // reset time to max seconds
                        seconds = (int)manydevice.Select(d => d.DownloadBufferSize / d.SampleRate).Min();
                    }


                    // Waits 5 seconds without blocking the UI thread. It then enables Start,
                    // stop-and-download and Close only if the view model is not downloading at
                    // that moment.
                    await Task.Delay(5000);
                    startButton.IsEnabled = !mainViewModel.Downloading;
                    stopdownloadButton.IsEnabled = !mainViewModel.Downloading;
                    closeButton.IsEnabled = !mainViewModel.Downloading;
                    count = 0;


                    //when time runs out, do exactly like stopdownload button
                    mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = true;
                    mainViewModel.CompleteMeasurementsViewModel.duodownloadtimer.Start();
               
                }




            });

        }

        private void SendStopIfMultiDevice()
        {
            // Every device receives the manual stop, the EZMeasure and EZTorque devices last.
            var ordered = devices.OrderBy(d => d.Type == DeviceType.EZMeasure || d.Type == DeviceType.EZTorque);
            foreach(var e in ordered)
            {
                mainViewModel.Connect.Select(e).TriggerManualMode(false);
            }
        }

        /// <summary>
        /// Begins a capture. Clearing DownloadIsReady first keeps the readiness poll from treating
        /// this run as already finished. SessionActive marks each device so the stop-and-download
        /// handler can collect it later.
        /// </summary>
        private void startButton_Click(object sender, RoutedEventArgs e)
        {
            mainViewModel.DownloadIsReady = false;
            // reset countdown window time box to original time selected
            timerTextBlock.FontSize = 72;
            timerTextBlock.Text = seconds.ToString();
            timerTextBlockUnits.Visibility = Visibility.Visible;

            foreach (EZSimpleDevice d in devices)
                d.SessionActive = true;

            download = false;

            // During capture only Stop is enabled; Close stays disabled until a stop path enables
            // it again.
            startButton.IsEnabled = false;
            stopdownloadButton.IsEnabled = false;
            stopButton.IsEnabled = true;
            closeButton.IsEnabled = false;

            if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Count > 0)
                lastId = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id;

            foreach (EZSimpleDevice d in devices)
            {
                // All devices are triggered before timer.Start, so the countdown begins after each
                // of them has been told to record.
                mainViewModel.Connect.Select(d).TriggerManualMode(true);
            }


            timer.Start();
            SpinnySpinnyControlArea.Visibility = Visibility.Visible;

            // Start downloading last data
            mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = false;
            mainViewModel.CompleteMeasurementsViewModel.DownloadStopAndDownload = false;
            mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = true;
            mainViewModel.CompleteMeasurementsViewModel.duodownloadtimer.Start();


        }

        /// <summary>
        /// Ends the capture early. It stops the countdown so no tick can reach zero and send the
        /// stop again, tells each device to leave manual mode, and restores seconds to the full
        /// recording time for the next Start. The display shows Receiving Measurement until the
        /// readiness poll sees the download ready and resets it.
        /// </summary>
        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            SpinnySpinnyControlArea.Visibility = Visibility.Hidden;
            stopdownloadButton.IsEnabled = false;
            stopButton.IsEnabled = false;
            closeButton.IsEnabled = true;

            // stop manual measurement inside Device
            foreach (EZSimpleDevice d in devices)
                mainViewModel.Connect.Select(d).TriggerManualMode(false); // Set Session ends


            // get buffersize and samplerate for specific device
            if (devices.Count == 1)
            {
                var device = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized).FirstOrDefault() ?? devices[0];
                // reset time to max seconds
                seconds = (int)(device.DownloadBufferSize / device.SampleRate);
            }
            else
            {
                // use the device with the shortest recording time
                var devicearray = mainViewModel.Connect.Devices.Where(m => (m.Type == DeviceType.EZTorque || m.Type == DeviceType.EZMeasure || m.Type == DeviceType.SpeedPod || m.Type == DeviceType.ForcePod) && m.Status == InitializationStatus.Initialized);
                // reset time to max seconds
                seconds = (int)devicearray.Select(d => d.DownloadBufferSize / d.SampleRate).Min();
            }
            timerTextBlock.Text = seconds.ToString();

            timerTextBlock.FontSize = 12;
            SpinnySpinnyControlArea.Visibility = Visibility.Visible;
            timerTextBlock.Text = "Receiving Measurement";
            timerTextBlockUnits.Visibility = Visibility.Hidden;



        }
        /// <summary>
        /// Stops the capture and downloads. Devices are taken from the whole connection, filtered
        /// by SessionActive, not just from this window's list. The readiness poll is paused for the
        /// whole download and restarted at the end.
        /// </summary>
        private async void stopDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            downloadchecktimer.Stop();

            // The click handler already runs on the UI thread, so Invoke runs this delegate right
            // away.
            Application.Current.Dispatcher.Invoke(delegate
            {
                stopdownloadButton.IsEnabled = false;
            });
            // only stop manual measurement on each device with an active session
            var devicecheck = mainViewModel.Connect.Devices.Where(x => x.SessionActive);

            // Setup current list of devices that will download when manually stopping
            mainViewModel.CurrentDevicesToDownloadManual = devicecheck.ToList();

            // set status to know we manually stopped
            mainViewModel.ManualMode = true;

            // disable start and close button to avoid manual start during stop up
            Application.Current.Dispatcher.Invoke(delegate
            {
                stopdownloadButton.IsEnabled = false;
                startButton.IsEnabled = false;
                stopButton.IsEnabled = false;
                closeButton.IsEnabled = false;
                timerTextBlock.FontSize = 12;
                timerTextBlock.Text = "Downloading...";
                SpinnySpinnyControlArea.Visibility = Visibility.Visible;
                timerTextBlockUnits.Visibility = Visibility.Hidden;
            });

            // After this await the method resumes on the UI thread, where the loop and the reset
            // below run.
            await mainViewModel.OnDownloadBtnPressed();
          
            // This loop waits until Downloading becomes false. It also ends when
            // no devices are still connected, so unplugging every device cannot leave it running
            // forever.
            while (mainViewModel.Downloading)
            {
                if (mainViewModel.Connect.DevicesConnected.Count() == 0)
                    mainViewModel.Downloading = false;
                // Waits one readiness-timer interval, 1000 ms, between checks without blocking the
                // UI thread.
                await Task.Delay(TimeSpan.FromMilliseconds(downloadchecktimer.Interval));
            }


           
            // reset countdown window time box to original time selected

            Application.Current.Dispatcher.Invoke(delegate
            {
                timerTextBlock.FontSize = 72;
                timerTextBlock.Text = seconds.ToString();
                SpinnySpinnyControlArea.Visibility = Visibility.Hidden;

                stopdownloadButton.IsEnabled = false;
                startButton.IsEnabled = true;
                stopButton.IsEnabled = false;
                closeButton.IsEnabled = true;
                timerTextBlockUnits.Visibility = Visibility.Visible;
            });

            // The readiness poll resumes only after the download is over and the display has been
            // reset.
            downloadchecktimer.Start();
        }


        /// <summary>
        /// Empty body; the constructor subscribes it and OnClose removes it.
        /// </summary>
        private void Device_DownloadDataReady(object sender, DownloadDataReadyArgs e)
        {
        }

        /// <summary>
        /// Reports an invalid measurement only while download is true, and then clears
        /// DownloadLastData. Start sets download to false.
        /// </summary>
        private void DataDownloadManualMeasZeroChanged(object sender, DownloadDataZeroEventArgs e)
        {
            if (download == true)
            {
                DXMessageBox.Show("Invalid measurement. Data unable to download");
                mainViewModel.CompleteMeasurementsViewModel.DownloadLastData = false;
            }
        }



        #endregion

        /// <summary>
        /// Runs when the window closes. Being async void, it returns to its caller at the first
        /// await, so the close goes ahead while devices are still being restored one by one.
        /// SessionEnd is removed first, so Connect_SessionEnd no longer runs for sessions that end
        /// from here on.
        /// </summary>
        private async void OnClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainViewModel.Connect.SessionEnd -= Connect_SessionEnd;

            mainViewModel.DownloadIsReady = false;
          
            timer.Stop();
            downloadchecktimer.Stop();


            foreach (EZSimpleDevice device in devices)
            {
                mainViewModel.Connect.Select(device).TriggerManualMode(false);
                mainViewModel.Connect.Select(device).EndSession();
                mainWindow.recordDataButton.IsChecked = false; // Reset record button back to its off status
                mainViewModel.Connect.DataDownloadedZero -= DataDownloadManualMeasZeroChanged; // no longer listen to Data Downloaded Event
                mainViewModel.Connect.DataDownloadedReady -= Device_DownloadDataReady; // no longer listen to Data Downloaded Event

                // restart session and set device back to proper mode.
                await Task.Run(() =>
                {
                    // EZTorque and EZMeasure get their mode and units back from the session
                    // settings; SpeedPod and ForcePod only get ReConfigureDevice.
                    if (device.Type == DeviceType.EZTorque)
                    {
                        mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZPressureMode);
                        mainViewModel.Connect.Select(device).ChangeMode();
                        mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                    }
                    else if (device.Type == DeviceType.EZMeasure)
                    {
                        mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZEnergyMode);
                        mainViewModel.Connect.Select(device).ChangeMode();
                        mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                    }
                    else if (device.Type == DeviceType.SpeedPod)
                    {
                        // place holder in case we need to reconfigure
                    }
                    else if (device.Type == DeviceType.ForcePod)
                    {
                        // place holder in case we need to reconfigure
                    }
                    mainViewModel.Connect.Select(device).ReConfigureDevice();
                });
                // update current device
                mainViewModel.CurrentDevicesToDownloadManual.Clear();
            }
            // Last step, reached after every device has been restored.
            Application.Current.Dispatcher.Invoke(() => mainWindow.IsManual = false);
        }


        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lets other code close the window the same way the Close button does.
        /// </summary>
        public void CloseFromMainViewModel()
        {
            Close();
        }
    }
}
