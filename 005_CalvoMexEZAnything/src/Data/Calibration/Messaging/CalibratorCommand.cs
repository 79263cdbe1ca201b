namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    /// <summary>
    /// Byte values are ASCII codes.
    /// </summary>
    public enum CalibratorCommand : byte
    {
        /// <summary>
        /// Zero matches no ASCII command letter, so it marks an absent command.
        /// </summary>
        None = 0,
        Start = (byte)'T',
        Stop = (byte)'P',
        Home = (byte)'H',
        DoorStatus = (byte)'D',
        RunType = (byte)'R',
    }
}
