using System.Linq;
using System.Threading.Tasks;
using Audit.Data.Models;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using EZDeviceSimulator;
using Xunit;

namespace Tests.Audit
{
    /// <summary>
    /// The window's device lists (A2): the devices Connect holds, typed by the SDK from their device info, are sorted
    /// by the window's DeviceConnectionManager into the speed, energy and pressure lists that the status bar shows.
    /// </summary>
    [Collection("Audit")]
    public class DeviceConnectionManagerTests
    {
        [Fact] public void ConnectedGaugesAreSortedIntoTheirOwnLists() => AuditDomain.Run(GetType(), nameof(SortConnectedGauges));

        private static void SortConnectedGauges()
        {
            using (var speed = new SimulatedEZDevice('S', 6101, 47))
            using (var energy = new SimulatedEZDevice('E', 6102, 47))
            using (var pressure = new SimulatedEZDevice('P', 6103, 47))
            {
                var connect = new Connect();
                var devices = Task.Run(async () => new[] { await connect.ConnectToAddressAsync(speed.Address, ConnectionType.Wifi),
                                                           await connect.ConnectToAddressAsync(energy.Address, ConnectionType.Wifi),
                                                           await connect.ConnectToAddressAsync(pressure.Address, ConnectionType.Wifi) }).GetAwaiter().GetResult();
                var manager = new DeviceConnectionManager();
                manager.SetDeviceList(connect.Devices);

                Assert.Equal(devices[0], Assert.Single(manager.GetSpeedCollection()));
                Assert.Equal(devices[1], Assert.Single(manager.GetEnergyCollection()));
                Assert.Equal(devices[2], Assert.Single(manager.GetPressureList()));
                Assert.Empty(manager.GetNextGenList().Concat(manager.GetPinchList()));
            }
        }
    }
}
