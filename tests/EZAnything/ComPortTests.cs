using System;
using System.Linq;
using System.Net.Sockets;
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
    }
}
