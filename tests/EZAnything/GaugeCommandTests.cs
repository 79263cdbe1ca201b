using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.MessageEvaluators;
using CalvoMex.EZAnything.Data.Models;
using Xunit;

namespace Tests.EZAnything
{
    /// <summary>
    /// What gauges send, taken in as the program takes it: framed by MessageEvaluatorV55 and
    /// handed to the parser MessageTable names for the command.
    /// </summary>
    public class GaugeCommandTests
    {
        private const ushort Serial = 1234;

        private static EZDevice Gauge(DeviceType type, DeviceMode mode = DeviceMode.Speed)
            => new EZDevice("gauge", ConnectionType.Wifi) { SerialNumber = Serial.ToString(), Type = type, Mode = mode };

        private static byte[] Frame(string command, byte[] data)
            => new[] { (byte)'*', (byte)(Serial & 0xFF), (byte)(Serial >> 8) }.Concat(Encoding.ASCII.GetBytes(command)).Concat(data).Concat(new[] { (byte)'~' }).ToArray();

        private static void Receive(EZDevice device, string command, byte[] data)
        {
            var evaluator = new MessageEvaluatorV55 { ShouldLogAccumulatedBytesToFile = false };
            evaluator.Accumulate(Frame(command, data));
            var message = evaluator.Messages.Dequeue();
            message.ParseAction(message, device);
        }

        /// <summary>A reading frame: door, value, highest unclosed, lowest closed, gap average and lights as 16-bit values.</summary>
        private static byte[] Reading(short value, short highestUnclosed = 0, short lowestClosed = 0, short average = 0, short leds = 1)
        {
            var data = new byte[30];
            foreach (var (index, field) in new[] { (8, value), (12, highestUnclosed), (16, lowestClosed), (20, average), (24, leds) })
                BitConverter.GetBytes(field).CopyTo(data, index);
            return data;
        }

        private static byte[] Curve(int count, Func<int, short> sample)
        {
            var data = new byte[3 + count * 2 + 4];
            for (int i = 0; i < count; i++)
            {
                data[3 + i * 2] = (byte)(sample(i) >> 8);
                data[4 + i * 2] = (byte)sample(i);
            }
            return data;
        }

        [Fact]
        public void SpeedReadingThenClosingGoesIntoOneMeasurement()
        {
            var device = Gauge(DeviceType.EZSpeed);
            var seen = new List<string>();
            device.Measurement += (s, e) => seen.Add(e.Action);

            Receive(device, "SV", Reading(1200));
            Receive(device, "SV", Reading(0, highestUnclosed: 900, lowestClosed: 1100, average: 1000, leds: 1001));

            var measurement = Assert.Single(device.Measurements);
            Assert.Equal((MeasurementType.Speed, 1200.0, "1234", DeviceType.EZSpeed), (measurement.Type, measurement.RawValue, measurement.EZDevice_Serial, measurement.EZDevice_Type));
            Assert.True(measurement.IsClosed);
            Assert.Equal((900.0, 1100.0, 1000.0), (measurement.RawHighestUnclosedValue, measurement.RawLowestClosedValue, measurement.RawAverageValue));
            Assert.Equal(LedState.Green, measurement.Leds);
            Assert.Equal(new[] { "New", "DoorClosed" }, seen);
        }

        [Fact]
        public void EnergyAndPressureReadingsAreScaledAndClosed()
        {
            var energy = Gauge(DeviceType.EZEnergy, DeviceMode.Energy);
            Receive(energy, "JV", Reading(1234));
            Receive(energy, "JV", Reading(0, 1000, 1200, 1100));
            var joules = Assert.Single(energy.Measurements);
            Assert.Equal((MeasurementType.Energy, 12.34, 11.0, 12.0), (joules.Type, joules.RawValue, joules.RawAverageValue, joules.RawLowestClosedValue));
            Assert.True(joules.IsClosed);

            var pressure = Gauge(DeviceType.EZPressure, DeviceMode.Pressure);
            Receive(pressure, "PV", Reading(350, highestUnclosed: 120));
            var peak = Assert.Single(pressure.Measurements);
            Assert.Equal((MeasurementType.PeakPressure, 3.5, -1.2), (peak.Type, peak.RawValue, peak.RawHighestUnclosedValue));

            Receive(pressure, "JV", Reading(500));
            Assert.Single(pressure.Measurements);
        }

        [Fact]
        public void CurvesDownloadIntoCurveData()
        {
            var device = Gauge(DeviceType.EZEnergy, DeviceMode.Energy);
            device.SampleRate = 500;
            DownloadDataEventArgs downloaded = null;
            device.DataDownloaded += (s, e) => downloaded = e;

            Receive(device, "RF", Curve(1200, i => (short)(i - 600)));
            Assert.Equal(1200, downloaded.Data.Count);
            Assert.Equal((CurveType.Force, -600.0, 0.002), (downloaded.Data[0].Type, downloaded.Data[0].RawValue, downloaded.Data[1].Time));
            Assert.Equal(599.0, downloaded.Data.Last().RawValue);

            Receive(device, "RG", Curve(1200, i => 7));
            Assert.Equal(CurveType.Gyro, device.CurveData[0].Type);

            var pressure = Gauge(DeviceType.EZPressure, DeviceMode.Pressure);
            Receive(pressure, "RP", Curve(4000, i => (short)i));
            Assert.Equal((4000, 39.99), (pressure.CurveData.Count, pressure.CurveData.Last().RawValue));
        }

        [Fact]
        public void SettingsTheGaugeEchoesAreReadBackInTheirUnits()
        {
            var energy = Gauge(DeviceType.EZEnergy, DeviceMode.Energy);
            Receive(energy, "UT", BitConverter.GetBytes((short)1234));
            Receive(energy, "GT", BitConverter.GetBytes((short)250));
            Receive(energy, "CM", new byte[] { 0, (byte)DeviceMode.Angle });
            Assert.Equal((12.34, 2.5, DeviceMode.Angle), (energy.UpperTolerance, energy.GapTolerance, energy.Mode));

            var speed = Gauge(DeviceType.EZEnergy, DeviceMode.Speed);
            Receive(speed, "GT", BitConverter.GetBytes((short)250));
            Assert.Equal(2.5, speed.GapTolerance);

            var ezSpeed = Gauge(DeviceType.EZSpeed);
            Receive(ezSpeed, "CU", new byte[] { (byte)EZUnits.ThirdUnit, 1 });
            Assert.Equal(UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit, ezSpeed.UnitsOfMeasurement);
        }

        [Fact]
        public void ArmEncodersAndBaseStatusReachTheArm()
        {
            var arm = Gauge(DeviceType.SealScan, DeviceMode.Standard);
            Measurement reading = null;
            arm.Measurement += (s, e) => reading = e.Measurement;

            var data = new[] { 0.5f, -1.25f, 2f }.SelectMany(BitConverter.GetBytes).Concat(new byte[] { 2 }).Concat(BitConverter.GetBytes(120.5f)).Concat(new byte[5]).ToArray();
            Receive(arm, "EN", data);
            Assert.Equal((0.5, -1.25, 2.0, 2.0, 120.5), (reading.Encoder1, reading.Encoder2, reading.Encoder3, reading.BaseID, reading.LaserDistance));

            Receive(arm, "BS", new byte[] { 2, 0 });
            Assert.Equal(SealScanBaseStatus.SecondaryBase, arm.BaseStatus);
        }
    }
}
