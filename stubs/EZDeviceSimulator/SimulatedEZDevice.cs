// Stand-in for an EZ device (gauge, pod, pack or the SealScan arm). It listens on TCP on this
// machine (the host name comes from the setting EZ_SIMULATOR_HOST, "localhost" when unset), reads
// the program's frames ('*', serial LE16, two command characters, data, '~') and answers from its
// own state: identity, general and factory settings with their checksums, setting profiles, and
// the maintenance switches. Each command has a handler in the Handlers table; the gauge commands
// are added by the files in Gauges/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalvoMex.EZAnything.Data;

namespace EZDeviceSimulator
{
    /// <summary>
    /// One frame of the protocol: who it is for, its two command characters and its data.
    /// </summary>
    public sealed class Frame
    {
        public ushort Serial { get; }
        public string Command { get; }
        public byte[] Data { get; }
        public bool IsReply => Data.Length == 1 && Data[0] == 0;

        public Frame(ushort serial, string command, byte[] data)
        {
            Serial = serial;
            Command = command;
            Data = data ?? new byte[0];
        }

        public byte[] ToBytes()
        {
            var bytes = new List<byte> { (byte)'*' };
            bytes.AddRange(BitConverter.GetBytes(Serial));
            bytes.AddRange(Encoding.ASCII.GetBytes(Command));
            bytes.AddRange(Data);
            bytes.Add((byte)'~');
            return bytes.ToArray();
        }

        public override string ToString() => $"{Command} ({Data.Length} data bytes)";
    }

    public partial class SimulatedEZDevice : IDisposable
    {
        public const string HostSetting = "EZ_SIMULATOR_HOST";

        private readonly TcpListener _listener;
        private readonly CancellationTokenSource _stopping = new CancellationTokenSource();
        private Stream _stream;
        private TcpClient _client;
        private readonly object _sendLock = new object();

        /// <summary>
        /// The handler for each command the device understands.
        /// </summary>
        protected readonly Dictionary<string, Action<Frame>> Handlers = new Dictionary<string, Action<Frame>>();

        /// <summary>
        /// The frames the device received, in order (replies included).
        /// </summary>
        public List<Frame> Received { get; } = new List<Frame>();

        public static string Host => Environment.GetEnvironmentVariable(HostSetting) ?? "localhost";

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// The address the program connects to: "host:port".
        /// </summary>
        public string Address => $"{Host}:{Port}";

        /// <summary>
        /// A device that does not answer at all.
        /// </summary>
        public bool Mute { get; set; }

        public SimulatedEZDevice(char deviceCode, ushort serialNumber, int firmwareNumber)
        {
            DeviceCode = deviceCode;
            SerialNumber = serialNumber;
            FirmwareNumber = firmwareNumber;
            InitializeState();
            AddCoreHandlers();
            AddStreamHandlers();
            AddCalibratorHandlers();
            AddGaugeHandlers();
            var address = Dns.GetHostAddresses(Host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            _listener = new TcpListener(address, 0);
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        partial void AddGaugeHandlers();
        partial void AddStreamHandlers();
        partial void AddCalibratorHandlers();

        private async Task AcceptLoop()
        {
            while (!_stopping.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception) when (_stopping.IsCancellationRequested)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                DropLink();
                _client = client;
                _stream = client.GetStream();
                var stream = _stream;
                _ = Task.Run(() => ReadLoop(stream));
            }
        }

        private void ReadLoop(Stream stream)
        {
            var buffer = new List<byte>();
            var chunk = new byte[4096];
            try
            {
                while (true)
                {
                    var count = stream.Read(chunk, 0, chunk.Length);
                    if (count <= 0) break;
                    buffer.AddRange(chunk.Take(count));
                    Frame frame;
                    while ((frame = TakeFrame(buffer)) != null)
                        Handle(frame);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Takes the first whole frame. Its length follows from the command: the sub-command
        /// messages carry a 16-bit length (factory settings after a 32-byte key), a reply is 7
        /// bytes, a few commands carry 4 data bytes, the rest 2. While firmware is being sent the
        /// bytes are image bytes, not frames.
        /// </summary>
        private Frame TakeFrame(List<byte> buffer)
        {
            if (_firmwareRemaining > 0 && buffer.Count > 0)
            {
                var take = (int)Math.Min(_firmwareRemaining, buffer.Count);
                buffer.RemoveRange(0, take);
                ReceiveFirmwareBytes(take);
                return TakeFrame(buffer);
            }
            var start = buffer.IndexOf((byte)'*');
            if (start < 0) { buffer.Clear(); return null; }
            buffer.RemoveRange(0, start);
            if (buffer.Count < 7) return null;
            var command = Encoding.ASCII.GetString(buffer.ToArray(), 3, 2);
            int length;
            if (buffer[5] == 0 && buffer[6] == (byte)'~')
                length = 7;
            else
            {
                switch (command)
                {
                    case "GS": case "SP": case "MS": case "PM":
                        if (buffer.Count < 8) return null;
                        length = 5 + 1 + 2 + (buffer[6] | buffer[7] << 8) + 1;
                        break;
                    case "FS":
                        if (buffer.Count < 5 + 32 + 3) return null;
                        length = 5 + 32 + 1 + 2 + (buffer[38] | buffer[39] << 8) + 1;
                        break;
                    case "IS": case "JS": case "WM":
                        length = 5 + 2 + (buffer[5] | buffer[6] << 8) + 1;
                        break;
                    case "FU": case "FT":
                        length = 10;
                        break;
                    default:
                        length = 8;
                        break;
                }
            }
            if (buffer.Count < length) return null;
            var bytes = buffer.Take(length).ToArray();
            buffer.RemoveRange(0, length);
            return new Frame(BitConverter.ToUInt16(bytes, 1), command, bytes.Skip(5).Take(length - 6).ToArray());
        }

        private void Handle(Frame frame)
        {
            lock (Received) Received.Add(frame);
            if (Mute || frame.IsReply) return;
            if (Handlers.TryGetValue(frame.Command, out var handler))
                handler(frame);
        }

        /// <summary>
        /// Sends a frame with this device's serial number (a serial-number answer always carries
        /// it).
        /// </summary>
        public void Send(string command, params byte[] data)
        {
            var stream = _stream;
            if (stream == null) return;
            var bytes = new Frame(SerialNumber, command, data).ToBytes();
            lock (_sendLock)
                stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Acknowledges a command: a 7-byte reply with a single 0 data byte.
        /// </summary>
        public void Reply(Frame frame) => Send(frame.Command, 0);

        /// <summary>
        /// Closes the link, as a device does when it restarts or is switched off.
        /// </summary>
        public void DropLink()
        {
            try { _client?.Close(); _stream?.Dispose(); } catch (ObjectDisposedException) { }
            _client = null;
            _stream = null;
        }

        public void Dispose()
        {
            _stopping.Cancel();
            DropLink();
            _listener.Stop();
        }
    }
}
