// Stand-in for an EZ device: its measurement stream. On StartStream it describes its one
// measurement (a closing speed and its angle), then sends a sample of both every 20 ms, stamped
// with its own microsecond clock, until StopStream. See SimulatedEZDevice.cs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace EZDeviceSimulator
{
    public partial class SimulatedEZDevice
    {
        private const byte StartStream = (byte)'S', StreamValue = (byte)'V', StopStream = (byte)'P';

        private static readonly (string Units, string Name)[] StreamDimensions = { ("mm/s", "Closing Speed"), ("deg", "Door Angle") };

        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private Timer _streamTimer;

        /// <summary>
        /// The samples sent so far, each as (speed, angle).
        /// </summary>
        public List<float[]> StreamedSamples { get; } = new List<float[]>();

        // The SealScan arm streams its own dimensions and values (Arm/).
        partial void ArmStream(ref (string Units, string Name)[] dimensions, ref float[] sample);

        partial void AddStreamHandlers()
        {
            Handlers["MS"] = frame =>
            {
                switch (frame.Data[0])
                {
                    case StartStream:
                        SendStream(StartStream, Description());
                        _streamTimer = new Timer(_ => SendSample(), null, 20, 20);
                        break;
                    case StopStream:
                        _streamTimer?.Dispose();
                        _streamTimer = null;
                        SendStream(StopStream);
                        break;
                }
            };
        }

        private ulong Microseconds => (ulong)(_clock.Elapsed.Ticks / 10);

        /// <summary>
        /// The device clock (64-bit microseconds), then each measurement as its count of
        /// dimensions and, per dimension, units and name as terminated UTF-8 text.
        /// </summary>
        private byte[] Description()
        {
            var dimensions = StreamDimensions; float[] none = null;
            ArmStream(ref dimensions, ref none);
            var bytes = new List<byte>(BitConverter.GetBytes(Microseconds)) { (byte)dimensions.Length };
            foreach (var (units, name) in dimensions)
            {
                bytes.AddRange(Encoding.UTF8.GetBytes(units)); bytes.Add(0);
                bytes.AddRange(Encoding.UTF8.GetBytes(name)); bytes.Add(0);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// A sample: timestamp, measurement 0, then one float per dimension.
        /// </summary>
        private void SendSample()
        {
            var time = Microseconds;
            var sample = new[] { 1000f + time % 1000, (float)(time / 1000 % 90) };
            var dimensions = StreamDimensions;
            ArmStream(ref dimensions, ref sample);
            lock (StreamedSamples) StreamedSamples.Add(sample);
            SendStream(StreamValue, BitConverter.GetBytes(time).Concat(new byte[] { 0 }).Concat(sample.SelectMany(BitConverter.GetBytes)).ToArray());
        }

        private void SendStream(byte command, params byte[] payload)
            => Send("MS", new[] { command }.Concat(BitConverter.GetBytes((ushort)payload.Length)).Concat(payload).ToArray());
    }
}
