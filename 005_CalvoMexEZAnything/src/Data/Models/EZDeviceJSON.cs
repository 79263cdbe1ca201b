namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The part of a device that is saved between runs: who it is and where it was reached.
    /// </summary>
    public class EZDeviceJSON
    {
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public DeviceType Type { get; set; }
        public ConnectionType ConnectionType { get; set; }
        public string IpAddress { get; set; }
        public string COMPortAddress { get; set; }
        public long BluetoothAddress { get; set; }
        public bool PreviouslyConnected { get; set; }

        public EZDeviceJSON() { }

        public EZDeviceJSON(EZDevice device)
        {
            Name = device.Name;
            SerialNumber = device.SerialNumber;
            Type = device.Type;
            ConnectionType = device.ConnectionType;
            IpAddress = device.IpAddress;
            COMPortAddress = device.COMPortAddress;
            BluetoothAddress = device.BluetoothAddress;
            PreviouslyConnected = device.PreviouslyConnected;
        }
    }
}
