/*
 * Relays events raised by device listeners to Connect's own public events, re-raising them on the
 * WPF application Dispatcher with Connect as sender and the original arguments unchanged. Each
 * relay first takes a local copy of its event delegate, so a subscriber removed on another thread
 * between the check and the call cannot cause a null invocation. The download and sending-status
 * relays throw when nobody is subscribed, while the COM-port and live relays simply skip.
 * Device-save requests update the in-memory device list before persisting it, and two helpers
 * recast awaited streams to their specific kinds.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using InTheHand.Net.Bluetooth;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Errors;
using CalvoMex.EZAnything.Data.MeasurementStreams;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Persistence;
using CalvoMex.Extensions;
using CalvoMex.MVVM;

namespace CalvoMex.EZAnything
{
    public partial class Connect : BindableBase
    {
        #region Scanner Initialization

        #region Definitions

        /// <summary>
        /// Explicit layout overlays the 64-bit ullLong with six single-byte fields at offsets 0 to
        /// 5, so each byte field reads one of the low six bytes of the same memory, in storage
        /// order.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct BLUETOOTH_ADDRESS
        {
            [FieldOffset(0)] [MarshalAs(UnmanagedType.I8)]
            public Int64 ullLong;

            [FieldOffset(0)] [MarshalAs(UnmanagedType.U1)]
            public byte rgBytes_0;

            [FieldOffset(1)] [MarshalAs(UnmanagedType.U1)]
            public byte rgBytes_1;

            [FieldOffset(2)] [MarshalAs(UnmanagedType.U1)]
            public byte rgBytes_2;

            [FieldOffset(3)] [MarshalAs(UnmanagedType.U1)]
            public byte rgBytes_3;

            [FieldOffset(4)] [MarshalAs(UnmanagedType.U1)]
            public byte rgBytes_4;

            [FieldOffset(5)] [MarshalAs(UnmanagedType.U1)]
            public byte rgBytes_5;
        }

        #endregion

        #endregion

        #region EventHandler

        private void Listener_ComPortChanged(object sender, ComPortChangedEventArgs e)
        {
            var handlerCopy = COMPortChanged;
            // e.Device must not be null here, since its Name is read before the subscriber check.
            Console.WriteLine("Comport changed by device " + e.Device.Name);
            if (handlerCopy != null)
                Application.Current.Dispatcher.InvokeOrBegin(() => { handlerCopy.Invoke(this, e); });
        }

        private void Listener_CurrentlySendingAndReceivingChanged(object sender,
            CurrentlySendingAndReceivingChangedArgs e)
        {
            var handlerCopy = CurrentlySendingAndReceivingChanged;
            // The exception is thrown on the listener's thread, before anything is queued to the
            // Dispatcher.
            if (handlerCopy == null)
                throw new Exception("No Handler for CurrentlySendingAndReceivingChanged please += Event Subscriber");
            Application.Current.Dispatcher.InvokeOrBegin(() => { handlerCopy?.Invoke(this, e); });
        }

        private void Listener_SaveDevices(object sender, SaveDevicesEventArgs e)
        {
            if (e.UpdatePreviouslyConnected)
            {
                // Names are compared by exact string equality and only the first matching device
                // is changed; with no match the flag stays as it was, but the save below still
                // runs.
                var device = EZDevices.Where(p => p.Name == e.Device.Name).FirstOrDefault();
                if (device != null)
                    device.PreviouslyConnected = false;
            }

            SavedDevicesSave();
        }

        private void Listener_ForceUninitialize(object sender, EventArgs e)
        {
            // Every forced uninitialize request ends the connection by calling
            // DisconnectFromDevice with true.
            DisconnectFromDevice(true);
        }

        private void Listener_DownloadDataReady(object sender, DownloadDataReadyArgs e)
        {
            var handlerCopy = DataDownloadedReady;
            if (handlerCopy == null)
                throw new Exception("No Handler for DownloadDataReady please += Event Subscriber");
            Application.Current.Dispatcher.InvokeOrBegin(() => { handlerCopy?.Invoke(this, e); });
        }

        private void Listener_DataDownloadedZero(object sender, DownloadDataZeroEventArgs e)
        {
            var handlerCopy = DataDownloadedZero;
            if (handlerCopy == null)
                throw new Exception("No Handler for DataDownloadedZero please += Event Subscriber");
            Application.Current.Dispatcher.InvokeOrBegin(() => { handlerCopy?.Invoke(this, e); });
        }

        private void Listener_DataDownloadedErorr(object sender, DownloadDataErrorEventArgs e)
        {
            var handlerCopy = DataDownloadedError;
            if (handlerCopy == null)
                throw new Exception("No Handler for DownloadDataReady please += Event Subscriber");
            Application.Current.Dispatcher.InvokeOrBegin(() => { handlerCopy?.Invoke(this, e); });
        }

        private void EZLogger_Live(object sender, LiveEventArgs e)
        {
            // Having no live-view subscriber is not an error here: the live text is dropped and
            // nothing is thrown.
            var handlerCopy = _liveView;
            if (handlerCopy == null)
                return;
            Application.Current.Dispatcher.InvokeOrBegin(() => { handlerCopy?.Invoke(this, e); });
        }

        #endregion

        #region Start stop

        /// <summary>
        /// If the awaited stream is not a Stream.Full, the cast throws InvalidCastException, which
        /// surfaces through the returned task rather than at the call.
        /// </summary>
        internal static async Task<Stream.Full> AsFullStream(Task<Stream> task) => (Stream.Full)await task;

        /// <summary>
        /// Same pattern for Stream.Configured; a faulted input task rethrows its own exception when
        /// awaited.
        /// </summary>
        internal static async Task<Stream.Configured> AsConfiguredStream(Task<Stream> task) => (Stream.Configured)await task;
  
        #endregion
    }
}
