// Stand-in for an EZ device: the calibrator commands of a SpeedBay (home, verification run type,
// start, stop). See SimulatedEZDevice.cs.
namespace EZDeviceSimulator
{
    public partial class SimulatedEZDevice
    {
        public bool CalibratorHomed { get; private set; }
        public byte? CalibratorRunType { get; private set; }
        public bool CalibratorRunning { get; private set; }

        partial void AddCalibratorHandlers()
        {
            Handlers["SB"] = frame =>
            {
                var command = frame.Data[0];
                var value = frame.Data[1];
                switch ((char)command)
                {
                    case 'H':
                        CalibratorHomed = true;
                        Send("SB", command, (byte)'R');
                        break;
                    case 'R':
                        CalibratorRunType = value;
                        Send("SB", command, value);
                        break;
                    case 'T':
                        CalibratorRunning = true;
                        Send("SB", command, (byte)'S');
                        break;
                    case 'P':
                        CalibratorRunning = false;
                        break;
                }
            };
        }
    }
}
