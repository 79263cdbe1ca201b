namespace CalvoMex.EZAnything.Data.MessageDefinitions
{
    /// <summary>
    /// Base of the protocol versions' message definitions (frame characters and command table).
    /// </summary>
    public abstract class MessageDefinitionBase
    {
    }
}
