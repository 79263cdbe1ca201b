using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRAVOVEX;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using EZDeviceSimulator;
using Xunit;
using Measurement = CalvoMex.EZAnything.Data.Models.Measurement;

namespace Tests.BRAVOVEX
{
    /// <summary>
    /// The arm driver against a simulated SealScan arm (device letter 'C'), found by the Bluetooth search and
    /// reached at the simulator's endpoint. Arm holds WPF types, so the tests run in the application domain where
    /// tests/Audit installs WPF stand-ins. Arm's connection handlers and its session stream go through the WPF
    /// dispatcher, which Mono lacks, so the connection is made with Arm's own calls on its Connect.
    /// </summary>
    [Collection("Audit")]
    public class ArmDriverTests
    {
        private const double CountsPerRadian = 333772.107215055;

        [Fact]
        public void ScanOneTimeGivesTheEncoderAnglesAndTheLaserReading() => global::Tests.Audit.AuditDomain.Run(typeof(ArmDriverTests), nameof(ScanOneTime));

        [Fact]
        public void SessionDoesNotStartOutOfBase() => global::Tests.Audit.AuditDomain.Run(typeof(ArmDriverTests), nameof(OutOfBase));

        /// <summary>
        /// An arm as SealScan's Refresh and Connect join it: the Bluetooth search lists it, PrepareDeviceToConnect
        /// connects it and InitialConfigureDevice makes it ready. The connection starts behind the licence check
        /// (the program's checker refuses without a dongle).
        /// </summary>
        internal static async Task<Arm> ConnectedArm(SimulatedEZDevice simulator)
        {
            Environment.SetEnvironmentVariable(InTheHand.Net.Sockets.BluetoothClient.DevicesSetting, $"SealScan 1357=00EE00001357@{simulator.Address}");
            var arm = new Arm { ScanConnect = new Connect() };
            await arm.ScanConnect.SearchForBluetoothDevices();
            var device = arm.ScanConnect.Devices.Single(d => d.Name.Contains("SealScan"));
            arm.SimpleDevice = device;
            arm.ScanConnect.Select(device).PrepareDeviceToConnect();
            for (int i = 0; i < 100 && device.ConnectionStatus != ConnectionStatuses.Connected; i++) await Task.Delay(50);
            arm.ScanConnect.Select(device).InitialConfigureDevice();
            for (int i = 0; i < 100 && device.DeviceReady != DeviceReadyStatus.Ready; i++) await Task.Delay(50);
            return arm;
        }

        private static void ScanOneTime() => ScanOneTimeAsync().GetAwaiter().GetResult();

        private static async Task ScanOneTimeAsync()
        {
            using (var simulator = new SimulatedEZDevice('C', 1357, 20))
            {
                var arm = await ConnectedArm(simulator);
                simulator.Encoders[0] = (float)(0.5 * CountsPerRadian);
                simulator.Encoders[1] = (float)(1.25 * CountsPerRadian);
                simulator.Encoders[2] = (float)(2 * CountsPerRadian);
                simulator.Laser = 12.5f;
                var measurements = new List<Measurement>();
                arm.Measurement += (s, m) => measurements.Add(m);
                try
                {
                    Assert.True(await arm.ScanOneTime(SealScanBaseStatus.SecondaryBase));
                }
                finally
                {
                    arm.ScanConnect.Select(arm.SimpleDevice).DisconnectFromDevice(true);
                }

                var measurement = Assert.Single(measurements);
                // counts / 333772.107 = radians, the angle counted from 2π the other way.
                Assert.Equal(2 * Math.PI - 0.5, measurement.Encoder1, 4);
                Assert.Equal(2 * Math.PI - 1.25, measurement.Encoder2, 4);
                Assert.Equal(2 * Math.PI - 2, measurement.Encoder3, 4);
                Assert.Equal(12.5, measurement.LaserDistance, 4);
                Assert.Equal(1, measurement.BaseID);
            }
        }

        private static void OutOfBase() => OutOfBaseAsync().GetAwaiter().GetResult();

        private static async Task OutOfBaseAsync()
        {
            using (var simulator = new SimulatedEZDevice('C', 1357, 20) { BaseStatus = (byte)SealScanBaseStatus.OutOfBase })
            {
                var arm = await ConnectedArm(simulator);
                var errors = new List<string>();
                arm.Error += (s, e) => errors.Add(e.ErrorTitle);
                try
                {
                    await arm.StartSession();
                }
                finally
                {
                    arm.ScanConnect.Select(arm.SimpleDevice).DisconnectFromDevice(true);
                }

                Assert.Equal(new[] { "Device Out Of Base" }, errors);
                Assert.False(arm.SessionEnabled);
            }
        }
    }
}
