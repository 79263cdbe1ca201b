// Stand-in for 32feet.NET (InTheHand.Net): Bluetooth addresses, device discovery and the RFCOMM
// client. The radio is replaced by a setting, the environment variable EZ_BLUETOOTH_DEVICES:
// entries "name=address@host:port" separated by ';'. Discovery lists those entries; connecting to
// an address opens the TCP endpoint given for it and hands its stream on, so a device stand-in
// listening there answers as the Bluetooth device would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;

namespace InTheHand.Net
{
    public sealed class BluetoothAddress : IEquatable<BluetoothAddress>
    {
        public BluetoothAddress(long address) { Value = address; }

        private long Value { get; }

        public long ToInt64() => Value;

        public static BluetoothAddress Parse(string text)
            => new BluetoothAddress(long.Parse(text.Replace(":", ""), NumberStyles.HexNumber));

        public bool Equals(BluetoothAddress other) => other is object && Value == other.Value;
        public override bool Equals(object obj) => Equals(obj as BluetoothAddress);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString("X12");
    }
}

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothService
    {
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }
}

namespace InTheHand.Net.Sockets
{
    public sealed class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(string name, BluetoothAddress address, string endpoint)
        {
            DeviceName = name;
            DeviceAddress = address;
            Endpoint = endpoint;
        }

        public string DeviceName { get; }
        public BluetoothAddress DeviceAddress { get; }
        internal string Endpoint { get; }
    }

    public sealed class BluetoothClient : IDisposable
    {
        public const string DevicesSetting = "EZ_BLUETOOTH_DEVICES";

        private TcpClient _client;

        public bool Connected => _client?.Connected ?? false;

        internal static IEnumerable<BluetoothDeviceInfo> KnownDevices()
        {
            var setting = Environment.GetEnvironmentVariable(DevicesSetting) ?? "";
            foreach (var entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var nameAndRest = entry.Split('=');
                var addressAndEndpoint = nameAndRest[1].Split('@');
                yield return new BluetoothDeviceInfo(nameAndRest[0].Trim(), BluetoothAddress.Parse(addressAndEndpoint[0].Trim()), addressAndEndpoint[1].Trim());
            }
        }

        public IReadOnlyCollection<BluetoothDeviceInfo> DiscoverDevices() => KnownDevices().ToList();

        /// <summary>
        /// The service Guid is ignored because each listed device has a single TCP endpoint, while
        /// 32feet.NET uses the service to find the RFCOMM channel on the remote device.
        /// </summary>
        public void Connect(BluetoothAddress address, Guid service)
        {
            var device = KnownDevices().FirstOrDefault(d => d.DeviceAddress.Equals(address))
                ?? throw new SocketException((int)SocketError.HostNotFound);
            var endpoint = device.Endpoint.Split(':');
            _client = new TcpClient();
            _client.Connect(endpoint[0], int.Parse(endpoint[1], CultureInfo.InvariantCulture));
        }

        public Stream GetStream() => _client?.GetStream() ?? throw new InvalidOperationException("Not connected.");

        public void Close() => Dispose();

        public void Dispose()
        {
            _client?.Close();
            _client = null;
        }
    }
}
