// Stands in for an EZ pod in latch-detect mode: what it sends when a door closes.
using System;

namespace EZDeviceSimulator
{
    public partial class SimulatedEZDevice
    {
        /// <summary>
        /// The latch wave of one closing ("AG", 27 data bytes): closing speed, G, A and V waves as
        /// floats at 5, 11, 17 and 23.
        /// </summary>
        public void CloseDoorInLatchDetect(float closingSpeed, float gWave, float aWave, float vWave)
        {
            var data = new byte[27];
            foreach (var (index, value) in new[] { (5, closingSpeed), (11, gWave), (17, aWave), (23, vWave) })
                BitConverter.GetBytes(value).CopyTo(data, index);
            Send("AG", data);
        }
    }
}
