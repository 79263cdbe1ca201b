// Stand-in for an EZ gauge's firmware (EZSpeed, EZEnergy, EZPressure, the pinch gauge, the SealScan
// arm): it keeps and echoes the settings it is sent (mode, units, limits, gap, angles, radius,
// doors), turns the door closings a test gives it into readings as the gauge does (the reading,
// then after a latched closing the gap it now knows), keeps the last closing's curve for download,
// and reports the arm's encoders and its battery. See SimulatedEZDevice.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EZDeviceSimulator
{
    public partial class SimulatedEZDevice
    {
        private readonly Dictionary<string, short> _gaugeSettings = new Dictionary<string, short>();
        private double _highestUnclosed = double.NaN, _lowestClosed = double.NaN;
        private short _readings;
        private short[] _curve = new short[0];

        public byte Units { get; private set; }
        public byte UnitsMode { get; private set; }
        public byte Doors { get; private set; }
        public byte ActiveDoor { get; private set; }
        public bool TriggerAllowed { get; private set; } = true;
        public bool Recording { get; private set; }
        /// <summary>The arm's joint angles in radians, and its laser distance in mm.</summary>
        public float[] Encoders { get; } = new float[3];
        public float Laser { get; set; }
        public byte Battery { get; set; } = 87;

        /// <summary>A limit, gap, angle or radius as the program sent it (two command letters).</summary>
        public short GaugeSetting(string command) => _gaugeSettings.TryGetValue(command, out short value) ? value : (short)0;

        partial void AddGaugeHandlers()
        {
            foreach (var command in new[] { "UT", "UW", "LT", "LW", "GT", "MA", "CR", "AS" })
                Handlers[command] = frame => { _gaugeSettings[frame.Command] = BitConverter.ToInt16(frame.Data, 0); Send(frame.Command, frame.Data); };
            Handlers["CM"] = frame => { Mode = frame.Data[1]; Send("CM", frame.Data); };
            Handlers["CU"] = frame => { Units = frame.Data[0]; UnitsMode = frame.Data[1]; Send("CU", frame.Data); };
            var startSession = Handlers["SS"];
            Handlers["SS"] = frame => { _highestUnclosed = _lowestClosed = double.NaN; _readings = 0; startSession(frame); };
            Handlers["SD"] = frame => Doors = frame.Data[0];
            Handlers["AD"] = frame => { ActiveDoor = frame.Data[0]; Send("AD", frame.Data); };
            Handlers["NT"] = frame => TriggerAllowed = frame.Data[0] == 0;
            Handlers["TS"] = frame => { Recording = true; Send("TS", frame.Data); };
            Handlers["TP"] = frame => { Recording = false; Send("TP", frame.Data); };
            foreach (var command in new[] { "RF", "RG", "RP" })
                Handlers[command] = frame => Send(frame.Command, Curve(_curve.Length > 0 ? _curve : new short[frame.Command == "RP" ? 4000 : 1200]));
            Handlers["RR"] = frame => Send("RR", BitConverter.GetBytes((ushort)(_curve.Length * 2)).Concat(_curve.SelectMany(BitConverter.GetBytes)).ToArray());
            // The device info asked again: the battery in its first status byte, and two bytes more (23-byte frame).
            Handlers["KA"] = frame => { var info = DeviceInfo(); info[0] = Battery; Send("KA", info.Concat(new byte[2]).ToArray()); };
            Handlers["EN"] = frame => Send("EN", Encoders.SelectMany(BitConverter.GetBytes).Concat(new[] { BaseStatus }).Concat(BitConverter.GetBytes(Laser)).Concat(new byte[5]).ToArray());
        }

        /// <summary>
        /// A door closing at the given reading, in the gauge's unit (mm/s, J, mbar or N), and whether
        /// the door latched. Nothing is measured outside a session or while triggering is stopped.
        /// </summary>
        public void CloseDoor(double reading, bool latched)
        {
            if (!SessionActive || !TriggerAllowed)
                return;
            bool pressure = DeviceCode == 'P';
            int samples = pressure ? 4000 : 1200;
            _curve = Enumerable.Range(0, samples).Select(i => (short)Math.Round(reading * (pressure ? 100 : 1) * Math.Sin(Math.PI * i / (samples - 1)))).ToArray();
            _readings++;
            SendReading(reading, double.NaN, double.NaN, double.NaN);
            if (latched)
                _lowestClosed = double.IsNaN(_lowestClosed) ? reading : Math.Min(_lowestClosed, reading);
            else
                _highestUnclosed = double.IsNaN(_highestUnclosed) ? reading : Math.Max(_highestUnclosed, reading);
            if (latched)
                SendReading(0, _highestUnclosed, _lowestClosed, (_highestUnclosed + _lowestClosed) / 2);
        }

        /// <summary>
        /// A reading frame as each gauge scales it: speed and force whole, pressure in hundredths
        /// (its vacuum negated), energy in hundredths throughout. A gap value not known yet goes as
        /// -9999, 9999 or 999 (none).
        /// </summary>
        private void SendReading(double value, double highest, double lowest, double average)
        {
            string command = DeviceCode == 'E' ? "JV" : DeviceCode == 'P' ? "PV" : DeviceCode == 'N' ? "FV" : "SV";
            double valueScale = command == "JV" || command == "PV" ? 100 : 1, gapScale = command == "JV" ? 100 : 1;
            var data = new byte[30];
            data[5] = ActiveDoor;
            Put(data, 8, value * valueScale);
            Put(data, 12, double.IsNaN(highest) ? -9999 : highest * gapScale);
            Put(data, 16, double.IsNaN(lowest) ? 9999 : lowest * gapScale);
            Put(data, 20, double.IsNaN(average) ? 999 : average * gapScale);
            Put(data, 24, Lights(value == 0 ? average : value));
            Put(data, 28, _readings);
            Send(command, data);
        }

        /// <summary>Light code: red over the upper tolerance, yellow over the upper warning, else green.</summary>
        private short Lights(double value)
        {
            double scale = DeviceCode == 'E' ? 100 : 1;
            if (GaugeSetting("UT") != 0 && value * scale > GaugeSetting("UT")) return 100;
            if (GaugeSetting("UW") != 0 && value * scale > GaugeSetting("UW")) return 10;
            return 1;
        }

        private static void Put(byte[] data, int index, double value)
            => BitConverter.GetBytes((short)Math.Round(Math.Max(short.MinValue, Math.Min(short.MaxValue, value)))).CopyTo(data, index);

        /// <summary>A downloaded curve: samples big-endian from data byte 3, then their sum as a big-endian checksum.</summary>
        private static byte[] Curve(short[] samples)
        {
            var data = new byte[3 + samples.Length * 2 + 4];
            for (int i = 0; i < samples.Length; i++)
            {
                data[3 + i * 2] = (byte)(samples[i] >> 8);
                data[4 + i * 2] = (byte)samples[i];
            }
            int sum = samples.Sum(s => (int)s);
            for (int i = 0; i < 4; i++)
                data[data.Length - 1 - i] = (byte)(sum >> (8 * i));
            return data;
        }
    }
}
