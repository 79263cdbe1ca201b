namespace CalvoMex.EZAnything
{
    /// <summary>
    /// Unknown is last (2), so a default value reads as Connect.
    /// </summary>
    public enum ComType
    {
        Connect,
        Disconnect,
        Unknown
    }

    public enum DisconnectType
    {
        Normal,
        PowerOff,
        Unexpected,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Connection = 3,
        ConnectionTimeout = 4,
        Disconnection = 5,
        Undetermined = 6
    }

    public enum ReadyType
    {
        Initialize,
        Ready,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Connected = 2,
        ConnectionSelected = 3,
        DeviceConnected = 4,
        Handshaking = 5
    }
}
