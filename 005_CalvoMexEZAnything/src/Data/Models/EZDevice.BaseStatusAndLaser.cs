/*
 * Adds base-status requests and remote alignment-laser control to EZDevice, each as a blocking
 * request and reply over the device's messaging service. RequestBaseStatus, EnableLaser and
 * DisableLaser share one shape. First come three guards: device type EZSealScan or SealScan,
 * Connected status, and a non-null network channel. Each guard reports through OnError and returns
 * without throwing. Then a one-step progress reporter is built, and
 * SendMessageThenWaitForResponseEvent sends a message type and waits on an event reference.
 * Failures during that wait are reported through OnError and also rethrown. SetLaserEnabled is the
 * public entry to the laser pair and keeps IsLaserEnabled in step with what the device confirmed.
 */
using CalvoMex.Events;
using CalvoMex.Events.Extensions;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.IO;
using CalvoMex.MVVM;
using System;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// EZDevice superimposes the protocols of the physical device, its connection state, and network protocols
    /// to permit a uniform control interface for applications to manage them.
    /// </summary>
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        #region BaseStatus Related

        /// <summary>
        /// Sends a BaseStatus message and blocks until BaseStatusReceived fires or the wait limit
        /// of 6000 runs out. It only waits for the event and never assigns the BaseStatus property
        /// itself. Guard failures return normally, so a caller learns of them only through OnError.
        /// </summary>
        public void RequestBaseStatus(IProgress<ProgressEventArgs> progressHandler = null)
        {
            // Only EZSealScan and SealScan devices take this request; every other type is turned
            // away before any connection check.
            if (Type != DeviceType.EZSealScan && Type != DeviceType.SealScan)
            {
                OnError(this, new ErrorEventArgs(
                    "This EZDevice does not support requesting base status!",
                    "Device Error - Not Supported",
                    "RequestBaseStatus",
                    new System.Exception("Device Not Supported"),
                    new EZSimpleDevice(this)
                ));
                return;
            }

            // Checked before the channel, so a disconnected device reports Not Connected even if
            // it also has no channel.
            if (ConnectionStatus != ConnectionStatuses.Connected)
            {
                OnError(this, new ErrorEventArgs(
                    "EZDevice must be connected to request base status!",
                    "Connect Error - Not Connected",
                    "RequestBaseStatus",
                    new System.Exception("Device Not Connected"),
                    new EZSimpleDevice(this)
                ));
                return;
            }

            // The null-conditional folds a missing messaging service and a missing channel into
            // the same error.
            if (messagingService?.NetworkChannel == null)
            {
                OnError(this, new ErrorEventArgs(
                    "EZDevice does not have a set Network Channel!",
                    "Device Error - No Network Channel",
                    "RequestBaseStatus",
                    new System.Exception("No Network Channel"),
                    new EZSimpleDevice(this)
                ));
                return;
            }

            // With no handler, reporter is null and every later ReportProgress call is skipped by
            // the null-conditional. Total is 1, so the single request goes from 0 of 1 at the
            // start to 1 of 1 when done.
            var reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs()
            {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.NotStarted,
                Progress = 0,
                ProgressCertainty = ProgressEventArgs.ValueCertainty.Known,
                Total = 1,
                TotalCertainty = ProgressEventArgs.ValueCertainty.Known
            });

            // Reports the initial NotStarted state before the request goes out.
            reporter?.ReportProgress();

            try
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Waiting);
                // Unlike the laser requests, no filter is passed here, so the wait is not narrowed
                // by reply type.
                this.SendMessageThenWaitForResponseEvent(MessageType.BaseStatus, BaseStatusReceivedRef, 6000);
            } 
            catch (Error.Exception e)
            {
                // A request failure marks progress as Error, logs to the console, raises OnError
                // and then rethrows, so the caller gets both the event and the exception.
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine(e.ToString());
                OnError(this, new ErrorEventArgs(
                    "EZDevice RequestBaseStatus request failed.",
                    "Request Base Status",
                    "RequestBaseStatus",
                    e,
                    new EZSimpleDevice(this)
                ));
                throw e;
            }
            catch(TimeoutException timeoutException)
            {
                // A timeout gets the same handling as a request failure, with a did-not-respond
                // message instead.
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine(timeoutException.ToString());
                OnError(this, new ErrorEventArgs(
                    "EZDevice did not respond to RequestBaseStatus request.",
                    "Request Base Status",
                    "RequestBaseStatus",
                    timeoutException,
                    new EZSimpleDevice(this)
                ));
                throw timeoutException;
            }

            // Reached only when the wait returned normally; progress ends at 1 of the Total of 1.
            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Done, progress: 1);
        }

        /// <summary>
        /// Last base status held by this device; assignment goes through SetValue of the
        /// BindableBase base, the same path IsLaserEnabled uses.
        /// </summary>
        public SealScanBaseStatus BaseStatus
        {
            get => baseStatus;
            set => SetValue(ref baseStatus, value);
        }

        #endregion

        #region Remote Laser

        /// <summary>
        /// Cached laser state, changed only by SetLaserEnabled through the private setter and never
        /// read back from the device.
        /// </summary>
        public bool IsLaserEnabled
        {
            get => _isLaserEnabled;
            private set => SetValue(ref _isLaserEnabled, value);
        }

        public void SetLaserEnabled(bool isLaserEnabled, IProgress<ProgressEventArgs> progressHandler = null)
        {
            // When the cache already matches, no message is sent and progress goes straight to
            // Done. For example, with IsLaserEnabled true, SetLaserEnabled(true) sends nothing and
            // relies on the cached value.
            if (IsLaserEnabled == isLaserEnabled)
            {
                progressHandler?.GetProgressReporter(this).ReportProgress(ProgressEventArgs.ProgressState.Done);
                return;
            }

            // True picks the enable request and false the disable request; each returns false only
            // when one of its guards stopped it before sending.
            bool sent = isLaserEnabled
                ? EnableLaser(progressHandler)
                : DisableLaser(progressHandler);

            // The flag is updated after the enable or disable call returns, so a timeout or error
            // rethrown there leaves IsLaserEnabled unchanged. A guard that only raises OnError
            // returns false, so the flag is only set when a request was sent.
            if (sent)
                IsLaserEnabled = isLaserEnabled;
        }

        /// <summary>
        /// Enables the devices alignment laser that allows the user to visual inspect the target of the device.
        /// </summary>
        private bool EnableLaser(IProgress<ProgressEventArgs> progressHandler = null)
        {
            // Same three guards as RequestBaseStatus, but each returns false so that
            // SetLaserEnabled leaves the flag as it was.
            if (Type != DeviceType.EZSealScan && Type != DeviceType.SealScan)
            {
                OnError(this, new ErrorEventArgs(
                    "This EZDevice does not support enabling laser!",
                    "Laser Error - Not Supported",
                    "EnableLaser",
                    new System.Exception("Device Not Supported"),
                    new EZSimpleDevice(this)
                ));
                return false;
            }

            if (ConnectionStatus != ConnectionStatuses.Connected)
            {
                OnError(this, new ErrorEventArgs(
                    "EZDevice must be connected to enable laser!",
                    "Laser Error - Not Connected",
                    "EnableLaser",
                    new System.Exception("Device Not Connected"),
                    new EZSimpleDevice(this)
                ));
                return false;
            }

            if (messagingService?.NetworkChannel == null)
            {
                OnError(this, new ErrorEventArgs(
                    "EZDevice does not have a set Network Channel!",
                    "Laser Error - No Network Channel",
                    "EnableLaser",
                    new System.Exception("No Network Channel"),
                    new EZSimpleDevice(this)
                ));
                return false;
            }

            var reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs()
            {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.NotStarted,
                Progress = 0,
                ProgressCertainty = ProgressEventArgs.ValueCertainty.Known,
                Total = 1,
                TotalCertainty = ProgressEventArgs.ValueCertainty.Known
            });

            reporter?.ReportProgress();

            try
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Waiting);
                // The filter accepts only LaserReceived events that are replies of type On, so an
                // Off event or a non-reply event during the wait does not end it.
                this.SendMessageThenWaitForResponseEvent(MessageType.TriggerLaserON, LaserReceivedRef, 6000, rbe => rbe.IsReply && rbe.Type == LaserReceivedEventArgs.EventType.On);
            }
            catch (Error.Exception e)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine(e.ToString());
                OnError(this, new ErrorEventArgs(
                    "EZDevice EnableLaser request failed.",
                    "Enable Laser",
                    "EnableLaser",
                    e,
                    new EZSimpleDevice(this)
                ));
                throw e;
            }
            catch (TimeoutException timeoutException)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine(timeoutException.ToString());
                OnError(this, new ErrorEventArgs(
                    "EZDevice did not respond to EnableLaser request.",
                    "Enable Laser",
                    "EnableLaser",
                    timeoutException,
                    new EZSimpleDevice(this)
                ));
                throw timeoutException;
            }

            // Done is reported only after the On reply arrived within the limit.
            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Done, progress: 1);
            // True tells SetLaserEnabled that the device confirmed the request, so the flag may
            // change.
            return true;
        }


        /// <summary>
        /// Disables the devices alignment laser.
        /// </summary>
        private bool DisableLaser(IProgress<ProgressEventArgs> progressHandler = null)
        {
            // Mirror of EnableLaser, using TriggerLaserOFF and the Off reply filter, with the same
            // guard order and return values.
            if (Type != DeviceType.EZSealScan && Type != DeviceType.SealScan)
            {
                OnError(this, new ErrorEventArgs(
                    "This EZDevice does not support disabling laser!",
                    "Laser Error - Not Supported",
                    "DisableLaser",
                    new System.Exception("Device Not Supported"),
                    new EZSimpleDevice(this)
                ));
                return false;
            }

            if (ConnectionStatus != ConnectionStatuses.Connected)
            {
                OnError(this, new ErrorEventArgs(
                    "EZDevice must be connected to disable laser!",
                    "Laser Error - Not Connected",
                    "DisableLaser",
                    new System.Exception("Device Not Connected"),
                    new EZSimpleDevice(this)
                ));
                return false;
            }

            if (messagingService?.NetworkChannel == null)
            {
                OnError(this, new ErrorEventArgs(
                    "EZDevice does not have a set Network Channel!",
                    "Laser Error - No Network Channel",
                    "DisableLaser",
                    new System.Exception("No Network Channel"),
                    new EZSimpleDevice(this)
                ));
                return false;
            }

            var reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs()
            {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.NotStarted,
                Progress = 0,
                ProgressCertainty = ProgressEventArgs.ValueCertainty.Known,
                Total = 1,
                TotalCertainty = ProgressEventArgs.ValueCertainty.Known
            });

            reporter?.ReportProgress();

            try
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Waiting);
                // Waits only for a reply event of type Off; any other LaserReceived event is
                // ignored until the limit.
                this.SendMessageThenWaitForResponseEvent(MessageType.TriggerLaserOFF, LaserReceivedRef, 6000, rbe => rbe.IsReply && rbe.Type == LaserReceivedEventArgs.EventType.Off);
            }
            catch (Error.Exception e)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine(e.ToString());
                OnError(this, new ErrorEventArgs(
                    "EZDevice DisableLaser request failed.",
                    "Disable Laser",
                    "DisableLaser",
                    e,
                    new EZSimpleDevice(this)
                ));
                throw e;
            }
            catch (TimeoutException timeoutException)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                Console.WriteLine(timeoutException.ToString());
                OnError(this, new ErrorEventArgs(
                    "EZDevice did not respond to DisableLaser request.",
                    "Disable Laser",
                    "DisableLaser",
                    timeoutException,
                    new EZSimpleDevice(this)
                ));
                throw timeoutException;
            }

            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Done, progress: 1);
            // True lets SetLaserEnabled clear the cached flag.
            return true;
        }

        /// <summary>
        /// EnableLaser and DisableLaser wait on this event through LaserReceivedRef, filtering its
        /// arguments by IsReply and Type.
        /// </summary>
        public event EventHandler<LaserReceivedEventArgs> LaserReceived;
        /// <summary>
        /// Wraps the event with add and remove delegates so a helper such as
        /// SendMessageThenWaitForResponseEvent can attach and detach its own handler. A new wrapper
        /// is built on each read.
        /// </summary>
        public EventRef<LaserReceivedEventArgs> LaserReceivedRef => LaserReceived.ByRef(h => LaserReceived += h, h => LaserReceived -= h);

        public void FireLaserReceived(LaserReceivedEventArgs eventArgs)
        {
            // Invokes the current subscribers on the calling thread; with none attached, nothing
            // happens.
            LaserReceived?.Invoke(this, eventArgs);
        }

        #endregion

        #region Updating Firmware

        /// <summary>
        /// Decided by the device Type alone, through the CanUpdateFirmware extension on it, and not
        /// by connection state.
        /// </summary>
        public bool CanUpdateFirmware => Type.CanUpdateFirmware();

        #endregion
    }
}
