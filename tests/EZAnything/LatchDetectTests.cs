using System;
using System.Linq;
using System.Threading.Tasks;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.LatchDetect;
using EZDeviceSimulator;
using Xunit;

namespace Tests.EZAnything
{
    /// <summary>
    /// A latch-detect session on a simulated SpeedPod, through Connect over TCP on this machine.
    /// </summary>
    public class LatchDetectTests : IDisposable
    {
        private readonly SimulatedEZDevice _simulator = new SimulatedEZDevice('I', 4321, 20);
        private readonly Connect _connect = new Connect();

        public void Dispose()
        {
            foreach (var device in _connect.Devices.ToList())
                _connect.Select(device).DisconnectFromDevice(true);
            _simulator.Dispose();
        }

        private static async Task Eventually(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        [Fact]
        public async Task ASessionRecordsTheLatchWaveOfAClosingWithTheUsersAnswer()
        {
            var device = await _connect.ConnectToAddressAsync(_simulator.Address, ConnectionType.Wifi);
            await _connect.ConfigureDeviceAsync(device);

            using (var session = LatchDetectSession.StartSession(_connect, device))
            {
                await Eventually(() => _simulator.Mode == (byte)DeviceMode.LatchDetect);
                _simulator.CloseDoorInLatchDetect(1200f, 3.5f, 7.25f, 0.5f);
                await Eventually(() => session.CurrentMeasurement.HasValue);

                var record = session.GiveUserInput(LatchState.Latched);

                Assert.Equal(new[] { 1200f, 3.5f, 7.25f, 0.5f }, new[] { record.Measurement.ClosingSpeed, record.Measurement.G_Wave, record.Measurement.A_Wave, record.Measurement.V_Wave });
                Assert.Equal(record, session.Records.Single());
                Assert.Null(session.CurrentMeasurement);
                Assert.False(session.CanProcessRecords);
            }
        }

        [Fact]
        public async Task ExportedRecordsImportBackWithoutDuplicatesAndABadLineFailsTheImport()
        {
            var device = await _connect.ConnectToAddressAsync(_simulator.Address, ConnectionType.Wifi);
            await _connect.ConfigureDeviceAsync(device);
            var file = System.IO.Path.GetTempFileName();

            using (var manager = new LatchDetectManager(_connect, device))
            {
                var taken = new DateTimeOffset(2026, 12, 14, 6, 30, 15, 500, TimeSpan.Zero);
                manager.AddRecord(new LatchDetectRecord(new LatchDetectMeasurement(1200f, 3.5f, 7.25f, 0.5f, taken), LatchState.Latched, LatchState.Latched));
                var count = manager.Records.Count;
                manager.ExportMeasurements(file);
                manager.ImportMeasurements(file);
                Assert.Equal(count, manager.Records.Count);

                System.IO.File.WriteAllText(file, "1200,7.25,3.5,0.5,Maybe,Latched,12/14/2026 06:30:15 +00:00");
                Assert.Throws<System.IO.FileFormatException>(() => manager.ImportMeasurements(file));
            }
        }
    }
}
