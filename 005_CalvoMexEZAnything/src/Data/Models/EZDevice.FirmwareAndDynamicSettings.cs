/*
 * Runs a device firmware update and exposes the device's dynamic settings groups. UpdateFirmware
 * blocks the calling thread through several phases. It announces the image size and waits for the
 * device's answer, sends the image over the network channel, then waits again for the final
 * result. Device replies come in through FireFirmwareUpdateEvent, where local handlers complete a
 * shared TaskCompletionSource, while one shared timer cancels it when replies stop. The settings
 * properties refuse access until their initialized flag is set, and assigning a collection builds
 * a lookup whose change events the device subscribes to. ResetToDefaults hands the general
 * settings that are not at their defaults to resetToDefaultsInternal, first fetching their values
 * when progress is being reported.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Errors;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.IO;
using CalvoMex.MVVM;

namespace CalvoMex.EZAnything.Data.Models
{
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        #region Firmware Update

        /// <summary>
        /// Blocks until the update finishes or fails. Once the three precondition checks pass,
        /// every failure raises OnError, marks the reporter as Error when one exists, and returns,
        /// so the outcome reaches callers only through those channels. A refused precondition
        /// returns before any message is sent to the device.
        /// </summary>
        public void UpdateFirmware(byte[] firmwareImage, IProgress<ProgressEventArgs> progressHandler = null)
        {
            if (!this.CanUpdateFirmware)
            {
                this.OnError(this, new ErrorEventArgs("This EZDevice does not support Firmware Updates!", "Firmware Update Error - Not Supported", nameof(this.UpdateFirmware), new Exception("Device Not Supported"), new EZSimpleDevice(this)));
                return;
            }
            if (this.ConnectionStatus != ConnectionStatuses.Connected)
            {
                this.OnError(this, new ErrorEventArgs("EZDevice must be connected to update firmware!", "Firmware Update Error - Not Connected", nameof(this.UpdateFirmware), new Exception("Device Not Connected"), new EZSimpleDevice(this)));
                return;
            }
            if (this.messagingService?.NetworkChannel == null)
            {
                this.OnError(this, new ErrorEventArgs("EZDevice does not have a set Network Channel!", "Firmware Update Error - No Network Channel", nameof(this.UpdateFirmware), new Exception("No Network Channel"), new EZSimpleDevice(this)));
                return;
            }

            // The reporter exists only when a handler is passed, which is why every later report
            // uses ?. on it. Total is the image size in bytes, the same unit as the
            // ByteWriteAmount progress reported later.
            ProgressReporter reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs()
            {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.NotStarted,
                Progress = 0,
                ProgressCertainty = ProgressEventArgs.ValueCertainty.Unknown,
                Total = (ulong)firmwareImage.Length,
                TotalCertainty = ProgressEventArgs.ValueCertainty.Unknown
            });
            reporter?.ReportProgress();

            // There is one completion source per wait. The handlers and the timer's cancel
            // delegate capture the variable, not the object, so after each reassignment they
            // complete or cancel the new source.
            TaskCompletionSource<FirmwareUpdateEventArgs> responseTCS = new TaskCompletionSource<FirmwareUpdateEventArgs>();

            // The 20 s interval covers only the device's first reply. With AutoReset false, each
            // Start fires Elapsed at most once.
            System.Timers.Timer timeoutTimer = new System.Timers.Timer()
            {
                Interval = 20000,
                AutoReset = false,
                Enabled = false
            };
            // The device's replies stop and restart this timer on the receiving thread while this
            // thread changes it, and a stopped System.Timers.Timer drops its inner timer: every
            // change is made under a lock on the timer so none lands on a disposed inner timer.
            timeoutTimer.Elapsed += delegate
            {
                // Cancels whichever wait is current when the timer fires. Task.Wait then throws
                // AggregateException, and IsCanceled tells a timeout apart from other faults.
                // During the send phase this runs alongside sendMessageTimeoutElapsed.
                responseTCS.SetCanceled();
            };

            // Reset response TCS
            responseTCS = new TaskCompletionSource<FirmwareUpdateEventArgs>();
            // Subscribed before the request goes out, so a fast reply cannot arrive while no
            // handler is listening.
            this.FirmwareUpdateEvent += responseAction;

            // The request carries only the image length, letting the device say whether it has
            // room before any image bytes move.
            this.SendMessage(MessageType.FirmwareUpdate, (uint)firmwareImage.Length);
            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Waiting, null, ProgressEventArgs.ValueCertainty.Known, null, ProgressEventArgs.ValueCertainty.Known);

            try
            {
                // The timer starts only after the request is sent, so the 20 s counts from
                // sending. If the reply lands first, responseAction has already stopped the timer
                // and the following Stop changes nothing.
                lock (timeoutTimer) timeoutTimer.Start();
                responseTCS.Task.Wait();
                lock (timeoutTimer) timeoutTimer.Stop();
            }
            catch (AggregateException ex)
            {
                this.FirmwareUpdateEvent -= responseAction;
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);

                // A canceled task means the timer fired before any reply came. Otherwise the task
                // or the wait itself faulted, and that exception is passed on.
                if (responseTCS.Task.IsCanceled)
                {
                    this.OnError(this, new ErrorEventArgs("Did not receive response from EZDevice for Firmare Update.", "Firmware Update Error", nameof(this.UpdateFirmware), new Exception("Firmware Update Timeout"), new EZSimpleDevice(this)));
                    return;
                }
                Console.WriteLine($"UpdateFirmware(): Error updating firmware for {this.Name}!");
                Console.WriteLine(responseTCS.Task.Exception?.ToString() ?? ex.ToString());
                this.OnError(this, new ErrorEventArgs("Error waiting for response from EZDevice for Firmware Update.", "Firmware Update Error", nameof(this.UpdateFirmware), (Exception)(responseTCS.Task.Exception ?? ex), new EZSimpleDevice(this)));
                return;
            }
            catch (ObjectDisposedException ex)
            {
                this.FirmwareUpdateEvent -= responseAction;
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine($"UpdateFirmware(): Task disposed unexpectedly!");
                Console.WriteLine(ex.ToString());
                this.OnError(this, new ErrorEventArgs("Error waiting for response from EZDevice for Firmare Update.", "Firmware Update Error", nameof(this.UpdateFirmware), ex, new EZSimpleDevice(this)));
                return;
            }
            // The first reply decides whether to go on. Out-of-memory ends the update, and so does
            // an IsReadyToReceive that is null or false, since null counts as not ready.
            if (responseTCS.Task.Result.TypeOfEvent == FirmwareUpdateEventArgs.EventType.NotEnoughMemory)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                this.OnError(this, new ErrorEventArgs("EZDevice does not have enough memory to perform the requested Firmware Update.", "Firmware Update Error - Not Enough Memory", nameof(this.UpdateFirmware), new Exception("Not Enough Memory"), new EZSimpleDevice(this)));
                return;
            }
            else if (!(responseTCS.Task.Result.IsReadyToReceive ?? false))
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                this.OnError(this, new ErrorEventArgs("EZDevice cannot receive the requested Firmware Update.", "Firmware Update Error - Cannot Receive Update", nameof(this.UpdateFirmware), new Exception("Cannot Receive Update"), new EZSimpleDevice(this)));
                return;
            }

            // pickupAction is attached before the send, so byte-count replies that arrive while
            // the image is still going out already restart the timer and report progress.
            this.FirmwareUpdateEvent += pickupAction;
            // Reset response TCS again
            responseTCS = new TaskCompletionSource<FirmwareUpdateEventArgs>();
            // responseAction removed itself when it took the first reply, so it is subscribed
            // again for the final result, after the new completion source exists.
            this.FirmwareUpdateEvent += responseAction;

            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Working, null, ProgressEventArgs.ValueCertainty.Unknown, null, null);
            // From here on the timeout is 5 s, and it runs during the send. On a running
            // System.Timers.Timer, setting Interval restarts the count.
            lock (timeoutTimer) timeoutTimer.Interval = 5000;
            lock (timeoutTimer) timeoutTimer.Start();
            try
            {
                // Attached inside the try so the finally always removes it. While it is attached,
                // an elapsed timer both cancels the wait and closes the channel.
                timeoutTimer.Elapsed += sendMessageTimeoutElapsed;
                // maxChunk equals the whole image length, so the loop runs once. For example, a
                // 300000-byte image goes out as one 300000-byte chunk, after which sent is 300000.
                // An empty image sends nothing but still waits for a result.
                uint maxChunk = (uint)firmwareImage.Length;
                for (uint sent = 0; sent < firmwareImage.Length; sent += maxChunk)
                {
                    // The chunk size is the smaller of maxChunk and the bytes left, so a final
                    // partial chunk is sized exactly.
                    var sendChunk = new byte[Math.Min(maxChunk, firmwareImage.Length - sent)];
                    Array.Copy(firmwareImage, sent, sendChunk, 0, sendChunk.Length);
                    Console.WriteLine(String.Format("Firmware: Sent chunk offset {0} of size {1}: total sent = {2}\n", sent, sendChunk.Length, sent + sendChunk.Length));
                    this.messagingService.NetworkChannel.Send(sendChunk);
                }
            }
            catch (NetworkChannelSendException ex)
            {
                Console.WriteLine(ex.ToString());
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                this.OnError(this, new ErrorEventArgs("Could not send Firmware Update to the EZDevice.", "Firmware Update Error - Timeout", nameof(this.UpdateFirmware), ex, new EZSimpleDevice(this)));
                return;
            }
            finally
            {
                // Removing the handler here keeps a timeout during the result wait from closing
                // the channel.
                timeoutTimer.Elapsed -= sendMessageTimeoutElapsed;
            }
            try
            {
                // Re-arms a fresh 5 s window for the result wait. Setting Interval restarts a
                // running count, and Start re-enables the timer if it stopped during the send
                // phase.
                lock (timeoutTimer) timeoutTimer.Interval = 5000;
                lock (timeoutTimer) timeoutTimer.Start();
                // Each ByteWriteAmount reply restarts the 5 s window through pickupAction, so this
                // wait times out only after 5 s without a progress reply.
                responseTCS.Task.Wait();
                lock (timeoutTimer) timeoutTimer.Stop();
            }
            catch (AggregateException ex)
            {
                this.FirmwareUpdateEvent -= responseAction;
                this.FirmwareUpdateEvent -= pickupAction;
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);

                // A cancel here can come from this wait, or from a timer that fired during the
                // send phase and already canceled this source.
                if (responseTCS.Task.IsCanceled)
                {
                    this.OnError(this, new ErrorEventArgs("EZDevice stopped communicating it's Firmware Update progress.", "Firmware Update Error - Timeout", nameof(this.UpdateFirmware), new Exception("Firmware Update Timeout"), new EZSimpleDevice(this)));
                    return;
                }
                Console.WriteLine($"UpdateFirmware(): Error updating firmware for {this.Name}!");
                Console.WriteLine(responseTCS.Task.Exception?.ToString() ?? ex.ToString());
                this.OnError(this, new ErrorEventArgs("Error waiting for result from EZDevice for Firmware Update.", "Firmware Update Error", nameof(this.UpdateFirmware), (Exception)(responseTCS.Task.Exception ?? ex), new EZSimpleDevice(this)));
                return;
            }
            catch (ObjectDisposedException ex)
            {
                this.FirmwareUpdateEvent -= responseAction;
                this.FirmwareUpdateEvent -= pickupAction;
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine($"UpdateFirmware(): Task disposed unexpectedly!");
                Console.WriteLine(ex.ToString());
                this.OnError(this, new ErrorEventArgs("Error waiting for result from EZDevice for Firmare Update.", "Firmware Update Error", nameof(this.UpdateFirmware), ex, new EZSimpleDevice(this)));
                return;
            }

            // TooManyBytes and FlashError are only logged, and the outcome then rests on
            // HasUpdatedSuccessfully. InvalidImage, by contrast, ends the update at once.
            if (responseTCS.Task.Result.TypeOfEvent == FirmwareUpdateEventArgs.EventType.TooManyBytes)
            {
                Console.WriteLine($"UpdateFirmware(): {this.Name} received too many bytes!");
            }
            else if (responseTCS.Task.Result.TypeOfEvent == FirmwareUpdateEventArgs.EventType.FlashError)
            {
                Console.WriteLine($"UpdateFirmware(): {this.Name} experienced a flash error!");
            }
            else if (responseTCS.Task.Result.TypeOfEvent == FirmwareUpdateEventArgs.EventType.InvalidImage)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine($"UpdateFirmware(): {this.Name} received an invalid image!");
                this.OnError(this, new ErrorEventArgs("The installed firmware is invalid. The EZDevice will not be updated.", "Firmware Update Error - Invalid Firmware", nameof(this.UpdateFirmware), new Exception("Invalid Firmware Image"), new EZSimpleDevice(this)));
                return;
            }
            // A null HasUpdatedSuccessfully counts as failure.
            if (!(responseTCS.Task.Result.HasUpdatedSuccessfully ?? false))
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                this.OnError(this, new ErrorEventArgs("EZDevice failed to perform the Firmware Update.", "Firmware Update Error - Cannot Perform Update", nameof(this.UpdateFirmware), new Exception("Cannot Perform Update"), new EZSimpleDevice(this)));
                return;
            }

            // Progress is set to the full image length and marked Estimate.
            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Done, (ulong)firmwareImage.Length, ProgressEventArgs.ValueCertainty.Estimate);
            Console.WriteLine("FIRMWARE UPDATE SENT!\n");

            // The first reply (ready or not, or out of memory) and the final result both complete
            // the current wait; byte counts only show that the device is still receiving.
            void responseAction(object sender, FirmwareUpdateEventArgs e)
            {
                // Byte counts leave the wait open; pickupAction handles them.
                if (e.TypeOfEvent == FirmwareUpdateEventArgs.EventType.ByteWriteAmount)
                    return;
                // Both handlers are removed before completing, so a late reply cannot reach a
                // finished wait. Removing pickupAction during the first phase, when it is not yet
                // attached, does nothing.
                this.FirmwareUpdateEvent -= responseAction;
                this.FirmwareUpdateEvent -= pickupAction;
                lock (timeoutTimer) timeoutTimer.Stop();
                // TrySetResult is used instead of SetResult so that, if the timer already canceled
                // the source, the late reply is dropped without throwing.
                responseTCS.TrySetResult(e);
            }

            void pickupAction(object sender, FirmwareUpdateEventArgs e)
            {
                // Only byte counts are handled here; every other reply type belongs to
                // responseAction.
                if (e.TypeOfEvent != FirmwareUpdateEventArgs.EventType.ByteWriteAmount)
                    return;
                // Stopping and starting restarts the full 5 s window, so a steady stream of byte
                // counts keeps the update alive however long writing takes. ByteWriteAmount is
                // then reported as progress against the image size.
                lock (timeoutTimer) timeoutTimer.Stop();
                lock (timeoutTimer) timeoutTimer.Start();
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Working, e.ByteWriteAmount, ProgressEventArgs.ValueCertainty.Known);
            }

            // A send that does not finish in time closes the channel, which ends the send.
            void sendMessageTimeoutElapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                Console.WriteLine($"UpdateFirmware(): sending to {this.Name} timed out.");
                // The null-conditional calls skip the close when the service or channel is already
                // gone.
                this.messagingService?.NetworkChannel?.Close();
            }
        }

        /// <summary>
        /// Raised by FireFirmwareUpdateEvent. UpdateFirmware attaches its local handlers to it only
        /// while an update is running.
        /// </summary>
        public event EventHandler<FirmwareUpdateEventArgs> FirmwareUpdateEvent;

        /// <summary>
        /// Invokes the handlers synchronously on the caller's thread, so responseAction and
        /// pickupAction take the timer lock from that thread.
        /// </summary>
        public void FireFirmwareUpdateEvent(FirmwareUpdateEventArgs eventArgs)
        {
            this.FirmwareUpdateEvent?.Invoke(this, eventArgs);
        }

        #endregion

        #region Dynamic Settings

        /// <summary>
        /// Delegates to the device type; ResetToDefaults checks this before anything else.
        /// </summary>
        public bool HasDynamicSettings => this.Type.HasDynamicSettings();

        /// <summary>
        /// Throws InvalidOperationException until the general-group initialized flag is set, even
        /// if the backing field already holds a lookup.
        /// </summary>
        public DynamicSettingLookup GeneralSettings
        {
            get
            {
                if (!this._isInitialized_GeneralSettings)
                {
                    throw new InvalidOperationException($"Must call {nameof(this.InitializeDynamicSettings)} with {DynamicSettingGroup.GeneralSettings} argument first!");
                }
                return this._generalSettings;
            }
            private set
            {
                // Assigning the same lookup again does nothing, so handlers are not attached twice
                // and no change notification fires.
                if (this._generalSettings == value) { return; }

                // The old lookup's handlers are removed first, so a replaced lookup no longer
                // drives sync or the Wi-Fi check.
                if (this._generalSettings != null)
                {
                    this._generalSettings.SettingsChanged -= this.GeneralSettings_SettingsChanged_Sync;
                    this._generalSettings.SettingsChanged -= this.SettingsChanged_IsWifiEnabled;
                }

                this._generalSettings = value;

                if (this._generalSettings != null)
                {
                    this._generalSettings.SettingsChanged += this.GeneralSettings_SettingsChanged_Sync;
                    this._generalSettings.SettingsChanged += this.SettingsChanged_IsWifiEnabled;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Guarded by the same flag as GeneralSettings. Each non-null collection is wrapped in a
        /// new DynamicSettingLookup, and null clears GeneralSettings; either way the setter of
        /// GeneralSettings swaps the subscriptions.
        /// </summary>
        DynamicSettingCollection GeneralSettingsCollection
        {
            get
            {
                if (!this._isInitialized_GeneralSettings)
                {
                    throw new InvalidOperationException($"Must call {nameof(this.InitializeDynamicSettings)} with {DynamicSettingGroup.GeneralSettings} argument first!");
                }
                return this._generalSettingsCollection;
            }
            set
            {
                if (this._generalSettingsCollection == value) { return; }
                this._generalSettingsCollection = value;

                if (this._generalSettingsCollection != null)
                {
                    this.GeneralSettings = new DynamicSettingLookup(this._generalSettingsCollection);
                }
                else
                {
                    this.GeneralSettings = null;
                }
            }
        }

        /// <summary>
        /// Follows the same guard and subscription pattern as GeneralSettings but with its own sync
        /// handler. SettingsChanged_IsWifiEnabled is attached to both lookups, so a change in
        /// either group reaches it.
        /// </summary>
        public DynamicSettingLookup FactorySettings
        {
            get
            {
                if (!this._isInitialized_FactorySettings)
                {
                    throw new InvalidOperationException($"Must call {nameof(this.InitializeDynamicSettings)} with {DynamicSettingGroup.FactorySettings} argument first!");
                }
                return this._factorySettings;
            }
            private set
            {
                if (this._factorySettings != value)
                {
                    if (this._factorySettings != null)
                    {
                        this._factorySettings.SettingsChanged -= this.FactorySettings_SettingsChanged_Sync;
                        this._factorySettings.SettingsChanged -= this.SettingsChanged_IsWifiEnabled;
                    }

                    this._factorySettings = value;

                    if (this._factorySettings != null)
                    {
                        this._factorySettings.SettingsChanged += this.FactorySettings_SettingsChanged_Sync;
                        this._factorySettings.SettingsChanged += this.SettingsChanged_IsWifiEnabled;
                    }

                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Mirrors GeneralSettingsCollection for the factory group, rebuilding FactorySettings on
        /// each new collection.
        /// </summary>
        DynamicSettingCollection FactorySettingsCollection
        {
            get
            {
                if (!this._isInitialized_FactorySettings)
                {
                    throw new InvalidOperationException($"Must call {nameof(this.InitializeDynamicSettings)} with {DynamicSettingGroup.FactorySettings} argument first!");
                }
                return this._factorySettingsCollection;
            }
            set
            {
                if (this._factorySettingsCollection == value) { return; }
                this._factorySettingsCollection = value;

                if (this._factorySettingsCollection != null)
                {
                    this.FactorySettings = new DynamicSettingLookup(this._factorySettingsCollection);
                }
                else
                {
                    this.FactorySettings = null;
                }
            }
        }

        /// <summary>
        /// Resets only the general group. A failed check reports through OnError and returns
        /// without throwing.
        /// </summary>
        public void ResetToDefaults(IProgress<ProgressEventArgs> progressHandler = null)
        {
            if (!this.HasDynamicSettings)
            {
                this.OnError(this, new ErrorEventArgs("This EZDevice does not support Dynamic Settings!", "Dynamic Settings Error - Not Supported", nameof(this.ResetToDefaults), new Exception("Device Not Supported"), new EZSimpleDevice(this)));
                return;
            }
            if (this.ConnectionStatus != ConnectionStatuses.Connected)
            {
                this.OnError(this, new ErrorEventArgs("EZDevice must be connected to reset to default settings!", "Dynamic Settings Error - Not Connected", nameof(this.ResetToDefaults), new Exception("Device Not Connected"), new EZSimpleDevice(this)));
                return;
            }
            if (this.messagingService?.NetworkChannel == null)
            {
                this.OnError(this, new ErrorEventArgs("EZDevice does not have a set Network Channel!", "Dynamic Settings Error - No Network Channel", nameof(this.ResetToDefaults), new Exception("No Network Channel"), new EZSimpleDevice(this)));
                return;
            }
            // Checked here, rather than letting GeneralSettings throw, so that missing
            // initialization becomes an OnError report.
            if (!this._isInitialized_GeneralSettings)
            {
                this.OnError(this, new ErrorEventArgs("This EZDevice must have Dynamic Settings initialized!", "Dynamic Settings Error - Not Initialized", nameof(this.ResetToDefaults), new Exception("Dynamic Settings Not Initialized"), new EZSimpleDevice(this)));
                return;
            }

            // Total is the count of all general settings, for example 12, even though only the
            // non-default ones are reset.
            ProgressReporter reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs()
            {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.NotStarted,
                Progress = 0,
                ProgressCertainty = ProgressEventArgs.ValueCertainty.Unknown,
                Total = (uint)this.GeneralSettings.Count,
                TotalCertainty = ProgressEventArgs.ValueCertainty.Unknown
            });
            reporter?.ReportProgress();

            // When every setting is already at its default, nothing is sent and progress goes
            // straight to Done with the full count.
            if (this.GeneralSettings.All(gs => gs.IsDefault))
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Done, (uint)this.GeneralSettings.Count);
                return;
            }

            // ToList fixes the set once, for example 3 of 12 settings, so the same settings are
            // fetched and reset even if values change in the meantime.
            var toDefault = this.GeneralSettings.Where(gs => !gs.IsDefault).ToList();
            Console.WriteLine($"{this.Name} DS: DEFAULT setting values REQUESTED.");
            // Without a reporter, the reset runs at once on this thread with no value fetch first.
            if (reporter == null)
            {
                resetToDefaultsInternal(toDefault);
                return;
            }

            // With a reporter, the current values of the chosen keys are fetched in a child task,
            // and ToList forces that fetch to run inside it. The continuation uses no OnlyOn
            // option, so it runs whether the fetch succeeded or failed. It is attached to the
            // parent, runs on the device's CriticalScheduler, and ResetToDefaults returns before
            // it completes.
            this.StartChildTask(() => this.GetDynamicSettingValues(DynamicSettingGroup.GeneralSettings, toDefault.Select(setting => setting.UniqueKey)).ToList())
                .ContinueWith(delegate
                {
                    resetToDefaultsInternal(toDefault);
                }, CancellationToken.None, TaskContinuationOptions.AttachedToParent | TaskContinuationOptions.ExecuteSynchronously, this.DeviceScheduler.CriticalScheduler);
        }

        #endregion
    }
}
