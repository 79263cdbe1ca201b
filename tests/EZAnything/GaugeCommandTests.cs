/*
 * Checks how gauge messages are taken in, in two ways: offline and against a simulated device.
 * Offline, Gauge builds a device with the fixed serial, and Frame wraps a command and its data in
 * '*', the serial and '~'. Receive passes one frame through a fresh MessageEvaluatorV55 and
 * applies the resulting message to the device. Reading and Curve build the data those frames
 * carry. The simulator tests instead connect through Connect and use WaitFor to poll until
 * replies, which arrive on another thread, have updated the device or the simulator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.MessageEvaluators;
using CalvoMex.EZAnything.Data.Models;
using EZDeviceSimulator;
using Xunit;

namespace Tests.EZAnything
{
    /// <summary>
    /// What gauges send, taken in as the program takes it: framed by MessageEvaluatorV55 and
    /// handed to the parser MessageTable names for the command.
    /// </summary>
    public class GaugeCommandTests
    {
        /// <summary>
        /// Frame sends this serial low byte first: 1234 is 0x04D2, so the bytes are 0xD2 then 0x04.
        /// Gauge sets the same number as the device's SerialNumber string.
        /// </summary>
        private const ushort Serial = 1234;

        private static EZDevice Gauge(DeviceType type, DeviceMode mode = DeviceMode.Speed)
            => new EZDevice("gauge", ConnectionType.Wifi) { SerialNumber = Serial.ToString(), Type = type, Mode = mode };

        /// <summary>
        /// The layout is '*', the two serial bytes, the ASCII command, the data and '~'. An "SV"
        /// frame with a 30-byte reading is 1 + 2 + 2 + 30 + 1 = 36 bytes.
        /// </summary>
        private static byte[] Frame(string command, byte[] data)
            => new[] { (byte)'*', (byte)(Serial & 0xFF), (byte)(Serial >> 8) }.Concat(Encoding.ASCII.GetBytes(command)).Concat(data).Concat(new[] { (byte)'~' }).ToArray();

        private static void Receive(EZDevice device, string command, byte[] data)
        {
            // Each call builds a new evaluator, so no bytes are left over from an earlier frame.
            var evaluator = new MessageEvaluatorV55 { ShouldLogAccumulatedBytesToFile = false };
            evaluator.Accumulate(Frame(command, data));
            // One frame should give exactly one message, which is taken here.
            var message = evaluator.Messages.Dequeue();
            message.ParseAction(message, device);
        }

        /// <summary>A reading frame: door, value, highest unclosed, lowest closed, gap average and lights as 16-bit values.</summary>
        private static byte[] Reading(short value, short highestUnclosed = 0, short lowestClosed = 0, short average = 0, short leds = 1)
        {
            // The buffer starts zeroed, so the door bytes and the two bytes after each field stay
            // 0. BitConverter writes each short in the machine's byte order; on a little-endian
            // host, value 500 (0x01F4) lands as 0xF4, 0x01 at offsets 8 and 9.
            var data = new byte[30];
            foreach (var (index, field) in new[] { (8, value), (12, highestUnclosed), (16, lowestClosed), (20, average), (24, leds) })
                BitConverter.GetBytes(field).CopyTo(data, index);
            return data;
        }

        private static byte[] Curve(int count, Func<int, short> sample)
        {
            // Three leading bytes, two bytes per sample and four trailing bytes, all zero except
            // the samples. With 1200 samples this is 3 + 2400 + 4 = 2407 bytes.
            var data = new byte[3 + count * 2 + 4];
            for (int i = 0; i < count; i++)
            {
                // Unlike Reading, samples go high byte first: -600 is 0xFDA8 and is written as
                // 0xFD, 0xA8. sample is called twice per index, so it must return the same value
                // both times.
                data[3 + i * 2] = (byte)(sample(i) >> 8);
                data[4 + i * 2] = (byte)sample(i);
            }
            return data;
        }

        [Fact]
        public void ReadingsOutsideTheirModeAreNotRecorded()
        {
            var pressure = Gauge(DeviceType.EZPressure, DeviceMode.Pressure);
            var errors = 0;
            pressure.Error += (s, e) => errors++;
            Receive(pressure, "JV", Reading(500));
            Receive(pressure, "AV", Reading(300));
            Assert.Empty(pressure.Measurements);
            Assert.Equal(2, errors);
        }

        [Fact]
        public void SessionMeasurementsStartWithTheSession()
        {
            var speed = Gauge(DeviceType.EZSpeed);
            Receive(speed, "SV", Reading(800));
            Receive(speed, "SS", new byte[] { 0, 0 });
            Receive(speed, "SV", Reading(900));
            Assert.True(speed.SessionActive);
            Assert.Equal(900.0, Assert.Single(speed.CurSessionMeasurements).RawValue);
        }

        [Fact]
        public void PodForcePacketBecomesAMeasurementWithItsVerdict()
        {
            var pod = Gauge(DeviceType.ForcePod, DeviceMode.Force);
            var payload = new[] { 41.5f, 50f, 2f, 40f, 39f }.SelectMany(BitConverter.GetBytes).Concat(new byte[] { 2 })
                .Concat(new[] { 1f, -2f, 3f }.SelectMany(BitConverter.GetBytes)).ToArray();
            Receive(pod, "PM", Encoding.ASCII.GetBytes("FF").Concat(BitConverter.GetBytes((ushort)payload.Length)).Concat(payload).ToArray());

            var force = Assert.Single(pod.Measurements);
            Assert.Equal((MeasurementType.Force, 41.5, 39.0, Verdict.Passed, LedState.Green, -2.0),
                (force.Type, force.RawValue, force.RawAverageValue, force.Verdict, force.Leds, force.Details["ForceY"]));
        }

        [Fact]
        public void PodPressurePacketWithItsAveragesButNoVerdictIsRecorded()
        {
            var pod = Gauge(DeviceType.PressurePod, DeviceMode.Pressure);
            var payload = new[] { 9f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f }.SelectMany(BitConverter.GetBytes).ToArray();
            Receive(pod, "PM", Encoding.ASCII.GetBytes("PF").Concat(BitConverter.GetBytes((ushort)payload.Length)).Concat(payload).ToArray());

            var pressure = Assert.Single(pod.Measurements);
            Assert.Equal((MeasurementType.Pressure, 9.0, 8.0, Verdict.None), (pressure.Type, pressure.RawValue, pressure.Details["PeakLeverage"], pressure.Verdict));
        }

        [Fact]
        public void ManualRecordingIsOfferedForStorageAndEndsTheSession()
        {
            var energy = Gauge(DeviceType.EZEnergy, DeviceMode.Manual);
            var ready = new List<DownloadDataReadyArgs>();
            var sessionEnds = 0;
            energy.DownloadDataReady += (s, e) => ready.Add(e);
            energy.PropertyChanged += (s, e) => sessionEnds += e.PropertyName == "SessionEnd" ? 1 : 0;

            Receive(energy, "JV", Reading(0));

            var manual = Assert.Single(energy.Measurements);
            Assert.Equal((MeasurementType.Energy, true), (manual.Type, ready.Single().Ready));
            Assert.Same(manual, ready.Single().Measurement);
            Assert.Equal(1, sessionEnds);
        }

        [Fact]
        public void GyroCurveKeepsItsKindAndTimeAxis()
        {
            var device = Gauge(DeviceType.EZEnergy, DeviceMode.Energy);
            device.SampleRate = 500;
            Receive(device, "RG", Curve(1200, i => (short)(i - 600)));
            Assert.Equal((1200, CurveType.Gyro, -600.0, 0.002, 599.0),
                (device.CurveData.Count, device.CurveData[0].Type, device.CurveData[0].RawValue, device.CurveData[1].Time, device.CurveData.Last().RawValue));
        }

        [Fact]
        public void SettingEchoesAreScaledByKindAndMode()
        {
            var energyInSpeedMode = Gauge(DeviceType.EZEnergy, DeviceMode.Speed);
            Receive(energyInSpeedMode, "UT", BitConverter.GetBytes((short)1234));
            Receive(energyInSpeedMode, "GT", BitConverter.GetBytes((short)250));
            Assert.Equal((1234.0, 2.5), (energyInSpeedMode.UpperTolerance, energyInSpeedMode.GapTolerance));

            var speed = Gauge(DeviceType.EZSpeed);
            Receive(speed, "GT", BitConverter.GetBytes((short)250));
            Receive(speed, "CU", new byte[] { (byte)EZUnits.ThirdUnit, 1 });
            Assert.Equal((250.0, UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit), (speed.GapTolerance, speed.UnitsOfMeasurement));
        }

        // Against the device stand-in, through Connect as Audit and SealScan use it.

        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 10 s of wall-clock time; a TimeoutException fails the
            // test.
            var until = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > until)
                    throw new TimeoutException();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The Connect instance is returned alongside the device because the tests select the
        /// device through it and subscribe to its events.
        /// </summary>
        private static async Task<(Connect, EZSimpleDevice)> Connected(SimulatedEZDevice simulator)
        {
            var connect = new Connect();
            var device = await connect.ConnectToAddressAsync(simulator.Address, ConnectionType.Wifi);
            return (connect, device);
        }

        [Fact]
        public async Task GaugeSettingsAreSentAndReadBack()
        {
            using (var simulator = new SimulatedEZDevice('E', 5101, 47))
            {
                var (connect, device) = await Connected(simulator);
                connect.Select(device).SetMode(DeviceMode.Energy).SetUnitsOfMeasurement(UnitsOfMeasurement_Legacy.lbs_ForceUnits)
                       .SetUpperTolerance(12.5).SetUpperWarning(10).SetLowerWarning(2).SetLowerTolerance(1).SetGapTolerance(3)
                       .SetMaxAngle(45.5).SetRadiusofCurvature(0.8).ConfigureDevice();
                var ezDevice = connect.Devices.Single();
                // The test polls on CR before reading back all the simulator's settings, because
                // the settings are received asynchronously.
                WaitFor(() => simulator.GaugeSetting("CR") != 0);

                Assert.Equal(((byte)DeviceMode.Energy, (byte)EZUnits.SecondUnit), (simulator.Mode, simulator.Units));
                Assert.Equal(new short[] { 1250, 1000, 200, 100, 300, 455, 80 }, new[] { "UT", "UW", "LW", "LT", "GT", "MA", "CR" }.Select(simulator.GaugeSetting));
                // The device's own properties update later than the simulator receives the
                // settings, so this waits separately.
                WaitFor(() => device.RadiusofCurvature == 0.8);
                Assert.Equal((12.5, 10.0, 2.0, 1.0, 3.0, 45.5), (device.UpperTolerance, device.UpperWarning, device.LowerWarning, device.LowerTolerance, device.GapTolerance, device.MaxAngle));
                Assert.Equal((DeviceMode.Energy, UnitsOfMeasurement_Legacy.lbs_ForceUnits), (device.Mode, device.UnitsOfMeasurement));
            }
        }

        [Theory]
        [InlineData('S', DeviceMode.Speed, 1250.0, MeasurementType.Speed, null)]
        [InlineData('E', DeviceMode.Energy, 3.25, MeasurementType.Energy, "RF")]
        [InlineData('P', DeviceMode.Pressure, 4.0, MeasurementType.PeakPressure, "RP")]
        [InlineData('N', DeviceMode.Force, 120.0, MeasurementType.Force, "RF")]
        public async Task SessionMeasurementsAndCurvesDownload(char code, DeviceMode mode, double reading, MeasurementType type, string curve)
        {
            // Each code gets its own port: 'S' is 83, giving 5283, and 'N' is 78, giving 5278.
            using (var simulator = new SimulatedEZDevice(code, (ushort)(5200 + code), 47))
            {
                var (connect, device) = await Connected(simulator);
                var downloads = new List<DownloadDataEventArgs>();
                connect.DataDownloaded += (s, e) => downloads.Add(e);
                connect.Select(device).SetMode(mode).ChangeMode().StartSession();
                WaitFor(() => device.SessionActive && simulator.Mode == (byte)mode);

                simulator.CloseDoor(reading * 0.8, latched: false);
                simulator.CloseDoor(reading, latched: true);
                WaitFor(() => device.Measurements.Count == 2 && device.Measurements[1].IsClosed);
                connect.Select(device).EndSession();
                WaitFor(() => !device.SessionActive);

                var closed = device.Measurements[1];
                Assert.Equal((type, reading, reading, LedState.Green), (closed.Type, closed.RawValue, closed.RawLowestClosedValue, closed.Leds));
                Assert.Equal(device.SerialNumber, closed.EZDevice_Serial);
                if (curve == null)
                    return;
                if (curve == "RF")
                    connect.Select(device).DownloadForceData();
                else
                    connect.Select(device).DownloadPressureData();
                WaitFor(() => downloads.Count == 1 && downloads[0] != null); // the event comes on the reader thread: Count can lead the stored item
                // The curve's peak must equal the reading; precision 0 compares after rounding to
                // whole numbers.
                Assert.Equal(reading, downloads[0].Data.Max(c => c.RawValue), 0);
            }
        }

        [Theory]
        [InlineData('N', DeviceMode.Force, "FV")]
        [InlineData('P', DeviceMode.Pressure, "PV")]
        [InlineData('E', DeviceMode.Energy, "JV")]
        [InlineData('E', DeviceMode.Angle, "AV")]
        public async Task ClosedDoorPacketBeforeAnyReadingIsAcknowledged(char code, DeviceMode mode, string command)
        {
            using (var simulator = new SimulatedEZDevice(code, (ushort)(5400 + code), 47))
            {
                var (connect, device) = await Connected(simulator);
                connect.Select(device).SetMode(mode).ChangeMode();
                WaitFor(() => simulator.Mode == (byte)mode);

                // The packet has value 0, highest unclosed 30, lowest closed 40 and gap average
                // 35.
                simulator.Send(command, Reading(0, 30, 40, 35));

                // Received is locked while it is read, because the simulator adds frames to it
                // from its own thread.
                WaitFor(() => { lock (simulator.Received) return simulator.Received.Any(f => f.Command == command && f.IsReply); });
                Assert.Empty(device.Measurements);
            }
        }

        [Fact]
        public async Task ArmEncodersBaseStatusAndBatteryAreRead()
        {
            using (var simulator = new SimulatedEZDevice('C', 5301, 47))
            {
                simulator.Encoders[0] = 0.25f;
                simulator.Encoders[2] = -1.5f;
                simulator.Laser = 88.5f;
                simulator.BaseStatus = (byte)SealScanBaseStatus.PrimaryBase;
                simulator.Battery = 64;
                var (connect, device) = await Connected(simulator);
                Measurement encoders = null;
                connect.Measurement += (s, e) => encoders = e.Measurement;

                connect.Select(device).RequestEncoders();
                WaitFor(() => encoders != null);
                Assert.Equal((0.25, 0.0, -1.5, 88.5, 1.0), (encoders.Encoder1, encoders.Encoder2, encoders.Encoder3, encoders.LaserDistance, encoders.BaseID));

                // GetBaseStatusAsync is awaited, so BaseStatus is checked without polling.
                await connect.GetBaseStatusAsync(device);
                Assert.Equal(SealScanBaseStatus.PrimaryBase, device.BaseStatus);

                connect.Select(device).InquireDeviceInfo();
                WaitFor(() => device.BatteryLevel == 64);
            }
        }
    }
}
