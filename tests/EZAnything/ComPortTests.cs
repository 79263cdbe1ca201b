using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using EZDeviceSimulator;
using SerialLine;
using Xunit;

namespace Tests.EZAnything
{
    /// <summary>
    /// The COM path: the simulated SpeedPod sits on the far end of a serial line (the line's device
    /// end is joined to the simulator's link) and Connect reaches it through the COM port.
    /// </summary>
    public class ComPortTests : IDisposable
    {
        private readonly SimulatedEZDevice _simulator = new SimulatedEZDevice('I', 4321, 20);
        private readonly PtySerialLine _line = new PtySerialLine();
        private readonly TcpClient _link;
        private readonly Connect _connect = new Connect();

        public ComPortTests()
        {
            _link = new TcpClient(SimulatedEZDevice.Host, _simulator.Port);
            Task.Run(() => _line.Device.CopyTo(_link.GetStream()));
            Task.Run(() => _link.GetStream().CopyTo(_line.Device));
        }

        public void Dispose()
        {
            foreach (var device in _connect.Devices.ToList())
                _connect.Select(device).DisconnectFromDevice(true);
            _link.Close();
            _line.Dispose();
            _simulator.Dispose();
        }

        [Fact]
        public async Task ConnectByComPortIdentifiesTheDevice()
        {
            var device = await _connect.ConnectToAddressAsync(_line.PortName, ConnectionType.ComPort);

            Assert.Equal("4321", device.SerialNumber);
            Assert.Equal(DeviceType.SpeedPod, device.Type);
            Assert.Equal(ConnectionStatuses.Connected, device.ConnectionStatus);
        }

        [Fact]
        public async Task PortChangeIsToldWithTheDeviceOnThatPort()
        {
            // The watcher's WMI and the listener's dispatcher (WPF) do not run under Mono: the
            // ports listed after each change go in here, the changes handed to the listener come out.
            var device = await _connect.ConnectToAddressAsync(_line.PortName, ConnectionType.ComPort);
            var portChanges = typeof(Connect).GetMethod("ComPortChanges", BindingFlags.NonPublic | BindingFlags.Instance);
            List<ComPortChangedEventArgs> Listed(params string[] ports) => (List<ComPortChangedEventArgs>)portChanges.Invoke(_connect, new object[] { ports });

            var came = Listed("COM1", _line.PortName).Single();
            Assert.Empty(Listed("COM1", _line.PortName));
            var went = Listed("COM1").Single();

            Assert.Equal((device.Name, _line.PortName, ComType.Connect), (came.Device.Name, came.PortChanged, came.ChangeType));
            Assert.Equal((device.Name, _line.PortName, ComType.Disconnect), (went.Device.Name, went.PortChanged, went.ChangeType));
        }
    }
}
