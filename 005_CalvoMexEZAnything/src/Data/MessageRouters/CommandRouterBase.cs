namespace CalvoMex.EZAnything.Data.MessageRouters
{
    /// <summary>
    /// Base of the protocol versions' routers, which turn received messages into device state and
    /// events.
    /// </summary>
    public abstract class CommandRouterBase
    {
        public abstract void ProcessCommand(string command);
    }
}
