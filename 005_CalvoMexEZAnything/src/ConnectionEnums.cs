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
        Unexpected
    }

    public enum ReadyType
    {
        Initialize,
        Ready
    }
}
