/*
 * Opens a byte link to one device over TCP, a serial port or Bluetooth, and hands on what arrives.
 * OpenAsync gets the stream from the subclass's OpenStream on a pool thread, then starts a reader
 * task that reads up to 4096 bytes at a time and raises BytesReceived with a copy of each
 * fragment. Send writes whole byte arrays under a lock on the stream. Close cancels the reader,
 * disposes the stream, then lets the subclass close its client or port. The reader calls Close
 * itself when the link ends on its own, and each status change raises StatusChanged.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace CalvoMex.EZAnything.IO
{
    public enum NetworkChannelStatus
    {
        Closed,
        Opening,
        Authenticating,
        Opened,
        Closing,
    }

    /// <summary>
    /// A byte link to one device. Bytes arrive in fragments as the link delivers them; the status
    /// says whether the link is up.
    /// </summary>
    public abstract class NetworkChannel : IDisposable
    {
        private NetworkChannelStatus _status = NetworkChannelStatus.Closed;
        private System.IO.Stream _stream;
        private CancellationTokenSource _reading;
        private Task _reader;
        private Thread _readerThread;

        public NetworkChannelStatus Status
        {
            get => _status;
            private set
            {
                // Setting the status it already has raises nothing, so StatusChanged fires only on
                // a real change.
                if (_status == value) return;
                _status = value;
                StatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler StatusChanged;
        public event EventHandler<MessageRecievedEventArgs> BytesReceived;

        /// <summary>
        /// Opens the link; a failure leaves the channel Closed and is thrown.
        /// </summary>
        public async Task OpenAsync()
        {
            // Opening is raised before any byte can arrive, so handlers can reset their state
            // first.
            Status = NetworkChannelStatus.Opening;
            try
            {
                // The blocking connect runs on a pool thread; after ConfigureAwait(false) the rest
                // of the method may continue on that thread rather than the caller's.
                _stream = await Task.Run(() => OpenStream()).ConfigureAwait(false);
            }
            catch
            {
                Status = NetworkChannelStatus.Closed;
                throw;
            }
            _reading = new CancellationTokenSource();
            Status = NetworkChannelStatus.Opened;
            // The stream and token are passed in, so the loop keeps reading the stream it was
            // started on even after _stream is set to null.
            _reader = Task.Run(() => ReadLoop(_stream, _reading.Token));
        }

        protected abstract System.IO.Stream OpenStream();

        /// <summary>
        /// True where a read wakes up at a timeout (a serial port's): closing waits for the reader
        /// to stop first, however long that takes under load, since under Mono a read still
        /// waiting on a closed port reads whatever is opened next under the port's number
        /// (another port, a socket).
        /// </summary>
        protected virtual bool ReadsTimeOut => false;

        protected virtual void CloseLink() { }

        public void Send(byte[] bytes)
        {
            // A local copy keeps a Close on another thread from nulling the field between the
            // check and the write; writing to a stream that Close has disposed throws
            // ObjectDisposedException, which is wrapped below.
            var stream = _stream;
            if (Status != NetworkChannelStatus.Opened || stream == null)
                throw new NetworkChannelSendException(new IOException("Network channel is not open."));
            try
            {
                // Locking on the stream keeps frames from concurrent senders from interleaving.
                lock (stream)
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException)
            {
                // Only these I/O kinds are wrapped; any other exception passes through unchanged.
                throw new NetworkChannelSendException(exception);
            }
        }

        private void ReadLoop(System.IO.Stream stream, CancellationToken token)
        {
            // Recorded so Close can tell whether it is running inside a BytesReceived handler.
            _readerThread = Thread.CurrentThread;
            var buffer = new byte[4096];
            try
            {
                while (!token.IsCancellationRequested)
                {
                    int count;
                    // Only on links with ReadsTimeOut is a timeout a wake-up that loops back to
                    // check for cancellation; on other links the outer catch ends the loop.
                    try { count = stream.Read(buffer, 0, buffer.Length); }
                    catch (TimeoutException) when (ReadsTimeOut) { continue; }
                    // A read of zero bytes means the other end closed the stream.
                    if (count <= 0)
                        break;
                    // The buffer is reused by the next read, so handlers get their own copy of
                    // exactly count bytes.
                    var fragment = new byte[count];
                    Buffer.BlockCopy(buffer, 0, fragment, 0, count);
                    // Handlers run on this thread, and the next read waits until they return.
                    BytesReceived?.Invoke(this, new MessageRecievedEventArgs(fragment));
                }
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException || exception is TimeoutException)
            {
                Console.WriteLine($"Network channel read ended: {exception.Message}");
            }
            // The loop ended without a Close (remote end, error), so the channel closes itself and
            // its status reaches Closed.
            if (!token.IsCancellationRequested)
                Close();
        }

        public void Close()
        {
            // A second or nested Close returns at once.
            if (Status == NetworkChannelStatus.Closed || Status == NetworkChannelStatus.Closing) return;
            Status = NetworkChannelStatus.Closing;
            // The token is cancelled before the stream is disposed, so the reader sees the
            // cancellation and does not call Close again.
            _reading?.Cancel();
            // Not on the reader's thread (a handler it runs may close), which would wait for itself.
            if (ReadsTimeOut && _reader != null && Thread.CurrentThread != _readerThread)
                Task.WaitAny(_reader);
            // A failure while disposing is only logged, so the status still ends at Closed.
            try
            {
                _stream?.Dispose();
                CloseLink();
            }
            catch (Exception exception)
            {
                Console.WriteLine($"Network channel close: {exception.Message}");
            }
            _stream = null;
            Status = NetworkChannelStatus.Closed;
        }

        public void Dispose() => Close();
    }

    public class NetworkChannelSendException : IOException
    {
        public NetworkChannelSendException(Exception innerException)
            : base("Could not send to the device: " + innerException.Message, innerException) { }
    }

    /// <summary>
    /// Wi-Fi: a TCP connection to the device's address, "host" or "host:port".
    /// </summary>
    public sealed class TcpNetworkChannel : NetworkChannel
    {
        public const int DefaultPort = 5005;

        private readonly string _host;
        private readonly int _port;
        private TcpClient _client;

        public TcpNetworkChannel(string address)
        {
            // For example, "host:5006" gives host "host" and port 5006, while "host" gives port
            // 5005. A colon at index 0, or a suffix that does not parse as an integer, makes the
            // whole string the host.
            var separator = address.LastIndexOf(':');
            if (separator > 0 && int.TryParse(address.Substring(separator + 1), out var port))
            {
                _host = address.Substring(0, separator);
                _port = port;
            }
            else
            {
                _host = address;
                _port = DefaultPort;
            }
        }

        protected override System.IO.Stream OpenStream()
        {
            // NoDelay sends short frames at once instead of holding them back to batch with later
            // ones.
            _client = new TcpClient { NoDelay = true };
            _client.Connect(_host, _port);
            return _client.GetStream();
        }

        protected override void CloseLink() => _client?.Close();
    }

    /// <summary>
    /// COM: the device's serial port.
    /// </summary>
    public sealed class SerialPortNetworkChannel : NetworkChannel
    {
        private readonly string _portName;
        private SerialPort _port;

        public SerialPortNetworkChannel(string portName)
        {
            _portName = portName;
        }

        protected override bool ReadsTimeOut => true;

        protected override System.IO.Stream OpenStream()
        {
            // The 100 ms read timeout makes a pending read return, which ReadsTimeOut relies on so
            // that Close can wait for the reader.
            _port = new SerialPort(_portName) { ReadTimeout = 100 };
            _port.Open();
            return _port.BaseStream;
        }

        protected override void CloseLink() => _port?.Close();
    }

    /// <summary>
    /// Bluetooth: the device's serial-port service over 32feet's client.
    /// </summary>
    public sealed class BluetoothNetworkChannel : NetworkChannel
    {
        private readonly long _address;
        private BluetoothClient _client;

        public BluetoothNetworkChannel(long address)
        {
            _address = address;
        }

        protected override System.IO.Stream OpenStream()
        {
            _client = new BluetoothClient();
            _client.Connect(new BluetoothAddress(_address), BluetoothService.SerialPort);
            return _client.GetStream();
        }

        protected override void CloseLink() => _client?.Close();
    }
}
