// Stand-in for the SealScan arm (device letter 'C'): its measurement stream describes the three
// encoders (counts) and the laser (mm), and each sample carries the arm's current Encoders and
// Laser. See SimulatedEZDevice.cs and SimulatedEZDevice.Streams.cs.
using System.Linq;

namespace EZDeviceSimulator
{
    public partial class SimulatedEZDevice
    {
        private static readonly (string Units, string Name)[] ArmDimensions = { ("counts", "Encoder 1"), ("counts", "Encoder 2"), ("counts", "Encoder 3"), ("mm", "Laser") };

        partial void ArmStream(ref (string Units, string Name)[] dimensions, ref float[] sample)
        {
            if (DeviceCode != 'C') return;
            dimensions = ArmDimensions;
            if (sample != null) sample = Encoders.Concat(new[] { Laser }).ToArray();
        }
    }
}
